/*
 * Fills the account settings panel from the default local account and sends its buttons to other
 * panels. Start shows the nickname, then either the bound account name with the change button
 * visible, or a binding prompt with the binding button visible. Most click handlers hide all
 * panels and show one. Change-account also sets the login panel's back target to SettingPanel, so
 * that panel's back button leads to SettingPanel.
 */
using UnityEngine;

public class aAccountController : MonoBehaviour
{
    public GameObject m_bindingButton;
    public GameObject m_changeButton;

    public UILabel m_nicknameLabel;
    public UILabel m_accountLabel;

    void Start()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();

        m_nicknameLabel.text = LanguageUtil.getText (new string[]{
			"Current_Roles"
		}) + account.m_nickName;

        if (account.m_isBinding)
        {
            m_accountLabel.text = LanguageUtil.getText (new string[]{
			"bundling_account"
			}) + account.m_account;
            m_bindingButton.SetActive(false);
            m_changeButton.SetActive(true);
        }
        else
        {
            m_accountLabel.text = LanguageUtil.getText (new string[] {
				"notice_build_account"
			});
            m_bindingButton.SetActive(true);
            m_changeButton.SetActive(false);
        }
    }

    public void OnClickBack(GameObject gameObject)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");
    }

    public void OnClickBinding(GameObject go)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("AccountBindingPanel");
    }

    public void OnClickChangeAccount(GameObject go)
    {
        PanelManager.instance.HideAllPanel();
        GameObject loginPanel = PanelManager.instance.ShowPanel("AccountLoginPanel");
        // backPanel is write-only. aLoginController.OnClickBack uses it only when it is non-empty.
        loginPanel.GetComponent<aLoginController>().backPanel = "SettingPanel";
    }

    public void OnClickSelectAccount(GameObject go)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("AccountSelectPanel");
    }

    public void OnClickSettings(GameObject go)
    {
        PanelManager.instance.ShowBottomTips(LanguageUtil.getText (new string[]{
			"Please_look"
		}));
    }

    public void OnClickUpdateApp(GameObject go)
    {
        // full
        if (AppInfo.IsFullVersion)
        {
            GameObject msgBox = PanelManager.instance.ShowPanel("MessageBoxPanel");
            MessageBoxPanelController controller = msgBox.GetComponent<MessageBoxPanelController>();

            controller.setMessage("", LanguageUtil.getText (new string[] {
				"settings_check_update_error"
			}));
            controller.setYesButton(LanguageUtil.getText (new string[]{
				"confirm1"
			}));
        }
        // change
        else
        {
            // Saves the download flag to PlayerPrefs before opening the full-version Android
            // address and quitting.
            PlayerPrefs.SetInt(glDownloadNotification.DOWNLOAD_FULL_VERSION_NOTIFICATION, 1);
            PlayerPrefs.Save();
            Application.OpenURL(AppInfo.RemoteAppVersion.androidFullUrl);
            Application.Quit();
        }
    }

    public void OnClickForum(GameObject go)
    {
        PanelManager.instance.ShowBottomTips(LanguageUtil.getText (new string[]{
			"Please_look"
		}));
    }

	public void OnClickQuit(GameObject gameObject)
	{
        Application.Quit();
	}

    /// <summary>
    /// Turns off the login updater, then drops the server connection. aLoginController.OnClickLogin
    /// calls this at the start of each login attempt.
    /// </summary>
    public static void Logoff()
    {
        glLogin.sInstance.updateEnabled(false);
        GameMain.disconnect();
    }
}
