/*
 * Drives a dance result screen. After a short delay it counts the score label up from zero in
 * fixed steps while the label pulses in scale. It then reveals money, stars, experience and the
 * buttons through a chain of timed Invoke calls. Start seeds the play counts and rewards from
 * static game state. The button reveal also picks the master or all-combo badge, then saves
 * results for local play and for push-map stages that were passed. Buttons and panel moves do
 * nothing until that reveal, and the replay and next-music handlers remove the dancer controller
 * before changing scene.
 */
using UnityEngine;
using System;

public class dgLocalDanceEnding : MonoBehaviour
{
	private bool m_agreeUseButton = false;
	
	public GameObject m_firstPanel = null;
	public GameObject m_secondPanel = null;
	
	/// <summary>
	/// Score added on each FixedUpdate; InitScroe sets it to m_updateScroe/50, so the default 14000
	/// gives 280 per step.
	/// </summary>
	private float m_scroeframe = 0f;
	private float m_curScroe = 0f;
	private bool m_isUpdateScroe = false;
	
	private int m_expNum = 0;
	private int m_moneyNum = 0;
	private int m_lightStar = 0;
	
	public float m_updateScroe = 14000f;	
	
	/// <summary>
	/// Final score the label counts up to; InitSlefData overwrites this starting value with the
	/// real score.
	/// </summary>
	private float m_testSelfScroe = 11450F;
	
	public UILabel m_scoreLabel = null;
	
	//缩放状态机
	private int m_scoreScaleState = 0;
	/// <summary>
	/// Base scale of the score label, captured once in InitScroe; the pulse grows the label to
	/// 1.25x, settles it at 1.2x and then returns it here.
	/// </summary>
	private Vector3 m_scoreLabelScale = Vector3.zero;
	private Vector3 m_scoreTargetScale = Vector3.zero;
	private Vector3 m_scoreInterim = Vector3.zero;

	public subEndingPanel_Star[] m_StarArray;
	
	public UISlicedSprite m_comboIcon = null;
	private int m_statState = 0;
	private int m_miss = 0;
	private int m_great = 0;
	private int m_good = 0;
	private int comboType = 0;
	/// <summary>
	/// Base scale of the combo icon, captured when the icon is shown and used as the end point of
	/// its pop-in tweens.
	/// </summary>
	private Vector3 m_comboVec = Vector3.zero;
	private Vector3 m_secondVec = Vector3.zero;
	
	/// <summary>
	/// Set while the all-combo icon runs its first tween, so Update can start the second tween once
	/// the icon reaches m_secondVec.
	/// </summary>
	private bool m_needCheckMasterScale = false;
	
	public GameObject m_moneyControl = null;
	public GameObject m_starControl = null;
	public UILabel m_moneyLabel = null;
	public UILabel m_starLabel = null;
	public GameObject m_replayButton = null;
	public GameObject m_NextPanelButton = null;
	public GameObject m_NextSceneButton = null;
	
	//新玩法开关控件
	public BoxCollider m_dragCollider = null;
	public BoxCollider m_replayCollider = null;
	public BoxCollider m_NextSceneCollider = null;
	public BoxCollider m_NextPanelCollider = null;
	
	private bool m_agreeChangePanel = false;
	
	public UILabel m_prefect_label = null;
	public UILabel m_creat_label = null;
	public UILabel m_good_label = null;
	public UILabel m_miss_label = null;
	public UILabel m_maxCombo = null;	//连击数
	public UILabel m_accuracy = null;	//命中率
	
	public subEndingPanel_badge[] badges;
	
	void Start()
	{
		UpdatePanelPos();
		InitScroe();
		
		
		InitSlefData();
		
		// The count-up and its scale pulse start half a second after the screen opens.
		Invoke("InvokeStartUpdateScore",0.5f);
	}
	
	#region 更新数据
	private void InitScroe()
	{
		// Dividing by 50 means a score equal to m_updateScroe takes 50 fixed steps, which is one
		// second at Unity's default 0.02 s fixed timestep.
		m_scroeframe = m_updateScroe/50;
		
		m_scoreLabelScale = m_scoreLabel.transform.localScale;
		m_scoreTargetScale = new Vector3(m_scoreLabelScale.x*1.2f,m_scoreLabelScale.y*1.2f,m_scoreLabelScale.z*1.2f);
		m_scoreInterim = new Vector3(m_scoreLabelScale.x*1.25f,m_scoreLabelScale.y*1.25f,m_scoreLabelScale.z*1.25f);
		
		// The combo badge stays hidden until ShowComboOfMaster decides whether one was earned.
		m_comboIcon.gameObject.active = false;
		
		// Colliders stay off so no button or drag works during the animation; AgreeButtonControl
		// turns them back on.
		DisableButtonControl();
	}
	
