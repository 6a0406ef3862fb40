/*
 * Drives the waiting-room screen: the room label, the current song and its download, the local
 * player's ready state, and the room master's start, kick and change-music actions, with requests
 * sent through ProNetWorkMsg. Awake publishes the component in sInstance. Start resets the flags,
 * loads the song data and starts a download if its file is absent, asks SceManager whether the
 * local player is master, and refreshes the song caption. The shared flags m_isRoomMaster and
 * m_isAlready decide which branch each button handler takes. The download callbacks report
 * progress to the server in steps of 10 percent and send 100 when the download finishes.
 */
using UnityEngine;
using System;
/// <summary>
/// 房间类，其逻辑可以判断玩家是否为房主及其他状态
/// 包括 是否准备  房主开始游戏
/// </summary>
public class NewWaitroom : MonoBehaviour
{
    #region 变量
    /// <summary>
    /// Set to true only in SetMasterPower. InitWaitroomData puts it back to false, so
    /// SetMasterPower has to run after InitWaitroomData, as Start does.
    /// </summary>
    private bool m_isRoomMaster = false;
    //房主开始时没有全部准备的玩家
    public string m_masterStartGameInfo;
    //房主指定的将要踢出的玩家
    public string m_kickPlayerName;
    public uint m_kickPlayerID;
    private bool m_isDownLoading = false;
    #endregion

    #region 引用数据

    public UIButton m_ReadyButton;//玩家准备按钮
    public UIImageButton m_kickButton;//房主踢出按钮
    public UILabel m_roomIDLabel;//房间号nameLabel
    public UIButton mRoomMasterReadyButton;//房主准备按钮
    public GameObject mChangeMusic;
    public WaittingroomPanel m_invitation;
    public WaitRoomPlayers m_memberButton;
    public UISprite m_direction;
    public UILabel m_musicName;//歌曲名
    public UILabel m_musicInfo;//难度

