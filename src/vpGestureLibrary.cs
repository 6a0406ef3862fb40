/*
 * Parses a music's beat-map text into vpSection rows and plays them back against uTimer. Loading
 * clears the shared m_secList, m_curIndex and ScoreConfig.HashDifficutyValue. Each row becomes one
 * section; gesture digits are attached to an earlier row. loadDefault then picks one fallback
 * animation table and primes the animation control. Each frame, update advances at most one
 * section when its time is reached. That section's event, particles, mouth effect, camera route
 * and animation are fired, and vpGestureManager is asked to build its prompts after a short delay.
 * The class is a lazily created singleton, so all callers share this state.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class vpSection {
	public bool m_isKey;		//该小节是否有手势
	public ArrayList m_gesList = new ArrayList();		//存储的手势对象
	public ArrayList m_partnerGesList = new ArrayList();  //浪漫模式存储伙伴的手势
	/// <summary>
	/// Loaders store the file's 1-based number minus one, so the first row is index 0.
	/// </summary>
	public int m_index;		//在所有手势中的序号
	/// <summary>
	/// Set to index × 240/BPM − 30/BPM: four beats per bar minus half a beat. At 120 BPM, index 2
	/// gives 4 − 0.25 = 3.75 s.
	/// </summary>
	public float m_time;		//手势出现的时间
	public int m_length = 0;		//手势跳数
	public vpEventType m_event = vpEventType.kNone;		//对应的事件
	public string m_cameraRouteName;		//对应的相机移动路线

    public string m_mouthEffect;                    //镜头结束之后的上嘴唇全屏动画
    public string m_eyeEffect;                      //镜头结束之后的下嘴唇结束动画

	public string m_animation;  //动作组编号  格式为 1;2
	public string m_partnerAnim;  //浪漫模式伙伴动作组编号
	public string m_sceneParticle;  //场景中的粒子特效

}

public class vpGestureLibrary {

    /// <summary>
    /// Maps a section index (first column of the default file) to a fallback animation id, used
    /// when the chosen animation is missing from the model.
    /// </summary>
    public Dictionary<int, string> m_defaultDic = new Dictionary<int, string>();

    private GameObject m_localPlayer;

    public ArrayList m_secList = new ArrayList();

	private static vpGestureLibrary sInstance = null;
	/// <summary>
	/// Loaders reset this to 0. updateElement only ever checks m_curIndex + 1, so row 0 itself is
	/// never triggered through it.
	/// </summary>
	public int m_curIndex = 1;
	/// <summary>
	/// Countdown before the pending prompts are created; set by updateElement and consumed in
	/// update.
	/// </summary>
	private float m_timer;
	
	/// <summary>
	/// Set when the section just reached has gestures; cleared once its prompts are created.
	/// </summary>
	bool m_isCreate = false;
	/// <summary>
	/// Created on first call; every caller shares the same section list and index.
	/// </summary>
	public static vpGestureLibrary getInstance(){
		if(sInstance == null){
			sInstance = new vpGestureLibrary();
		}
		return sInstance;
	}

    public bool m_isEffective = true;
	
	
	//舞曲木头人难度等级的下标对应的数值
	public static Hashtable HashDifficultyValue = new Hashtable();
	/// <summary>
	/// Looks up how many gesture digits the row numbered m_curIndex listed; this is keyed by that
	/// row, not by the earlier row the gestures were attached to. Returns 1 when that row listed
	/// none.
	/// </summary>
	public int GetDifficultyValue()
	{
		if (ScoreConfig.HashDifficutyValue.ContainsKey(m_curIndex.ToString()))
		{
			int valueInt = (int)ScoreConfig.HashDifficutyValue[m_curIndex.ToString()];
			return valueInt;
		}
		return 1;
	}

    /// <summary>
    /// Local dance reads map files here; otherwise the start request is sent through ProNetWorkMsg.
    /// </summary>
    public void requestGestureFromServer() {
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance) {
            localPlayerMusic(gStaticVarNew.instance.sMusicId);
        }
        else {
            ProNetWorkMsg.ReqStartDance(gStaticVarNew.instance.sMusicId);
        }
    }

    /// <summary>
    /// Chooses a loader by dance mode and enters the dance scene only on success. A mode not listed
    /// here leaves hasResult false and only logs an error.
    /// </summary>
    private void localPlayerMusic(int id)
    {
		bool hasResult = false;
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kNormal) {
            if (tpTapLibrary.getInstance().loadTap(id)) {
                hasResult = true;
            }
        }
		else if (gStaticVarNew.instance.sDanceMode == DanceMode.kRhythm) {
            if (dgGestureLibrary.getInstance().loadGesture(id)) {
                hasResult = true;
            }
        }
		else if (gStaticVarNew.instance.sDanceMode == DanceMode.kVisualPad) {
            // load always returns true without waiting for the map content callback, so this mode
            // changes scene right away.
            if (vpGestureLibrary.getInstance().load(id)) {
                hasResult = true;
            }
        }
        else if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
            if (vpGestureLibrary.getInstance().loadRomantic(id))
            {
                hasResult = true;
            }
        }
		else if (gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment)
		{
			if (vpGestureLibrary.getInstance().loadAppointment(id))
			{
				hasResult = true;
			}
		}
		if (hasResult)
		{
			GameMain.instance.ChangeScene(_enScene.DanceGame);
		}
		else
		{
			Debug.LogError("Gesture <"+ id +"> is error!");
		}
    }

	// 4 Visual Pad
	public bool loadAppointment(int musicID)
	{
		try
		{
			m_curIndex = 0;
			m_secList.Clear();
			ScoreConfig.HashDifficutyValue.Clear();
			string musicTapFileName = GameData.instance.GetFileName(musicID);
			TextAsset file = ResManager.Load("Configs/" + musicTapFileName) as TextAsset;
			char[] delimiterStr = { '\r', '\n' };
			// Dropping empty entries removes the blank strings between \r and \n; j starts at 1 to
			// skip the first remaining line as a header.
			string[] str = file.text.Split(delimiterStr, StringSplitOptions.RemoveEmptyEntries);
			for (int j = 1; j < str.Length; j++) {
				string data = str[j].ToString();
				if (data.Trim().Length == 0 || data.Trim()[0] == '#') {
					continue;
				}
				
				char[] delimeterChars = {','};
				string[] dataContent = data.Split(delimeterChars);
				if (dataContent.Length > 0) {
					vpSection sec = new vpSection();
					int count = 0;
					foreach (string param in dataContent) {
						string tmpParam = param.Trim();
						// An empty field still advances count, so later fields keep their column
						// positions.
						if (string.IsNullOrEmpty(tmpParam)) {
							count++;
							continue;
						}
						switch (count) {
						case 0:
							sec.m_index = int.Parse(tmpParam) - 1;
							break;
						case 1:
							// Uses m_index from column 0, so column 0 must come first and hold a
							// number; the content of column 1 itself is ignored.
							sec.m_time = (float)sec.m_index * 240f/gStaticVarNew.instance.sMusicBPM - 30f/gStaticVarNew.instance.sMusicBPM;
							break;
						case 2:
							//该小节有手势
							vpSection tmpSection = (vpSection)(m_secList[m_secList.Count - gStaticVarNew.instance.sMusicSpRoud]);
							tmpSection.m_isKey = true;
							for (int i = 0; i < tmpParam.Length; i++) {
								// Each character minus '0' becomes a gesture type with no range
								// check: "1203" adds 1, 2, 0, 3.
								tmpSection.m_gesList.Add((vpGesType)(tmpParam[i] - '0'));
							}
							tmpSection.m_gesList.TrimToSize();
							
							if (tmpParam.Length != 0)
								ScoreConfig.HashDifficutyValue.Add(sec.m_index.ToString(), tmpParam.Length);
							break;
						case 3:
							sec.m_event = (vpEventType)(int.Parse(tmpParam));
							break;
						case 4:
							if (!string.IsNullOrEmpty(tmpParam)) {
								sec.m_cameraRouteName = tmpParam;
							}
							else {
								sec.m_cameraRouteName = "Empty";
							}
							break;
						case 5:
							if (string.IsNullOrEmpty(tmpParam)) {
								sec.m_animation = "Empty";
							}
							else {
								sec.m_animation = tmpParam;
							}
							break;
						case 6:
							//当前场景特效
							if (!string.IsNullOrEmpty(tmpParam)) {
								sec.m_sceneParticle = tmpParam;
							}
							break;
						default:
							break;
						}
						count++;
					}
					
					m_secList.Add(sec);
				}
			}
			
			m_secList.TrimToSize();
			loadDefault(m_secList.Count);
		}
		catch (Exception e)
		{
			// A missing or non-text asset gives a null file and then a NullReferenceException.
			// Parse errors also land here. Rows parsed before the failure stay in m_secList.
			Debug.LogError(e.ToString());
			return false;
		}
		return true;
	}

    //浪漫模式专用
    public bool loadRomantic(int musicId)
    {
		try {
			m_curIndex = 0;
			m_secList.Clear();
			ScoreConfig.HashDifficutyValue.Clear();
			// The path is Music/<music name up to its first dot>/<MOD file name up to its first
			// dot>; for example, "song.ogg" becomes "song".
			string musicTapFileName = GameData.instance.getMusicData(musicId).MODFile;
			string[] splitName = musicTapFileName.Split(new char[] { '.' });

			string name = GameData.instance.GetMusicName(musicId);
			string[] musicName = name.Split(new char[] { '.' });
			string path = "Music/" + musicName[0] + "/" + splitName[0];
			Debug.Log("music path " + path);
			TextAsset file = ResManager.Load(path) as TextAsset;

			char[] delimiterStr = { '\r', '\n' };
			string[] str = file.text.Split(delimiterStr, StringSplitOptions.RemoveEmptyEntries);
			for (int j = 1; j < str.Length; j++)
			{
				string data = str[j].ToString();
				if (data.Trim().Length == 0 || data.Trim()[0] == '#')
				{
					continue;
				}

				char[] delimeterChars = { ',' };
				string[] dataContent = data.Split(delimeterChars);
				if (dataContent.Length > 0)
				{
					vpSection sec = new vpSection();
					int count = 0;
					foreach (string param in dataContent)
					{
						string tmpParam = param.Trim();
						if (string.IsNullOrEmpty(tmpParam))
						{
							count++;
							continue;
						}
						switch (count)
						{
							case 0:
								sec.m_index = int.Parse(tmpParam) - 1;
								break;
							case 1:
								sec.m_time = (float)sec.m_index * 240f / gStaticVarNew.instance.sMusicBPM - 30f / gStaticVarNew.instance.sMusicBPM;
								break;
							case 2:
								//该小节有手势
								vpSection tmpSection = (vpSection)(m_secList[m_secList.Count - gStaticVarNew.instance.sMusicSpRoud]);
								tmpSection.m_isKey = true;
								for (int i = 0; i < tmpParam.Length; i++)
								{
									tmpSection.m_gesList.Add((vpGesType)(tmpParam[i] - '0'));
								}
								tmpSection.m_gesList.TrimToSize();

								if (tmpParam.Length != 0)
									ScoreConfig.HashDifficutyValue.Add(sec.m_index.ToString(), tmpParam.Length);
								break;
							case 3:
								//浪漫模式的伙伴小节
								vpSection partnerSection = (vpSection)(m_secList[m_secList.Count - gStaticVarNew.instance.sMusicSpRoud]);
								partnerSection.m_isKey = true;
								for (int i = 0; i < tmpParam.Length; i++)
								{
									partnerSection.m_partnerGesList.Add((vpGesType)(tmpParam[i] - '0'));
								}
								partnerSection.m_partnerGesList.TrimToSize();
								break;
							case 4:
								sec.m_event = (vpEventType)(int.Parse(tmpParam));
								break;
							case 5:
								if (!string.IsNullOrEmpty(tmpParam))
								{
									sec.m_cameraRouteName = tmpParam;
								}
								else
								{
									sec.m_cameraRouteName = "Empty";
								}
								break;
							case 6:
								if (string.IsNullOrEmpty(tmpParam))
								{
									sec.m_animation = "Empty";
								}
								else
								{
									sec.m_animation = tmpParam;
								}
								break;
							case 7:
								//当前场景特效
								if (!string.IsNullOrEmpty(tmpParam))
								{
									sec.m_sceneParticle = tmpParam;
								}
								break;
						}
						count++;
					}

					m_secList.Add(sec);
				}
			}

			m_secList.TrimToSize();
			loadDefault(m_secList.Count);
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
			return false;
		}
		return true;
    }
	
	void loadDefault(int length)
	{
		m_defaultDic.Clear();

		// The integer range excludes its upper bound, so the seed is 1, 2 or 3.
		int seed = UnityEngine.Random.Range(1, 4);
		
		TextAsset file = (TextAsset)ResManager.Load("Music/default/dafault_mixdg_" + seed);
		char[] delimiterStr = { '\r', '\n' };
		string[] str = file.text.Split(delimiterStr, StringSplitOptions.RemoveEmptyEntries);
		// Reads at most one row per section after the header: 50 sections and a 40-line file read
		// 39 rows.
		int cnt = Mathf.Min(length, str.Length - 1);
		for (int j = 1; j <= cnt; j++) {
			char[] delimeterChars = { ',' };
			string[] dataContent = str[j].Split(delimeterChars);
			// Each row needs at least two comma fields. A repeated first column makes
			// Dictionary.Add throw.
			int second = int.Parse(dataContent[0].Trim());
			string id = dataContent[1].Trim();
			//缓存两种数据
			m_defaultDic.Add(second, id);
		}
        // The animation control is primed only after the fallback table is filled, on every
        // successful parse.
        GameMain.instance.m_AnimControl.InitGroupList();
        GameMain.instance.m_AnimControl.LoadingDanceingAnims(0);
	}
	
	
	public void ansycLoad(int musicID)
	{
		Music music = GameData.instance.getMusicData(musicID);
		Debug.LogWarning("MMMMMMMMM vpGestureLibrary :GetTypeContent");
		// Parsing happens in OnAnsycLoadMusic whenever GetMODContent invokes it with the text.
		music.GetMODContent(OnAnsycLoadMusic);
	}
	
	/// <summary>
	/// Same column layout as loadRomantic, but column 3 is skipped. There is no try here, so a
	/// parse error propagates out of the callback.
	/// </summary>
	void OnAnsycLoadMusic(string text)
	{
		m_curIndex = 0;
		m_secList.Clear();
		ScoreConfig.HashDifficutyValue.Clear();
		
		char[] delimiterStr = {'\r', '\n'};
		string[] str = text.Split(delimiterStr, StringSplitOptions.RemoveEmptyEntries);
		for (int j = 1; j < str.Length; j++) {
			string data = str[j].ToString();
			if (data.Trim().Length == 0 || data.Trim()[0] == '#') {
				continue;
			}
			
			char[] delimeterChars = {','};
			string[] dataContent = data.Split(delimeterChars);
			if (dataContent.Length > 0) {
				vpSection sec = new vpSection();
				int count = 0;
				foreach (string param in dataContent) {
					string tmpParam = param.Trim();
					if (string.IsNullOrEmpty(tmpParam)) {
						count++;
						continue;
					}
					switch (count) {
					case 0:
						sec.m_index = int.Parse(tmpParam) - 1;
						break;
					case 1:
						sec.m_time = (float)sec.m_index * 240f/gStaticVarNew.instance.sMusicBPM - 30f/gStaticVarNew.instance.sMusicBPM;						
						break;
					case 2:
						//该小节有手势
						vpSection tmpSection = (vpSection)(m_secList[m_secList.Count - gStaticVarNew.instance.sMusicSpRoud]);
						tmpSection.m_isKey = true;
						for (int i = 0; i < tmpParam.Length; i++) {
							tmpSection.m_gesList.Add((vpGesType)(tmpParam[i] - '0'));
						}														
						tmpSection.m_gesList.TrimToSize();
						
						if (tmpParam.Length != 0)
							ScoreConfig.HashDifficutyValue.Add(sec.m_index.ToString(), tmpParam.Length);
						break;
					case 3:
						//浪漫模式的伙伴小节		暂时没用
						break;
						
					case 4:
						sec.m_event = (vpEventType)(int.Parse(tmpParam));
						break;
					case 5:
						if (!string.IsNullOrEmpty(tmpParam)) {
							sec.m_cameraRouteName = tmpParam;
						}
						else {
							sec.m_cameraRouteName = "Empty";
						}
						break;
					case 6:
						
						if (string.IsNullOrEmpty(tmpParam)) {
							sec.m_animation = "Empty";
						}
						else {
							sec.m_animation = tmpParam;
						}
						break;
					case 7:
						//当前场景特效
						if (!string.IsNullOrEmpty(tmpParam)) {
							sec.m_sceneParticle = tmpParam;
						}
						break;
					default:
						break;
					}
					count++;
				}
				
				m_secList.Add(sec);
			}
		}
		
		m_secList.TrimToSize();
		loadDefault(m_secList.Count);
	}

	//加载原项目专用的文本
	public bool load(int musicId, LorbeVioBuffer msg = null, int count = 0)
	{
	
		// The extra parameters are ignored, and success is reported before the content is parsed.
		ansycLoad(musicId);
		return true;
	}
	
	public void update()
	{
		updateElement();
		// The prompts of a section with gestures come m_timer seconds after it starts; the
		// romantic mode first draws the places of both partners' prompts.
		if (m_isCreate) {
			m_timer -= Time.deltaTime;
			if (m_timer <= 0) {
				m_isCreate = false;
				if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic) {
					// SetRandomElement must run first because both create calls draw their indices
					// from the pool it refills; the self section draws before the partner takes
					// the rest.
					vpGestureManager.sInstance.SetRandomElement();
					vpGestureManager.sInstance.createRomanticSelfSection();
					vpGestureManager.sInstance.createRomanticPartnerSection();
				}
				else {
					vpGestureManager.sInstance.createSection();
				}
			}
		}
	}
	

    public int CurSectionID {
        get {
            return m_curIndex;
        }
    }
	
	void updateElement()
	{
		// Only the next section is tested, so if the timer skips past several sections they
		// trigger on successive frames.
		int checkIndex = m_curIndex + 1;
		if (checkIndex < m_secList.Count) {
			vpSection sec =  (vpSection)m_secList[checkIndex];

			if (uTimer.instance.timer >= sec.m_time)
			{
				m_curIndex = checkIndex;	//时间到下一个手势，当前手势序号加1
				SetAnimationGroupName(sec);

				if (sec.m_event != vpEventType.kNone)
				{
					vpEventController.sInstance.addEvent(sec.m_event);
				}
				if (sec.m_sceneParticle != null)
				{
					// Several effects can be listed with ';'; they are all skipped when no
					// DgSceneManager exists.
					char[] delimeterChars = { ';' };
					string[] effectName = sec.m_sceneParticle.Split(delimeterChars);
					for (int i = 0; i < effectName.Length; i++)
					{
                        if (DgSceneManager.sInstance != null)
                        {
                            DgSceneManager.sInstance.ProEffectByName(effectName[i]);
                        }
					}
				}

                dgSceneEffect.sInstance.addMouthEvent(sec.m_mouthEffect);

				if (sec.m_cameraRouteName != null)
				{
					dgSceneEffect.sInstance.addCameraEvent(sec.m_cameraRouteName);
				}

				//每段舞曲结束都会调用这个函数，检查是否达到mvp数，刷新画面
				dgDanceParticleControl.sInstance.UpdateTeamFoodParticle();
				// update calls this before checking m_isCreate, so a zero delay builds the prompts
				// in the same frame. Game types other than normal and special keep the old
				// m_timer.
				if (sec.m_gesList.Count > 0) {
					m_isCreate = true;
					if (vpGestureManager.sInstance.gameType == vpGameType.kSpecial) {
						m_timer = 0;
					}
					else if (vpGestureManager.sInstance.gameType == vpGameType.kNormal) {
						m_timer = 0.4f;
					}
				}
			}
		}
	}
	
	public vpSection getSection()
	{
		// Returns the section only if it has its own gestures. A section with partner gestures
		// only yields null, so no prompts are built for it.
		vpSection sec = (vpSection)m_secList[m_curIndex];
		if (sec.m_gesList.Count > 0) {
			return sec;
		}
		return null;
	}

	//浪漫模式 获取本地玩家
	private GameObject GetLocalPlayer()
	{
		// Found by scene path and cached in m_localPlayer on first use by SetAnimationGroupName.
		GameObject danceRootNode = GameObject.Find("/Game/Dancers");
		gsStanceMananger stanceMananger = danceRootNode.GetComponent<gsStanceMananger>();
		return stanceMananger.GetPlayer(GameMain.instance.m_localCharGUID);
	}

    private void SetAnimationGroupName(vpSection sec) {

        if (m_localPlayer == null) {
            m_localPlayer = GetLocalPlayer();
        }

		if (sec.m_animation != null) {

            // The whole field is parsed as one integer, and a random variant index is drawn per
            // section index.
            int animationId = int.Parse(sec.m_animation);
            int randomId = RandomAnimControl.instance.GetRandomIndex(sec.m_index);

            dgDancerController m_dance = m_localPlayer.GetComponent<dgDancerController>();

            if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
            {
                string grilAnim = RandomAnimControl.instance.GetFemaleRandom(randomId, animationId);
                // A female animation of "empty" means this group has no pair version, so only the
                // single animation is set.
                if (grilAnim != "empty")
                {
                    m_dance.SetBoyAnimation = RandomAnimControl.instance.GetMaleRandom(randomId, animationId);
                    m_dance.SetGrilAnimation = grilAnim;
                }
                else {
                    m_dance.SetNoramlAnimation = RandomAnimControl.instance.GetMaleRandom(randomId, animationId);
                }
            }
            else {
                m_dance.SetNoramlAnimation = RandomAnimControl.instance.GetMaleRandom(randomId, animationId);
            }

            //改成随机动作的时候
            if (!dgAniLib.instance.isExist(m_dance.m_modelAni, m_dance.SetNoramlAnimation)) {
                // The fallback id comes from m_defaultDic, which throws if the loaded default file
                // had no row for this index.
                SetDefaultGroupName(sec.m_index, int.Parse(m_defaultDic[sec.m_index]));
            }
		}
	}

    /// <summary>
    /// Applies the same male/female selection as SetAnimationGroupName, with the fallback animation
    /// id.
    /// </summary>
    private void SetDefaultGroupName(int index,int animationId) {

        int randomId = RandomAnimControl.instance.GetRandomIndex(index);

        dgDancerController m_dance = m_localPlayer.GetComponent<dgDancerController>();

        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic) {

            string grilAnim = RandomAnimControl.instance.GetFemaleRandom(randomId, animationId);
            if (grilAnim != "empty") {
                m_dance.SetBoyAnimation = RandomAnimControl.instance.GetMaleRandom(randomId, animationId);
                m_dance.SetGrilAnimation = grilAnim;
            }
            else {
                m_dance.SetNoramlAnimation = RandomAnimControl.instance.GetMaleRandom(randomId, animationId);
            }
        }
        else {
            m_dance.SetNoramlAnimation = RandomAnimControl.instance.GetMaleRandom(randomId, animationId);
        }
    }
}