	private void InitSlefData()
	{
		m_testSelfScroe = gStaticFun.GetSelfScore();
		m_expNum = ExpConfig.iExpValue;
		m_moneyNum = ExpConfig.iBGold;
		m_lightStar = gStaticFun.GetStarNum();
		
		// Also loads the miss, great and good counts that CheckComboType reads later.
		ShowPlayResult();
	}
	#endregion
	
	void Update()
	{
		CheckMasterScale();	//全连击的图片
	}
	
	void FixedUpdate()
	{
		if(m_isUpdateScroe)
		{
			UpdateEndingScore();
			
			CheckScoreScale();	//检测梯形跳动状态机
		}
	}
	
	#region 更新分数
	/// <summary>
	/// Updates the ending score.
	/// </summary>
	private void UpdateEndingScore()
	{
		// For example, a score of 11450 at 280 per step gives 11200 after step 40 and 11480 after
		// step 41, which is clamped to 11450 below before the label is written.
		m_curScroe += m_scroeframe;
		if(m_curScroe >= m_testSelfScroe)
		{
			//特效
			ShowColorControl(m_moneyControl);
			ShowMoneyLabel();	//金钱文本
			
			// Clearing the flag stops FixedUpdate from calling this again, so this branch and its
			// reveal chain run once.
			m_isUpdateScroe = false;
			
			m_curScroe = m_testSelfScroe;
			
			// State 3 shrinks the label from 1.2x back to its base scale.
			SetScoreTweenScaleState(3);
			
			ShowStarEffect(m_lightStar);	//星星特效
		}
		
		m_scoreLabel.text = m_curScroe.ToString();
	}
	
	private void InvokeStartUpdateScore()
	{
		m_isUpdateScroe = true;
		
		// State 1 grows the label from base to 1.25x over 0.3 s; CheckScoreScale moves it on to
		// state 2.
		SetScoreTweenScaleState(1);
	}
	
	/// <summary>
	/// Each state replaces the label's TweenScale with a new one built from the per-state tables
	/// below; an unknown state gives zero duration and zero vectors.
	/// </summary>
	private void SetScoreTweenScaleState(int state)
	{
		m_scoreScaleState = state;
		
		RemoveScoreTweenScale(m_scoreLabel.gameObject);
		
		TweenScale tweenScale = m_scoreLabel.gameObject.AddComponent<TweenScale>();
		tweenScale.duration = GetScoreStateDuration(state);
		
		tweenScale.from = GetScroeStateFrom(state);
		
		tweenScale.to = GetScoreStateTo(state);
	}
	
	private float GetScoreStateDuration(int state)
	{
		float duration = 0f;
		
		switch(state)
		{
		case 1:
			duration = 0.3f;
			break;
			
		case 2:
			duration = 0.07f;
			break;
			
		case 3:
			duration = 0.03f;
			break;
		}
		
		return duration;
	}
	
	/// <summary>
	/// Waits for state 1 to reach 1.25x and then starts state 2 (1.25x to 1.2x); Unity's Vector3 ==
	/// allows small float differences, so the tween's end scale matches. Once state 3 has begun,
	/// nothing more is switched.
	/// </summary>
	private void CheckScoreScale()
	{		
		if(m_scoreScaleState == 3) return;
		
		if(m_scoreLabel.transform.localScale == m_scoreInterim)
		{
			SetScoreTweenScaleState(2);
		}
	}
	
	private Vector3 GetScroeStateFrom(int state)
	{
		Vector3 tempVec = Vector3.zero;
		switch(state)
		{
			case 1:
			tempVec = m_scoreLabelScale;
			break;
			
			case 2:
			tempVec = m_scoreInterim;
			break;
			
			case 3:
			tempVec = m_scoreTargetScale;
			break;
		}
		return tempVec;
	}
	
	private Vector3 GetScoreStateTo(int state)
	{
		Vector3 tempVec = Vector3.zero;
		switch(state)
		{
			case 1:
			tempVec = m_scoreInterim;
			break;
			
			case 2:
			tempVec = m_scoreTargetScale;
			break;
			
			case 3:
			tempVec = m_scoreLabelScale;
			break;
		}
		return tempVec;
	}
	
