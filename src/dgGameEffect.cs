/*
 * Drives the in-game presentation of a dance: event types become tweened UI controls, sounds and
 * word labels; the camera moves between numbered effect points; mouth and eye clips play on the
 * local character model; and the end-of-dance sequence runs. Awake publishes the instance through
 * sInstance. Start then resolves the character model name, prefixes the bone paths with it and
 * finds the camera manager, so the camera and animation methods depend on Start having run. Only
 * one shown control is tracked at a time in curShowControl, and the TweenScale finish callback
 * DelegatedMove destroys it half a second later. EndDance updates stored rewards, plays an end
 * animation for every dancer, and nine seconds later either asks the server to end the game or
 * shows the result panel.
 */
using UnityEngine;
using CFG=VP_ProtoCol;

public class dgGameEffect : MonoBehaviour
{
	
	/// <summary>
	/// The first five controls are hidden in InitEffectControl and get DelegatedMove as their
	/// TweenScale finish callback.
	/// </summary>
	public GameObject m_alreadyControl;
	public GameObject m_goControl;
	public GameObject m_specialStartControl;
	public GameObject m_specialEndControl;
	public GameObject m_accomplishedControl;
	
	public GameObject m_boyTimeControl;
	public GameObject m_grilTimeControl;
	public GameObject m_romanticControl;
	public GameObject m_kissTimeControl;
	
	/// <summary>
	/// The control currently on screen. ShowControl replaces it and destroys the old one, and
	/// ExecuteDelegated destroys it.
	/// </summary>
	private GameObject curShowControl = null;
	private AudioClip curAudio = null;
	
	public AudioClip m_alreadyAudio;
	public AudioClip m_goAudio;
	public AudioClip m_accomplishAudio;
	public AudioClip m_specialStartAudio;
	public AudioClip m_specialEndAudio;
	public AudioClip m_endingAuido;
	public AudioClip m_failedAudio;
	public AudioClip m_boyTimeAudio;
	public AudioClip m_grilTimeAudio;
	public AudioClip m_romanticAudio;
	public AudioClip m_kissTimeAudio;
	
	public GameObject m_showEventWorld ;
	
	
	/// <summary>
	/// Paths relative to the character root, starting with a slash. Start prepends
	/// characterModelName, so each becomes a model-relative path that InitMixingAnimation looks up
	/// under the player transform.
	/// </summary>
	private string skelonEyeName = "/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head/Bone01";
	private string skelonMouthName = "/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 Head/Bone03";
	
	
	/// <summary>
	/// Names under which InitMixingAnimation registers copies of the mouth_eyes clip, each copy
	/// masked to a single bone.
	/// </summary>
	private string eyeMixingAnim = "eyeMixingAnim";
	private string mouthMixingAnim = "mouthMixingAnim";
	
	private string characterModelName;
	
	public static dgGameEffect sInstance = null;
	
	private dgCameraEffectManager m_curCameraMager = null;
	
	void Awake()
	{
		// Assigned in Awake so that the instance exists before any Start runs.
		sInstance = this;
	}
	
	// Use this for initialization
	void Start () {
		// The model name must be set before the two bone paths are prefixed on the next lines.
		InitModelName();
		skelonEyeName = this.characterModelName + skelonEyeName;
		skelonMouthName = this.characterModelName + skelonMouthName;
		// Needs a scene object named CameraPoints that carries a dgCameraEffectManager; if the
		// object is missing, GetComponent is called on null and throws.
		m_curCameraMager = GameObject.Find("CameraPoints").GetComponent<dgCameraEffectManager>();
		InitEffectControl();
	}
	
	// Update is called once per frame
	void Update () {
	}
	private void InitModelName()
	{
		// A sex value of 0 selects one model name and any other value selects the other.
		// GetRoleName applies the same mapping to every dancer.
		if (GameMain.instance.GetLocalRoleData().sex == 0)
		{
			characterModelName = "ceshi_nan_001_modle";
		}
		else
		{
			characterModelName = "ceshi_nv_003_modle";
		}
	}
	private void InitEffectControl()
	{
		// The string names the method to call when the tween finishes, so it must match
		// DelegatedMove exactly.
		m_alreadyControl.GetComponent<TweenScale>().callWhenFinished = "DelegatedMove";
		m_goControl.GetComponent<TweenScale>().callWhenFinished = "DelegatedMove";
		m_specialStartControl.GetComponent<TweenScale>().callWhenFinished = "DelegatedMove";
		m_specialEndControl.GetComponent<TweenScale>().callWhenFinished = "DelegatedMove";
		m_accomplishedControl.GetComponent<TweenScale>().callWhenFinished = "DelegatedMove";
		
		// All five controls start hidden, and ShowControl activates one at a time on demand.
		m_accomplishedControl.active = false;
		m_alreadyControl.active = false;
		m_goControl.active = false;
		m_specialStartControl.active = false;
		m_specialEndControl.active = false;
	}
	
