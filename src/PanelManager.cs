/*
 * Tracks every UI panel it instantiates in m_ShowPanelArray and offers show, hide and lookup calls
 * over that list. Showing loads a prefab from Prefabs/Prefab_UIs/ by name, names the clone after
 * the prefab, parents it under the scene object PanelParent and appends its UIPanel. Hiding
 * removes the entry and destroys the object, so panels are recreated rather than reused. Name
 * lookups return the first tracked match, while hiding by name takes the last. Message box,
 * waiting, tips and portrait panels are built on ShowPanel and then set up through their
 * controller components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mobileClientSim;
using Util;
using System;

/// <summary>
/// 整个界面UI的管理器
/// </summary>
public class PanelManager : MonoBehaviour
{
    /// <summary>
    /// Song id read from the most recent invite message, kept so InviteBuyMusicPanel can use it
    /// after the player answers.
    /// </summary>
    private uint songId;

    protected static PanelManager sInstance = null;

    /// <summary>
    /// Until Awake stores a component, this searches the scene on each access and returns null if
    /// no PanelManager exists.
    /// </summary>
    public static PanelManager instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(PanelManager)) as PanelManager;
            }
            return sInstance;
        }
    }

    private string m_panelResFile = "Prefabs/Prefab_UIs/";

    void Awake()
    {
        // Overwrites any earlier cached instance, so the most recently awakened manager is the one
        // returned.
        sInstance = this;

        Application.targetFrameRate = 300;
    }

    void Start()
    {
    }

    /// <summary>
    /// Holds UIPanel references in the order shown; a prefab without a UIPanel adds a null entry,
    /// which HideAllPanel passes over through Unity's null check.
    /// </summary>
    public ArrayList m_ShowPanelArray = new ArrayList();//保存所有显示的面板

    public void ShowNewestPanel(string strPanelName)
    {
        // Clearing first leaves the new panel as the only tracked one, apart from panels ShowPanel
        // opens on its own, such as ChatSystemPanel for LobbyPanel.
        HideAllPanel();
        ShowPanel(strPanelName);
    }


    /// <summary>
    /// 隐藏所有显示界面
    /// </summary>
    public void HideAllPanel()
    {
        // Destroy is deferred to the end of the frame, so the objects still exist for the rest of
        // it after the list is cleared.
        for (int i = 0; i < m_ShowPanelArray.Count; i++)
        {
            UIPanel m_Panel = (UIPanel)m_ShowPanelArray[i];
            if (m_Panel)
            {
                GameObject.Destroy(m_Panel.gameObject);
            }
        }

        m_ShowPanelArray.Clear();
    }

    /// <summary>
    /// 隐藏指定执行的界面
    /// </summary>
    /// <param name="hidePanel"></param>
    public void HidePanel(UIPanel hidePanel)
    {
        UIPanel m_panel = null;
        // Compares references, so only that exact tracked UIPanel matches, not another panel with
        // the same name.
        for (int i = 0; i < m_ShowPanelArray.Count; i++)
        {
            UIPanel m_Panel = (UIPanel)m_ShowPanelArray[i];
            if (m_Panel == hidePanel)
            {
                m_panel = m_Panel;
            }
        }

        // An untracked panel is only logged as a warning and left alive.
        if (m_panel == null)
        {
            Debug.LogWarning(hidePanel.name + " is not find ");
            return;
        }

        // Unity's null check skips an object that is already destroyed, and in that case its entry
        // stays in the list.
        if (m_panel.gameObject)
        {
            m_ShowPanelArray.Remove(m_panel);
            GameObject.Destroy(m_panel.gameObject);

        }
    }
    //隐藏指定界面
    public void HidePanel(string panelName)
    {
        UIPanel m_panel = null;
        // The loop keeps scanning after a hit, so when several tracked panels share a name, the
        // last one is hidden.
        for (int i = 0; i < m_ShowPanelArray.Count; i++)
        {
            UIPanel m_Panel = (UIPanel)m_ShowPanelArray[i];
            if (m_Panel.name == panelName)
            {
                m_panel = m_Panel;
            }
        }

        if (m_panel == null)
        {
            // Unlike the UIPanel overload, a missing name is logged as an error.
            Debug.LogError(panelName + " is not find ");
            return;
        }

        if (m_panel.gameObject)
        {
            m_ShowPanelArray.Remove(m_panel);
            GameObject.Destroy(m_panel.gameObject);
        }
    }

    /// <summary>
    /// 移动摄像头不显示窗口
    /// </summary>
    /// <param name="panelName"></param>
    public void MovePanel(string panelName)
    {
        UIPanel m_Panel = GetPanel(panelName);
        // Moves the panel out of view instead of destroying it, so it stays tracked; a tracked
        // panel with this name is required because GetPanel returns null otherwise.
        m_Panel.gameObject.transform.localPosition = new Vector3(999, 999, 0);
    }


    /// <summary>
    /// 指定显示窗口
    /// </summary>
    /// <param name="panelName">窗口名字</param>
    /// <param name="showPanel"></param>
    public void ShowPanelObj(string panelName, ref GameObject showPanel)
    {
        // Follows the same steps as ShowPanel but hands the clone back through the ref parameter
        // and skips the LobbyPanel extras.
        showPanel = (GameObject)Instantiate(ResManager.Load(m_panelResFile + panelName));
        showPanel.name = panelName;
        SetPanelParent(showPanel, GameObject.Find("PanelParent"), new Vector3(1, 1, 1));
        UIPanel m_Panel = (UIPanel)showPanel.GetComponent("UIPanel");
        m_ShowPanelArray.Add(m_Panel);
    }

    /// <summary>
    /// 指定的界面是否正在显示
    /// </summary>
    /// <param name="panelName"></param>
    public bool IsPanelShowing(string panelName)
    {
        for (int i = 0; i < m_ShowPanelArray.Count; i++)
        {
            UIPanel m_Panel = (UIPanel)m_ShowPanelArray[i];
            if (m_Panel.name == panelName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 回合制排行榜界面
    /// </summary>
    /// <param name="panelName"></param>
    public void ShowTipsPanel(string panelName)
    {
        GameObject showPanel = (GameObject)Instantiate(ResManager.Load(m_panelResFile + panelName));
        showPanel.name = panelName;
        GameObject parent = GameObject.Find("PanelParent").gameObject;
        showPanel.transform.parent = parent.transform;
        // Unlike ShowPanel, the panel sits at z = -10 and keeps the prefab's rotation, since only
        // position and scale are set.
        showPanel.transform.localPosition = new Vector3(0, 0, -10);
        showPanel.transform.localScale = Vector3.one;
        UIPanel m_Panel = (UIPanel)showPanel.GetComponent("UIPanel");
        m_ShowPanelArray.Add(m_Panel);
    }

    /// <summary>
    /// 隐藏回合制排行榜界面
    /// </summary>
    /// <param name="panelName"></param>
    public void HideTipsPanel(string panelName)
    {
        // Finds the panel by scene name, not from the list, and drops its UIPanel entry from the
        // tracked list before destroying it.
        GameObject tipsObj = GameObject.Find(panelName);
        if (tipsObj != null)
        {
            // Removing a component that is not in the list, or null, leaves the list unchanged.
            m_ShowPanelArray.Remove(tipsObj.GetComponent("UIPanel"));
        }
        // DestroyImmediate removes the object at once, so a later GameObject.Find for this name in
        // the same frame no longer sees it.
        GameObject.DestroyImmediate(tipsObj);
    }



    public GameObject ShowPanel(string panelName)
    {
        GameObject showPanel = (GameObject)Instantiate(ResManager.Load(m_panelResFile + panelName));
        showPanel.name = panelName;
        SetPanelParent(showPanel, GameObject.Find("PanelParent"), new Vector3(1, 1, 1));
        UIPanel m_Panel = (UIPanel)showPanel.GetComponent("UIPanel");
        m_ShowPanelArray.Add(m_Panel);

        // Entering the lobby also logs app_enter_hall through PluginUtil and opens ChatSystemPanel
        // through a nested ShowPanel call, which adds a second tracked entry. It then pins
        // m_miniBarController to the bottom right at an offset of 80 by 310 and moves the main
        // camera.
        if (panelName.Equals("LobbyPanel"))
        {
            PluginUtil.LogEvent("app_enter_hall");
            GameObject miniBarpanel = ShowPanel("ChatSystemPanel");
            AdjustPosition ap = csMainController.sInstance.m_miniBarController.GetComponent<AdjustPosition>();
            ap.m_align = AdjustPosition.ScreenAlignment.BottomRight;
            ap.m_offset = new Vector2(80, 310);

            Camera.mainCamera.transform.localPosition = new Vector3(0, 2.3f, 7.799f);
        }

        return showPanel;
    }

    /// <summary>
    /// Places the panel at the given local position instead of the origin and never runs the
    /// LobbyPanel extras.
    /// </summary>
    public GameObject ShowPanel(string panelName, Vector3 pos)
    {
        GameObject showPanel = (GameObject)Instantiate(ResManager.Load(m_panelResFile + panelName));
        showPanel.name = panelName;
        SetPanelParentWithSelfPos(showPanel, GameObject.Find("PanelParent"), pos);
        UIPanel m_Panel = (UIPanel)showPanel.GetComponent("UIPanel");
        m_ShowPanelArray.Add(m_Panel);
        return showPanel;
    }

    #region message box

    /// <summary>
    /// 显示提示界面，保留所有的子项显示齐全
    /// </summary>
    /// <param name="errorIndex">协议里面的文本描述</param>
    public void ShowErrorPanel(uint errorIndex)
    {
        GameObject messagePanel = ShowPanel("MessageBoxPanel");
        MessageBoxPanelController mpc = messagePanel.GetComponent<MessageBoxPanelController>();
        if (null != mpc)
        {
            // The title comes from the localized server_information text and the body from
            // ErrorString's text for the index.
            mpc.setMessage(LanguageUtil.getText("server_information"), ErrorString.GetErrorString(errorIndex));
            mpc.setYesButton("OK", null, "");
        }
    }

    /// <summary>
    /// 显示提示,直接指定显示的文本
    /// </summary>
    /// <param name="content"></param>
    public void ShowErrorPanel(string content)
    {
        GameObject messagePanel = ShowPanel("MessageBoxPanel");
        MessageBoxPanelController mpc = messagePanel.GetComponent<MessageBoxPanelController>();
        if (null != mpc)
        {
            mpc.setMessage(LanguageUtil.getText("server_information"), content);
            mpc.setYesButton("OK", null, "");
        }
    }

    //测试自定义显示信息
    public void ShowServerErrorPanel(uint errorIndex, List<ErrorStruct> listInfo)
    {
        // Type 1 opens a message box, type 2 shows a bottom tip, and any other type shows nothing.
        int errorType = ErrorString.GetErrorType(errorIndex);
        switch (errorType)
        {
            case 1:
                ShowServerErrorMsgBox(errorIndex, listInfo);
                break;
            case 2:
                ShowSeverErrorMsgTips(errorIndex, listInfo);
                break;
        }
    }

    private void ShowServerErrorMsgBox(uint errorIndex, List<ErrorStruct> listInfo)
    {
        GameObject messagePanel = ShowPanel("MessageBoxPanel");
        MessageBoxPanelController mpc = messagePanel.GetComponent<MessageBoxPanelController>();
        if (null != mpc)
        {
            // Unlike ShowErrorPanel, the title here is a fixed string rather than a localized one.
            mpc.setMessage("服务器信息", ErrorString.GetServerErrorString(errorIndex, listInfo));
            mpc.setYesButton("OK", null, "");
        }
    }

    private void ShowSeverErrorMsgTips(uint errorIndex, List<ErrorStruct> listInfo)
    {
        string msg = ErrorString.GetServerErrorString(errorIndex, listInfo);
        PanelManager.instance.ShowBottomTips(msg);
    }

    public void ShowInvitePanel(LorbeVioBuffer msg)
    {
        GameObject messagePanel = ShowPanel("MessageBoxPanel");
        MessageBoxPanelController mpc = messagePanel.GetComponent<MessageBoxPanelController>();
        if (null != mpc)
        {
            string inviter = string.Empty;
            byte resultMode = 0;
            uint playerId = 0;
            // Fields are read in wire order: inviter name, dance mode byte, song id into the
            // songId field, then player id. The reads must follow the layout the message was
            // written in.
            msg.getString(ref inviter);
            msg.getInt8(ref resultMode);
            msg.getUInt32(ref songId);
            msg.getUInt32(ref playerId);

            // An unknown song id leaves the song name empty rather than failing.
            Music music = GameData.instance.getMusicData((int)songId);
            string musicName = string.Empty;
            if (music != null)
            {
                musicName = music.Name;
            }
            mpc.setMessage(LanguageUtil.getText("notice_request"), string.Format(LanguageUtil.getText("notice_request_confirm"), inviter, GameData.instance.getDanceModeName((GameData.DanceMode)resultMode), musicName));
            // If the song is owned, Yes goes to GameMain's acceptInvite. Otherwise it goes to this
            // object's InviteBuyMusicPanel, which opens the purchase flow for the stored songId.
            if (PurchaseMusicLib.getInstance.IsPurchasedMuisc(songId))
            {
                mpc.setYesButton(LanguageUtil.getText("confirm2"), GameMain.instance.gameObject, "acceptInvite");
            }
            else
            {
                mpc.setYesButton(LanguageUtil.getText("confirm2"), gameObject, "InviteBuyMusicPanel");
            }
            mpc.setNoButton(LanguageUtil.getText("cancel2"), GameMain.instance.gameObject, "refuseInvite");
        }
    }

    public void InviteBuyMusicPanel()
    {
        // Uses songId from the latest ShowInvitePanel call, so a newer invite replaces the song
        // that would be bought.
        GameMain.instance.ShowBuyMusicPanel(songId, BuyMusicCallBack.SMSG_ROOM_INVITE);
    }

    /// <summary>
    /// 显示等待信息面板
    /// </summary>
    /// <param name="message">提示信息文本</param>
    /// <param name="timeout">等待超时时间，或者手动调用结束显示</param>
    /// <param name="eventReceiver">点击'取消'按钮后的事件接收对象,为null时默认调用disconnectServer函数</param>
    /// <param name="eventFun">点击'取消'按钮后的事件处理函数,事件接收对象为null时默认调用disconnectServer函数</param>
    public void showWaitingPanel(string message, float timeout = 30.0f, GameObject eventReceiver = null, string eventFun = "")
    {
        GameObject waitingPanel = ShowPanel("WaitingPanel");
        WaitingPanelController wpc = waitingPanel.GetComponent<WaitingPanelController>();
        // These values are set straight after instantiation, before the controller's Start runs.
        wpc.m_text = message;
        wpc.m_timeout = timeout;
        wpc.setEvent(eventReceiver, eventFun);
    }

    public void showChangePortrait(UITexture photoTex)
    {
        GameObject changePanel = ShowPanel("ChangePortraitPanel");
        changePanel.transform.localPosition = new Vector3(0, 0, DepthDef.MESSAGE_BOX_PANEL);
        ChangePortraitController cpc = changePanel.GetComponent<ChangePortraitController>();
        // The caller's UITexture becomes the one ChangePortraitController replaces, so the
        // caller's display updates when the new photo is applied.
        cpc.m_photoTex = photoTex;
    }

    #endregion

    /// <summary>
    /// 根据名字获取窗口
    /// </summary>
    /// <param name="panelName"></param>
    /// <returns></returns>
    public UIPanel GetPanel(string panelName)
    {
        // Returns the first tracked panel with this name, or null if there is none.
        for (int i = 0; i < m_ShowPanelArray.Count; i++)
        {
            UIPanel m_Panel = (UIPanel)m_ShowPanelArray[i];
            if (m_Panel.name == panelName)
            {
                return m_Panel;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据名字获取窗口的指定按钮
    /// </summary>
    /// <param name="panelName"></param>
    /// /// <param name="buttonName"></param>
    /// <returns></returns>
    public GameObject GetPanelButtonObj(string panelName, string buttonName)
    {
        UIPanel Panel = GetPanel(panelName);
        GameObject panelObj = Panel.gameObject;
        // FindChild looks among the panel's children by name; both the panel and the button must
        // exist, or the following dereference fails.
        Transform tran = panelObj.transform.FindChild(buttonName);
        return tran.gameObject;
    }

    /// <summary>
    /// 获取指定按钮的显示
    /// </summary>
    /// <param name="buttonObj"></param>
    public UILabel GetButtonLabel(string panelName, string buttonName)
    {
        GameObject buttonObj = GetPanelButtonObj(panelName, buttonName);
        // Takes the first UILabel found on the button object or its children.
        UILabel m_Label = (UILabel)(buttonObj.GetComponentInChildren(typeof(UILabel)));
        return m_Label;
    }


    /// <summary>
    /// 设置指定按钮的显示
    /// </summary>
    /// <param name="buttonObj"></param>
    /// <param name="showLabel"></param>
    public void SetButtonLabel(string panelName, string buttonName, string showLabel)
    {
        GameObject buttonObj = GetPanelButtonObj(panelName, buttonName);
        UILabel m_Label = (UILabel)(buttonObj.GetComponentInChildren(typeof(UILabel)));
        m_Label.text = showLabel;
    }



    /// <summary>
    /// 设置panel居中,设置缩放比例
    /// </summary>
    /// <param name="panelObj"></param>
    /// <param name="parentObj"></param>
    /// <param name="scaleSize"></param>
    public void SetPanelParent(GameObject panelObj, GameObject parentObj, Vector3 scaleSize)
    {
        panelObj.transform.parent = parentObj.transform;
        // Resets position and rotation so the panel is centred on the parent's origin with the
        // given scale.
        panelObj.transform.localPosition = new Vector3(0, 0, 0);
        panelObj.transform.localScale = scaleSize;
        panelObj.transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public void SetPanelParentWithSelfPos(GameObject panelObj, GameObject parentObj, Vector3 Pos)
    {
        panelObj.transform.parent = parentObj.transform;
        panelObj.transform.localPosition = Pos;
        panelObj.transform.localScale = Vector3.one;
        panelObj.transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    public void SetPanelParent(GameObject panelObj, Vector3 scaleSize)
    {
        // Looks up PanelParent by name on every call.
        GameObject parent = GameObject.Find("PanelParent");
        SetPanelParent(panelObj, parent, scaleSize);
    }

    private string oldMsg = string.Empty;

    private string oldTipsMsg = string.Empty;


    public void ShowConnectionLog(string msg)
    {
        if (SceManager.sInstance == null)
        {
            return;
        }

        string curMsg = msg;
        // Identical consecutive messages are dropped, so repeating a log shows one tip until a
        // different message arrives.
        if (oldMsg == curMsg)
        {
            return;
        }
        oldMsg = curMsg;
        int sendType = 0;
        // Both scene branches end in the same ShowBottomTips call.
        if (SceManager.sInstance.curScene == _enScene.DanceGame)
        {
            sendType = 2;
        }
        else
        {
            sendType = 1;
        }

        switch (sendType)
        {
            case 1:  //lobby  tips
                {
                    ShowBottomTips(curMsg);
                    break;
                }
            case 2:  //game  tips
                {
                    ShowBottomTips(curMsg);
                    break;
                }
        }
    }

    /// <summary>
    /// 回合制弹出2秒后消失tips提示信息
    /// </summary>
    /// <param name="msg"></param>
    public void ShowBottomTips(string msg)
    {
        // Each call opens a new TipsPanel, so several tips can be tracked at once.
        GameObject ua = instance.ShowPanel("TipsPanel");
        tipsPanelController ub = ua.GetComponentInChildren<tipsPanelController>();
        ub.m_text = msg;
    }
}