	/// <summary>
	/// Removes the existing TweenScale, if any, so the newly added tween alone drives the scale;
	/// the combo icon uses this too.
	/// </summary>
	private void RemoveScoreTweenScale(GameObject control)
	{
		TweenScale tweenScale = control.GetComponent<TweenScale>();
		if(tweenScale != null)
		{
			GameObject.Destroy(tweenScale);
		}
	}
	#endregion
	
	#region 星星特效 界面滑动
	private void ShowStarEffect(int effectNum)
	{
		
		// Lights at most effectNum stars, each starting 0.4 s after the previous one; counts
		// beyond the array length are ignored.
		for(int i=0; i<m_StarArray.Length&&i<effectNum; i++)
		{
			subEndingPanel_Star subStar = m_StarArray[i];
			subStar.StartUpdateStarEffect(i*0.4f);
		}
		
		// The star control and experience text follow 1.2 s after the stars start, and the buttons
		// and badges follow at 1.4 s.
		Invoke("InvokeShowStarControl",1.2F);
		Invoke("ShowPanelButton",1.4F);
	}
	
	//全连击  大师
	private void ShowComboOfMaster()
	{
		// The comboType set here is also read by UpdateLocalMusicData and savePushMap, so this
		// call must come before them in ShowPanelButton.
		CheckComboType();
		
		// With no badge earned, the other badges appear at once instead of after the 1 s pop.
		if(comboType == 0)
		{
			ShowBadges();
			return;
		}
		
		m_comboIcon.gameObject.active = true;
		m_comboVec = m_comboIcon.gameObject.transform.localScale;
		
		// Master gets one 0.6 s shrink from 4x to base. All combo gets a 0.2 s shrink from 4x to
		// 1.5x, after which Update's CheckMasterScale runs a 0.02 s step from 1.5x to base.
		if(comboType == 1)
		{
			m_comboIcon.spriteName = "master";
			ShowComboEffect();
		}
		else
		{
			m_comboIcon.spriteName = "all combo";
			ShowFirstMaster();
		}
		
		Invoke("ShowBadges",1.0f);
	}
	
	private void CheckComboType()
	{
		// Only miss, great and good are checked, so perfect or critical hits never block master;
		// for example, 0 misses with 3 greats gives all combo (2).
		if(m_miss == 0 && m_great == 0 && m_good == 0)
		{
			comboType = 1;	//大师
		}
		else if(m_miss == 0)
		{
			comboType = 2;	//全连击
		}
		else
		{
			comboType = 0;
		}
	}
	
	private void ShowFirstMaster()
	{
		Vector3 tempVec = new Vector3(m_comboVec.x*4.0f,m_comboVec.y*4.0f,m_comboVec.z*4.0f);
		m_secondVec = new Vector3(m_comboVec.x*1.5f,m_comboVec.y*1.5f,m_comboVec.z*1.5f);
		
		RemoveScoreTweenScale(m_comboIcon.gameObject);
		
		TweenScale tweenScale = m_comboIcon.gameObject.AddComponent<TweenScale>();
		tweenScale.duration = 0.2f;
		tweenScale.from = tempVec;
		tweenScale.to = m_secondVec;
		
		ChangeComboTextColor();
		
		m_needCheckMasterScale = true;
	}
	
	private void ShowSecondMaster()
	{
		RemoveScoreTweenScale(m_comboIcon.gameObject);
		
		TweenScale tweenScale = m_comboIcon.gameObject.AddComponent<TweenScale>();
		tweenScale.duration = 0.02f;
		tweenScale.from = m_secondVec;
		tweenScale.to = m_comboVec;
	}
	
	private void CheckMasterScale()
	{
		// Polled each frame from Update; it fires ShowSecondMaster once, because the flag is
		// cleared first.
		if(!m_needCheckMasterScale) return;
		
		if(m_comboIcon.gameObject.transform.localScale == m_secondVec)
		{
			m_needCheckMasterScale = false;
			ShowSecondMaster();
		}
	}	
	#endregion
	
	#region 曲名评价满分特效
	/// <summary>
	/// Shows the combo effect.
	/// </summary>
	private void ShowComboEffect()
	{
		Vector3 tempVec = new Vector3(m_comboVec.x*4.0f,m_comboVec.y*4.0f,m_comboVec.z*4.0f);
		
		RemoveScoreTweenScale(m_comboIcon.gameObject);
		
		TweenScale tweenScale = m_comboIcon.gameObject.AddComponent<TweenScale>();
		tweenScale.duration = 0.6f;
		tweenScale.from = tempVec;
		tweenScale.to = m_comboVec;
		
		ChangeComboTextColor();
	}
	
