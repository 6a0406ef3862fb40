/*
 * Drives the in-game pause panel. Start places the panel and shows the current scene-display
 * setting, and the click handlers resume, replay, exit or flip that setting. Resume does not
 * happen at once: OnClickResume arms a three-step countdown that Update advances on real time. At
 * zero, resumeGame restores the time scale, the music and the UI camera, then destroys this panel.
 * Replay spends physical power before loading the stand-alone scene, and Exit leaves by the local
 * or the network route. The countdown fields are shared only by OnClickResume and Update.
 */
using UnityEngine;
using System;

public class dgUIPauseController : MonoBehaviour
{
	public GameObject m_countdown = null;
	public UISprite m_numberSprite = null;
	public UISprite m_rotateSprite = null;
	
	public GameObject m_resumeButton = null;
	public GameObject m_replayButton = null;
	public GameObject m_exitButton = null;
    public GameObject m_sceneStateButton = null;
    public UISprite m_sceneSprite;
    public UILabel m_SceneLabel;
	
	public AudioClip  m_countdown3and2Audio = null;
	public AudioClip  m_countdown1Audio = null;

	
	/// <summary>
	/// True only from OnClickResume until the countdown reaches zero; Update does nothing while it
	/// is false.
	/// </summary>
	private bool m_isCountdowning = false;
	private int m_countdownCount;
	private float m_realTimer;

    // Use this for initialization
    void Start()
    {
        InitMonitoringData();
        // Vector3.back * 10 puts the panel at z = -10 in its parent's space.
        transform.localPosition = Vector3.back*10f;
		m_countdown.SetActive( false );
    }
	
	// Update is called once per frame
	void Update ()
	{
		if( m_isCountdowning )
		{
			// Turns the ring sprite 0.2 degrees each frame, so its speed follows the frame rate
			// rather than elapsed time.
			m_rotateSprite.transform.localEulerAngles += new Vector3( 0f, 0f, 0.2f );
			// Real time since startup is not scaled by Time.timeScale, so the countdown keeps
			// ticking while the game clock is slowed or stopped; resumeGame is what sets the scale
			// back to 1.
			if( Time.realtimeSinceStartup - m_realTimer >= 1f )
			{
				m_realTimer = Time.realtimeSinceStartup;
				m_countdownCount--;
				m_numberSprite.spriteName = m_countdownCount.ToString();
				
				// Trace from OnClickResume: at 3 the sprite shows '3' with the 3-and-2 clip; one
				// second later 2 shows '2' with the same clip; then 1 shows '1' with the other
				// clip; then 0 sets sprite name '0' and resumes.
				if( m_countdownCount <= 0 )
				{
					m_isCountdowning = false;
					resumeGame();
				}
				else if( m_countdownCount == 1 )
				{
					NGUITools.PlaySound( m_countdown1Audio );
				}
				else if( m_countdownCount == 2 )
				{
					NGUITools.PlaySound( m_countdown3and2Audio );
				}
			}
		}
	}
	
	private void OnClickResume( GameObject go )
	{
		m_resumeButton.SetActive( false );
		m_replayButton.SetActive( false );
		m_exitButton.SetActive( false );
        m_sceneStateButton.SetActive(false);

		// The four buttons are hidden first, so they cannot be clicked while the countdown runs.
		m_isCountdowning = true;
		m_countdownCount = 3;
		m_numberSprite.spriteName = m_countdownCount.ToString();
		m_countdown.SetActive( true );
		m_realTimer = Time.realtimeSinceStartup;
		NGUITools.PlaySound( m_countdown3and2Audio );
		GameSettingLib.getInstance().SaveSetting();
	}
	
	private void resumeGame()
	{
		Time.timeScale = 1f;
		dgMusicController.sInstance.PlayMusic();

		// The UICamera is searched for among the parents of rsDataLib's object; if none is found,
		// only time, music and the panel's destruction are handled.
		UICamera cameraSystem = NGUITools.FindInParents<UICamera>( rsDataLib.sInstance.gameObject );
		if( null != cameraSystem )
		{
			cameraSystem.camera.enabled = true;
			cameraSystem.enabled = true;
		}
		
		// Destroying the panel also stops its Update, so the countdown cannot fire again.
		Destroy( this.gameObject );
	}
	
