/*
 * Runs the romantic-mode team effects and a wrist effect for each player. InitParticleTeam builds
 * a team list from the stance manager's paired players. Then Update, only in romantic mode, turns
 * each team's combined score into a level, swaps the team's prefab when the level's name changes,
 * moves it to the pair's midpoint and sets its particle size from the score. A separate marker at
 * a pair's feet is replaced by CreateTeamFoodParticle 0.5 s after UpdateTeamFoodParticle. Wrist
 * effects live in a dictionary keyed by guid: they are made once, hidden or shown later, and
 * destroyed on request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;


public class dgDanceParticleControl : MonoBehaviour {

	//------组粒子的数据结构
	class TeamParticleData
	{
		/// <summary>
		/// One entry per team. m_teamParticle stays null and m_curParticleName stays empty until
		/// UpdateParticleState first finds a level of 0 or more, so the first valid level always
		/// loads a prefab.
		/// </summary>
		public GameObject m_teamParticle;
		public GameObject m_teamPlayer1;
		public GameObject m_teamPlayer2;
		public int  m_teamScroe;
		public int  m_partialLevel;
		public uint m_teamLeader;
		public string m_curParticleName;
		public byte m_teamPlayer1Sex;
		public byte m_teamPlayer2Sex;
	}
	/// <summary>
	/// Z offset added to the team particle's position. Start reads it once from the second entry of
	/// define 13, or uses 0.2 if that entry is missing.
	/// </summary>
	private float m_teamParticleZDis = 0;
	/// <summary>
	/// Call counter shared by every team in UpdateRomanticParticlePosition, not one per team. It
	/// lets one position update through in every five calls.
	/// </summary>
	private int index;
	private ArrayList m_teamParticleDataList = new ArrayList();
	/// <summary>
	/// Maps a player guid to that player's two wrist effect objects, left hand first, then right.
	/// </summary>
	private Dictionary<uint, ArrayList> playerFollowParticleList = new Dictionary<uint, ArrayList>();
	/// <summary>
	/// Starts true. AddDanceingFollowParticle does nothing while it is false, and IsCloseEffect is
	/// the way to set it.
	/// </summary>
	private bool m_IsClosed = true;



	/// <summary>
	/// Set in Awake, so it refers to the last instance that woke.
	/// </summary>
	public static dgDanceParticleControl sInstance = null;
	void Awake()
	{
		sInstance = this;
	}
	// Use this for initialization
	void Start () {
		m_teamParticleZDis = GetZDis();
	}
	
	// Update is called once per frame
	void Update () {
		// Team particles change only in romantic mode; in other modes existing team objects keep
		// their last position and size.
		if(gStaticVarNew.instance.sDanceMode != DanceMode.kRomantic)
		{
			return;
		}

		UpdateParticleState();
	}

	//--------------快乐舞蹈的组粒子-----------
	//设置第一级爱心，位置是两人的脚的中点

	public void CreateTeamFoodParticle(GameObject player1,GameObject player2)
	{
		//去掉原始的组粒子
		//SiteShow在组粒子的序列，如果在第一个。那就应该显示第一个酒杯，等级为-1
		string origiTeamParticle = GameDefine.GetGameDefine(6);  //原始组粒子

		// GameObject.Find returns one match, so each call removes one existing marker before
		// adding one new one.
		GameObject TeamShow=GameObject.Find(origiTeamParticle);
		GameObject.DestroyImmediate(TeamShow);

		//初始化第一个酒杯（显示组粒子）
		GameObject goOrigParticle = (GameObject)(GameObject.Instantiate(ResManager.Load("Effect/Particles/" + origiTeamParticle)));
		// The clone gets the bare prefab name, without Unity's "(Clone)" suffix, so the next
		// call's GameObject.Find can locate it.
		goOrigParticle.name = origiTeamParticle;

		// A missing player counts as the origin, so with one player at (4,0,2) the marker lands at
		// (2,0,1), then is raised 0.01 in y.
		Vector3 pos1 = player1 == null?Vector3.zero : player1.transform.position;
		Vector3 pos2 = player2 == null?Vector3.zero : player2.transform.position;
		Vector3 dstPos = (pos1 + pos2) / 2.0f;
		goOrigParticle.transform.position = new Vector3(dstPos.x,dstPos.y+0.01f,dstPos.z); 
	}

	//更新组粒子
	public void UpdateTeamFoodParticle()
	{
		if(gStaticVarNew.instance.sDanceMode != DanceMode.kRomantic)
		{
			return;
		}

		// Nothing is scheduled while the gesture library reports no effective result.
		if(vpGestureLibrary.getInstance().m_isEffective == false)
		{
			return;
		}

		//----------非常奇怪必须延迟-------
		//奇怪的现象是:
		//1.必须延迟一点，等舞者位置设置完成，然后再设置组粒子位置
		//2.本来是一个酒杯（当level==1时），切换到奖杯（当level==2）,因为组粒子下标要向前移位，
		//显示奖杯的数据正好是酒杯的数据，然后level == 2时，组粒子越界，酒杯组粒子恰好多一个时
		Invoke("DelayUpdateTeamFoodParticle",0.5f);
	}
	/// <summary>
	/// Runs 0.5 s after UpdateTeamFoodParticle, called through Invoke by this method's name string.
	/// A pair counts only when both dancers' controllers report IsSuccess, and then one marker is
	/// placed for it.
	/// </summary>
	private void DelayUpdateTeamFoodParticle()
	{
		// The result is used without a null check, so /Game/Dancers must exist.
		GameObject dancers = GameObject.Find("/Game/Dancers");

		CharacterData[] dancer = dancers.GetComponentsInChildren<CharacterData>();
		foreach(CharacterData data in dancer)
		{
			// Only dancers of sex 1 are skipped, so each pair is visited once, through its other
			// member.
			if(data.RoleData.sex == 1) continue; //女生不管

			dgDancerController selfDancerContrl = data.GetComponent<dgDancerController>();
			if(selfDancerContrl.IsSuccess()==false) continue;

			GameObject partner = gsStanceMananger.sInstance.GetPlayerPartnerObj(data.RoleData.char_guid); //舞者拿到对方舞者信息

			// partner is dereferenced without a check, so every visited dancer needs a partner
			// object.
			dgDancerController partnerDancerContrl = partner.GetComponent<dgDancerController>();
			if(partnerDancerContrl.IsSuccess() == false) continue;

			//置对方第一多组粒子
			CreateTeamFoodParticle(data.gameObject,partner);
		}
	}
	//----------快乐组粒子scene--------
	//-----------------通用函数------------
	//--------------进入又有姿势的区域时候，重播一次显示1级心
	public void InitRomanticParticle()
	{
		if(gStaticVarNew.instance.sDanceMode != DanceMode.kRomantic)
		{
			return;
		}

		//创建快乐点数.
		InitParticleTeam();

		
	}
	//------当前组分数
	//时间先用人为分数
	//获取二个人分数
	//第一个人的GUID
	public int GetCurTeamScroe(uint guid)
	{
		// The team score is the geometric mean, rounded up: scores 3 and 5 give ceil(sqrt(15)) =
		// 4. If either player is missing or scores 0, the team scores 0.
		PlayerInfo player1 = GetPlayerInfo(guid);
		PlayerInfo player2 = GetPartnerPlayerInfo(guid);
		int score1 = player1 == null? 0:player1.m_teamScore;
		int score2 = player2 == null? 0:player2.m_teamScore;
		return Mathf.CeilToInt(Mathf.Sqrt(score1*score2));
	}
	//----------根据剥剥等级获取贴图名字-----
	private string GetCurLevelPartialeName(int level)  //千万不要传-1进来
	{
		// Level -1 maps to a fixed prefab name. Any other level reads define level+9, so level 0
		// reads define 9 and level 2 reads define 11.
		if(level == -1)
		{
			return "test_Dance_Particle_Team";
		}
			
		int index = level+9;  //区分哪些是原始doodle,9个,下标加9就是粒子界面的data xml项
		string levelPariName = GameDefine.GetGameDefine(index);

		return levelPariName;
	}

	//根据分数获取等级
	//3中状态 1.没有级别，显示原始酒杯，2,一级，显示1级酒杯，3二级以上，显示奖杯
	private int GetParticleLevel(int teamScroe)
	{
		// Define 8 is a ';' list of integer thresholds. The result is the index of the last
		// threshold the score reaches, so with "10;50;100" a score of 60 gives 1 and a score of 5
		// gives -1. A non-integer entry makes int.Parse throw.
		string teambounds = GameDefine.GetGameDefine(8);
		string[] team = teambounds.Split(new char[]{';'});
		
		int index = -1;  //缺省是-1未满一级

		for(int i = 0;i<team.Length;i++)
		{
			string str = team[i].ToString();
			
			if(teamScroe>=int.Parse(str))
			{
				index = i;
			}
		}
		
		return index;
	}
	
	private PlayerInfo GetPartnerPlayerInfo(uint selfguid)
	{
		uint partnergutid = gsStanceMananger.sInstance.GetPlayerPartnerGuid(selfguid);
		
		return GetPlayerInfo(partnergutid);
	}
	
	
	/// <summary>
	/// Linear search of the global player list. It returns null when the guid is absent, and
	/// GetCurTeamScroe treats that as a score of 0.
	/// </summary>
	private PlayerInfo GetPlayerInfo(uint guid)
	{
		foreach(PlayerInfo player in gStaticVarNew.instance.sPlayerInfoList)
		{
			if(player.m_guid == guid)
			{
				return player;
			}
		}
		
		return null;
	}

	//初始化尚未开放级别的组粒子（1级以下）
	//gesStanceMangger只有配对的男生，进来一定是男生
	public void InitParticleTeam()
	{
		// Destroys the team objects from an earlier call before rebuilding, so calling this again
		// leaves no stray particles.
		foreach(TeamParticleData oldData in m_teamParticleDataList)
		{
			if(oldData.m_teamParticle != null) UnityEngine.Object.Destroy(oldData.m_teamParticle);
		}
		m_teamParticleDataList.Clear();

		foreach(  var item in gsStanceMananger.sInstance.dicStancePointInfo)
		{
			StancePointInfo itembean = item.Value;
			// Stance points of sex 1 are skipped. Each remaining point leads a team, and its
			// partner is looked up by partnerGuid.
			if(itembean.sex == 1)
			{
				continue;
			}
			
			GameObject partner = gsStanceMananger.sInstance.GetPlayer(itembean.partnerGuid);
			// partnerbean is read without a null check, so every leader's partnerGuid must be
			// registered with the stance manager.
			StancePointInfo partnerbean = gsStanceMananger.sInstance.GetPlayerByGUID(itembean.partnerGuid);
			
			TeamParticleData ptd = new TeamParticleData();
			ptd.m_teamParticle = null; //先不创建
			ptd.m_teamPlayer1 = itembean.player;
			ptd.m_teamPlayer1Sex = itembean.sex;
			ptd.m_teamPlayer2 = partner;
			ptd.m_teamPlayer2Sex = partnerbean.sex;
			ptd.m_teamScroe = 0;//先不初始化
			ptd.m_partialLevel = 0;
			ptd.m_teamLeader = itembean.guid;
			ptd.m_curParticleName = string.Empty;
			m_teamParticleDataList.Add(ptd);
		}		
	}
	
	//更新所有组粒子状态
	private void UpdateParticleState()
	{
		// Called every frame from Update while in romantic mode.
		for(int i =0;i<m_teamParticleDataList.Count;i++)
		{
			TeamParticleData tpd = (TeamParticleData) m_teamParticleDataList[i];
			int teamscore = GetCurTeamScroe(tpd.m_teamLeader);
			int newLevel = GetParticleLevel(teamscore);
			
			//还不足一级不需要创建组粒子
			if(newLevel == -1)
			{
				// Below level 0 a team's existing object, if any, is neither moved nor resized.
				continue;
			}
			string newParticleName = GetCurLevelPartialeName(newLevel);
			// The prefab is swapped only when the level's name changes, so a team that stays at
			// one level keeps the same object.
			if(newParticleName != tpd.m_curParticleName)
			{
				if(tpd.m_teamParticle == null)
				{
					tpd.m_teamParticle = (GameObject)(GameObject.Instantiate(ResManager.Load("Effect/Particles/"+newParticleName)));
				}else
				{
					// The old object is destroyed before its replacement is made. Unity's Destroy
					// takes effect at the end of the frame.
					UnityEngine.Object.Destroy(tpd.m_teamParticle);
					tpd.m_teamParticle = null;
					tpd.m_teamParticle = (GameObject)(GameObject.Instantiate(ResManager.Load("Effect/Particles/"+newParticleName)));
				}
				
				tpd.m_curParticleName = newParticleName;
			}
			
			//位置变化
			UpdateRomanticParticlePosition(tpd,ref tpd.m_teamParticle);
			
			//大小变化
			ParticleSystem[] particles = tpd.m_teamParticle.GetComponentsInChildren<ParticleSystem>();
			// startSize is set again on every child system each frame, so the size follows the
			// score without waiting for a level change.
			foreach(ParticleSystem particle in particles)
			{
				particle.startSize = GetParticleScale(teamscore);
			}
		}		
	}

	//得到当前组队分数的粒子大小
	private float GetParticleScale(int teamScroe)
	{
		// The size grows by one step for each full multiple of the first score threshold. With
		// "10;50;100" and "0.1;0.2", a score of 35 gives 3 steps, so 0.1 + 3 * 0.2 = 0.7.
		string teamScoreBounds = GameDefine.GetGameDefine(14);  //组队分数门限，"10;50;100"
		string teamParticleSize = GameDefine.GetGameDefine(13);  //组队粒子大小，"0.1;0.2"初始级别，增量step   

		string[] scoreBounds = teamScoreBounds.Split(new char[]{';'});
		string[] particleSize = teamParticleSize.Split(new char[]{';'});

		float minScoreBound = float.Parse(scoreBounds[0], CultureInfo.InvariantCulture);
		float sizeStep = float.Parse(particleSize[1], CultureInfo.InvariantCulture);
		float maxScoreBound = float.Parse(scoreBounds[2], CultureInfo.InvariantCulture);

		float initSize = float.Parse(particleSize[0], CultureInfo.InvariantCulture);


		// Integer division, so the first threshold must be at least 1: a smaller value truncates
		// to 0 and the division throws.
		int offsetStep = teamScroe/(int)minScoreBound;
		float sizeOffset = offsetStep*sizeStep;

		float currentSize = initSize + sizeOffset;

		// The third score threshold is used as the largest size, so with "10;50;100" the size
		// stops at 100.
		return currentSize>=maxScoreBound ? maxScoreBound : currentSize;		
	}
	
	//-------------快乐组粒子scene结束----------------

	
	//------------------解谜方式satge----------------
	public bool IsCloseEffect
	{
		set
		{
			m_IsClosed = value;
		}
		
		get
		{
			return m_IsClosed;
		}
	}

	//添加特效
	public void AddDanceingFollowParticle(GameObject player,byte sex,uint guid)
	{
		// Callers need IsCloseEffect to be true before effects can be added or shown again.
		if(m_IsClosed == false)
		{
			return;
		}

		//先判断是否已经设置过特效了
		if(playerFollowParticleList.ContainsKey(guid))
		{
			// A guid seen before reactivates its stored objects instead of loading new ones.
			ShowFollowParticle(player,guid);
			return;
		}

		//单双均有挂载特效
		GameObject ParticleHandL = (GameObject)(GameObject.Instantiate(ResManager.Load("Effect/Particles/Role_B_wrist_Effect_1005")));
		GameObject ParticleHandR = (GameObject)(GameObject.Instantiate(ResManager.Load("Effect/Particles/Role_B_wrist_Effect_1005")));

		GameObject HandL = null;
		GameObject HandR = null;

		// Sex 1 uses the female model's bone path and any other value the male path. If the bone
		// is missing, Find returns null and .gameObject throws.
		if(sex == 1) //女
		{
			HandL =  player.transform.Find("ceshi_nv_003_modle/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand").gameObject;
			HandR = player.transform.Find("ceshi_nv_003_modle/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand").gameObject;
		}
		else
		{
			HandL =  player.transform.Find("ceshi_nan_001_modle/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand").gameObject;
			HandR = player.transform.Find("ceshi_nan_001_modle/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand").gameObject;
		}		

		// Parenting to the hand bone makes the effect follow the animation. The local position and
		// scale are reset afterwards, so the effect sits on the bone at unit scale.
		ParticleHandL.transform.parent  = HandL.transform;
		ParticleHandR.transform.parent  = HandR.transform;
		ParticleHandL.transform.localPosition = Vector3.zero;
		ParticleHandR.transform.localPosition  = Vector3.zero;
		ParticleHandL.transform.localScale = Vector3.one;
		ParticleHandR.transform.localScale = Vector3.one;

		if(playerFollowParticleList.ContainsKey(guid) == false)
		{	
			ArrayList particleList = new ArrayList();
			particleList.Add(ParticleHandL);
			particleList.Add(ParticleHandR);
			
			playerFollowParticleList.Add(guid,particleList);
		}
	}

	//隐藏某玩家所有粒子
	public void HideFollowParticle(GameObject player,uint guid)
	{
		if(playerFollowParticleList.ContainsKey(guid))
		{
			ArrayList idList = playerFollowParticleList[guid];
			// The null check skips objects that are already destroyed, such as those removed by
			// DestorySlefFollowParticle.
			foreach(GameObject particle in idList)
			{
				if(particle != null)
				{
					particle.SetActiveRecursively(false);
				}
			}
		}	
	}

	private void ShowFollowParticle(GameObject player,uint guid)
	{
		if(playerFollowParticleList.ContainsKey(guid))
		{
			ArrayList idList = playerFollowParticleList[guid];
			foreach(GameObject particle in idList)
			{
				if(particle != null)
				{
					particle.SetActiveRecursively(true);
				}
			}
		}
	}
 

	//清除特效
	public void DestoryAllFollowParticle()
	{
		// Objects are destroyed only for guids found in sPlayerInfoList. The Clear afterwards
		// drops every entry, including guids that are not in that list.
		int count = gStaticVarNew.instance.sPlayerInfoList.Count;
		for(int t = 0;t < count; t++)
		{
			PlayerInfo pinfo = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[t];
			if(playerFollowParticleList.ContainsKey(pinfo.m_guid) == false)continue;
			ArrayList idList = playerFollowParticleList[pinfo.m_guid];
			foreach(GameObject particle in idList)
			{
				if(particle != null)
				{
					GameObject.Destroy(particle);
				}
			}
		} 
		
		playerFollowParticleList.Clear();
	}

	public void DestorySlefFollowParticle()
	{
		// Destroys the local player's objects but keeps the dictionary entry for that guid.
		uint guid = GameMain.instance.m_localCharGUID;
		if(playerFollowParticleList.ContainsKey(guid) == false)return;
		ArrayList idList = playerFollowParticleList[guid];
		foreach(GameObject particle in idList)
		{
			if(particle != null)
			{
				GameObject.Destroy(particle);
			}
		}
	}
	//清除特效,只隐藏不删除
	public void ClearFollowParticle(GameObject player,uint guid)
	{
		// Hides only: the objects and their dictionary entry stay, so AddDanceingFollowParticle
		// can show them again.
		HideFollowParticle(player,guid);
	}

	//根据性别来获取骨骼名字
	private Vector3 GetPlayerFollowskeleton(GameObject player ,byte sex)
	{
		// Sex 0 selects the male model and any other value the female model. A missing Bip01 root
		// gives the origin instead of throwing.
		string name = sex == 0 ?"ceshi_nan_001_modle" :"ceshi_nv_003_modle" ;
		Transform skeleton = player.transform.Find(name + "/Bip01");
		if(skeleton == null)
		{
			return Vector3.zero;
		}
		
		return skeleton.position;
	}
	//根据两个人的骨骼改变组队心的位置
	private void UpdateRomanticParticlePosition( TeamParticleData tpd, ref GameObject particle)
	{
		// With a single team the particle moves every fifth frame. A newly created particle stays
		// where it spawned until the counter next lets a call through.
		index++;
		if(index<5)
		{
			return;
		}

		index = 0;


		Vector3 pos1 = GetPlayerFollowskeleton(tpd.m_teamPlayer1,tpd.m_teamPlayer1Sex);
		Vector3 pos2 = GetPlayerFollowskeleton(tpd.m_teamPlayer2,tpd.m_teamPlayer2Sex);
		
		
		// The z shift comes from m_teamParticleZDis, which is the step value of define 13 read in
		// Start.
		Vector3 dstPos = (pos1/2+pos2/2);

		//y轴使用的不是重点，所以 y轴没有使用骨骼的y，而是设置为0 ,为了可以看到，所以z方向增加0.2f
		particle.transform.position = new Vector3(dstPos.x,0f, dstPos.z + m_teamParticleZDis);
	}

	float GetZDis()
	{
		string teamParticleSize = GameDefine.GetGameDefine(13);   //组队粒子大小，"0.1;0.2"初始级别，增量step                                                                                                                      
		string[] particleSize = teamParticleSize.Split(new char[]{';'});

		// With fewer than two ';' entries this falls back to 0.2, so the size step entry doubles
		// as this offset.
		if(particleSize.Length >= 2)
		{
			return float.Parse(particleSize[1], CultureInfo.InvariantCulture);
		}

		return 0.2f;
	}
}