	private void ChangeComboTextColor()
	{
		TweenColor tweenColor = m_comboIcon.gameObject.AddComponent<TweenColor>();
		tweenColor.duration = 0.4f;
		
		tweenColor.from = new Color(255f,255f,255f,0f);
		tweenColor.to   = new Color(255f,255f,255f,255f);
	}
	#endregion
	
	private void InvokeShowStarControl()
	{
		ShowColorControl(m_starControl);
		ShowStarLabel();	//经验文本
	}
	
	private void ShowColorControl(GameObject control)
	{
		// The true argument includes inactive children, so TweenColor components on hidden objects
		// under the control are enabled as well.
		TweenColor[] tweenColorArray = control.GetComponentsInChildren<TweenColor>(true);
		foreach(TweenColor tweenColor in tweenColorArray)
		{
			tweenColor.enabled = true;
		}
	}
		
	private void ShowMoneyLabel()
	{
		m_moneyLabel.text = m_moneyNum.ToString();
	}
	
	private void ShowStarLabel()
	{
		m_starLabel.text = m_expNum.ToString();
	}
	
	private void ShowPanelButton()
	{
		ShowColorControl(m_replayButton);
		ShowColorControl(m_NextPanelButton);
		ShowColorControl(m_NextSceneButton);
		
		// Both flags are set together here, so panel moves and the replay and next-music handlers
		// are ignored until this point.
		m_agreeChangePanel = true;
		m_agreeUseButton = true;
		
		AgreeButtonControl();
		
		ShowComboOfMaster();
		// Push-map records are saved only for a passed mission in local mode; this runs after
		// ShowComboOfMaster, so comboType is current.
		if (dgDefine.IdanceModel == IsDanceModel.Local_Dance && dgDefine.IsPushMap &&
			mpPassCondition.IsPassedMission())
		{
			savePushMap();
		}

		if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
		{
			// Must run before ShowNewRecord, because it computes m_IsNewRecord.
			UpdateLocalMusicData();
			ShowNewRecord();
			CheckUnlockMusic();
            
            GameData.instance.CheckMusicSkillNumber();

			if (GameData.instance.sOpenPracticePanel)
			{
				tDataLib.getInstance().finishTask(tDataLib.TargetType.kPlayPratice, 0);
			}
		}
	}
	
	public void MoveToFirstPanel()
	{
		if(!m_agreeChangePanel && !m_agreeUseButton) return;
		
		m_firstPanel.transform.localPosition = Vector3.zero;
		// The two panels sit 750 units apart on x; each move places the chosen panel at the
		// origin.
		m_secondPanel.transform.localPosition = new Vector3(750f,0f,0f);
	}
	
	public void MoveToSecondPanel()
	{
		
		if(!m_agreeChangePanel && !m_agreeUseButton    ) return;
		
		m_firstPanel.transform.localPosition = new Vector3(-750f,0f,0f);
		m_secondPanel.transform.localPosition = Vector3.zero;
	}

	
	#region 按钮
	private void DisableButtonControl()
	{
		m_dragCollider.enabled = false;
		m_NextPanelCollider.enabled = false;
		m_replayCollider.enabled = false;
		m_NextSceneCollider.enabled = false;
	}
	
	private void AgreeButtonControl()
	{
		m_dragCollider.enabled = true;
		m_NextPanelCollider.enabled = true;
		m_replayCollider.enabled = true;
		m_NextSceneCollider.enabled = true;
	}
	#endregion
	

	
	public void ReplayButton()
	{
		//if button is do something  return
		if(!m_agreeUseButton) return;
		
		int need = 0;
		// The stamina cost comes from the push-map stage when one is active, otherwise from the
		// current music.
		if (dgDefine.IsPushMap)
		{
			need = dgDefine.PushMapStage.m_physicalPowerCost;
		}
		else
		{
			need = PhysicalPowerController.needPhysicalPower(gStaticVarNew.instance.sMusicId);
		}
		// If the stamina cannot be spent, nothing happens; otherwise the dancer controller is
		// removed and the same music restarts.
		if (PhysicalPowerController.expend(need))
		{
			GameObject.Destroy(GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>());
			OnSelectedMusic();
		}
	}
	