	private void OnClickReplay( GameObject go )
	{
        int needPhysical = 0;
        //judge cost physical
        if (dgDefine.IsPushMap)
        {
			// The cost comes from the push-map stage when that mode is on, and otherwise from the
			// current music id.
			needPhysical = dgDefine.PushMapStage.m_physicalPowerCost;
        }
        else
        {
           needPhysical = PhysicalPowerController.needPhysicalPower(gStaticVarNew.instance.sMusicId);
        }
        
        // If expend returns false, nothing else changes: the time scale stays as it is and the
        // panel stays open.
        if (PhysicalPowerController.expend(needPhysical))
        {
            Time.timeScale = 1f;
            // The dancer controller is removed before the scene change, and the mode is forced to
            // local visual-pad dance for the replay; the music name and BPM are copied from the
            // music data for the new run.
            Destroy(GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>());
            Music musicDate = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
            GameData.instance.sGameMode = GameData.DanceMode.kRewu;
            gStaticVarNew.instance.sDanceMode = DanceMode.kVisualPad;
            dgDefine.IdanceModel = IsDanceModel.Local_Dance;
            gStaticVarNew.instance.sMusicName = musicDate.Name;
            gStaticVarNew.instance.sMusicBPM = musicDate.BPM;
            GameMain.instance.ChangeScene(_enScene.Stand_alone);
            gStaticVarNew.instance.sDanceStartTimer = System.DateTime.Now;
        }
        else
        {
            return;
        }
	}
	
	private void OnClickExit( GameObject go )
	{			
		Time.timeScale = 1f;
		// Only the local and network modes lead somewhere. Local returns to the lobby scene, and
		// network asks to leave the room and calls RefashRoomMaster. Any other mode skips both and
		// only runs the cleanup below.
		if( dgDefine.IdanceModel == IsDanceModel.Local_Dance )
		{
			GameMain.instance.ChangeScene( _enScene.GameLabby );
		}
		else if( dgDefine.IdanceModel == IsDanceModel.NetWork_Dance )
		{
			ProNetWorkMsg.ReqPlayerLeaveRoom();
			GameMain.instance.RefashRoomMaster();
		}
		
		if(SceManager.sInstance != null)
		{
			SceManager.sInstance.CheckPlayerOnlineState();
		}
		
		dgDanceParticleControl.sInstance.DestoryAllFollowParticle();
		
		// Removing the dancer controller and re-enabling PlayerController hands control back to
		// the normal player script.
		Destroy(GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>());
		GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().enabled = true;
       

	}
	
    /// <summary>
    /// 初始化监控系统
    /// </summary>
    void InitMonitoringData()
    {
        if (PanelManager.instance.IsPanelShowing("MonitoringTipsPanel"))
        {
            PanelManager.instance.HidePanel("MonitoringTipsPanel");
        }
        if (GameData.instance.UseLiteScene)
        {
            // The sprite and label mirror UseLiteScene: true pairs xian_shi with the
            // MonitoringTipsShow text, and false pairs bu_xian_shi with MonitoringTipsHide.
            m_sceneSprite.spriteName = "xian_shi"; 
            m_SceneLabel.text = LanguageUtil.getText("MonitoringTipsShow");
        }
        else
        {
            m_sceneSprite.spriteName = "bu_xian_shi"; 
            m_SceneLabel.text = LanguageUtil.getText("MonitoringTipsHide");
        }
    }
    public void OnClickSceneSetting(GameObject control)
    {
       // The display is first set to the value the flag is about to take, using the same pairing
       // as InitMonitoringData; then the flag is flipped and passed to DynamicChangeScene.
       if (GameData.instance.UseLiteScene)
       {
           m_sceneSprite.spriteName = "bu_xian_shi"; 
           m_SceneLabel.text = LanguageUtil.getText("MonitoringTipsHide");
       }
       else
       {
           m_sceneSprite.spriteName = "xian_shi"; 
           m_SceneLabel.text = LanguageUtil.getText("MonitoringTipsShow");
       }

       GameData.instance.UseLiteScene = !GameData.instance.UseLiteScene;
       dgSceneManager.sInstance.DynamicChangeScene(GameData.instance.UseLiteScene);

    }
}
