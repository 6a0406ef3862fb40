/*
 * Acts as the game's single persistent controller: it survives scene loads, loads configuration
 * tables, holds the local player's role and game data, and switches scenes. It also builds and
 * tracks the 3D characters, keeps the lobby room list, and forwards server messages to
 * ServerMsgHandlers. Network status moves through shared static flags (sConnectedToServer,
 * sIsLogin, sPhoneInvalid and others) that PING, OnApplicationPause and UpdateDeviceNetworkState
 * read and write. Awake registers the singleton and disables the component, so Start and Update
 * run only once the component is enabled again. Start then loads configs, creates fresh data,
 * enters the lobby and begins the periodic ping, GC and network-state timers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using mobileClientSim;

public class GameMain : MonoBehaviour
{
    /// <summary>
    /// Backing field for the instance property; Awake sets it, and the getter falls back to a scene
    /// search while it is still null.
    /// </summary>
    static GameMain sInstance = null;    
    
    private _GAMESTATE gameState;
    public LocalGameData m_localGameData = null;
    private Role m_localCharRoleData;
    private PlayerItemManage mItemMng = new PlayerItemManage();
    private PlayerDiamondTrade mPlayerDiamondTrade = new PlayerDiamondTrade();
    public List<Player> player_list = new List<Player>();
    /// <summary>
    /// Holds InterCharacter entries for characters other than the local player, keyed by guid
    /// through linear scans in the methods below.
    /// </summary>
    public ArrayList m_InterCharDataList = new ArrayList();
    public uint m_localCharGUID = 0;
    public GameObject m_localCharGameObject = null;
    public GameObject m_otherCharGameObject = null;     
    public DynamicLoadingAnimation m_AnimControl;
    private string m_checkInsState = string.Empty;
    private string m_phoneIntState = string.Empty;
    /// <summary>
    /// Lobby room list of RoomData; AddInstData inserts at the front, while CreateInstDataList
    /// appends and skips room ids already present.
    /// </summary>
    public  ArrayList mRoomList = new ArrayList();
    /// <summary>
    /// Local clock moment paired with g_svr_time; GetServerTime advances the server time by the
    /// local time elapsed since this moment.
    /// </summary>
    private System.DateTime g_lcl_time = new System.DateTime();    
    /// <summary>
    /// Lets OnApplicationPause ignore the first pause callback on editor and Windows player builds.
    /// </summary>
    private bool isFirstCall = true;
    private bool beginConnect = false;
    private bool isConnected = false;
    public ServerMsgHandlers handler = new ServerMsgHandlers();
    public static int sReconnectedCount = 0;
    public static bool sConnectedToServer = false;
    public static bool sPhoneInvalid = false;
    /// <summary>
    /// Cleared by UpdateClientConnectedState when the device loses reachability;
    /// CheckConnectedState needs it together with sConnectedToServer.
    /// </summary>
    public static bool sIsLogin = false;    
    public static bool sIsLoginChecking = false;
    public static bool sIsChangedNickname = false;    

    public static bool sIsServerActiveLogout = true;
    public static bool sIsHindLeftTime =true;
    private bool bRecoverImage = false;
    private bool bDeleteImage = false;
    
    public AudioClip m_enterAudio;
    
    public static bool sClientChangeingScene = false;
    public static bool sReceAutoStarMsg = false;
    public static bool sOpenCheckConnection = false;
    public static bool sIsCreateRoom = false;
    public static bool sIsShowRoomList = false;
    public static bool sIsShowingAvatar = false;
    public static bool sIsKickedPlayer = false;
    public int m_LastRoomID = 0;
    
    //server time
    private System.DateTime g_svr_time;
    
    private bool disConnected = false;
    static int sChannelId = 0;
    
    private byte memoryPlayerBinding;
    private vDownload m_musicDownLoad = null;
    
    
    
    
    /// <summary>
    /// Lazy singleton access: returns the registered object, or searches the scene for one when
    /// none is registered yet, and returns null if none exists.
    /// </summary>
    public static GameMain instance
    {
        get
        {
            if (sInstance == null) 
            {
                sInstance = FindObjectOfType(typeof(GameMain)) as GameMain;
            }
            
            return sInstance;
        }
        
        set
        {
            sInstance = value;
        }
    }
    
    /// <summary>
    /// Converts a Unix-seconds server timestamp into a DateTime and records the local moment it
    /// arrived. For example, lSvrTm 86400 gives 1970-01-02 00:00:00. A value outside DateTime's
    /// range makes AddSeconds throw.
    /// </summary>
    public void NotifyUpdateSvrTime(long lSvrTm)
    {
        
        g_svr_time = new System.DateTime(1970, 1, 1, 0, 0, 0);
        System.TimeSpan jetlag = new System.TimeSpan(8, 0, 0); //8 hours
        
        g_svr_time = g_svr_time.AddSeconds(lSvrTm);

        if(g_svr_time.Year>0)
        {
            g_lcl_time = System.DateTime.Now;
        }
        

    }

    /// <summary>
    /// Extrapolates server time from the last sync. If 30 local seconds passed since a sync at
    /// server time T, it returns T+30 and re-anchors both fields, so later calls add only the newly
    /// elapsed time. Before any sync both fields hold DateTime's minimum value, so the result
    /// equals the client's current time.
    /// </summary>
    public System.DateTime GetServerTime()
    {
        System.DateTime now_client = System.DateTime.Now;
        TimeSpan sub_time = now_client - g_lcl_time;
        // A local clock that moved backwards gives a negative span; the client time is returned
        // and neither field is updated.
        if(sub_time.TotalSeconds<0)
        {
            return now_client;
        }

        g_svr_time = g_svr_time.AddSeconds(sub_time.TotalSeconds);
        g_lcl_time = now_client;

        return g_svr_time;
    }
    
    
    public PlayerItemManage GetItemManage()
    {
        return mItemMng;
    }
    
    public PlayerDiamondTrade GetPlayerDiamondTrade()
    {
        return mPlayerDiamondTrade;
    }
    
    
    public bool Connected
    {
        get
        {
            return isConnected;
        }
        
        set
        {
            isConnected = value;
        }
    }
    
    public bool DisConnected
    {
        get
        {
            return disConnected;
        }
        
        set
        {
            disConnected = value;
        }
    }
    
    /// <summary>
    /// Registers this object as the singleton before any other Start runs and keeps it across scene
    /// loads; disabling it postpones Start and Update until it is enabled again.
    /// </summary>
    void Awake()
    {
        instance = this;
        
        DontDestroyOnLoad(this);
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        this.enabled = false;
    }
    
    /// <summary>
    /// Configs must load before LoadGameData, because LoadGameData switches to the lobby scene,
    /// which relies on them. The timers then ping, collect garbage and poll reachability every 5
    /// seconds.
    /// </summary>
    void Start()
    {
        LoadResConfig();

        LoadGameData();
        InvokeRepeating("PING", 5, 5);
        
        InvokeRepeating("SystemClearMemoryData", 0.5f, 5);
        
        InvokeRepeating("UpdateDeviceNetworkState", 0.5f, 5);
    }
       
    /// <summary>
    /// On pause, saves task, single-play and friend records and frees memory. Only outside the
    /// stand-alone and lobby scenes, and only while connected and logged in, it leaves the room and
    /// tidies online state. On resume, it re-checks reachability.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if(isFirstCall)
        {
            // On these platforms the first callback only flips isFirstCall and does nothing else;
            // later callbacks run normally.
            if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                isFirstCall = !isFirstCall;
                return;
            }
        }

        if (isPause)
        {
            tDataLib.getInstance().saveRecord();
            tDataLib.getInstance().saveSinglePlayRecord();
            csFriendLib.getInstance().save();
            ClearMemoryData();

            // Both scenes return here, after the records are saved, so the room-leave and particle
            // cleanup below run only in the other scenes.
            if (SceManager.sInstance.curScene == _enScene.Stand_alone)
            {
                return;
            }
            
            if (SceManager.sInstance.curScene == _enScene.GameLabby)
            {
                return;
            }
            
            if (CheckConnectedState())
            {
                ProNetWorkMsg.ReqPlayerLeaveRoom();
                instance.RefashRoomMaster();
                if (SceManager.sInstance != null)
                {
                    SceManager.sInstance.CheckPlayerOnlineState();
                }
            
                //手机变成后台状态要销毁所有的动态粒子
                if (dgDanceParticleControl.sInstance != null)
                {
                    dgDanceParticleControl.sInstance.DestoryAllFollowParticle();
                }
            }
        }
        else
        {
            PluginUtil.LogEvent("perf_app_resume");
            
            // Of the two conditions, only the stand-alone scene reaches OnClickPause, which pauses
            // a local game on resume.
            if(PanelManager.instance.IsPanelShowing("ChangePortraitPanel") || SceManager.sInstance.curScene == _enScene.Stand_alone)
            {
                if(SceManager.sInstance.curScene == _enScene.Stand_alone)
                {     
                     dgUIPanelEndController.sInstance.OnClickPause();
                }
            }
            
            UpdateDeviceNetworkState();               
        }
    }
    
    /// <summary>
    /// Sends a ping every 5 seconds while the device has a network, the client is connected and the
    /// server has not logged it out. The send time in milliseconds is stored in gStaticVarNew so
    /// that the reply can be compared against it.
    /// </summary>
    void PING()
    {
        if (sPhoneInvalid == true || sConnectedToServer == false || sIsServerActiveLogout == true)
        {            
            return;
        }
        
        System.DateTime now = System.DateTime.Now;
        long ticks = this.ConvertDateTimeInt(System.DateTime.Now);
        
        gStaticVarNew.instance.sDiffClientTime = ticks;         
        
        GameNetWork.ProcessPostPing();
        ProNetWorkMsg.ReqPING(ticks);
    }
    
    /// <summary>
    /// Local data is cleared first in every case; the logout request and network release follow
    /// only while connected to the server.
    /// </summary>
    public static void disconnect()
    {
        clearGameData();       

        if (sConnectedToServer == true)
        {           
            ProNetWorkMsg.ReqLogout();
            GameNetWork.Release();
        }
    }

    /// <summary>
    /// Resets the per-account state held by this object and by several static libraries, so that a
    /// later login starts empty. Each singleton access is null-checked except the final two static
    /// clears.
    /// </summary>
    public static void clearGameData()
    {
        if(instance!=null)
        {
            if(instance.GetLocalRoleData()!=null)
                instance.GetLocalRoleData().ClearData();   
            if(instance.mItemMng!=null)
                instance.mItemMng.ClearData();  
            if(instance.m_localGameData!=null)
                instance.m_localGameData.ClearDatax();  
        }
        ExpConfig.bShowDiamond = false;
        LevelUpManage.iDiamondTime = 0;
        if(SaveLocalMusicResult.getInstance!=null)
            SaveLocalMusicResult.getInstance.ClearData();
        if(GameSettingLib.getInstance()!=null)
            GameSettingLib.getInstance().m_settingData.Clear();
        if(mpDataLib.getInstance()!=null)
            mpDataLib.getInstance().reload();
        tDataLib.ClearData();
        mpDataLib.ClearData();
    }

    void OnGUI()
    {
    }
    
    /// <summary>
    /// Pumps the network layer each frame, then shows the connection-failure notice at most once
    /// per disconnect, because disConnected is reset right after it is shown.
    /// </summary>
    void Update()
    {
        GameNetWork.Update();
        GameNetWork.ShowBadPingTips();
        GameUpdate();

        if (disConnected == true && sOpenCheckConnection == true)
        {                       
            string showMsg = LanguageUtil.getText(new string[]{LanguageUtil.getText(new string[] { "notice_log_in_fail1"})});
            PanelManager.instance.ShowConnectionLog(showMsg);
            disConnected = false;
        }  
    }
    
    /// <summary>
    /// Unloads unreferenced assets and then forces a GC; SystemClearMemoryData, run by timer, only
    /// forces the GC.
    /// </summary>
    public void ClearMemoryData()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    
    private void SystemClearMemoryData()
    {
        System.GC.Collect();
    }
    
    /// <summary>
    /// Clears the per-scene player info list and frees memory, then loads the scene that matches
    /// targetScene. Values without a case get only that cleanup.
    /// </summary>
    public void ChangeScene(_enScene targetScene)
    {        
        gStaticVarNew.instance.sPlayerInfoList.Clear();
        // Moves the persistent local character to the hierarchy root, so it is not unloaded with a
        // parent that belongs to the old scene.
        if (instance.m_localCharGameObject != null)
        {
            instance.m_localCharGameObject.transform.parent = null;
        }

        ClearMemoryData();

        switch (targetScene)
        {
            case _enScene.LoginScene :
            
                PanelManager.instance.HideAllPanel();

                ChangeScene curChangeScene = this.GetComponent<ChangeScene>();
                curChangeScene.Set3DCameraRander(false);
                curChangeScene.GotoScene ("LoginScene");
                
              
                break;
       
            case _enScene.GameLabby :

                if (m_AnimControl != null)
                {
                    m_AnimControl.ChangeAnimClips(targetScene); 
                }
                
                PanelManager.instance.HideAllPanel();

                ChangeScene curLobbyScene = this.GetComponent<ChangeScene>();
                curLobbyScene.Set3DCameraRander(false);
                curLobbyScene.GotoScene("GameLabby");
                                                               
                break;

            case _enScene.WaitingRoom :

                if (m_AnimControl != null)
                {
                    m_AnimControl.ChangeAnimClips(targetScene); 
                }
                
                ChangeScene curRoomScene = this.GetComponent<ChangeScene>();
                curRoomScene.Set3DCameraRander(false);
                curRoomScene.GotoScene("WaitingRoom");
                
                break;            
                                
            case _enScene.DanceGame:

                if (m_AnimControl != null)
                {
                    m_AnimControl.ChangeAnimClips(targetScene); 
                }

                // Physical power is deducted for a multiplayer game before its scene starts to
                // load.
                PhysicalPowerController.expendForce(PhysicalPowerController.PHYSICAL_POWER_PER_MULTIGAME);
                ChangeScene curGameMultiScene = this.GetComponent<ChangeScene>();
                curGameMultiScene.Set3DCameraRander(false);
                curGameMultiScene.GotoScene("DanceGame");

                break;
            case _enScene.Stand_alone:

                if (m_AnimControl != null)
                {
                    m_AnimControl.ChangeAnimClips(targetScene); 
                }

                ChangeScene curStandAlone = this.GetComponent<ChangeScene>();
                curStandAlone.Set3DCameraRander(false);
                curStandAlone.GotoScene("Stand_alone");                
                break;
        }
    }
    
    /// <summary>
    /// Loads every static table used elsewhere; language-dependent tables resolve their paths
    /// through LanguageUtil, and the rest use fixed Configs paths.
    /// </summary>
    public void LoadResConfig()
    {
        ErrorString.LoadConfig(LanguageUtil.getLanguagePath("ErrorString"));       
        GameDefine.LoadConfig();        
        ExpConfig.LoadExpConfig("Configs/Levelup/Levelup");
        SocialAnimConfig.LoadConfig(LanguageUtil.getLanguagePath("socialanim"));
        ExpConfig.LoadExpMoneyRatioFile();
        ScoreConfig.LoadConfig("Configs/Score");
        SceneColorConfig.LoadConfig("Configs/SceneColorConfig");
        RandomAnimControl.instance.ReadActionGroup(); 
        DynamicAnimtionLib.instance.LoadConfig();        
        ExpressionController.LoadAnimExpression();
        SuitConfig.LoadConfig("Configs/Avatar/avatar_suit");   
        ItemDataConfig.LoadConfig(LanguageUtil.getLanguagePath("ItemDataConfig"));
        ItemDescription.LoadConfig(LanguageUtil.getLanguagePath("ItemDescription"));
        MallCameraController.LoadItemCamera();
        SimulationRankingConfig.instance.LoadConfig("Configs/Simulation_of_ranking");
    }
    
    /// <summary>
    /// Replaces the role and game data with fresh objects before entering the lobby, then restores
    /// the saved channel id, using 0 when none was stored.
    /// </summary>
    public void LoadGameData()
    {
        m_localCharRoleData = new Role();
        m_localGameData = new LocalGameData();
        ChangeScene(_enScene.GameLabby);
        
        string sChannelKey = "ChannelKey";
        if(PlayerPrefs.HasKey(sChannelKey))
        {
            sChannelId = PlayerPrefs.GetInt(sChannelKey);
        }
        else
        {
            sChannelId = 0;
        }
    }
    
    /// <summary>
    /// The setter writes to PlayerPrefs only when the value changes, so assigning the same id costs
    /// no disk write.
    /// </summary>
    public static int ChannelId
    {
        get{return sChannelId;}
        set
        {
            if(sChannelId != value)
            {
                sChannelId = value;
                PlayerPrefs.SetInt("ChannelKey", sChannelId);
                PlayerPrefs.Save();
            }
        }
    }
    
    /// <summary>
    /// Coroutine that waits one frame and then moves to CONNECTSERVER, which initialises the
    /// network layer in ChangeState.
    /// </summary>
    public IEnumerator GameStart()
    {         
        yield return null;
        
        ChangeState(_GAMESTATE.CONNECTSERVER);
    }
    
    public void GameUpdate()
    {
    }

    private void GameRelease()
    {
        ProNetWorkMsg.ReqLogout();
        GameNetWork.Release();
    }
    
    /// <summary>
    /// Shows the tips panel named by a GameDefine text entry at a fixed offset; null text shows
    /// nothing.
    /// </summary>
    public void MessageBox(string strText)
    {
        if (strText != null)
        {
            string name = GameDefine.GetGameText(GameDefine.GDTxt.TXT_0003);            
            GameObject msg = PanelManager.instance.ShowPanel(name);
            msg.GetComponentInChildren<tipsPanelController>().m_text = strText;
            msg.transform.localPosition = new Vector3(0, -240, -100);
        }
    }
    
    /// <summary>
    /// Saves local records and logs out. When the ClearGameData flag is set, it also deletes all
    /// preferences and the whole persistent data folder, including subfolders.
    /// </summary>
    public void OnApplicationQuit()
    {               
        tDataLib.getInstance().saveRecord();
        tDataLib.getInstance().saveSinglePlayRecord();
        csFriendLib.getInstance().save();

        GameRelease();
        //delete local data of game when app is destroyed!
        if (glButtonsEvents.ClearGameData && Directory.Exists(Application.persistentDataPath))
        {
            PlayerPrefs.DeleteAll();
            Directory.Delete(Application.persistentDataPath, true);
        }
    }
    
    //--------------message fun-------------------
    
    public void acceptInvite()
    {
        ProNetWorkMsg.ReqInviteAccept();
    }
    
    public void refuseInvite()
    {
        ProNetWorkMsg.ReqInviteRefuse();
    }
    
    /// <summary>
    /// Passes a received buffer to the message handler and returns its result, or false when no
    /// handler is set.
    /// </summary>
    public bool HandleMessage(LorbeVioBuffer msg)
    {
        if(handler != null)
        {
            return handler.handle_message(msg);
        }
        return false;
    }
    
    public void SetRoomData(int roomID, ushort roomNum)
    {
        m_localGameData.room_num = roomNum;
        m_localGameData.type_id = roomID;
    }
    
    public void SetResRoomData(ushort roomNum)
    {
        m_localGameData.res_room_num = roomNum;
    }
    
    /// <summary>
    /// Reads one room record from the buffer, in the same field order as CreateInstDataList, and
    /// inserts it at the front of the list. Without a room-list UI it returns before reading, which
    /// leaves the bytes in the buffer.
    /// </summary>
    public void AddInstData(ref LorbeVioBuffer buf)
    {
        //not need update list
        if(UIRoomListManager.sInstance == null)
        {
            return;
        }
        RoomData pData = new RoomData();

        buf.getInt32(ref pData.mTypeID);
        buf.getInt32(ref pData.mRoomID);
        buf.getString(ref pData.mRoomName);
        buf.getUInt32(ref pData.mMusicID);
        buf.getInt8(ref pData.mRoomModel);
        buf.getInt8(ref pData.mFemaleNum);
        buf.getInt8(ref pData.mMaleNum);
        buf.getInt8(ref pData.mIsDancing);
        buf.getInt32(ref pData.mCreateTime);
        buf.getUInt32(ref pData.mChannelID);
        // Records with music id 0 or room id 0 are dropped after being fully read, so the buffer
        // position still moves past them.
        if(pData.mMusicID == 0 || pData.mRoomID == 0)
        {
            return;
        }
        mRoomList.Insert(0,pData);
    }

    public void ClearInstDataList()
    {
        mRoomList.Clear();
    }
    /*
       check the rommID is already in the room list or not
    */
    private bool CheckHasRoomID(int roomID)
    {
        Debug.Log("CheckHasRoomID : " + roomID);
        for (int i = 0; i < mRoomList.Count; i++)
        {
            RoomData newRoomData = (RoomData)mRoomList[i];
            if(newRoomData.mRoomID == roomID)
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Reads a room record and appends it unless its ids are zero or the room id is already listed;
    /// only rooms actually added update m_LastRoomID. Unlike AddInstData it reads even without a
    /// room-list UI.
    /// </summary>
    public void CreateInstDataList(ref LorbeVioBuffer buf)
    {
        RoomData pData = new RoomData();
        

        buf.getInt32(ref pData.mTypeID);
        buf.getInt32(ref pData.mRoomID);
        buf.getString(ref pData.mRoomName);
        buf.getUInt32(ref pData.mMusicID);
        buf.getInt8(ref pData.mRoomModel);
        buf.getInt8(ref pData.mFemaleNum);
        buf.getInt8(ref pData.mMaleNum);
        buf.getInt8(ref pData.mIsDancing);
        buf.getInt32(ref pData.mCreateTime);
        buf.getUInt32(ref pData.mChannelID);

        if(pData.mMusicID == 0 || pData.mRoomID == 0)
        {
            return;
        }
        {
            //check the rommID is already in the room list or not
            if(CheckHasRoomID(pData.mRoomID) == true)
            {
                return;
            }
        }
        //save the data        
        mRoomList.Add(pData);
        m_LastRoomID = pData.mRoomID;
    }
   
    /// <summary>
    /// Reads a room id and removes the first room with that id; nothing changes when the UI is
    /// absent or no room matches.
    /// </summary>
    public void DeleteInstData(ref LorbeVioBuffer buf)
    {
        if(UIRoomListManager.sInstance == null)
        {
            return;
        }
        int toRemoveRoomID = 0;
        buf.getInt32(ref toRemoveRoomID);
        for(int i=0;i<mRoomList.Count;i++)
        {
            RoomData toRemoveData = (RoomData)mRoomList[i];
            if(toRemoveData.mRoomID == toRemoveRoomID)
            {
                mRoomList.Remove(toRemoveData);
                // The break leaves the loop right after Remove shifts the list.
                break;
            }
        }
    }
    
    public void InformUIUpdateRoom(bool isDelete, int type_id)
    {
    }    
    
    /// <summary>
    /// Stores the new state and runs that state's side effect: CONNECTSERVER starts the network,
    /// and CREATE shows role creation or sends the enter-game request.
    /// </summary>
    public void ChangeState(_GAMESTATE newState)
    {
        gameState = newState;

        if (gameState == _GAMESTATE.CONNECTSERVER)
        {
            Debug.Log("Change game state :: connect server");
            
            GameNetWork.Initialize();
        }
        
        if (gameState == _GAMESTATE.AUTH)
        {
            //Do nothing
        }
        
        if (gameState == _GAMESTATE.CREATE)
        {
            // An empty player_list means the account has no character yet, so the create-role
            // panel replaces every open panel.
            if(player_list.Count == 0)
            {
                PanelManager.instance.HideAllPanel();
                PanelManager.instance.ShowPanel("CreateRolePanel");
            }
            else
            {
                LorbeVioBuffer mBuf = new LorbeVioBuffer();
            
                mBuf.setMsgType(CL_GS_Opcodes.CMSG_ENTER_GAME);
                
                //fill in the message body
                mBuf.setInt8(0);
                mBuf.setInt8(instance.GetLocalRoleData().level);
                mBuf.setInt64(instance.GetLocalRoleData().exp);
                GameNetWork.send_message(mBuf);
            
                mBuf = null;
            }
        }
        
        if (gameState == _GAMESTATE.GAMEPLAY)
        {
        }
    }        

    /// <summary>
    /// Puts each body slot back on the local model after try-ons. bRecoverImage routes
    /// ChangeRoleAvatar through TryOnClothes for the duration of the loop, and the try-on data is
    /// cleared afterwards. With no try-on data nothing is changed.
    /// </summary>
    public void RecoverPlayerImage()
    {
        if (mItemMng.GetTryonData().Count == 0)
        {
            return;    
        }
        bRecoverImage = true;

        foreach (KeyValuePair<InventoryClothesType, ushort>kvp in mItemMng.GetPlayerBodyInfo())
        {
            ChangeRoleAvatar(kvp.Value);
        }
        bRecoverImage = false;

        mItemMng.GetTryonData().Clear();
    }
    
    /// <summary>
    /// Finds the sex-specific model child of the local character; sex 0 uses the TXT_0020 name, any
    /// other value the TXT_0021 name. It then applies clothes for one slot. Outside recovery it
    /// applies the new local clothes list; during recovery it equips the item stored in the slot.
    /// </summary>
    public void ChangeRoleAvatar(ushort slot_id)
    {        
        GameObject modelParent =instance.m_localCharGameObject;
        GameObject model = null;
        if (m_localCharRoleData.sex == 0)
        {
            model =modelParent.transform.FindChild(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0020)).gameObject;  
        }
        else
        {
            model =modelParent.transform.FindChild(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0021)).gameObject;  
        }
        
        Avatar curAvatar = modelParent.GetComponent<Avatar>();       
                
        if (!bRecoverImage)
        {
            List<uint>Items = mItemMng.GetNewLocalClothes(slot_id);
            for (int i = 0; i < Items.Count; ++i)
            {
                curAvatar.UseAvatar((int)Items[i], modelParent, model);                
            }            
        }
        else if (bRecoverImage)
        {
            InventoryClothesType curType = AssetData.GetRealItemType(GetItemManage().GetItemInfo(slot_id).item_id);
            TryOnClothes(curType, slot_id, modelParent, model,  curAvatar);         
        }
    }
    
    /// <summary>
    /// A suit is expanded into its part ids through SuitConfig and each part is applied; any other
    /// type applies the slot's single item id.
    /// </summary>
    private void TryOnClothes(InventoryClothesType curType, ushort slotID, GameObject modelParent, GameObject model, Avatar curAvatar)
    {        
        if (curType == InventoryClothesType.Suit)
        {
            List<uint>Items = SuitConfig.GetSuitData(GetItemManage().GetItemInfo(slotID).item_id);
            for (int i = 0; i < Items.Count; ++i)
            {
                curAvatar.UseAvatar((int)Items[i], modelParent, model);
            }
        }
        else
        {
            AssetData newData = new AssetData();
            newData = mItemMng.GetItemInfo(slotID);
            curAvatar.UseAvatar((int)newData.item_id, modelParent, model);
        }
    }
          
    /// <summary>
    /// Same sex-based model lookup as ChangeRoleAvatar, but for any parent object; it applies one
    /// avatar id.
    /// </summary>
    public void ChangeRegisterModel(GameObject parent, int avatarID, byte sex)
    {
        GameObject model = null;
        if (sex == 0)
        {
            model = parent.transform.FindChild(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0020)).gameObject;
        }
        else
        {
            model = parent.transform.FindChild(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0021)).gameObject;
        }
        Avatar curAvatar = parent.GetComponent<Avatar>();
        curAvatar.UseAvatar(avatarID, parent, model);
    }
    
    /// <summary>
    /// Stores localObj as the player model on the local character's CharacterData;
    /// m_localCharGameObject must already exist.
    /// </summary>
    private void SetLocalCharData(GameObject localObj, Role newRole)
    {
        CharacterData curCharacterData = m_localCharGameObject.GetComponent<CharacterData>();
        curCharacterData.playerModel = localObj;
    }

       
    /// <summary>
    /// Sets the floating name and level and creates the chat bubble; it does nothing if the local
    /// character has no CharacterData.
    /// </summary>
    public void ShowLocalPlayer3DName(string name, int level)
    {
        CharacterData curCharacterData = m_localCharGameObject.GetComponent<CharacterData>();
        if (curCharacterData == null)
        {
            return;
        }
        
        curCharacterData.SetPlayer3DName(name, level);
        
        curCharacterData.CreateChatMsgBubble();
    }  
    
    /// <summary>
    /// Turns the local model to 350 degrees about Y and enables MouseLook on the Z axis, adding the
    /// component the first time. ClosePlayerRotation destroys it again, so each open after a close
    /// adds a fresh one.
    /// </summary>
    public void OpenPlayerRotation()
    {
        CharacterData curCharacterData = m_localCharGameObject.GetComponent<CharacterData>();
        if (curCharacterData == null)
        {
            return;
        }
        
        MouseLook curMouseLook = curCharacterData.GetPlayerModel().GetComponent<MouseLook>();
        curCharacterData.GetPlayerModel().transform.localRotation = Quaternion.Euler(0, 350, 0);
        if (curMouseLook == null)
        {
            curCharacterData.GetPlayerModel().AddComponent<MouseLook>();
            
            curMouseLook = curCharacterData.GetPlayerModel().GetComponent<MouseLook>();
            curMouseLook.axes = MouseLook.RotationAxes.MouseZ;
        }
        else
        {
            curMouseLook.enabled = true;
            curMouseLook.axes = MouseLook.RotationAxes.MouseZ;
        }
    }
    
    /// <summary>
    /// Removes MouseLook immediately rather than at frame end and resets the model's rotation and
    /// position; without MouseLook nothing changes.
    /// </summary>
    public void ClosePlayerRotation()
    {
        CharacterData curCharacterData = m_localCharGameObject.GetComponent<CharacterData>();
        if (curCharacterData == null)
        {
            return;
        }
        
        MouseLook curMouseLook = curCharacterData.GetPlayerModel().GetComponent<MouseLook>();
        if (curMouseLook != null)
        {
            DestroyImmediate(curMouseLook);
            curCharacterData.GetPlayerModel().transform.localRotation = Quaternion.Euler(0 , 0, 0);
            curCharacterData.GetPlayerModel().transform.localPosition = new Vector3(0,0,0);
        }
    }
    
    /// <summary>
    /// Same as OpenPlayerRotation but for m_otherCharGameObject.
    /// </summary>
    public void OpenOtherPlayerRotation()
    {
        CharacterData curCharacterData = m_otherCharGameObject.GetComponent<CharacterData>();
        if (curCharacterData == null)
        {
            return;
        }
        
        MouseLook curMouseLook = curCharacterData.GetPlayerModel().GetComponent<MouseLook>();
        curCharacterData.GetPlayerModel().transform.localRotation = Quaternion.Euler(0, 350, 0);
        if (curMouseLook == null)
        {
            curCharacterData.GetPlayerModel().AddComponent<MouseLook>();
            MouseLook curMouseLook2 = curCharacterData.GetPlayerModel().GetComponent<MouseLook>();
            curMouseLook2.axes = MouseLook.RotationAxes.MouseZ;
        }
        else
        {
            curMouseLook.enabled = true;
            curMouseLook.axes = MouseLook.RotationAxes.MouseZ;
        }
    }
    
    /// <summary>
    /// Like ClosePlayerRotation for the other character, except that only the rotation is reset,
    /// not the position.
    /// </summary>
    public void CloseOtherPlayerRotation()
    {
        CharacterData curCharacterData = m_otherCharGameObject.GetComponent<CharacterData>();
        if (curCharacterData == null)
        {
            return;
        }
        MouseLook curMouseLook = curCharacterData.GetPlayerModel().GetComponent<MouseLook>();
        if (curMouseLook != null)
        {
            DestroyImmediate(curMouseLook);
            curCharacterData.GetPlayerModel().transform.localRotation = Quaternion.Euler(0 , 0, 0);
        }
    }
    
    /// <summary>
    /// Builds a character from a Role. The local player replaces the previous local object, gets a
    /// CharacterController and its role fields copied, and persists across scenes. Any other player
    /// is registered in m_InterCharDataList as online.
    /// </summary>
    public void AddNewCharacter(Role newRole, bool isLocalPlayer)
    {
        if (null != m_localCharGameObject && isLocalPlayer)
        {
            DestroyImmediate(m_localCharGameObject);
            m_localCharGameObject = null;
        }
        
        GameObject newCharacter = null;
        CharacterData newCharacterData = null;
        
        UpdateCharacterData(ref newCharacter, ref newRole, ref newCharacterData);
        
        if (isLocalPlayer)
        {
            m_localCharGameObject = newCharacter;
            m_localCharGameObject.AddComponent<CharacterController>();
            m_AnimControl = newCharacter.GetComponentInChildren<DynamicLoadingAnimation>();
            SetLocalRoleSomeData(newRole);
            
            DontDestroyOnLoad(m_localCharGameObject);
        }
        else
        {
            InterCharacter curInterCharacter = new InterCharacter();
            
            curInterCharacter.guid = newRole.char_guid;
            curInterCharacter.InterCharData = newCharacterData;
            curInterCharacter.m_isOnline = true;
            
            m_InterCharDataList.Add(curInterCharacter);
        }
        
        // In the lobby the local character is reset to the origin even when the new character is
        // remote, so m_localCharGameObject must exist then.
        if (SceManager.sInstance.curScene == _enScene.GameLabby)
        {
            m_localCharGameObject.transform.localPosition = Vector3.zero;
        }        
        else if (SceManager.sInstance.curScene == _enScene.WaitingRoom && isLocalPlayer == false)
        {
            GameObject Dancers = GameObject.Find("/Game/Dancers");           
            newCharacter.transform.parent = Dancers.transform; 
            
            newCharacter.GetComponentInChildren<DynamicLoadingAnimation>().ChangeAnimClip(DynamincLoadAnimType.WaittingRoom, newRole.sex);
        }  
    } 
    
    /// <summary>
    /// Applies the given part ids to the local model, skipping ids for which ItemDataConfig returns
    /// no item type. It then copies the role fields and re-marks the object as persistent.
    /// </summary>
    public void UpdateLocalCharacter(Role newRole, List<uint> partList = null)
    {        
        Avatar curAvatar = m_localCharGameObject.GetComponent<Avatar>();

        GameObject model = null;
        if (newRole.sex == 0)
        {
            model = m_localCharGameObject.transform.FindChild(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0020)).gameObject;  
        }
        else
        {
            model = m_localCharGameObject.transform.FindChild(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0021)).gameObject; 
        }                                                
                                
        if (curAvatar && partList != null)
        {            
            foreach (uint part in partList) 
            {
                if (ItemDataConfig.GetItemType(part) != string.Empty)
                {                      
                    curAvatar.UseAvatar((int)part, m_localCharGameObject, model);                  
                }
            }            
        }
        
        SetLocalRoleSomeData(newRole);
        
        DontDestroyOnLoad(m_localCharGameObject);
        
        //set to the role layer   
        m_localCharGameObject.layer = 30; 
    }
    
    /// <summary>
    /// Copies each field into the existing local Role instead of replacing it, so code that already
    /// holds the Role from GetLocalRoleData sees the update. It needs the Role created in
    /// LoadGameData.
    /// </summary>
    private void SetLocalRoleSomeData(Role newRole)
    {
        instance.GetLocalRoleData().char_name = newRole.char_name;
        instance.GetLocalRoleData().level = newRole.level;
        instance.GetLocalRoleData().sex = newRole.sex;
        instance.GetLocalRoleData().char_guid = newRole.char_guid;
        instance.GetLocalRoleData().hair_item_id = newRole.hair_item_id;
        instance.GetLocalRoleData().face_item_id = newRole.face_item_id;
        instance.GetLocalRoleData().cloth_item_id = newRole.cloth_item_id;
        instance.GetLocalRoleData().trouses_item_id = newRole.trouses_item_id;
        instance.GetLocalRoleData().shoes_item_id = newRole.shoes_item_id;
        instance.GetLocalRoleData().leftstaff_item_id = newRole.leftstaff_item_id;
        instance.GetLocalRoleData().wing_item_id = newRole.wing_item_id;
        instance.GetLocalRoleData().mask_item_id = newRole.mask_item_id;
        instance.GetLocalRoleData().bodyEffect_item_id = newRole.bodyEffect_item_id;
        instance.GetLocalRoleData().wristEffect_item_id = newRole.wristEffect_item_id;
        instance.GetLocalRoleData().footEffect_item_id = newRole.footEffect_item_id;
        instance.GetLocalRoleData().stockings_item_id = newRole.stockings_item_id;
        instance.GetLocalRoleData().rightstaff_item_id = newRole.rightstaff_item_id;
        instance.GetLocalRoleData().uphead_item_id = newRole.uphead_item_id;
        instance.GetLocalRoleData().shoulder_item_id = newRole.shoulder_item_id;
        instance.GetLocalRoleData().hand_item_id = newRole.hand_item_id;
        instance.GetLocalRoleData().suit_item_id = newRole.suit_item_id;
        instance.GetLocalRoleData().pos_x = newRole.pos_x;
        instance.GetLocalRoleData().pos_z = newRole.pos_z;
        instance.GetLocalRoleData().pos_y = newRole.pos_y;
    }
    
    /// <summary>
    /// Removes entries with this guid from the list and destroys their GameObjects.
    /// </summary>
    public void DeleteInterCharacter(uint guid)
    {
        for (int i = 0; i < m_InterCharDataList.Count; i++)
        {
            InterCharacter tmpInterCharacter = (InterCharacter)m_InterCharDataList[i];
            if (tmpInterCharacter.guid == guid)
            {
                m_InterCharDataList.Remove(tmpInterCharacter);
                Destroy(tmpInterCharacter.InterCharData.gameObject);    
            }
        }
    }

    /// <summary>
    /// Removes entries with this guid from the list but leaves their GameObjects in the scene.
    /// </summary>
    public void RemoveInterCharacter(uint guid)
    {
        for (int i = 0; i < m_InterCharDataList.Count; i++)
        {
            InterCharacter tmpInterCharacter = (InterCharacter)m_InterCharDataList[i];
            if (tmpInterCharacter.guid == guid)
            {
                m_InterCharDataList.Remove(tmpInterCharacter);
            }
        }
    }
    
    /// <summary>
    /// Sets the online flag on the first entry with this guid; an unknown guid changes nothing.
    /// </summary>
    public void SetInterCharacterOnlineState(uint guid, bool isOnline)
    {
        int len = m_InterCharDataList.Count;
        for (int cnt = 0; cnt < len; ++cnt)
        {
            InterCharacter tmpInterCharacter = (InterCharacter)m_InterCharDataList[cnt];
            if (tmpInterCharacter.guid == guid)
            {
                tmpInterCharacter.m_isOnline = isOnline;
                break;
            }
        }
    }
    
    /// <summary>
    /// Returns the GameObject of the first matching entry, or null when the guid is not registered.
    /// </summary>
    public GameObject GetInterCharDataByGUID(uint guid)
    {
        for (int i = 0; i < m_InterCharDataList.Count; i++)
        {
            InterCharacter tmpInterCharacter = (InterCharacter)m_InterCharDataList[i];
            if (guid == tmpInterCharacter.guid)
            {
                return tmpInterCharacter.InterCharData.gameObject;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Ignores movement for the local guid. For others it passes the coordinates to that
    /// character's PlayerController, so the guid must already be registered.
    /// </summary>
    public void UpdateInterCharTransform(short x, short y, short z, uint guid)
    {
        if(guid == m_localCharGUID)
        {
            return;
        }
        GameObject tmpInterCharacter = GetInterCharDataByGUID(guid);
        PlayerController pc = tmpInterCharacter.GetComponent<PlayerController>();
        pc.ServerPlayerMove(x, y, z, guid);
    }
    
    /// <summary>
    /// Points every entry with this guid at the new CharacterData.
    /// </summary>
    public void UpdateInterCharArrayList(uint guid, CharacterData newCharacter)
    {
        for (int i = 0; i < m_InterCharDataList.Count; i++)
        {
            InterCharacter tmpInterCharacter = (InterCharacter)m_InterCharDataList[i];
            if (tmpInterCharacter.guid == guid)
            {
                tmpInterCharacter.InterCharData = newCharacter;
            }
        }        
    }
       
    /// <summary>
    /// Loads the sex-specific character prefab, attaches data, avatar, controller and expression
    /// components, places it and dresses every slot. Role positions are in hundredths of a unit:
    /// pos_x 250 becomes 2.5. All outputs are returned through the ref parameters.
    /// </summary>
    public void UpdateCharacterData(ref GameObject newCharacter, ref Role newRole, ref CharacterData newCharacterData)
    {
        // This Avatar only serves to load the prefab in InitPlayerRole; the Avatar component added
        // to newCharacter below dresses the model.
        Avatar curAvatar = new Avatar();
        newCharacter = InitPlayerRole(newRole.sex, curAvatar);
        
        GameObject model = null;
        if (newRole.sex == 0)
        {
            model = newCharacter.transform.FindChild(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0020)).gameObject;  
        }
        else
        {
            model = newCharacter.transform.FindChild(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0021)).gameObject; 
        }
        
        DynamicLoadingAnimation daCtrl = model.GetComponent<DynamicLoadingAnimation>();
        daCtrl.ChangeAnimClips(_enScene.GameLabby);
        
        newCharacterData = (CharacterData)newCharacter.AddComponent("CharacterData");
        Avatar CharAvatar = (Avatar)newCharacter.AddComponent("Avatar");        
        PlayerController PC = (PlayerController)newCharacter.AddComponent("PlayerController");
        ExpressionController.AddExpCtrl(newCharacter, newRole.sex);
        
        PC.m_playerAnimation = model.animation;
        PC.m_PlayerState = PlayerController.PLAYERSTATE.IDLE;
        PC.gameObject.layer = 30;

        newCharacterData.SetRoleData(newRole);       
        newCharacterData.SetPlayerModel(model);
        newCharacter.transform.position = new Vector3((float)newRole.pos_x/100,(float)newRole.pos_y/100, (float)newRole.pos_z/100);
        newCharacter.transform.eulerAngles = new Vector3(0, 0 , 0);
        
        //body
        CharAvatar.UseAvatar((int)(newRole.hair_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Hair, newRole.sex) : newRole.hair_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.face_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Face, newRole.sex) : newRole.face_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.cloth_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Clothes, newRole.sex) : newRole.cloth_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.trouses_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Trousers, newRole.sex) : newRole.trouses_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.shoes_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Shose, newRole.sex) : newRole.shoes_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.wing_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Wing, newRole.sex) : newRole.wing_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.mask_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Mask, newRole.sex) : newRole.mask_item_id), newCharacter, model);
        // Stockings are applied only for sex 1 and have no default fallback.
        if (newRole.sex == 1)
        {
            CharAvatar.UseAvatar((int)newRole.stockings_item_id, newCharacter, model);
        }        
        CharAvatar.UseAvatar((int)(newRole.bodyEffect_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.BodyEffect, newRole.sex) : newRole.bodyEffect_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.footEffect_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.FootEffect, newRole.sex) : newRole.footEffect_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.wristEffect_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.WristEffect, newRole.sex) : newRole.wristEffect_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.leftstaff_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.LeftInHand, newRole.sex) : newRole.leftstaff_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.rightstaff_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.RightInHand, newRole.sex) : newRole.rightstaff_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.uphead_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.UpHead, newRole.sex) : newRole.uphead_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.hand_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Hand, newRole.sex) : newRole.hand_item_id), newCharacter, model);
        CharAvatar.UseAvatar((int)(newRole.shoulder_item_id == 0 ? SuitConfig.GetDefaultSuitPartID(InventoryClothesType.Shoulder, newRole.sex) : newRole.shoulder_item_id), newCharacter, model);
    }    
    
    public Role GetLocalRoleData()
    {
        return m_localCharRoleData;
    }

    public void SetLocalRoleData(Role newRole)
    {
        m_localCharRoleData = newRole;
    }
    
    /// <summary>
    /// Sends a request carrying the local role's guid to the gate server; the response is ignored.
    /// </summary>
    public void UpdateUserInfo()
    {
        string url = AppInfo.GateAppBaseUrl + "c=userinfo&a=updateUserInfo" + "&uid=" + m_localCharRoleData.char_guid;
        ASyncWWWLoader.LoadFinishDelegate callback = delegate(WWW www, object param)
        {
            return ; 
        };
        
        ASyncWWWLoader.Instance.Load(url, callback);
    }
    
    private string GetAccount()
    {
        if (!PlayerPrefs.HasKey("Account"))
        {
            return string.Empty;
        }
        else
        {
            return PlayerPrefs.GetString("Account");
        }
    }
    
    private string GetPassword()
    {
        if (!PlayerPrefs.HasKey("Password"))
        {
            return string.Empty;
        }
        else
        {
            return PlayerPrefs.GetString("Password");
        }
    }
    
    /// <summary>
    /// Returns -1 when no binding is stored; ShowLoginPanel treats -1 as missing.
    /// </summary>
    private int GetBinding()
    {
        if (!PlayerPrefs.HasKey("Binding"))
        {
            return -1;
        }
        else
        {
            return PlayerPrefs.GetInt("Binding");
        }
    }
    
    /// <summary>
    /// Logs in automatically when account, password and binding are all stored; otherwise it opens
    /// the login panel unless it is already showing.
    /// </summary>
    private void ShowLoginPanel()
    {
        if (GetAccount() != string.Empty && GetPassword() != string.Empty && GetBinding() != -1)
        {
            ProNetWorkMsg.ReqLogin(GetAccount(), GetPassword(), (byte)GetBinding());
        }
        else if (!PanelManager.instance.IsPanelShowing("LoginPanel"))
        {
            PanelManager.instance.ShowPanel("LoginPanel");
        }
    }
    
    /// <summary>
    /// Holds credentials until the binding result arrives; only result 1 in ShowBindingResult
    /// writes them to preferences and local data.
    /// </summary>
    public void UpdateMemoryPlayer(string acc, string password, byte binding)
    {
        memoryPlayerAcc = acc;
        memoryPlayerPW = password;
        memoryPlayerBinding = binding;
    }
    
    public void UpdateLocalFile(string account, string password, byte isBinding)
    {        
        PlayerPrefs.SetString("Account", account);
        PlayerPrefs.SetString("Password", password);
        PlayerPrefs.SetInt("Binding", isBinding);
        PlayerPrefs.Save();

        m_localGameData.playerPassWord = password;
        m_localGameData.playerAccount = account;
        m_localGameData.playerBinding = isBinding;
    }

    private string memoryPlayerAcc = string.Empty;
    private string memoryPlayerPW = string.Empty;
    
    /// <summary>
    /// Handles the server's binding result: 0, 2 and 3 show error panels 122, 123 and 124 and
    /// report failure, and 1 commits the buffered credentials and reports success. Any other value
    /// does nothing.
    /// </summary>
    public void ShowBindingResult(byte result)
    {
        switch(result)
        {
            case (byte)0:
                PanelManager.instance.ShowErrorPanel(122);
                if (aBindingController.sInstance != null) aBindingController.sInstance.bindingFailed();
                break;
            case (byte)1:
                PlayerPrefs.SetString("Account", memoryPlayerAcc);
                PlayerPrefs.SetString("Password", memoryPlayerPW);
                PlayerPrefs.SetInt("Binding", memoryPlayerBinding);
                PlayerPrefs.Save();
            m_localGameData.playerAccount = memoryPlayerAcc;
            m_localGameData.playerPassWord = memoryPlayerPW;
            m_localGameData.playerBinding = memoryPlayerBinding;
                if (aBindingController.sInstance != null) aBindingController.sInstance.bindingSuccess();
                break;
            case (byte)2:
                PanelManager.instance.ShowErrorPanel(123);
                if (aBindingController.sInstance != null) aBindingController.sInstance.bindingFailed();
                break;
            case (byte)3:
                PanelManager.instance.ShowErrorPanel(124);
                if (aBindingController.sInstance != null) aBindingController.sInstance.bindingFailed();
                break;
        }
    }

    /// <summary>
    /// Returns milliseconds since the Unix epoch, with the epoch converted to local time so that
    /// both operands are local. A tick is 100 ns, so 15,000,000 ticks after the epoch give 1500.
    /// </summary>
    public long ConvertDateTimeInt(System.DateTime time)
    {
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
        long t = (time.Ticks - startTime.Ticks) / 10000;            //除10000调整为13位      
        return t; 
    }
    
    /// <summary>
    /// True only when the socket is connected and the player is logged in.
    /// </summary>
    public bool CheckConnectedState()
    {
        if (sConnectedToServer == false)
        {
            return false;
        }
        
        if (sConnectedToServer == true && sIsLogin == false)
        {   
            return false;
        }

        return true;
    }
    
    //////////////////////////////////////////////////////////////////////////////////////////////////

    public void StarDownLoadMusic(int musicID)
    {
    }

    /// <summary>
    /// Reports 0 progress and "not done" while no music download object exists.
    /// </summary>
    public float GetDownLoadProcess()
    {
        if (m_musicDownLoad != null)
        {
            return m_musicDownLoad.progress;
        }
        return 0.0f;
    }
    
    public bool DownLoadMusicIsDone()
    {
        if (m_musicDownLoad != null)
        {
            return m_musicDownLoad.isDone;
        }
        
        return false;
    }
    
    /// <summary>
    /// Loads the male avatar config for sex 0 and the other config for any other value.
    /// </summary>
    public GameObject InitPlayerRole(byte sex, Avatar curAvtar)
    {
        GameObject m_player = null;
        
        if(sex ==0)
        {
            m_player = curAvtar.LoadAvatar("Configs/Avatar/avatar_male", string.Empty, sex);
        }
        else
        {
            m_player = curAvtar.LoadAvatar("Configs/Avatar/avatar_famale", string.Empty, sex);
        }
            
        return m_player;
    }
    
    /// <summary>
    /// Calls the method "DoIntall" on the current Unity Android activity through JNI; this works
    /// only on Android, and only if the activity defines that method.
    /// </summary>
    public void installApk(string ApkName="DanceTalent.apk" )
    {        
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("DoIntall", ApkName );
     }

    /// <summary>
    /// Applies only on Android and iOS. Losing reachability clears the connection and login flags,
    /// while regaining it clears only sPhoneInvalid, so the login has to be redone elsewhere.
    /// </summary>
    public void UpdateClientConnectedState()
    {        
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                sPhoneInvalid = true;
                sConnectedToServer = false;
                sIsLogin = false;
            }
            else
            {
                sPhoneInvalid = false;
            }
        }
    }
    
    public void PlayEnterAudio()
    {
        NGUITools.PlaySound(m_enterAudio);
    }
    
    /// <summary>
    /// Runs every 5 seconds and on resume, and tells GameNetWork only when reachability changes.
    /// For example, a switch from carrier data to none turns sPhoneInvalid from false to true and
    /// calls wifi_3g_status_change(false).
    /// </summary>
    void UpdateDeviceNetworkState()
    {
        bool oldInternetState = sPhoneInvalid;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            sPhoneInvalid = true;
            m_checkInsState = " pause WiFi close";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            sPhoneInvalid = false;
            m_checkInsState = " pause 3G running";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            sPhoneInvalid = false;
            m_checkInsState = " pause WiFi or cable running";
        }
        else
        {
            sPhoneInvalid = true;
        }
        
        if (sPhoneInvalid != oldInternetState)
        {
            if (sPhoneInvalid)
            {
                GameNetWork.wifi_3g_status_change(false);
            }
            else
            {
                GameNetWork.wifi_3g_status_change(true);
            }
        }   
    }

    public void RefashRoomMaster()
    {       
        m_localGameData.roomMaster = 0;
    }
    
    /// <summary>
    /// Maps a level to a badge texture and a number within it, in bands of five. Level 23 gives
    /// lv05 and 3, and level 40 gives lv08 and 5, since the top band has no upper limit. Levels of
    /// 0 or less leave both ref values unchanged.
    /// </summary>
    public void GetLevelTextures(int level, ref string texName, ref int num)
    {
        if (level > 35)
        {
            texName = "lv08";
            num = (level - 35);
        }
        else if (level > 30)
        {
            texName = "lv07";
            num = (level - 30);
        }
        else if (level > 25)
        {
            texName = "lv06";
            num = (level - 25);
        }		
        else if (level > 20)
        {
            texName = "lv05";
            num = (level - 20);
        }
        else if (level > 15)
        {
            texName = "lv04";
            num = (level - 15);
        }
        else if (level > 10)
        {
            texName = "lv03";
            num = (level - 10);
        }
        else if (level > 5)
        {
            texName = "lv02";
            num = (level - 5);
        }
        else if (level > 0)
        {
            texName = "lv01";
            num = level;
        }
    }

    /// <summary>
    /// Shows the other character at a fixed spot with its name label hidden, loops a lobby
    /// animation and enables rotation. The animation name comes from GameDefine entry 1 split on
    /// ';' and is indexed by the local role's sex, so that entry needs at least sex+1 names.
    /// </summary>
    public void AddOtherAvatar()
    {
        GameObject characterController = instance.m_otherCharGameObject;
        if (characterController.activeSelf == false)
        {
            characterController.SetActive(true);
        }
        
        characterController.GetComponentInChildren<UILabel>().enabled = false;
        characterController.transform.localPosition = new Vector3(-0.3f, 0.2f, 0.6f);
        
        Animation curAnimation = characterController.GetComponentInChildren<Animation>();
        if (null != curAnimation)
        {
            string lobbyAnimationName = GameDefine.GetGameDefine(1);
            string[] sequence = lobbyAnimationName.Split(new char[] { ';' });
            curAnimation.Play(sequence[instance.GetLocalRoleData().sex], PlayMode.StopAll);
            curAnimation.wrapMode = WrapMode.Loop;
        }
        instance.OpenOtherPlayerRotation();
        
        StartCoroutine(ShowAvatar(characterController));
    }
    
    /// <summary>
    /// Waits one frame after activation before switching the avatar's PlayerController to
    /// ShowAvatar; a destroyed object or a missing controller is skipped.
    /// </summary>
    IEnumerator ShowAvatar(GameObject avatar)
    {
        yield return null;
        
        if (avatar != null)
        {
            PlayerController pc = avatar.GetComponent<PlayerController>();
            if(pc)
            {
                pc.ChangePlayerState(PlayerController.PLAYERSTATE.ShowAvatar);
            }
        }
    }
    
    /// <summary>
    /// Checks locally that power is below the level's maximum before sending the purchase request,
    /// so a full bar shows a tip instead.
    /// </summary>
    public void BuyPhysicalPowerFromServer()
    {        
        dLocalAccountList.AccountInfo defaultAccountInfo = dLocalAccountList.getInstance().getDefaultAccount();
        if(defaultAccountInfo.m_physicalPower >= ExpConfig.GetMaxPhysicalPower(defaultAccountInfo.m_level))
        {
            string tips = LanguageUtil.getText(new string[] { "notice_power_buy_fail_full"});
            PanelManager.instance.ShowBottomTips(tips);
            return;
        }
        ProNetWorkMsg.ReqPhysicalPowerPurchase();
    }

    /// <summary>
    /// Shows the message on the first character with this guid; unknown guids are ignored.
    /// </summary>
    public void ShowPlayerChatBubble(uint guid, string msg)
    {
        for (int i = 0; i < m_InterCharDataList.Count; i++)
        {
            InterCharacter tmpInterCharacter = (InterCharacter)m_InterCharDataList[i];
            if (tmpInterCharacter.guid == guid)
            {
                CharacterData characterData = tmpInterCharacter.InterCharData;
                characterData.ShowChatMsgBubble(msg);
                break;
            }
        }
    }
    
    /// <summary>
    /// Prepares a local single-player dance: it logs analytics, sets the static mode, music, BPM
    /// and background globals that the stand-alone scene reads, and loads that scene. getMusicData
    /// must return a Music for this id.
    /// </summary>
    public void OnSelecteMusic(int musicID, bool isPushMap = false)
    {
        dgDefine.IsPushMap = isPushMap;
        if(dgDefine.IsPushMap)
        {
            PluginUtil.LogEvent("music_use_" + musicID, new object[]{"in_mode=1"});
            PluginUtil.LogEvent("game_pushmap_start",new object[]{"music_id=" + musicID});
        }
        else
            PluginUtil.LogEvent("music_use_" + musicID, new object[]{"in_mode=2"});

        gStaticVarNew.instance.sDanceStartTimer = System.DateTime.Now;

        Music curMusic = GameData.instance.getMusicData(musicID);
        GameData.instance.sGameMode = GameData.DanceMode.kRewu;
        gStaticVarNew.instance.sDanceMode = DanceMode.kVisualPad;

        dgDefine.IdanceModel = IsDanceModel.Local_Dance;
        gStaticVarNew.instance.sMusicId = musicID;
        gStaticVarNew.instance.sMusicName = curMusic.Name;
        gStaticVarNew.instance.sMusicBPM = curMusic.BPM;
        gStaticVarNew.instance.sDgBackgroundID = -1;
        
        instance.ChangeScene(_enScene.Stand_alone);
    }

    /// <summary>
    /// The checks run in order: not logged in shows a tip, not connected shows the MusicTips panel
    /// once, and otherwise the mode-selection panel opens unless it is already open.
    /// </summary>
    public void OnSelectedMulitGame()
    {
        bool bret = instance.CheckConnectedState();

        //notice user login first
        if (sIsLogin == false)
        {
            string text = LanguageUtil.getText(new string[] { "notice_log_in"});
            PanelManager.instance.ShowBottomTips(text);
            return;
        }

        if (bret == false)
        {
            if(PanelManager.instance.IsPanelShowing("MusicTips"))
            {
                return;
            }
            PanelManager.instance.ShowTipsPanel("MusicTips");
            return;
        }
        
        GameData.instance.sNeedChangeMusicList = false;
        
        if(PanelManager.instance.IsPanelShowing("SelecteModePanel"))
        {
            return ;
        }
        PanelManager.instance.ShowPanel("SelecteModePanel", new Vector3(0, 0, -50));
    }
     
    public void ShowDownLoadingUI(Music curMusic, Vector3 PanelPos, string callbackOk = "", GameObject trigger = null)
    {
        GameObject musicLoadingPlay = PanelManager.instance.ShowPanel("MusicLoadingPlay", PanelPos);
        musicLoadingPlay.GetComponent<MusicItemController>().ShowLoadPanel(curMusic, callbackOk, trigger);
    }
    
    public void ShowDownLoadingUI(Music curMusic, Vector3 PanelPos, Action trigger)
    {
        GameObject musicLoadingPlay = PanelManager.instance.ShowPanel("MusicLoadingPlay", PanelPos);
        musicLoadingPlay.GetComponent<MusicItemController>().ShowLoadPanel(curMusic, trigger);
    }
       
    /// <summary>
    /// Resolves the id through MusicProxy and uses the Music-based overload.
    /// </summary>
    public void ShowDownLoadingUI(int musicID, Vector3 PanelPos, string callbackOk = "", GameObject trigger = null)
    {
        Music curMusic = MusicProxy.Instance.GetMusicById(musicID);
        ShowDownLoadingUI(curMusic, PanelPos, callbackOk, trigger);
    }

    /// <summary>
    /// Stores the position in the same hundredth-unit scale that UpdateCharacterData divides by
    /// 100.
    /// </summary>
    public void UpdatePlayerPos(short x, short y, short z, byte dir)
    {
        m_localCharRoleData.pos_x = x;
        m_localCharRoleData.pos_y = y;
        m_localCharRoleData.pos_z = z;
    }
    
    //---------------------------------------------------
    
    public  void LoadGestureConfig(int id)
    {
        if(gStaticVarNew.instance.sDanceMode == DanceMode.kNormal)
        {
            tpTapLibrary.getInstance().loadTap(id);
        }
        else if(gStaticVarNew.instance.sDanceMode == DanceMode.kRhythm)
        {
            dgGestureLibrary.getInstance().loadGesture(id);
        }
        else if ((gStaticVarNew.instance.sDanceMode == DanceMode.kVisualPad))
        {
            vpGestureLibrary.getInstance().load(id);
        }
        else if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
            vpGestureLibrary.getInstance().loadRomantic(id);
        }
        else if (gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment)
        {
            vpGestureLibrary.getInstance().loadAppointment(id);
        }
    }

    //unclock the first avatar
    public void AddDefaultAvatarData()
    {
        dLocalAccountList.AccountInfo defaultAccountInfo = dLocalAccountList.getInstance().getDefaultAccount();
        if(defaultAccountInfo == null)
        {
            return;
        }
        AssetData dataHair = new AssetData();
        dataHair.item_id = defaultAccountInfo.m_hairID;
        dataHair.slot_id = 0;
        dataHair.isEquipped = 1;
        defaultAccountInfo.listBag.Add(dataHair);
        AssetData dataFace = new AssetData();
        dataFace.item_id = defaultAccountInfo.m_faceID;
        dataFace.slot_id = 1;
        dataFace.isEquipped = 1;
        defaultAccountInfo.listBag.Add(dataFace);
        AssetData dataCloth = new AssetData();
        dataCloth.item_id = defaultAccountInfo.m_clothID;
        dataCloth.slot_id = 2;
        dataCloth.isEquipped = 1;
        defaultAccountInfo.listBag.Add(dataCloth);
        AssetData dataTrouses = new AssetData();
        dataTrouses.item_id = defaultAccountInfo.m_trousesID;
        dataTrouses.slot_id = 3;
        dataTrouses.isEquipped = 1;
        defaultAccountInfo.listBag.Add(dataTrouses);
        AssetData dataShoes = new AssetData();
        dataShoes.item_id = defaultAccountInfo.m_shoesID;
        dataShoes.slot_id = 4;
        dataShoes.isEquipped = 1;
        defaultAccountInfo.listBag.Add(dataShoes);

        //add suit
        string defaultsuit = string.Empty;
        if (m_localCharRoleData.sex == 0)
        {
            defaultsuit = GameDefine.GetGameDefine(54);
        }
        else
        {
            defaultsuit = GameDefine.GetGameDefine(55);
        }
        string[] defaultsuit_list = defaultsuit.Split(new char[] { ';' });
        for (int i = 0; i < defaultsuit_list.Length; ++i)
        {
            // Each entry must parse as an unsigned integer; an empty entry, such as one left by a
            // trailing ';', makes uint.Parse throw.
            uint suit_id = uint.Parse(defaultsuit_list[i]);
            AssetData tmpSuit = new AssetData();
            tmpSuit.item_id = suit_id;
            tmpSuit.slot_id = (ushort)(5 + i);
            tmpSuit.isEquipped = 1;
            defaultAccountInfo.listBag.Add(tmpSuit);
        }
    }    
    
    public void ShowPaymentPanel(int gemsCount)
    {
        Debug.Log("ShowPaymentPanel, gemsCount: " + gemsCount);
    }
    
    #region music item related
    public void ShowBuyMusicPanel(uint musicID)
    {
        GameObject panel = PanelManager.instance.ShowPanel("BuyMusicPanel", new Vector3(0, 0, DepthDef.MUSIC_PANEL));
        panel.GetComponent<BuyMusicPanel>().SetPanelData(musicID);
    }
    
    public void ShowBuyMusicPanel(uint musicID, string callBackPanel)
    {
        GameObject panel = PanelManager.instance.ShowPanel("BuyMusicPanel", new Vector3(0, 0, DepthDef.MUSIC_PANEL));
        panel.GetComponent<BuyMusicPanel>().SetPanelData(musicID);
    }

    public void ShowBuyMusicPanel(uint musicID, BuyMusicCallBack callBack)
    {
        GameObject panel = PanelManager.instance.ShowPanel("BuyMusicPanel", new Vector3(0, 0, DepthDef.MUSIC_PANEL));
        panel.GetComponent<BuyMusicPanel>().SetPanelData(musicID, callBack);
    }
    #endregion
    
    /// <summary>
    /// Moves the main camera to the inventory view when isMove is true and back to the default view
    /// otherwise.
    /// </summary>
    public void MoveInventoryCamera(bool isMove)
    {
        if (isMove)
        {
            ShowInventory();
        }
        else
        {
            MoveBackCamera();    
        }
    }
    
    public void MovePersonCamera(bool isMove)
    {
        if (isMove)
        {
            ShowPerson();    
        }
        else
        {
            MoveBackCamera();    
        }
    }
    
    /// <summary>
    /// Both views adjust a fixed base position through pAdjustPosition and pass a different mode
    /// number to Bag3DobjectControl; MoveBackCamera uses an unadjusted position and mode 0.
    /// </summary>
    private void ShowPerson()
    {
        Vector3 adujstPosition = pAdjustPosition.response(new Vector3(-2.55f, 2.3f, 7.799f), true, false, false);
        
        GameObject go = Camera.mainCamera.gameObject;
        go.GetComponent<Bag3DobjectControl>().MoveCamera(adujstPosition, true, 2);
    }
    
    private void ShowInventory()
    {
        Vector3 adujstPosition = pAdjustPosition.response(new Vector3(-2.75f, 2.3f, 7.78f), true, false, false);
        
        GameObject go = Camera.mainCamera.gameObject;
        go.GetComponent<Bag3DobjectControl>().MoveCamera(adujstPosition, true, 1);
    }
    
    public  bool IsCameraMoving()
    {
        GameObject go = Camera.mainCamera.gameObject;
        return go.GetComponent<Bag3DobjectControl>().IsMoving;
    }
    
    public void MoveBackCamera()
    {
        Vector3 adujstPosition = new Vector3(0f, 2.3f, 7.78f);
        GameObject go = Camera.mainCamera.gameObject;
        go.GetComponent<Bag3DobjectControl>().MoveCamera(adujstPosition, false, 0);
    }
    
    /// <summary>
    /// Turns movement, expression and animation on the local character on or off together; all
    /// three components must be present.
    /// </summary>
    public void SetAnimationState(bool state)
    {
        m_localCharGameObject.GetComponent<PlayerController>().enabled = state;
        m_localCharGameObject.GetComponent<ExpressionController>().enabled = state;
        m_localCharGameObject.GetComponentInChildren<Animation>().enabled = state;
    }
    
    /// <summary>
    /// Marks the share task done and refreshes the task list on "success", logs on "failure", and
    /// ignores any other string.
    /// </summary>
    private void TaskEventFacebookShare(string error)
    {
        if (error.Equals("success"))
        {
            tDataLib.getInstance().finishTask(tDataLib.TargetType.kFacebookShare,0);
            if(tMainController.sInstance != null)
            {
               tMainController.sInstance.initList();
            }
        }
        else if (error.Equals("failure"))
        {
            Debug.Log("== facebook share failed.");
        }
    }
    
}
