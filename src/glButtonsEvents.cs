/*
 * Handles the main-menu buttons. Most click handlers hide the open panels, show the panel for
 * their mode, log an analytics event, and move the local character or camera to suit. The lobby,
 * personal centre and friends handlers check GameMain.sIsLogin first and otherwise show a bottom
 * tip asking the player to log in. Start records the static instance and shows the new-task marker
 * when task data has tasks whose rewards are unclaimed. ClearGameData is a static toggle flipped
 * by one button, with its label colour showing the state.
 */
using UnityEngine;

public class glButtonsEvents : MonoBehaviour
{
    public static glButtonsEvents sInstance = null;
    
    public UISprite m_newSprite;

    public static bool ClearGameData=false;
    void Start()
    {
        sInstance = this;
        m_newSprite.enabled = tDataLib.getInstance().hasNonRewardTask();
    }

    void MovePlayer()
    {
        // Moves the character to a fixed spot that the practice and lobby screens share.
        GameMain.instance.m_localCharGameObject.transform.localPosition = new Vector3(-110.5f, 0.24f, 0f);
    }

    void UpdatePlayerInfo()
    {
        GameMain.instance.MoveInventoryCamera(true);
        Animation ani = GameMain.instance.m_localCharGameObject.GetComponentInChildren<Animation>();
        if (null != ani)
        {
            string str = GameDefine.GetGameDefine(1);
            string[] strPath = str.Split(';');
            // Animation names come as a ';' list, and the role's sex, cast to int, selects one, as
            // in gLoginToServer.
            ani.Play(strPath[(int)GameMain.instance.GetLocalRoleData().sex], PlayMode.StopAll);
            ani.wrapMode = WrapMode.Loop;
        }
        // Refreshes money and the mall configuration after the store panel is shown.
        ExpConfig.UpdateAllMoney();
        MallConfig.LoadMallConfig();
    }

    void OnClickPractice(GameObject go)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LocalMusicPanel");
        MovePlayer();
    }

    void OnClickTask(GameObject go)
    {
        GameMain.instance.SetAnimationState(false);
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("Challenge/ChallengePanel");
        PluginUtil.LogEvent("main_select_mod_task");
    }


    void OnClickGameLobby(GameObject go)
    {
        // The early return leaves the current panels untouched for a player who is not logged in.
        if (!GameMain.sIsLogin)
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("notice_log_in"));
            return;
        }
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("RoomListPanel");
        PanelManager.instance.ShowPanel("ChatSystemPanel");
        PluginUtil.LogEvent("main_select_mod_hall");
        // Requests the room list from the server once the lobby panels are open.
        ProNetWorkMsg.ReqRoomInstList(0);
        MovePlayer();
    }


void OnClickPerson(GameObject go)
{
        if (!GameMain.sIsLogin)
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("notice_log_in"));
            return;
        }
    PanelManager.instance.HideAllPanel();
    PanelManager.instance.ShowPanel("PersonalCenterPanelNew");
    PluginUtil.LogEvent("main_select_mod_space");
    dLocalAccountList.AccountInfo accountInfo = dLocalAccountList.getInstance().getDefaultAccount();
    // Loads the default account's personal data by nickname and guid before the camera moves to
    // the personal view.
    pDataLib.getInstance().load(accountInfo.m_nickName, accountInfo.m_guid, true);
    GameMain.instance.MovePersonCamera(true);

    // Hides the character's name label while the personal centre is open.
    GameMain.instance.m_localCharGameObject.GetComponentInChildren<UILabel>().enabled = false;
}

    void OnClickStore(GameObject go)
    {
        PanelManager.instance.HideAllPanel();
        // When the mall proxy is not ready, the click ends after hiding the panels.
        if (!MallProxy.Instance.IsInit)
        {
            return;
        }
        // The panel name is a localised text lookup, and the same name is used to Find the panel
        // and reset its position.
        PanelManager.instance.ShowPanel(LanguageUtil.getText("mall_NewPanel"));
        GameObject mallPanel = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
        mallPanel.transform.localPosition = new Vector3(0, 0, 0);
        GameMain.instance.GetItemManage().IsBag = false;
        GameMain.instance.RecoverPlayerImage();//复原模型显示
        GameMain.instance.OpenPlayerRotation();//恢复模型旋转
        UpdatePlayerInfo();
    }

    void OnClickFriend(GameObject go)
    {
        if (!GameMain.sIsLogin)
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("notice_log_in"));
            return;
        }
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("Friend Panel");
    }

    void OnClickSetting(GameObject go)
    {
        // The character is hidden while the settings panel is open.
        GameMain.instance.m_localCharGameObject.SetActive(false);
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("SettingPanel");
        PluginUtil.LogEvent("main_select_mod_setting");
    }

    void OnClickLogin(GameObject go)
    {
        glLogin.sInstance.OnConnected();
    }

    void OnClickChannel(GameObject go)
    {
        if (GameMain.sIsLogin)
        {
            PanelManager.instance.ShowPanel("ChannelPanel");
            PluginUtil.LogEvent("main_select_mod_channel");
        }
        else
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("notice_log_in"));
        }
    }

    void OnClickClearData(GameObject go)
    {
         
        // The button's label turns red while the flag is set and white once it is cleared.
        ClearGameData = !ClearGameData;
        
        if (ClearGameData)
        {
            go.GetComponentInChildren<UILabel>().color = Color.red;
        }
        else {
            go.GetComponentInChildren<UILabel>().color = Color.white;
        }
    }
}
