/*
 * Drives an account registration panel: it validates the entered name and password, locks the
 * panel's input, then polls from Update until a server connection exists before sending the
 * register request. After one second, Update starts the network once, and once
 * GameMain.sConnectedToServer is true it sends the request once through a coroutine. The outcome
 * arrives through regSuccess, which stores the account as the default and creates the lobby, or
 * regFailed, which unlocks the panel. If 20 seconds pass, Update calls regFailed with the timeout
 * message.
 */
using System.Collections;
using UnityEngine;

public class aRegController : MonoBehaviour
{

    public UILabel m_accLabel = null;
    public UILabel m_passwordLabel = null;

    public GameObject m_tips = null;
    public UIButtonBackground m_enterButton = null;
    public UIInput m_passwordInput = null;

    /// <summary>
    /// m_isRegisting gates the polling in Update. The two request flags make the connect and
    /// register steps fire at most once per attempt, and m_timer counts seconds since OnClickReg.
    /// </summary>
    private bool m_isRegisting = false;
    private bool m_isReqConnectToServer = false;
    private bool m_isReqCheckRegister = false;
    private float m_timer = 0f;


    private string m_backPanel;

    /// <summary>
    /// Set in Start to the most recently started instance.
    /// </summary>
    public static aRegController sInstance = null;
    // Use this for initialization
    void Start()
    {
        sInstance = this;

        m_tips.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isRegisting)
        {
            m_timer += Time.deltaTime;


            // When a connection already exists, the register request goes out at once. Otherwise
            // the network is started, and the request waits for a later frame on which the
            // connection flag is true.
            if (m_timer > 1)
            {

                //1秒后连接网络
                if (!m_isReqConnectToServer && (!GameMain.sConnectedToServer))
                {
                    m_isReqConnectToServer = true;
                    GameNetWork.Initialize();
                }
                else if (!m_isReqCheckRegister && (GameMain.sConnectedToServer))
                {
                    m_isReqCheckRegister = true;
                    StartCoroutine(checkRegister());
                }

            }

            // This check ignores the request flags, so an attempt with no reply 20 seconds after
            // the click reports a timeout; regFailed clears m_isRegisting, so it reports only
            // once.
            if (m_timer > 20)
            {
                regFailed(true);
            }
        }
    }

    /// <summary>
    /// Password masking is turned off on both the input and the label while active is true, and
    /// back on when it is false.
    /// </summary>
    public void OnActivate(bool isActive)
    {
        this.m_passwordInput.isPassword = !isActive;
        this.m_passwordLabel.password = !isActive;
    }
    IEnumerator checkRegister()
    {
        // Yielding one frame sends the request on the frame after the connection was seen.
        yield return null;
        ProNetWorkMsg.ReqRegister(m_accLabel.text, m_passwordLabel.text);
    }
    /// <summary>
    /// Does nothing unless backPanel was set, as aSelectController does before showing this panel.
    /// </summary>
    public void OnClickBack(GameObject gameObject)
    {
        if (!string.IsNullOrEmpty(m_backPanel))
        {
            PanelManager.instance.HideAllPanel();

            PanelManager.instance.ShowPanel(m_backPanel);
        }
    }
    public void OnClickReg(GameObject gameObject)
    {
        if (!checkInput())
        {
            return;
        }
        m_enterButton.isEnabled = false;
        m_tips.SetActiveRecursively(true);

        // Disabling every child BoxCollider blocks further clicks; regFailed turns them back on,
        // while regSuccess leaves them off and moves to the lobby.
        BoxCollider[] boxs = GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider box in boxs)
        {
            box.enabled = false;
        }

        m_timer = 0f;
        m_isRegisting = true;
        m_isReqConnectToServer = false;
        m_isReqCheckRegister = false;
        aAccountController.Logoff();
    }
    /// <summary>
    /// Checks run in order and stop at the first failure with a localized error: the name must be
    /// present and 4 to 18 characters, the password present and 6 to 18 characters, then every name
    /// character must be a letter, digit or underscore.
    /// </summary>
    private bool checkInput()
    {
        if (string.IsNullOrEmpty(m_accLabel.text))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_username_empty" }));
            return false;
        }
        if (m_accLabel.text.Length < 4)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_username_short" }));
            return false;
        }
        if (m_accLabel.text.Length > 18)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_username_long" }));
            return false;
        }

        if (string.IsNullOrEmpty(m_passwordLabel.text))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_password_empty" }));
            return false;
        }
        if (m_passwordLabel.text.Length < 6)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_password_short" }));
            return false;
        }

        if (m_passwordLabel.text.Length > 18)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_password_long" }));
            return false;
        }

        // Only ASCII letters, digits and underscore pass: "ab_1" is accepted, while "ab-1" passes
        // the length checks and fails here.
        for (int i = 0; i < m_accLabel.text.Length; i++)
        {
            char c = m_accLabel.text[i];
            if (('a' > c || c > 'z') && ('A' > c || c > 'Z') && ('0' > c || c > '9') && c != '_')
            {
                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_username_character" }));
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Stores the registered credentials as a bound default account. addAccount clears the default
    /// flag on the other accounts, replaces one with the same name and saves the list.
    /// </summary>
    public void regSuccess()
    {
        m_isRegisting = false;
        m_enterButton.isEnabled = true;
        //保存这个信息
        dLocalAccountList.AccountInfo info = new dLocalAccountList.AccountInfo();
        info.m_isDefault = true;
        info.m_isBinding = true;
        info.m_isCreate = false;

        info.m_account = this.m_accLabel.text;
        info.m_password = this.m_passwordLabel.text;

        dLocalAccountList.getInstance().addAccount(info);

        SceManager.sInstance.CreateLobby();
    }

    /// <summary>
    /// Resets all attempt state so the next click starts fresh; any failure that is not a timeout
    /// is reported as a repeated user name.
    /// </summary>
    public void regFailed(bool isTimeOut = false)
    {
        m_isRegisting = false;
        m_isReqConnectToServer = false;
        m_isReqCheckRegister = false;
        m_enterButton.isEnabled = true;
        this.m_tips.SetActiveRecursively(false);

        BoxCollider[] boxs = GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider box in boxs)
        {
            box.enabled = true;
        }
        if (isTimeOut)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_server_out_time" }));
        }
        else
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_username_repeat" }));
        }
    }

    public string backPanel
    {
        set { this.m_backPanel = value; }
    }
}
