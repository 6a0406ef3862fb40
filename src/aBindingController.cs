/*
 * Binds the current default local account to a chosen account name and password. OnClickReg
 * validates the input, locks the form and sends the request one frame later, and Update fails the
 * attempt after 20 seconds. bindingSuccess and bindingFailed are public and reached through
 * sInstance, which Start sets. Success writes the new name, password and bound flag into the
 * default account, saves the list and shows SettingPanel.
 */
using UnityEngine;
using System.Collections;

public class aBindingController : MonoBehaviour
{
    public UILabel m_accLabel;
    public UILabel m_passwordLabel;
    public GameObject m_tips;
    public UIButtonBackground m_enterButton;
    public UIInput m_passwordInput;

    private float m_timer;
    private bool m_isBinding;
    private bool m_isReqConnectToServer;

    public static aBindingController sInstance = null;

    void Start()
    {
        m_timer = 0;
        sInstance = this;
        m_tips.SetActive(false);
    }

    void Update()
    {
        if (m_isBinding)
        {
            m_timer += Time.deltaTime;
            // m_timer only advances while m_isBinding is set. bindingFailed clears that flag, so
            // the timeout error is shown once per attempt.
            if (m_timer > 20)
            {
                bindingFailed();
                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
					"notice_server_out_time"
				}));
            }
        }
    }

    public void OnClickBack(GameObject gameObject)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("SettingPanel");
    }

    public void OnActivate(bool isActive)
    {
        // true shows the password as plain text in both the input and the label; false masks it.
        m_passwordInput.isPassword = !isActive;
        m_passwordLabel.password = !isActive;
    }

    public void OnClickReg(GameObject gameObject)
    {
        if (!checkInput())
        {
            return;
        }
        m_enterButton.isEnabled = false;
        m_tips.SetActive(true);
        // Locks the form by disabling every BoxCollider under this panel. bindingFailed turns them
        // back on.
        foreach (BoxCollider chilren in GetComponentsInChildren<BoxCollider>())
        {
            chilren.enabled = false;
        }
        m_timer = 0;
        m_isBinding = true;
        m_isReqConnectToServer = false;

        StartCoroutine(OnClickBinding());
    }

    private IEnumerator OnClickBinding()
    {
        // Runs one frame after OnClickReg. It records the entered credentials with GameMain, then
        // sends the bind request along with the current default account's name.
        yield return null;
        GameMain.instance.UpdateMemoryPlayer(m_accLabel.text,m_passwordLabel.text,1);
        ProNetWorkMsg.ReqBindingAcc(m_accLabel.text, m_passwordLabel.text, dLocalAccountList.getInstance().getDefaultAccount().m_account);
    }

    private bool checkInput()
    {
        // check null
        if (string.IsNullOrEmpty(m_accLabel.text))
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
				"notice_username_empty"
			}));
            return false;
        }

        if (m_accLabel.text.Length < 4)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
				"notice_username_short"
			}));
            return false;
        }
        // more than 
        if (m_accLabel.text.Length > 18)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
				"notice_username_long"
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

        if (m_passwordLabel.text.Length < 6)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
				"notice_password_short"
			}));
            return false;
        }

        if (m_passwordLabel.text.Length > 18)
        {
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
				"notice_password_long"
			}));
            return false;
        }

        // check characters
        for (int i = 0; i < m_accLabel.text.Length; i++)
        {
            char ch = m_accLabel.text[i];
            // Account name characters must be a-z, A-Z, 0-9 or underscore, so ab_c passes and ab-c
            // fails at the hyphen.
            if ('a' > ch || ch > 'z')
            {
                if ('A' > ch || ch > 'Z')
                {
                    if ('0' > ch || ch > '9')
                    {
                        if (ch != '_')
                        {
                            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
								"notice_username_character"
							}));
                            return false;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < m_passwordLabel.text.Length; i++)
        {
            char ch = m_passwordLabel.text[i];
            // Password characters must be letters or digits only, so abc_123 fails at the
            // underscore even though account names allow it.
            if ('a' > ch || ch > 'z')
            {
                if ('A' > ch || ch > 'Z')
                {
                    if ('0' > ch || ch > '9')
                    {
                        PanelManager.instance.ShowErrorPanel(LanguageUtil.getText (new string[]{
							"notice_password_character"
						}));
                        return false;
                    }
                }
            }
        }

        return true;
    }

    public void bindingSuccess()
    {
        m_isBinding = false;
        m_enterButton.isEnabled = true;

        // The default account entry is changed in place and then saved through dLocalAccountList.
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        account.m_account = m_accLabel.text;
        account.m_password = m_passwordLabel.text;
        account.m_isBinding = true;
        dLocalAccountList.getInstance().save();
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("SettingPanel");
    }

    public void bindingFailed()
    {
        m_isBinding = false;
        m_enterButton.isEnabled = true;
        // Unlocks the form: hides the tips and re-enables the button and every child BoxCollider.
        m_tips.SetActive(false);
        foreach (BoxCollider chilren in GetComponentsInChildren<BoxCollider>())
        {
            chilren.enabled = true;
        }
    }
}
