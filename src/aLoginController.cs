/*
 * Logs into an existing account from a username and password. OnClickLogin validates the input,
 * locks the form and logs off. After the first second, Update requests a connection if GameMain
 * reports none, and once it reports one, sends the login request a frame later. Each request goes
 * out at most once per attempt, and 20 seconds without an outcome fails with a timeout error.
 * LoginSuccess stores the account as default, and goToLobby ends the attempt and creates the
 * lobby.
 */
using UnityEngine;
using System.Collections;

public class aLoginController : MonoBehaviour
{
    public UILabel m_usernameLabel;
    public UILabel m_passwordLabel;
    public GameObject m_tips;
    public UIButtonBackground m_enterButton;

    private float m_timer;
    private bool m_isLogining;
    private bool m_isReqConnectToServer;
    private bool m_isReqLogin;
    private string m_backPanel = string.Empty;

    public static aLoginController sInstance = null;

    void Start()
    {
        sInstance = this;
        m_tips.SetActive(false);
    }

    void Update()
    {
        if (m_isLogining)
        {
            m_timer += Time.deltaTime;
            // The m_isReq flags limit each request to one send per attempt. If a connection
            // already exists, the login goes out without a new connect.
            if (m_timer > 1)
            {
                if (!m_isReqConnectToServer && !GameMain.sConnectedToServer)
                {
                    m_isReqConnectToServer = true;
                    GameNetWork.Initialize();
                }
                else if (!m_isReqLogin && GameMain.sConnectedToServer )
                {
                    m_isReqLogin = true;
                    StartCoroutine(checkUserExist());
                }
                // Checked every frame after the first second. LoginFailed clears m_isLogining, so
                // the timeout fires once.
                if (m_timer > 20)
                {
                    LoginFailed(true, true);
                }
            }
        }
    }

    private IEnumerator checkUserExist()
    {
        yield return null;
		// Sets GameMain's checking flag before the request is sent.
		GameMain.sIsLoginChecking = true;
        ProNetWorkMsg.ReqLogin( m_usernameLabel.text, m_passwordLabel.text,1 );
    }

    public void OnClickBack(GameObject gameObject)
    {
        // Does nothing until a back target has been set through backPanel.
        if (!string.IsNullOrEmpty(m_backPanel))
        {
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel(m_backPanel);
        }
    }

    public void OnClickLogin(GameObject gameObject)
    {
        if (!checkInput())
        {
            return;
        }

        m_enterButton.isEnabled = false;
        m_tips.SetActiveRecursively(true);
        foreach (BoxCollider chilren in GetComponentsInChildren<BoxCollider>())
        {
            chilren.enabled = false;
        }
		
        m_timer = 0;
        m_isLogining = true;
        m_isReqConnectToServer = false;
        m_isReqLogin = false;

        // Called after the attempt flags are reset, so Update's connect and login steps start
        // fresh.
        aAccountController.Logoff();
    }

    private bool checkInput()
    {
        if (string.IsNullOrEmpty(m_usernameLabel.text))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
				"notice_username_empty"
			}));
            return false;
        }

        if (string.IsNullOrEmpty(m_passwordLabel.text))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
				"notice_password_empty"
			}));
            return false;
        }

        return true;
    }

    public void LoginSuccess()
    {
        // Reuses the stored entry for this username if there is one, otherwise creates a new one.
        // Either way it is marked default, bound, created and m_isBelieveServer, then given to
        // addAccount.
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getAccount(m_usernameLabel.text);
        if (account == null)
        {
            account = new dLocalAccountList.AccountInfo();
        }
        account.m_isDefault = true;
        account.m_isBinding = true;
        account.m_isCreate = true;
        account.m_isBelieveServer = true;
        account.m_account = m_usernameLabel.text;
        account.m_password = m_passwordLabel.text;
        dLocalAccountList.getInstance().addAccount(account);
    }

    public void goToLobby(Role newRole)
    {
        m_isLogining = false;
        m_enterButton.isEnabled = true;
        SceManager.sInstance.CreateLobby();
    }

    /// <summary>
    /// isTimeOut chooses the timeout text over the wrong-account text. Passing isShowError false
    /// unlocks the form without any message.
    /// </summary>
    public void LoginFailed(bool isTimeOut = false, bool isShowError = true)
    {
        m_isLogining = false;
        m_enterButton.isEnabled = true;
        m_tips.SetActiveRecursively(false);
        foreach (BoxCollider chilren in GetComponentsInChildren<BoxCollider>())
        {
            chilren.enabled = true;
        }

        if (isShowError)
        {
            if (isTimeOut)
            {
                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
					"notice_server_out_time"
				}));
            }
            else
            {
                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
					"notice_account_number_error"
				}));
            }
        }
    }

    /// <summary>
    /// Write-only. OnClickBack does nothing while this is empty.
    /// </summary>
    public string backPanel
    {
        set
        {
            m_backPanel = value;
        }
    }
}