	private void OnSelectedMusic()
	{
		// Resets the mode fields and copies the name and BPM for the current music id before the
		// scene change.
		GetMusicID();
		GameMain.instance.ChangeScene(_enScene.Stand_alone);
		gStaticVarNew.instance.sDanceStartTimer = DateTime.Now;
	}
	
	private void GetMusicID()
	{	
        Music temp = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        GameData.instance.sGameMode = GameData.DanceMode.kRewu;
        gStaticVarNew.instance.sDanceMode = DanceMode.kVisualPad;
        dgDefine.IdanceModel = IsDanceModel.Local_Dance;
        gStaticVarNew.instance.sMusicName = temp.Name;
        gStaticVarNew.instance.sMusicBPM = temp.BPM;
	}
	
	public void NextMusicButton()
	{
		//if button is do something  return
		if(!m_agreeUseButton) return;
		
		// Removes the dance controller and re-enables PlayerController on the local character
		// before going to the lobby.
		GameObject.Destroy(GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>());
		GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().enabled = true;
		
		GameMain.instance.ChangeScene(_enScene.GameLabby);
	}
	
	
	private void UpdatePanelPos()
	{
		m_firstPanel.transform.localPosition = Vector3.zero;
		m_secondPanel.transform.localPosition = new Vector3(750f,0f,0f);
	}
	
	#region 评价数据
	private void ShowPlayResult()
	{
		m_miss = dgUIResultController.sInstance.m_missNum;
		m_great = dgUIResultController.sInstance.m_greatNum;
		m_good = dgUIResultController.sInstance.m_goodNum;
		
		m_good_label.text = dgUIResultController.sInstance.m_goodNum.ToString();
		m_prefect_label.text = dgUIResultController.sInstance.m_perfectNum.ToString();
		m_miss_label.text = dgUIResultController.sInstance.m_missNum.ToString();
		
		m_maxCombo.text = dgUIComboController.sInstance.m_max_PCombo.ToString();
		m_creat_label.text = dgUIResultController.sInstance.m_greatNum.ToString();
        // For example, a precision rate of 0.956 gives 95.6, which is shown rounded as "96%".
        m_accuracy.text = (ExpConfig.iPrecisionRate*100.0f).ToString("0") + "%";
	}
	
	private void ShowBadges()
	{
		int badgeslenth = badges.Length;
		for(int i=0; i<badgeslenth; i++)
		{
			subEndingPanel_badge subBadge = badges[i];
			// Badges appear one after another, 0.3 s apart.
			subBadge.ShowBadges(i*0.3f);
		}
	}
	
	#endregion
	#region 新纪录
	public UISlicedSprite m_NewRecord = null;
	
	private bool m_IsNewRecord = false;
	
	private void ShowNewRecord()
	{
		if(!m_IsNewRecord) return;
		
		// The sprite is revealed by giving it a fixed visible scale; otherwise its scale is left
		// as set in the scene.
		m_NewRecord.transform.localScale = new Vector3(184f,142f,0f);
	}
	#endregion
	
	#region 本地单机评价
	private void UpdateLocalMusicData()
	{
		// Checked before AddMusicResult below, so the score is compared with the stored best
		// rather than with itself.
		m_IsNewRecord = SaveLocalMusicResult.getInstance.CheckNewRecord((uint)gStaticVarNew.instance.sMusicId,(int)m_testSelfScroe);
		
		LocalMusicResult LM = new LocalMusicResult();
		
		LM.mMusicID = (uint)gStaticVarNew.instance.sMusicId;
		LM.mGood = (uint)dgUIResultController.sInstance.m_goodNum;
		LM.mGreate =(uint)dgUIResultController.sInstance.m_greatNum;
		LM.mMaxCombo = (uint)dgUIComboController.sInstance.m_max_PCombo;
		LM.mMiss = (uint)dgUIResultController.sInstance.m_missNum;
		LM.mCritical = (uint)dgUIResultController.sInstance.m_criticalNum;
		LM.mPerfect = (uint)dgUIResultController.sInstance.m_perfectNum;
		// Stored as the whole percent shown on screen; for example, 0.954 becomes 95.
		LM.mAccuracy = uint.Parse((ExpConfig.iPrecisionRate*100.0f).ToString("0"));
		LM.mScore = (uint)gStaticFun.GetSelfScore();
		LM.mStarNum = (ushort)gStaticFun.GetStarNum();
		
		// With comboType 0, both flags keep the values LocalMusicResult starts with.
		if(comboType == 1)
		{
			LM.mAllMaster = true;
			LM.mAllCombo = true;
		}
		else if(comboType == 2)
		{
			LM.mAllMaster = false;
			LM.mAllCombo = true;
		}
		
        
		LM.mIsLocked = false;
		// Ticks are 100 ns units, so dividing by 1e9 stores the time in 100-second steps.
		LM.mSaveTime = int.Parse((System.DateTime.Now.Ticks/1000000000).ToString("0"));
		
		SaveLocalMusicResult.getInstance.AddMusicResult(LM,LM.mMusicID);
	}
	