    #endregion
    public static NewWaitroom sInstance = null;
    private Music musicData = null;
    /// <summary>
    /// Ready flag for the local player. It starts true, so SetMasterPower sends a ready request as
    /// soon as the room opens.
    /// </summary>
    private bool m_isAlready = true;
    private void Awake()
    {
        sInstance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Switched on here, but DownLoadMusic and ShowDownLabelTitle, both reached from Start, may
        // switch it off again straight away.
        m_direction.gameObject.SetActiveRecursively(true);
        m_isDownLoading = false;
        m_isAlready = true;
        InitWaitroomData();
        SetMasterPower();
        ShowDownLabelTitle();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool Already
    {
        get { return m_isAlready; }
    }

    #region 按钮响应函数
    // 点击开始按钮

    //发送开始请求
    public void OnClickStartGame(GameObject control)
    {
        // Only the master sends a request. For other players the click just flips the local ready
        // flag.
        if(m_isRoomMaster)//如果是房主，发送开始游戏请求
        {
            int index = 0;
            string name = string.Empty;
            // gStaticFun fills index and name with the player who is not ready. The prompt built
            // from them offers a Yes button that sends the start request anyway.
            if (!IsAllPlayerReady(ref index, ref name))//检查是否所有玩家都已经准备
            {
                //发送出现玩家没有准备的消息
                ProMasterStartGame(index, name);
                //弹出提示框
                ShowMasterStartGameTips();
                return;
            }
            //开始游戏
            ProNetWorkMsg.ReqRoomStart();
        }
        else
        {
            m_isAlready = !m_isAlready;
        }
    }
    //点击准备按钮
    private void OnClickReadyButton(GameObject control)
    {
        // A ready player sends a hold request and an unready one sends a ready request, and the
        // flag then flips, so repeated clicks alternate between the two.
        if (m_isAlready)
        {
            RoomMasterCanelReady();        
        }
        else
        {
            RoomMasterRoomReady(); 
           
        }
        m_isAlready = !m_isAlready;

    }
    /// <summary>
    /// Sends a hold request and sets the ready button's sprite to "already". RoomReady below is its
    /// counterpart, sending the ready request and setting "ready_down".
    /// </summary>
    private void CanelReady() { 
        ProNetWorkMsg.ReqRoomHold();
        m_ReadyButton.tweenTarget.GetComponent<UISlicedSprite>().spriteName = "already";  
    }
    private void RoomReady()
    {
        ProNetWorkMsg.ReqRoomReady();
        m_ReadyButton.tweenTarget.GetComponent<UISlicedSprite>().spriteName = "ready_down";
    }
    //显示歌曲信息
    public void OnSelectedMusic(GameObject control)
    {
        // The purchase check runs before the master check, so any player whose song is not bought
        // is offered the buy panel first.
        if (!PurchaseMusicLib.getInstance.IsPurchasedMuisc((UInt32)gStaticVarNew.instance.sMusicId))
        {
            GameMain.instance.ShowBuyMusicPanel((UInt32)gStaticVarNew.instance.sMusicId, BuyMusicCallBack.WaittingroomPanel);
            return;
        }
        if (!m_isRoomMaster)
        {
            string text = LanguageUtil.getText(new string[] { "waitingroom_notice_change_music_fail" });
            PanelManager.instance.ShowBottomTips(text);
        }
        else
        {
            PanelManager.instance.ShowPanel("RefashMusicPanel", new Vector3(0, 0, -10));
        }
    }
    //踢出玩家
    public void OnKickPlayerButton(GameObject control)
    {
        //如果不是房主就返回空
        if (!m_isRoomMaster)
        {
            return;
        }
        
    }
    //邀请其他玩家
    public void OnInviteButton(GameObject control)
    {
        m_invitation.ShowPanel();
    }
    // 点击玩家好友列表
    public void OnShowPlayerList(GameObject control)
    {
        m_memberButton.ShowPanel();
    }
    public void UpdateMemberList()
    {
        m_memberButton.CreatePlayerList();
    }
    public void OnKickOkButton(GameObject control)
    {
        if(m_isRoomMaster)
        {
            // A count of 1 means the master is alone in the room, so there is nobody to kick and a
            // tip is shown instead.
            if (gStaticVarNew.instance.sPlayerInfoList.Count == 1)
            {
                string text = LanguageUtil.getText(new string[] { "waitingroom_notice_master_delete_member" });
                PanelManager.instance.ShowBottomTips(text);
                return;
            }
            // Keeps a second click from opening the kick confirmation panel again while it is
            // already open.
            if (PanelManager.instance.IsPanelShowing("KickPanel"))
            {
                return;
            }
            PanelManager.instance.ShowPanel("KickPanel");//显示踢出确认
        }
        else
        {
             string text = LanguageUtil.getText(new string[] { "waitingroom_notice_master_delete_member_fail" });
            PanelManager.instance.ShowBottomTips(text);
        }
    }
    //点击回房间大厅按钮
    public void OnClickQuit(GameObject control)
    {
        // The leave request and the master refresh run before the scene change, while the room
        // state is still loaded.
        ProNetWorkMsg.ReqPlayerLeaveRoom();
        GameMain.instance.RefashRoomMaster();
        if(SceManager.sInstance != null)
        {
            SceManager.sInstance.CheckPlayerOnlineState();
        }
        GameMain.instance.ChangeScene(_enScene.GameLabby);
    }
    #endregion

    #region 和房间有关的逻辑

    #region 1、初始化等候室数据

    //初始化等候室数据，根据服务端发过来的数据来进行数据初始化
    private void InitWaitroomData()
    {
        m_isAlready = true;
        m_isRoomMaster = false;
        musicData = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);

        chnChannel.ChannelGroup roomRoad = chnChannel.instance.groupById(chnChannel.instance.currentGroupId);
        chnChannel.Channel roomChannel = chnChannel.instance.channelById(chnChannel.instance.currentChannelId);
        // The label has the form group:channel:room name.
        m_roomIDLabel.text = roomRoad.m_name + ":" + roomChannel.m_name + ":" + GameData.instance.sRoomName;
        // DownLoadMusic runs asynchronously. Its callbacks later replace the caption with the
        // percentage and then with the normal song caption.
        if (!musicData.IsExistMusicFile)//如果没有下载完成，就开始下载
        {
            DownLoadMusic(musicData);
        }
        m_musicName.text = musicData.Name;
        //等候室中显示玩家的金币数
        long totalGold = GameMain.instance.GetLocalRoleData().Gold;
        long totalBGold = GameMain.instance.GetLocalRoleData().BGold;
    }


    #endregion

    //设置房间是否为房主
    public void SetMasterPower()
    {
        // The ready button is hidden by default and shown only when SceManager reports the local
        // player as master.
        m_ReadyButton.gameObject.SetActiveRecursively(false);
        if (SceManager.sInstance.isRoomMaster(GameMain.instance.m_localCharGUID))
        {
            m_isRoomMaster = true;
            m_ReadyButton.gameObject.SetActiveRecursively(true);
        }
        // Because Start sets m_isAlready to true, this sends the ready request on entry and marks
        // the local player ready in gStaticFun and in the member list.
        if(m_isAlready)
            RoomMasterRoomReady();
    }

