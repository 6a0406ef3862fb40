/*
 * Drives dancer models during a dance round. Hit results arrive through actionPlayerWith and reach
 * each dancer's controller as Success or Failed. Update then plays a tempo-scaled dance clip, a
 * fail clip or standby, depending on that state. Outside local-dance mode, each controller also
 * walks /Game/Dancers and drives every dancer except the local character, using its own chosen
 * clip names and its own failure count. In romantic mode, the player count of a clip moves dancers
 * between normal and paired positions. Further methods pick end-of-round clips from game defines,
 * turn dancers, and manage combo particle effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class dgDancerController : MonoBehaviour {

	/// <summary>
	/// Standby clip used for offline dancers, after repeated failures, and when a chosen clip is
	/// missing from the model.
	/// </summary>
	private static string DGPLAYERSTANDBY = "_S_standby";
	public static dgDancerController sInstance;
    public Animation m_modelAni;
    public bool m_IsShowTimeAction = false;
    private bool m_isSuccess = true;
    private string m_boyAnimation;
	private string m_grilAnimation;
	private string m_curPlayingAnim;

    private bool m_isNeedMove;
    private bool m_isStart = false;
    /// <summary>
    /// Counts consecutive failures. Success resets it to 0, and values above 1 switch the fail clip
    /// to standby.
    /// </summary>
    private int m_failedIndex;
    private byte m_sex = 0;
    private GameObject m_localGame;
    private float animationSpeed;
    private int m_oldParticleSectionIndex;
    private bool m_isShowParticle = false;
    private bool m_isOutline;
    private ExpressionController exprsCtrl;
    private GameObject dancerObj;
    /// <summary>
    /// Persistent combo effect per character guid. Hiding sets the entry to null rather than
    /// removing it. ShowComboParticle checks only for the key, so it creates nothing more for that
    /// guid until InitStart clears the dictionary.
    /// </summary>
    private Dictionary<uint, GameObject> comboParticle = new Dictionary<uint, GameObject>();

    public bool SetPlayerOutline
    {
        set
        {
            m_isOutline = value;
        }
    }

	public string SetBoyAnimation 
	{
		get{return m_boyAnimation;}
		set {m_boyAnimation = value.ToString();}
	}
	
	public string SetGrilAnimation
	{
		get { return m_grilAnimation; }
		set { m_grilAnimation = value.ToString(); }
	}

    public string SetNoramlAnimation
    {
		get { return m_curPlayingAnim; }
        set { m_curPlayingAnim = value.ToString(); }
    }

    /// <summary>
    /// Playback speed is the music tempo divided by the clip's own tempo. Example: 120 BPM music
    /// with a 100 BPM clip gives speed 1.2.
    /// </summary>
    public float GetAnimationBPM(string name)
	{		
		float ani = dgAniLib.instance.GetAnimBPM (name);
		return (gStaticVarNew.instance.sMusicBPM / ani);
    }

    //是否达到触发双人的bpm值
    public void SetDoubleDance(bool istrue)
    {
        // In romantic mode, SetAnimState overwrites this flag on every successful frame.
        m_isNeedMove = istrue;
    }

    void Awake()
    {
        sInstance = this;
    }

	void Start () 
	{
        InitStart();
	}

	/// <summary>
	/// "Empty" is the marker for "no clip chosen". PlayerAnimation and UpdateOtherAnim skip
	/// playback while the chosen name is still "Empty". m_isStart stays false until the first
	/// Success, so until then only the standby clip plays.
	/// </summary>
	private void InitStart () 
	{
		m_boyAnimation = "Empty";
		m_grilAnimation = "Empty";
		m_curPlayingAnim = "Empty";
        m_isSuccess = false;
        m_isStart = false;
        m_localGame = GetLocalPlayer();
        m_sex = GameMain.instance.GetLocalRoleData().sex;
		string name = GetPlayerStandAnimation(m_sex);
        if (m_modelAni[name] != null)
            dgAniLib.instance.playAnimation(m_modelAni, name);

        m_isShowParticle = false;
        m_isOutline = false;
        exprsCtrl = GetComponent<ExpressionController>();
        comboParticle.Clear();
	}

    private GameObject GetLocalPlayer()
    {
        return gsStanceMananger.sInstance.GetPlayer(GameMain.instance.m_localCharGUID);
    }

	/// <summary>
	/// The checks run in priority order. Outline mode and game over stop all animation, and show
	/// time overrides normal play for every dancer. The local dancer animates only after its first
	/// Success. The other dancers are driven whenever the mode is not local.
	/// </summary>
	void Update ()
	{
        if (m_isOutline)
            return;

        if (vpEventController.sInstance.m_curEvent == vpEventType.kGameOver)
            return;

        if (m_IsShowTimeAction)
        {
            PlaySpecialAnim();
            return;
        }

		if (m_isStart)
		{
			PlayerAnimation ();
			UpdateSelfComboParticle();
		}
      
        if (dgDefine.IdanceModel != IsDanceModel.Local_Dance)
        {
            UpdateOtherAnim();
        }
	}

	public bool IsSuccess()
	{
		return m_isSuccess;
	}

    public bool IsStart()
    {
        return m_isStart;
    }

    public void Success()
    {
        m_IsShowTimeAction = false;
        m_isStart = true;
        m_isSuccess = true;
        m_failedIndex = 0;
        // m_isEffective is set back to true once per section, on the first success after the
        // section id changes. Failed clears it.
        if (m_oldParticleSectionIndex != vpGestureLibrary.getInstance().CurSectionID)
        {
            m_oldParticleSectionIndex = vpGestureLibrary.getInstance().CurSectionID;
            vpGestureLibrary.getInstance().m_isEffective = true;
        }

        if (exprsCtrl != null)
            exprsCtrl.SetAutoChange(true);
    }

	public void Failed()
	{
        m_IsShowTimeAction = false;
        m_isSuccess = false;
		m_failedIndex++;
		vpGestureLibrary.getInstance ().m_isEffective = false;

        if (exprsCtrl != null)
            exprsCtrl.SetAutoChange(false);
	}

    /// <summary>
    /// On success, the clip's speed is set before playAnimation so the cross-fade starts at the
    /// synced tempo. On failure, the first failure plays the fail clip. Once that clip's time
    /// passes its length, m_failedIndex reaches 2 and later frames play standby. Example: Failed()
    /// sets the count to 1, the fail clip runs to its end, the count becomes 2, and standby
    /// follows.
    /// </summary>
    private void PlayerAnimation()
	{
		if (m_isSuccess)
		{
			string selfAction = "Empty";
			if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
			{
				selfAction = GetPlayerPlayAnimation (GameMain.instance.GetLocalRoleData());
			}
			else {
				selfAction = m_curPlayingAnim;
			}
			if (selfAction == "Empty")
				return;
			
			SetAnimState(selfAction);

			AnimationState animationInfo = m_modelAni[selfAction];
			if (animationInfo == null)
			{
				dgAniLib.instance.playAnimation(m_modelAni, DGPLAYERSTANDBY);
				return;
			}
			m_modelAni[selfAction].speed = GetAnimationBPM(selfAction);
				
			dgAniLib.instance.playAnimation(m_modelAni, selfAction);
		}
		else
		{
			// In romantic mode, outside show time, a failing dancer leaves the paired position.
			if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic
				&& !vpEventController.sInstance.isInShowTime)
			{
				MoveToNormalPoint(GameMain.instance.m_localCharGUID);
			}
		
            string name = GetPlayerFailAnimation(m_sex);
			AnimationState animationInfo1 = m_modelAni[name];
			if (animationInfo1 == null)
				return;

			if (m_failedIndex > 1)
                dgAniLib.instance.playAnimation(m_modelAni, DGPLAYERSTANDBY);
			else
                dgAniLib.instance.playAnimation(m_modelAni, name, 0f);

            if (animationInfo1.length < animationInfo1.time)
			{
				m_failedIndex++;
			}
		}
	}

    /// <summary>
    /// A hit value of 0 means a miss; any other value counts as a hit. Every dancer whose guid
    /// matches is updated, not just the first one.
    /// </summary>
    public void actionPlayerWith(int guid, byte hit)
    {
        if (dancerObj == null)
            dancerObj = GameObject.Find("/Game/Dancers");

        CharacterData[] objChildren = dancerObj.GetComponentsInChildren<CharacterData>();
        foreach (CharacterData ch in objChildren)
        {
            if (ch.RoleData.char_guid == guid)
            {
                if (hit == 0)
                    ch.GetComponent<dgDancerController>().Failed();
                else
                    ch.GetComponent<dgDancerController>().Success();
            }
        }
    }

    /// <summary>
    /// Guid of the rank-1 player, or 0 when no player holds rank 1.
    /// </summary>
    private uint GetPlayRank()
    {
        foreach (PlayerInfo player in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (player.m_selfRank == 1)
                return player.m_guid;
        }
        return 0;
    }

    private int GetPlayStartNum(uint guid)
    {
        foreach (PlayerInfo player in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (player.m_guid == guid)
                return player.m_StarNum;
        }
        return 0;
    }

	/// <summary>
	/// Game define 63 (sex 1) or 64 (any other sex) holds ';'-separated clips: index 0 for the
	/// top-ranked player, 1 for two or more stars, 2 otherwise. In local mode, an unpassed push-map
	/// mission takes index 2. Otherwise the clip is picked at random from define 42 (sex 1) or 41.
	/// Random.Range with int arguments excludes the upper bound, so every entry can be picked.
	/// </summary>
	public string PlayerEndAnimation(Animation animation, uint guid, byte sex)
	{
        string animnames = string.Empty;
        if (sex == 1)
            animnames = GameDefine.GetGameDefine(63);
        else
            animnames = GameDefine.GetGameDefine(64);

        string[] animations = animnames.Split(new char[] { ';' });
        Debug.Log(animations.Length);
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            if(dgDefine.IsPushMap && !mpPassCondition.IsPassedMission())
                return dgAniLib.instance.parseName(animation, animations[2]);

            int indexer = sex == 1 ? 42 : 41;
            string datas1 = GameDefine.GetGameDefine(indexer);
            string[] finalAnimation = datas1.Split(new char[] { ';' });
            int index = Random.Range(0, finalAnimation.Length);
            return dgAniLib.instance.parseName(animation, finalAnimation[index]);
        }

		uint highestGuid = GetPlayRank ();
		if (highestGuid == guid)
		{
            return dgAniLib.instance.parseName(animation, animations[0]);
		}
		int startNum = GetPlayStartNum(guid);
		if (startNum >= 2)
		{
            return dgAniLib.instance.parseName(animation, animations[1]);
		}
		else
		{
            return dgAniLib.instance.parseName(animation, animations[2]);
		}
	}

    /// <summary>
    /// Ranks 1 to 3 read game defines 32 to 34. The resulting ';' list is indexed by sex.
    /// </summary>
    public string PlayerRomanticEndAnim(Animation animation, int rank, byte sex)
    {
        string aniNames = string.Empty;
        switch (rank)
        {
            case 1:    
                aniNames = GameDefine.GetGameDefine(32);
                break;
            case 2:
                aniNames = GameDefine.GetGameDefine(33);
                break;
            case 3:
                aniNames = GameDefine.GetGameDefine(34);
                break;
        }
        string[] aanm = aniNames.Split(new char[] { ';' });
        return dgAniLib.instance.parseName(animation, aanm[sex].ToString());
    }

    public string PlayerEndAnimation(Animation animation, int score)
    {
        string animation_name = string.Empty;
        // Romantic and appointment modes choose their own clip. Every non-negative score resolves
        // to "win". A negative score matches no branch and passes an empty name to parseName.
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
            return dgAniLib.instance.parseName(animation, GetRomanticEndAnimation(animation, m_sex));
        else if (gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment)
        {
            // A partner guid of 0 means the local character has no partner.
            uint guid = gsStanceMananger.sInstance.GetPlayerPartnerGuid(GameMain.instance.m_localCharGUID);
            return dgAniLib.instance.parseName(animation, GetAppointEndAnimation(animation, m_sex, guid == 0 ? false : true));
        }
        else if(score >= 0 && score <= 10 )
        {
            animation_name = "win";
           
        }
        else if(score>10 && score <=20)
        {
            animation_name = "win";
            
        }
        else if(score>20)
        {
            animation_name = "win";
            
        }

        return dgAniLib.instance.parseName(animation, animation_name);

    }

    private string GetRomanticEndAnimation(Animation animation, byte sex)
    {
        // Sex values other than 0 and 1 keep the standby name.
        string name = "_S_standby"; 
        switch(sex)
        {
            case 0:
            name = "win";
                break;
            case 1:
            name = "win";
                break;
        }
        return dgAniLib.instance.parseName(animation, name);
    }

    private string GetAppointEndAnimation(Animation animation,byte sex,bool inTeam)
    {
        string name = string.Empty;
        if (inTeam)
        {
            switch (sex)
            {
                case 0:
                    name = "win";
                    break;
                case 1:
                    name = "win";
                   break;
            }
        }
        else
            name = "win";
        return dgAniLib.instance.parseName(animation, name);
    }

    public void MoveToNormalPoint(uint guid)
    {
        gsStanceMananger.sInstance.MoveBackNormalPoint(guid);
    }

    private void MoveToDoublePoint(uint guid)
    {
        gsStanceMananger.sInstance.MoveToDoublePoint(guid);
    }

    /// <summary>
    /// Romantic mode only. A clip with a player count of 2 sends the local dancer to the paired
    /// point, and any other count sends it back. During show time no move happens and the flag is
    /// cleared.
    /// </summary>
    private void SetAnimState(string selfAction)
    {
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
            if (vpEventController.sInstance.isInShowTime)
            {
                m_isNeedMove = false;
                return;
            }

            float bpm = dgAniLib.instance.GetAnimPlayerNum(selfAction);
            m_isNeedMove = bpm == 2 ? true : false;
            RomanticDance.sInstance.SetRomanticState(m_isNeedMove);
            if (m_isNeedMove)
                MoveToDoublePoint(GameMain.instance.m_localCharGUID);
            else
                MoveToNormalPoint(GameMain.instance.m_localCharGUID);
        }
    }

    public bool IsDoubleDance(string animation)
    {
        float bpm = dgAniLib.instance.GetAnimPlayerNum(animation);
        return bpm == 2 ? true : false;
    }
    // 展示其他小伙伴状态
    private void UpdateOtherAnim()
    {
        if (dancerObj == null)
            dancerObj = GameObject.Find("/Game/Dancers");

        CharacterData[] objChildren = dancerObj.GetComponentsInChildren<CharacterData>();

        foreach (CharacterData ch in objChildren)
        {
            // The local character is skipped because PlayerAnimation already drives it.
            if (ch.RoleData.char_guid == GameMain.instance.m_localCharGUID)
                continue;

            if (vpEventController.sInstance.m_curEvent == vpEventType.kGameOver)
                return;
            // Offline dancers are parked in standby every frame.
            if (!gStaticFun.IsPlayerOnline(ch.RoleData.char_guid))
            {
               ch.GetComponent<dgDancerController>().SetPlayerOutline = false;
               dgAniLib.instance.playAnimation(ch.GetComponent<dgDancerController>().m_modelAni, DGPLAYERSTANDBY);
               continue;
            }

            UpdateOtherComboParticle(ch);

            if (!ch.GetComponent<dgDancerController>().IsStart())
            {
                string dgPlayerStandby = ch.GetComponent<dgDancerController>().GetPlayerStandAnimation(ch.RoleData.sex);
                ch.GetComponent<dgDancerController>().NeedMoveDoubleDance(ch, dgPlayerStandby);
                dgAniLib.instance.playAnimation(ch.GetComponent<dgDancerController>().m_modelAni, dgPlayerStandby);
            }
            else
            {
				// The clip comes from this controller's chosen names, not from the other dancer's
				// controller.
				string otherAction = string.Empty;
				if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic) {
					otherAction = GetPlayerPlayAnimation (ch.RoleData);
				}
				else {
					otherAction = m_curPlayingAnim;
				}

                if (otherAction == "Empty")
                    continue;

                AnimationState animationInfo = ch.GetComponent<dgDancerController>().m_modelAni[otherAction];
                if (animationInfo == null)
                    continue;
                 
                if (ch.GetComponent<dgDancerController>().IsSuccess() == false)
                {
                    // The failure count passed along is this controller's own m_failedIndex, not
                    // the other dancer's.
                    int index = GetFaidIndex();
                    ch.GetComponent<dgDancerController>().OtherPlayerFailed(ch, index);


                }
                else
                {
                    
                    ch.GetComponent<dgDancerController>().NeedMoveDoubleDance(ch,otherAction);
					float otherBPM = ch.GetComponent<dgDancerController>().GetAnimationBPM(otherAction);
						animationInfo.speed = otherBPM;

                    dgAniLib.instance.playAnimation(ch.GetComponent<dgDancerController>().m_modelAni, otherAction);
                }
            }
        }
    }

    /// <summary>
    /// Appointment and romantic modes use the dancer's own controller to choose its end clip. All
    /// other modes use "win".
    /// </summary>
    private string PlayOtherEndAnimation(Animation animation, CharacterData ch)
    {
        string animation_name = string.Empty;
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment)
        {
            uint guid = gsStanceMananger.sInstance.GetPlayerPartnerGuid(ch.RoleData.char_guid);
            animation_name=ch.GetComponent<dgDancerController>().GetAppointEndAnimation(animation,ch.RoleData.sex,guid==0?false:true);
        }
        else if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
            animation_name=ch.GetComponent<dgDancerController>().GetRomanticEndAnimation(animation, ch.RoleData.sex);
        }else
            animation_name = "win";

        return animation_name;
     
    }


    /// <summary>
    /// Romantic mode outside show time only. The dancer moves to the paired point when the clip
    /// needs two players and to the normal point otherwise.
    /// </summary>
    public void NeedMoveDoubleDance(CharacterData ch,string otherAnim)
    {
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {

          
            if (vpEventController.sInstance.isInShowTime)
                return;
            if (ch.GetComponent<dgDancerController>().IsDoubleDance(otherAnim))
                ch.GetComponent<dgDancerController>().MoveToDoublePoint(ch.RoleData.char_guid);
            else
                ch.GetComponent<dgDancerController>().MoveToNormalPoint(ch.RoleData.char_guid);
        }
    }

    private void OtherPlayerFailed(CharacterData ch, int index)
    {
        string name = GetPlayerFailAnimation(ch.RoleData.sex);
        if (index > 1)
            dgAniLib.instance.playAnimation(ch.GetComponent<dgDancerController>().m_modelAni, DGPLAYERSTANDBY);
        else
            dgAniLib.instance.playAnimation(ch.GetComponent<dgDancerController>().m_modelAni, name, 0f);

        // Length and time are read from this controller's model, which is the failing dancer's
        // (the caller runs this on ch's own controller).
        AnimationState animationInfo = m_modelAni[name];
        // Once the fail clip has run past its length, the dancer snaps to standby with no fade
        // requested.
        if (animationInfo.length < animationInfo.time)
        {
            dgAniLib.instance.playAnimation(ch.GetComponent<dgDancerController>().m_modelAni, DGPLAYERSTANDBY, 0f);
        }

        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
            if (vpEventController.sInstance.isInShowTime)
                return;
            ch.GetComponent<dgDancerController>().MoveToNormalPoint(ch.RoleData.char_guid);
        }
    }

    /// <summary>
    /// ClampForever holds each dancer on its clip's last frame instead of looping. Dancers whose
    /// model lacks the clip are left as they are.
    /// </summary>
    public void PlaySpecialAnim()
    {
        if (dancerObj == null)
            dancerObj = GameObject.Find("/Game/Dancers");

        CharacterData[] objChildren = dancerObj.GetComponentsInChildren<CharacterData>();
        foreach (CharacterData ch in objChildren)
        {
			string otherAction = GetPlayerPlayAnimation(ch.RoleData);
            AnimationState animationInfo = ch.GetComponent<dgDancerController>().m_modelAni[otherAction];
            if (animationInfo == null)
                continue;
            animationInfo.wrapMode = WrapMode.ClampForever;
            dgAniLib.instance.playAnimation(ch.GetComponent<dgDancerController>().m_modelAni, otherAction);
        }
    }

	/// <summary>
	/// A girl clip set to "Empty" means no gendered pair was assigned, so the shared current clip
	/// is used. Otherwise sex 0 gets the boy clip and any other value gets the girl clip.
	/// </summary>
	public string GetPlayerPlayAnimation(Role playerCD)
	{
		string selfAction = string.Empty;
		if (m_grilAnimation != "Empty") {
			if (playerCD.sex == 0) {
				selfAction = m_boyAnimation;
			} else {
				selfAction = m_grilAnimation;
			}
			return selfAction;
		} else {
			return m_curPlayingAnim;
		}
	}

    private void UpdateSelfComboParticle()
    {
        int combo = dgUIComboController.sInstance.m_combo;
        // A combo above 2 keeps the follow particle on. Example: combo 3 adds it, and combo 2
        // clears it.
        if(combo > 2)
            dgDanceParticleControl.sInstance.AddDanceingFollowParticle(this.gameObject, GameMain.instance.GetLocalRoleData().sex, GameMain.instance.m_localCharGUID);
        else
            dgDanceParticleControl.sInstance.ClearFollowParticle(this.gameObject, GameMain.instance.m_localCharGUID);
    }

    private void UpdateOtherComboParticle(CharacterData ch)
    {
        int combo = gStaticFun.GetPlayerComboNum(ch.RoleData.char_guid);
        if (combo > 2)
            dgDanceParticleControl.sInstance.AddDanceingFollowParticle(ch.gameObject, ch.RoleData.sex, ch.RoleData.char_guid);
        else
            dgDanceParticleControl.sInstance.ClearFollowParticle(ch.gameObject, ch.RoleData.char_guid);
    }

    /// <summary>
    /// 备用动作资源库
    /// </summary>
    private string GetPlayerFailAnimation(byte sex)
    {
        // Sex 0 selects the male fail clip; any other value selects the female one.
        if (sex == 0)
            return "_M_S_fail";
        else
            return "_F_S_fail";
    }

    private string GetPlayerStandAnimation(byte sex)
    {
		// Game define 1 is a ';' list of standby clips indexed by sex.
		string animname = GameDefine.GetGameDefine(1);
		string[] animnames = animname.Split (new char[]{';'});
        return animnames[sex];
    }


    public int GetFaidIndex()
    {
        return m_failedIndex;
    }

    public void TurnRound(bool isOpen)
    {

        if (dancerObj == null)
            dancerObj = GameObject.Find("/Game/Dancers");

        CharacterData[] objChildren = dancerObj.GetComponentsInChildren<CharacterData>();

        foreach (CharacterData ch in objChildren)
        {
            // Each dancer's own controller runs the coroutine, so the turns proceed in parallel.
            ch.GetComponent<dgDancerController>().ExecuteTurnRound(isOpen,ch.RoleData.sex,ch.gameObject);
        }
    }

    public void ExecuteTurnRound(bool isOpen,byte sex, GameObject player)
    {
        // Sex 0 turns by the given angle and other values turn the opposite way. Example: isOpen
        // with sex 1 gives -90.
        float degree = isOpen ? 90 : -90;
        float faceDegree = sex == 0 ? degree : -degree;
        StartCoroutine(DoTrunRound(player,faceDegree));
    }


    IEnumerator DoTrunRound(GameObject player,float EulerAngles)
    {
        // This yields 15 steps 0.02s apart, each turning by a fifteenth of the angle; the count is
        // the float truncated to 15.
        float times = 15.000001f;
        float element = EulerAngles / times;
        int indexs = (int)times;
        // The x and z angles are captured once and re-applied on every step, so only the yaw
        // accumulates.
        float xx = player.transform.localEulerAngles.x;
        float zz = player.transform.localEulerAngles.z;

        for (int i = 0; i < indexs; i++)
        {
            player.transform.localEulerAngles = new Vector3(xx, player.transform.localEulerAngles.y + element, zz);
            yield return new WaitForSeconds(0.02f);
        }

    }

    public void ShowPlayerParticle(uint guid, bool isHide)
    {
        if (dancerObj == null)
            dancerObj = GameObject.Find("/Game/Dancers");

        CharacterData[] objChildren = dancerObj.GetComponentsInChildren<CharacterData>();
        foreach (CharacterData ch in objChildren)
        {
            if (ch.RoleData.char_guid == guid)
            {
                if (isHide)
                    HidePlayerParticle(guid);
                else
                    ShowComboParticle(ch.gameObject, guid, ch.RoleData.sex);
                // Only the first dancer with the matching guid is handled.
                break;
            }
        }
    }

    public void HidePlayerParticle(uint guid)
    {
        if (comboParticle.ContainsKey(guid) && comboParticle[guid] != null)
        {
            // A one-second end effect is spawned where the persistent effect was. The persistent
            // effect is then destroyed and its slot nulled.
            GameObject endPatri = Instantiate(ResManager.Load("Effect/Particles/allcombo_jieshu")) as GameObject;
            endPatri.transform.position = comboParticle[guid].transform.position;
            Destroy(endPatri, 1.0f);
            GameObject OBJ = (GameObject)comboParticle[guid];
            Destroy(OBJ);
            comboParticle[guid] = null;
        }
    }

    private void ShowComboParticle(GameObject player,uint guid,byte sex)
    {
        if (!comboParticle.ContainsKey(guid))
        {
            string roleName = GetRoleName(sex);

            // A short birth effect lasting one second and a persistent effect both follow the
            // Bip01 bone under the sex-specific model child. The persistent one is parented to the
            // player and recorded per guid.
            GameObject endPatri = Instantiate(ResManager.Load("Effect/Particles/allcombo_chusheng")) as GameObject;
            endPatri.GetComponent<FollowSkin>().SetFollowSkin(player.transform.FindChild(GetRoleName(sex) + "/Bip01").gameObject, 1.2f);
            Destroy(endPatri, 1.0f);

            GameObject startPatri = Instantiate(ResManager.Load("Effect/Particles/allcombo_chixu")) as GameObject;
            startPatri.GetComponent<FollowSkin>().SetFollowSkin(player.transform.FindChild(GetRoleName(sex) + "/Bip01").gameObject, 1.2f);
            startPatri.transform.parent = player.transform;
            comboParticle.Add(guid, startPatri);
        }
    }

    /// <summary>
    /// Picks the child model name by sex: 0 gives the first name, any other value gives the second.
    /// </summary>
    private string GetRoleName(byte sex)
    {
        return sex == 0 ? "ceshi_nan_001_modle" : "ceshi_nv_003_modle";
    }
}