	private void CheckUnlockMusic()
	{
		ushort star = (ushort)gStaticFun.GetStarNum();
		// Music unlocks need three or more stars.
		if(star < 3) return;
		
		Music tempMusic = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
		string unLockMusic = tempMusic.UnLockMusic;
		if(string.IsNullOrEmpty(unLockMusic)) return;
		
		// The unlock list is music ids separated by ';'. uint.Parse throws on an empty or
		// non-numeric piece, so the list must have no trailing separator.
		string[] str =  unLockMusic.Split(';');
		for(int i=0; i < str.Length; i++)
		{
			uint temp = uint.Parse(str[i].ToString());
			SaveLocalMusicResult.getInstance.UnLockMusic(temp);
		}
	}
	#endregion

	private void savePushMap()
	{
		mpDataLib.Record record
			= mpDataLib.getInstance().m_recordDic[dgDefine.PushMapStage.m_id];
		record.m_locked = false;
		record.m_passed = true;
		// Stars, high score, combo and accuracy only ever rise; a worse run keeps the stored
		// values.
		record.m_star = m_lightStar > record.m_star ? m_lightStar : record.m_star;
		// The flags change only while the stage is not yet mastered. For example, a stored all
		// combo plus a master run sets master and keeps all combo, while a stored master leaves
		// both as they are.
		if (!record.m_allMaster)
		{
			record.m_allMaster = comboType == 1 ? true : false;
			if (!record.m_allCombo)
			{
				record.m_allCombo = comboType == 2 ? true : false;
			}
		}
		// By now m_curScroe equals the clamped final score, because the count-up finished before
		// ShowPanelButton.
		record.m_hiScore = m_curScroe > record.m_hiScore ? (int)m_curScroe : record.m_hiScore;
		record.m_hiCombo = dgUIComboController.sInstance.m_max_PCombo > record.m_hiCombo ?
			dgUIComboController.sInstance.m_max_PCombo : record.m_hiCombo;
		// Accuracy is kept as the rate times 10000; for example, 0.9543 becomes 9543.
		record.m_hiAccuracy = (int)(ExpConfig.iPrecisionRate * 10000 > record.m_hiAccuracy ?
			ExpConfig.iPrecisionRate * 10000 : record.m_hiAccuracy);

		ProNetWorkMsg.ReqPushMapMissionSave(record);
		//request new unlock stage

		dLocalAccountList.AccountInfo acc = dLocalAccountList.getInstance().getDefaultAccount();
		mpDataLib.Stage stage
			= mpDataLib.getInstance().m_stageDic[dgDefine.PushMapStage.m_id];
		// Each listed stage id found in the stage table has its record unlocked and an open-stage
		// event logged; ids missing from the table are skipped.
		foreach (uint id in stage.m_unlockStage)
		{
			if (mpDataLib.getInstance().m_stageDic.ContainsKey(id))
			{
				mpDataLib.getInstance().m_recordDic[id].m_locked = false;

				string uid = "uid=" + acc.m_guid;
				string stage_id = "stage_id=" + id;
				PluginUtil.LogEvent("task_open_stage", uid, stage_id);
			}
		}

		// Local records are saved after all updates, and then the stage's music unlocks are
		// applied.
		mpDataLib.getInstance().saveRecord();
		UpdatePushMapUnlockMusic();
	}

	private void UpdatePushMapUnlockMusic()
	{
		mpDataLib.Stage stage
			= mpDataLib.getInstance().m_stageDic[dgDefine.PushMapStage.m_id];
		string temp = stage.m_unlockMusics;
		// Uses the same ';'-separated id format as CheckUnlockMusic, but applies whenever the
		// stage is passed, with no star requirement.
		if (string.IsNullOrEmpty(temp)) return;

		string[] str = temp.Split(';');
		for (int i = 0; i < str.Length; ++i)
		{
			uint id = uint.Parse(str[i].ToString());
			SaveLocalMusicResult.getInstance.UnLockMusic(id);
		}
	}
	
}
