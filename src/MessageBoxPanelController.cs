/*
 * Runs a modal message box. A caller shows the panel, then calls setMessage, setYesButton and
 * setNoButton before the panel's first frame, because Start applies the button choices only once.
 * Each button click forwards a SendMessage to the chosen receiver and hides the panel. The same
 * component can also run a download through vDownload, showing its progress in the content label
 * each frame. When the download finishes, it records the version in PlayerPrefs and opens a second
 * box that offers install or cancel.
 */
using UnityEngine;

public class MessageBoxPanelController : MonoBehaviour {
    public static MessageBoxPanelController sInstance = null;
    public UILabel m_titleLabel;
    public UILabel m_contentLabel;
    public GameObject m_yesButton;
    public GameObject m_noButton;

    private string m_yesFunName = string.Empty;
    private string m_noFunName = string.Empty;
    private bool m_isShowYes = false;
    private GameObject m_yesReceiver;
    private bool m_isShowNo = false;
    private GameObject m_noReceiver;
    private bool m_isUpdateVersion = false;
    private vDownload m_download;
    public void setMessage(string title, string content)
    {
        m_contentLabel.text = content;
    }

    /// <summary>
    /// Stores the callback that OnClickYes sends. A null receiver means the click only closes the
    /// box. It takes effect only if called before Start.
    /// </summary>
    public void setYesButton(string label, GameObject receiver = null, string funName = "")
    {
        m_isShowYes = true;
        m_yesReceiver = receiver;
        m_yesFunName = funName;
    }

    public void setNoButton(string label = "", GameObject receiver = null, string funName = "")
    {
        m_isShowNo = true;
        m_noReceiver = receiver;
        m_noFunName = funName;
    }

    void Start ()
    {
        // The first box to start becomes sInstance. A box that starts while sInstance is set hides
        // itself without applying its button setup.
        if (null == sInstance)
        {
            sInstance = this;
            transform.localPosition = new Vector3(0, 0, DepthDef.MESSAGE_BOX_PANEL);
            // Each button stays hidden unless its matching setter ran before this Start.
            m_yesButton.SetActiveRecursively(m_isShowYes);
            m_noButton.SetActiveRecursively(m_isShowNo);
            // When only the yes button is shown, it is moved to x = 0 so it sits in the middle of
            // the box.
            if (!m_isShowNo)
            {
                Vector3 v = m_yesButton.transform.localPosition;
                v.x = 0;
                m_yesButton.transform.localPosition = v;
            }
        }
        else
        {
            PanelManager.instance.HidePanel(GetComponent<UIPanel>());
            return;
        }
    }

    public void OnClickYes(GameObject gameObject)
    {
        if (null != m_yesReceiver)
        {
            // SendMessage calls the method named m_yesFunName on every MonoBehaviour of the
            // receiver.
            m_yesReceiver.SendMessage(m_yesFunName);
        }
        PanelManager.instance.HidePanel(GetComponent<UIPanel>());
    }

    public void OnClickNo(GameObject gameObject)
    {
        if (null != m_noReceiver)
        {
            m_noReceiver.SendMessage(m_noFunName);
        }
        PanelManager.instance.HidePanel(GetComponent<UIPanel>());
    }

    public void initUpdateVersion()
    {
        m_isUpdateVersion = true;
        m_download = new vDownload();
        // The coroutine runs on this component, so StopAllCoroutines in updateCancel and OnDestroy
        // stops the transfer loop.
        StartCoroutine(m_download.loadAndSave(AppInfo.RemoteAppVersion.androidUrl
            , "/sdcard/DanceTalent/DanceTalent.apk"));
    }

    public void updateCancel()
    {
        if(m_isUpdateVersion){
        m_download.cancel();
        StopAllCoroutines();
        }
        // This runs whether or not a download was started, so cancelling a plain box also
        // re-initialises the network.
        GameNetWork.Initialize();
    }

    void Update()
    {
        if (m_isUpdateVersion)
        {
            if (m_download.isDone)
            {
                // Disabling the component stops further Update calls, so this finished branch runs
                // once.
                enabled = false;
                PlayerPrefs.SetInt(AppInfo.RemoteAppVersion.latestVersion, 1);
                checkInstall();
                PanelManager.instance.HidePanel(GetComponent<UIPanel>());
            }
            else
            {
                // The progress is formatted with "0%", so 0.42 shows as 42%.
                m_contentLabel.text = string.Format( LanguageUtil.getText("rate_of_progress_now") , m_download.progress.ToString("0%"));
            }
        }
    }

    public void checkInstall()
    {
        GameObject go = PanelManager.instance.ShowPanel("MessageBoxPanel");
        MessageBoxPanelController mbpc = go.GetComponent<MessageBoxPanelController>();
        if (null != mbpc)
        {
            mbpc.setMessage(LanguageUtil.getText("new_version"), LanguageUtil.getText("update_confirm"));
            mbpc.setYesButton("Yes", GameMain.instance.gameObject, "installApk");
            // Cancel targets the new box's own updateCancel. That box has m_isUpdateVersion false,
            // so cancelling it only re-initialises the network.
            mbpc.setNoButton("No", mbpc.gameObject, "updateCancel");
        }
    }

    void OnDestroy()
    {
        // Leaving the panel mid-download cancels the transfer and its coroutine.
        if (m_isUpdateVersion) {
        m_download.cancel();
        StopAllCoroutines();
        }
    }

    void OnClickClose(GameObject go)
    {
        PanelManager.instance.HidePanel(GetComponent<UIPanel>());
    }
}