	public void ShowEventEffect(vpEventType type)
	{
		// Ready, start, special and special-end show a tweened control with its sound. Game over
		// stops the music and plays a sound. Boy and girl time play a sound and set a word label.
		// The other timed events only set a label, and normal, particle and romantic-over events
		// do nothing.
		switch(type)
		{
		case vpEventType.kReady:
			ShowControl(m_alreadyControl,m_alreadyAudio);
			
			break;
		case vpEventType.kStart:
			ShowControl(m_goControl,m_goAudio);
			
			break;
		case vpEventType.kNormal:
			break;
		case vpEventType.kSpecial:
			ShowControl(m_specialStartControl,m_specialStartAudio);
			break;
		case vpEventType.kSpecialEnd:
			ShowControl(m_specialEndControl,m_specialEndAudio);
			break;
		case vpEventType.kShowParticle:
			break;
		case vpEventType.kGameOver:
			
			dgMusicController.sInstance.PauseMusic();
			// On a push map whose pass condition has not been met, the failure sound plays; every
			// other game over plays the ending sound.
			if(dgDefine.IsPushMap && !mpPassCondition.IsPassedMission() ){
				NGUITools.PlaySound(m_failedAudio);
			}else
				NGUITools.PlaySound(m_endingAuido);			
			break;
		case vpEventType.kBoyTime:
			
			
			NGUITools.PlaySound(m_boyTimeAudio);
			ShowWordLabel("boy time");
			break;
		case vpEventType.kGirlTime:
			ShowWordLabel("girl time");

			NGUITools.PlaySound(m_grilTimeAudio);
			break;
		case vpEventType.kShowTimeOver:
			
			ShowWordLabel("kShowTimeOver");
			
			break;
		case vpEventType.kRomanticTime:
			
			ShowWordLabel("RomanticTime");
			
			break;
		case vpEventType.kRomanticTimeOver:
			break;
		case vpEventType.kKissTime:
			
			ShowWordLabel("KissTime");
			
			break;
		case vpEventType.kSelectedPartner:

			ShowWordLabel("kSelectedPartner");
			break;
		default:
			break;
		}
	}
	

	
	
	private void ShowControl(GameObject control,AudioClip audio)
	{
		// Plays the sound, activates the control and centres it, then destroys whichever control
		// was current before and records this one as current.
		NGUITools.PlaySound(audio);

		control.active = true;
		SetCenterPosition(control);
		if (curShowControl != null)
		{
			GameObject.Destroy(curShowControl);
			curShowControl = null;
		}
		curShowControl = control;
	}
	
	private void ShowPanel(GameObject control,AudioClip audio)
	{
		
		// This path and HideControl go through PanelManager by the GameObject's name instead of
		// toggling the object directly.
		NGUITools.PlaySound(audio);
		PanelManager.instance.ShowPanel(control.name);
	}
	
	private void HideControl(GameObject control)
	{	
		
		PanelManager.instance.HidePanel(control.name);
	}
	
	private void ExecuteDelegated()
	{
		// Runs through Invoke, so it destroys whichever control is current when the delay ends,
		// which can be a newer one than the control whose tween scheduled it.
		if (curShowControl != null)
		{
			GameObject.Destroy(curShowControl);
			curShowControl = null;
		}
	}
	public void DelegatedMove()
	{
		// Called when a tween finishes; the destroy is delayed by 0.5 seconds.
		Invoke("ExecuteDelegated",0.5f);
	}
	

	public void SetCenterPosition(GameObject control)
	{
		// Zeroing localPosition centres the control on its parent.
		control.transform.localPosition = Vector3.zero;
		
	}
	
	//显示粒子根据Guid
	public void ShowParticleForPlayer(uint guid)
	{
	}
	
	//显示在剧情上
	public void ShowParitcleForScene()
	{
	}
	
	//传入Characer对象 动态Load粒子
	public void ShowParitcle(){}