    #region 3、出现玩家没有准备的情况

    //判断是否所有玩家都已经准备好了，并设置改发送谁没有准备
    private bool IsAllPlayerReady(ref int index, ref string name)
    {
        return gStaticFun.IsAllPlayerReady(ref index, ref name);
    }
    #endregion

    #region 6、改变歌曲
    //房主改变歌曲
    public void ProChangeSongMsg(int musicID)
    {
        // ShowDownLabelTitle reads gStaticVarNew.instance.sMusicId, not the musicID passed in
        // here.
        ShowDownLabelTitle();
        string masterName = gStaticFun.GetRoomMasterName();
        Music musicData = GameData.instance.getMusicData(musicID);
        // The difficulty falls back to "1" and the name to empty when the song is not found.
        string diff = musicData == null ? "1" : musicData.Diff.ToString();
        // Format arguments: {0} is the master's name, {1} the song name and {2} the difficulty.
        string text = string.Format(LanguageUtil.getText(new string[] { "waitingroom_master_change_music" }), masterName, musicData == null ? string.Empty : musicData.Name, diff);
        PanelManager.instance.ShowBottomTips(text);
        // The tip is shown even for an unknown song. Only the label update and the download are
        // skipped.
        if (musicData == null)
        {
            return;
        }
        m_musicName.text = musicData.Name;
        if (!musicData.IsExistMusicFile)//如果没有下载完成，就开始下载
        {
            DownLoadMusic(musicData);
        }
    }
    #endregion

    #endregion

    #region 断线重连

    private bool checkMusicID(int musicID)
    {
        return GameData.instance.CheckMusicResExist(musicID);
    }

    /// <summary>
    /// Hides the direction sprite while the download runs. The first callback fires when the
    /// download is done and the second on progress.
    /// </summary>
    private void DownLoadMusic(Music md)
    {
        m_direction.gameObject.SetActiveRecursively(false);
        m_isDownLoading = true;
        MusicProxy.Instance.StartDownloadMusicAsset(md.Id,
                                new Action<Music>(CallBackDownLoadOK),
                                new Action<Music>(CallBackDownLoadProgress)
                        );
    }
    /// <summary>
    /// Refreshing the caption replaces the last percentage shown with the normal caption. Sending
    /// 100 then tells the server the song is complete.
    /// </summary>
    private void CallBackDownLoadOK(Music curMusic)
    {
        m_isDownLoading = false;
        ShowDownLabelTitle();
        ProNetWorkMsg.ReqDownLoadMusicProgress(100);//发送100消息
    }

    private void CallBackDownLoadProgress(Music curMusic)
    {
        int progress = curMusic.Status.DownloadingPercent;
        m_musicInfo.text = progress.ToString() + "%";
        // Only whole tens are sent. For example, 30 is sent and 35 only updates the caption. The
        // percentage fits the byte cast because it stays between 0 and 100.
        if(progress % 10 == 0)//每10%増量发送一次进度
        {
            ProNetWorkMsg.ReqDownLoadMusicProgress((byte)progress);
        }
    }
    #endregion

    #region 9、房主开始游戏时房间中有玩家没有准备

    private void ProMasterStartGame(int index, string name)
    {
        // The text is stored in a field so that ShowMasterStartGameTips, which runs right after,
        // can put it into the message box.
        m_masterStartGameInfo = string.Format(LanguageUtil.getText(new string[] { "waitingroom_member_not_ready1" }), name);
    }
    //开始游戏
    public void OnClickTipsStartGame()
    {
        ProNetWorkMsg.ReqRoomStart();
    }
    //弹出询问框
    private void ShowMasterStartGameTips()
    {
        GameObject panel = PanelManager.instance.ShowPanel("MessageBoxPanel");
        MessageBoxPanelController messageBox = panel.GetComponent<MessageBoxPanelController>();
        messageBox.setMessage(string.Empty, m_masterStartGameInfo);
        // The Yes button names OnClickTipsStartGame as a string on this object, so renaming that
        // method breaks the prompt. The No button has no target and only closes the box.
        messageBox.setYesButton("Yes", base.gameObject, "OnClickTipsStartGame");
        messageBox.setNoButton("No", null, string.Empty);
    }
    #endregion