	//相机运动相关
	public void MoveCamera(string cameraEffectName)
	{
		// The string "Empty" means no camera move.
		if (cameraEffectName == "Empty")
		{
			return;
		}
		MoveCameraGroup(cameraEffectName);
	}
	private void MoveCameraGroup(string moveGorup)
	{
		// The group string is start;waypoint;end with an optional fourth field. For example,
		// "3;;7" gives start 3, waypoint 0 (an empty field becomes "0") and end 7. Fewer than
		// three fields do nothing, and a non-numeric start or end makes int.Parse throw.
		string[] groupMoveData = moveGorup.Split(';');
		if (groupMoveData.Length < 3)
		{
			return ;
		}
		int startPointID = int.Parse(groupMoveData[0]);
		string tempPointID = groupMoveData[1] == string.Empty ? "0":groupMoveData[1];
		int targetPointID = int.Parse(tempPointID);
	    
		int endPointID = int.Parse(groupMoveData[2]); 
		 
		
		float speed = 0f;
		if (groupMoveData.Length > 3 && !string.IsNullOrEmpty(groupMoveData[3]))
		{
			float.Parse(groupMoveData[3]);
		}
		// The end ID comes first in the argument order.
		SetCameraMovePath(endPointID,startPointID,targetPointID,speed);
	}
	
	private void ClearState()
	{
		
	}
	public void SetCameraMovePath(int endPointID,int startPointID,int targetPointID,float speed)
	{
		// Clears any movement state left from a previous call before the new points are looked up.
		m_curCameraMager.clearUpdateState();
	    dgCameraEffectPoint endCameraEffect = null;
         
		dgCameraEffectPoint targetCameraEffect = null;
		
		dgCameraEffectPoint currentCameraEffect = null;
		
		
		// An ID of 0 means no point. A waypoint equal to the end ID is treated as absent, so
		// "3;7;7" moves straight from point 3 to point 7.
		if (endPointID != 0)
		{
			endCameraEffect = m_curCameraMager.GetCameraEffectPointByID(endPointID);
		}
		else
		{
			Debug.Log("xxxxxxxxxxxxxxxendPointIDxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx"+endPointID);
		}
		
		if(startPointID != 0)
		{
		    currentCameraEffect = m_curCameraMager.GetCameraEffectPointByID(startPointID);	
		}
		
		if (targetPointID != endPointID && targetPointID != 0)
		{
			targetCameraEffect = m_curCameraMager.GetCameraEffectPointByID(targetPointID);
		}
		
		// The start point's update is closed at its own position before the waypoint or end point
		// takes over movement.
		if (currentCameraEffect != null)
		{
			currentCameraEffect.CloseUpdate(currentCameraEffect.gameObject.transform.position);
		}
		
		if (targetCameraEffect != null && currentCameraEffect != null)
		{
			
			// Both branches read the start point's position, so neither runs without a start
			// point. The waypoint gets half the speed.
			targetCameraEffect.PassBy(currentCameraEffect.gameObject.transform.position,endPointID,speed / 2);
			
		}
		else if (endCameraEffect != null && currentCameraEffect != null)
		{
			
			// With no distinct waypoint, the end point receives the start position and the speed
			// as its move data.
			endCameraEffect.SetMoveData(currentCameraEffect.gameObject.transform.position,speed);
		}
		else
		{
			Debug.Log("xxxxxxxxxxxxxxxendCameraEffectxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx"+endPointID);
		}
		
	}
	//相机运动相关
    //眼神相关
    //1,嘴播放动画
    public void PlayerMouseAnimation(string name)
    {
        // Returns early for this model. Otherwise it looks up the mouth clip on the local model
        // and returns if InitMixingAnimation has not added it.
        if(characterModelName == "ceshi_nv_003_modle")
         {
            return ;
        }
		
		
        GameObject animationCharacter =  AnimationModel();
		AnimationState aniState = animationCharacter.animation[mouthMixingAnim];
        if (aniState == null)
        {
            return;
        }
        // Layer 3 keeps the mouth clip apart from the eye clip on layer 2, so StopSameLayer only
        // cuts off an earlier mouth playback.
        aniState.layer = 3;
        
        dgAniLib.instance.playAnimation(animationCharacter.animation, this.mouthMixingAnim, 0.1f, PlayMode.StopSameLayer);
    }
    //2,眼睛眨动
    private void RandomPlayerEyeAnimation()
    {
        // Plays the eye clip after 1 second, then again every 5 seconds.
        this.InvokeRepeating("PlayerEyeAnimation",1,5);
    }
    private void PlayerEyeAnimation()
    {
        if(characterModelName == "ceshi_nv_003_modle" || characterModelName == "ceshi_nan_001_modle")
        {
            return ;
        }
        GameObject animationCharacter =  AnimationModel();
        AnimationState aniState = animationCharacter.animation[eyeMixingAnim];
        aniState.layer = 2;
        dgAniLib.instance.playAnimation(animationCharacter.animation, this.eyeMixingAnim, 0.1f, PlayMode.StopSameLayer);
    }
    //1.初始化动画
    private void InitMixingAnimation()
    {
        // Copies the mouth_eyes clip twice under new names. AddMixingTransform masks one copy to
        // the eye bone and the other to the mouth bone, so each copy animates only that bone and
        // its children.
        if(characterModelName == "ceshi_nv_003_modle" || characterModelName == "ceshi_nan_001_modle")
        {
            return ;
        }
        uint guid = GameMain.instance.m_localCharGUID;
        StancePointInfo stancePoint = gsStanceMananger.sInstance.GetPlayerByGUID(guid);
        if (stancePoint == null)
        {
            Debug.LogError("InitMixingAnimation is error" + guid);
            return;
        }
        // Find with a slash-separated path walks down from the player transform; Start prefixed
        // these paths with the model name.
        Transform boneEye = stancePoint.player.transform.Find(skelonEyeName);
        Transform boneMouth = stancePoint.player.transform.Find(skelonMouthName);
        GameObject originModel = stancePoint.player.transform.Find(characterModelName).gameObject;

        // Registers the same source clip under two names so that each copy can carry its own
        // mixing transform.
        originModel.animation.AddClip(originModel.animation["mouth_eyes"].clip, eyeMixingAnim);
        originModel.animation[eyeMixingAnim].AddMixingTransform(boneEye);

        originModel.animation.AddClip(originModel.animation["mouth_eyes"].clip, mouthMixingAnim);
        originModel.animation[mouthMixingAnim].AddMixingTransform(boneMouth);

        // WrapMode.Once makes each blink or mouth movement play a single time per trigger.
        originModel.animation[mouthMixingAnim].wrapMode = WrapMode.Once;
        originModel.animation[eyeMixingAnim].wrapMode = WrapMode.Once;
    }

    private GameObject AnimationModel()
    {
        // Returns the local character's model child, or null when the stance manager has no entry
        // for the local GUID.
        uint guid = GameMain.instance.m_localCharGUID;
        
        StancePointInfo stancePoint = gsStanceMananger.sInstance.GetPlayerByGUID(guid);
        if (stancePoint == null)
        {
            return null;
        }
        GameObject originModel = stancePoint.player.transform.Find(characterModelName).gameObject;
       
		return originModel;
    }

    //眼神相关
//------------------------舞蹈结束之后的动画---------------------//
    public void  EndDance()
    {
        //1,玩家信息数据更新
        UpdatePlayerInfo();
        //播放结束动画
        if(gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
			
            // Romantic mode plays rank-based pair end animations; every other mode plays the
            // normal per-dancer end animation.
            this.PlayRomanticEndAnim();
        }
        else
        {
        
		   this.PlayNormalEndAnim();
       }
       // A local dance reports completion to the server only when the game is logged in or
       // connected.
       if(dgDefine.IdanceModel == IsDanceModel.Local_Dance)
       {
		
            if (GameMain.sIsLogin || GameMain.sConnectedToServer)
            {
                ProNetWorkMsg.ReqFinishSingleDance();
            }
           
		
        
       }
      // Both follow-ups are scheduled by method name with Invoke after 9 seconds, so renaming
      // RequestServer or ShowResultPanel stops them from running without any error.
      if(dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
      {
         this.Invoke("RequestServer",9f);
      }
      else
      {
         this.Invoke("ShowResultPanel",9f);
      }
      
		// This runs right away rather than after the delay, and hides the particle effect of every
		// player in the list.
		CheckAllComboEffect();
    }
	
	private void CheckAllComboEffect()
	{
		foreach(PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
		{
			dgDancerController.sInstance.HidePlayerParticle(info.m_guid);
		}
	}
	
	
    private void UpdatePlayerInfo()
    {
		
       // The local star total sets experience and gold, and the precision rate comes from the
       // result UI. Both modes set gold, clear the score key list and push the player info. The
       // local branch then returns, so only a networked dance goes on to compute experience, gold
       // and stars for each player in the list.
       int allStarCount = gStaticFun.receiveLocalGameEnd((int)GameMain.instance.m_localCharGUID);		
       ExpConfig.iExpValue = ExpConfig.GetFinishExp(allStarCount);
       ExpConfig.iPrecisionRate = dgUIResultController.sInstance.ComputerPercisionRate();
       if(dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
       {
           ExpConfig.iBGold = ExpConfig.GetFinishMoney(allStarCount);
           ScoreConfig.pKeyList.Clear();
           ExpConfig.UpdatePlayerInfo();
       }
       else
       {
            ExpConfig.iBGold = ExpConfig.GetFinishMoney(allStarCount);
            ScoreConfig.pKeyList.Clear();
			ExpConfig.UpdatePlayerInfo();
			return;
       }
       foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
       {
            int stararry = gStaticFun.receiveLocalGameEnd((int)info.m_guid);
            int Exp = ExpConfig.GetPlayerExp(stararry,info.m_selfRank);
            int BGold =  ExpConfig.GetPlayerMoney(stararry,info.m_selfRank);
            int Stars = ExpConfig.GetPlayerStarNum(stararry);
            info.m_Exp = Exp;
            info.m_BGold = BGold;
            info.m_StarNum = Stars;   
       }
    }

  	
    
    private GameObject GetLocalPlayer()
    {
        
        // Looks up the local player through the stance manager on /Game/Dancers.
        GameObject players = GameObject.Find("/Game/Dancers");
        gsStanceMananger mangere =  players.GetComponent<gsStanceMananger>();
        return  mangere.GetPlayer(GameMain.instance.m_localCharGUID);
    }
    
	
    private void RequestServer()
    {
        gStaticFun.requestGameEnd();
    }
    
    private void ShowResultPanel()
    {
        // Shows the end panel and deactivates the whole in-game UI hierarchy.
        dgUIPanelEndController .sInstance.ShowPanel();
        dgUIPanelGameController.sInstance.gameObject.SetActiveRecursively(false);
    }
	
	public void ShowWordLabel(string showWord)
	{
	}
	
   public void HideWordLabel()
   {
	   // Clears the text, collapses the label's x and y scale to zero and deactivates it.
	   UILabel todown =	m_showEventWorld.GetComponent<UILabel>();
		
		todown.text = string.Empty;
	   m_showEventWorld.transform.localScale = new Vector3(0,0,1);
	   m_showEventWorld.active = false;
   }
    private void PlayNormalEndAnim()
    {
        
        // For each CharacterData under /Game/Dancers, the dancer controller picks an end animation
        // name from its model animation, GUID and sex, and is then disabled. The clip plays once
        // on the model child chosen by sex.
        GameObject players = GameObject.Find("/Game/Dancers");
        CharacterData[] pList = players.GetComponentsInChildren<CharacterData>();
        
        foreach (CharacterData player in pList)
        {
            byte sex =  player.RoleData.sex;
            dgDancerController  playerController =  player.GetComponent<dgDancerController>();
            string animationName =  playerController.PlayerEndAnimation(playerController.m_modelAni,player.RoleData.char_guid,sex);
            playerController.enabled = false;
            string modelName = GetRoleName(sex);
            GameObject animationCharacter = player.gameObject.transform.Find(modelName).gameObject;
            animationCharacter.animation[animationName].wrapMode = WrapMode.Once;
            dgAniLib.instance.playAnimation(animationCharacter.animation, animationName, 0.1f, PlayMode.StopSameLayer);
        }
    }
    private string GetRoleName(byte sex)
    {
        return sex == 0 ? "ceshi_nan_001_modle" : "ceshi_nv_003_modle";
    }
    private void PlayRomanticEndAnim()
    {

        // Works like the normal path, except the animation name depends on team rank and
        // NeedMoveDoubleDance receives the dancer and the animation before playback. The
        // controller is disabled only after the clip starts.
        GameObject players = GameObject.Find("/Game/Dancers");
        CharacterData[] pList = players.GetComponentsInChildren<CharacterData>();
        
        foreach (CharacterData player in pList)
        {
            byte sex =  player.RoleData.sex;
			
			int rank = gStaticFun.GetPlayerTeamRank(player.RoleData.char_guid);
            dgDancerController  playerController =  player.GetComponent<dgDancerController>();
            string animationName =  playerController.PlayerRomanticEndAnim(playerController.m_modelAni,rank,sex);

            playerController.NeedMoveDoubleDance(player,animationName);
            string modelName = GetRoleName(sex);
            GameObject animationCharacter = player.gameObject.transform.Find(modelName).gameObject;
            animationCharacter.animation[animationName].wrapMode = WrapMode.Once;
            dgAniLib.instance.playAnimation(animationCharacter.animation, animationName, 0.1f, PlayMode.StopSameLayer);
            player.GetComponent<dgDancerController>().enabled = false;
        }
    }
    
//------------------------舞蹈结束之后的动画---------------------//
}