    /// <summary>
    /// Disables only the change-music collider, while OpenReadyControl re-enables both ready
    /// buttons and the change-music control and tints their sprites white.
    /// </summary>
    public void CloseReadyControl()
    {
        mChangeMusic.GetComponent<BoxCollider>().enabled = false;
    }
    public void OpenReadyControl()
    {
        m_ReadyButton.GetComponent<BoxCollider>().enabled = true;
        m_ReadyButton.tweenTarget.GetComponent<UISlicedSprite>().color = Color.white;
        mRoomMasterReadyButton.GetComponent<BoxCollider>().enabled = true;
        GameObject controll = mRoomMasterReadyButton.tweenTarget;
        controll.GetComponent<UISlicedSprite>().color = Color.white;
        mChangeMusic.GetComponent<BoxCollider>().enabled = true;
        mChangeMusic.GetComponentInChildren<UISlicedSprite>().color = Color.white;
    }
    public void UpdatePlayerDownLoad(uint guid,int progess)
    {
    }
    /// <summary>
    /// Sends the hold request, marks the local player not ready in gStaticFun and in the member
    /// list, then switches the master's button to the "ready" sprite at a scale of 128 by 128.
    /// </summary>
    private void RoomMasterCanelReady()
    {
        ProNetWorkMsg.ReqRoomHold();
        gStaticFun.UpDateAlreadyPlayer(GameMain.instance.m_localCharGUID, false);
        m_memberButton.UpdatePlayerState(GameMain.instance.m_localCharGUID, false);
        GameObject controll = mRoomMasterReadyButton.tweenTarget;
        controll.GetComponent<UISlicedSprite>().spriteName = "ready";
        controll.transform.localScale = new Vector3(128, 128, 100);
    }
    public void UpdatePlayerState(uint guid,bool isReady)
    {
        m_memberButton.UpdatePlayerState(guid, isReady);
    }
    /// <summary>
    /// Counterpart of RoomMasterCanelReady. It sends the ready request and marks the player ready,
    /// but leaves the button sprite unchanged.
    /// </summary>
    private void  RoomMasterRoomReady()
    {
        ProNetWorkMsg.ReqRoomReady();
        gStaticFun.UpDateAlreadyPlayer(GameMain.instance.m_localCharGUID, true);
        m_memberButton.UpdatePlayerState(GameMain.instance.m_localCharGUID, true);
    }
    public void ShowChangeRoomMaster(uint guid)
    {
        string masterName = string.Empty;
        // Linear search by guid. If the guid is not in the player list, the tip is shown with an
        // empty name.
        foreach(PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (info.m_guid == guid)
            {
                masterName = info.m_name;
                break;
            }
        }
        string text = string.Format(LanguageUtil.getText(new string[] { "waitingroom_notice_member_change_master" }), masterName);
        PanelManager.instance.ShowBottomTips(text);
    }
    /// <summary>
    /// The caption depends on the role and on purchase. A master with the song bought sees the
    /// change-music prompt, a non-master sees the artist, and anyone without the song sees the buy
    /// prompt with the direction sprite switched on.
    /// </summary>
    public void ShowDownLabelTitle()
    {
        m_direction.gameObject.SetActiveRecursively(false);
        if(m_isRoomMaster)
        {
            if(PurchaseMusicLib.getInstance.IsPurchasedMuisc((UInt32)gStaticVarNew.instance.sMusicId))
            {
                m_musicInfo.text = LanguageUtil.getText(new string[] { "WaitRoomChangeMusic" });
            }
            else
            {
                m_direction.gameObject.SetActiveRecursively(true);
                m_musicInfo.text = LanguageUtil.getText(new string[] { "WaitRoomBuyMusic" });
            }
        }
        else
        {
            if (PurchaseMusicLib.getInstance.IsPurchasedMuisc((UInt32)gStaticVarNew.instance.sMusicId))
            {
                Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
                m_musicInfo.text = music == null ? string.Empty : music.Artist;
            }
            else
            {
                m_direction.gameObject.SetActiveRecursively(true);
                m_musicInfo.text = LanguageUtil.getText(new string[] { "WaitRoomBuyMusic" });
            }
        }
    }
    private bool CheckStartGame()
    {
        // Fails on the first player who has not bought the song, unless the song is free. That
        // case shows error string 144 as a tip, and an empty player list passes.
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (!GameData.instance.IsPlayerPurchasedMusic(info.m_guid, (UInt32)gStaticVarNew.instance.sMusicId)
                && !PurchaseMusicLib.getInstance.IsFreeMusic((UInt32)gStaticVarNew.instance.sMusicId))
            {
                string content = ErrorString.GetErrorString(144);
                PanelManager.instance.ShowBottomTips(content);
                return false;
            }
        }
        return true;
    }
}
