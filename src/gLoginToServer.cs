/*
 * Sets up the login screen around the local character. Awake records the static instance, shows
 * online or offline status from GameMain.sIsLogin, and reads the level-up table. Start places the
 * character and an effect object, loops an idle animation, and attaches a MouseLook so the player
 * can turn the model. The model's rotation and position are saved when the MouseLook is added and
 * restored when it is removed on disable. When online, a locally stored portrait is uploaded;
 * otherwise one is fetched from the server.
 */
using UnityEngine;

public class gLoginToServer : MonoBehaviour
{
    /// <summary>
    /// The MouseLook on the player model. It is null until AddMouseLook runs and again after
    /// DestroyMouseLook.
    /// </summary>
    MouseLook info;

    public static gLoginToServer sInstance = null;
    public UILabel m_tipsStatusLabel;

    Quaternion originalRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

    private Vector3 originalPostion = new Vector3(0.0f, 0.0f, 0.0f);

    void Awake()
    {
        sInstance = this;
        enableMultiPlay(GameMain.sIsLogin);
        LevelUpExp.ReadXML();
    }

    public GameObject m_loginGO;

    void Start()
    {
        GameMain.instance.m_localCharGameObject.SetActive(true);
        GameMain.instance.m_localCharGameObject.GetComponentInChildren<UILabel>().enabled = true;
        GameMain.instance.m_localCharGameObject.transform.localPosition = new Vector3(-0.6f,0,0);
        // A path with a leading slash is looked up from a root object named EnterSpace, down to
        // its child EnterSpace_tx.
        GameObject tx = GameObject.Find("/EnterSpace/EnterSpace_tx");
        Vector3 loc = tx.transform.localPosition;
        loc.x = -1.5f;
        tx.transform.localPosition = loc;
        Animation ani = GameMain.instance.m_localCharGameObject.GetComponentInChildren<Animation>();
        if (null != ani)
        {
            dLocalAccountList.AccountInfo accout = dLocalAccountList.getInstance().getDefaultAccount();
            string str = GameDefine.GetGameDefine(1);
            string[] strPath = str.Split(';');
            // The define string holds animation names separated by ';', and the account gender
            // indexes it; for example, gender 1 selects the second name.
            ani.Play(strPath[accout.m_gender], PlayMode.StopAll);
            ani.wrapMode = WrapMode.Loop;
        }
        glLogin.sInstance.updateEnabled(true);
        AddMouseLook();
    }

    private void AddMouseLook()
    {
        CharacterData chard = GameMain.instance.m_localCharGameObject.GetComponent<CharacterData>();
        if (chard == null)
        {
            // Without CharacterData there is no model to turn, so no MouseLook is added and
            // DestroyMouseLook later has nothing to restore.
            return;
        }
        info = chard.GetPlayerModel().GetComponent<MouseLook>();
        if (null == info)
        {
            info = chard.GetPlayerModel().AddComponent<MouseLook>();
        }

        // Rotation follows only the horizontal mouse axis. The saved transform below is what
        // DestroyMouseLook puts back.
        info.axes = MouseLook.RotationAxes.MouseX;
        info.setRange(0.35f, 0.85f);
        //copy default
        originalRotation = chard.GetPlayerModel().transform.localRotation;
        originalPostion = chard.GetPlayerModel().transform.localPosition;
    }

    private void DestroyMouseLook()
    {
        if (info != null)
        {
            // DestroyImmediate removes the component at once rather than at the end of the frame.
            DestroyImmediate(info);
            info = null;
            // The restore is skipped when GameMain is already gone during teardown.
            if (null != GameMain.instance)
            {
                CharacterData chard = GameMain.instance.m_localCharGameObject.GetComponent<CharacterData>();
                chard.GetPlayerModel().transform.localRotation = originalRotation;
                chard.GetPlayerModel().transform.localPosition = originalPostion;
            }
        }
    }

    void Update()
    {
        // While glLogin reports a login in progress, the status text is overwritten every frame.
        if (glLogin.sInstance.m_isLogining)
            if (m_tipsStatusLabel)
                m_tipsStatusLabel.text = LanguageUtil.getText("Landing");
    }

    void OnDisable()
    {
        DestroyMouseLook();
        // Clearing the static instance stops other code from reaching this disabled component
        // through sInstance.
        sInstance = null;
    }

    public void enableMultiPlay(bool isEnable)
    {
        if (m_tipsStatusLabel)
        {
            if (isEnable)
            {
                PluginUtil.LogEvent("app_login_ok");
                m_tipsStatusLabel.text = LanguageUtil.getText("online_show");
            }
            else
            {
                PluginUtil.LogEvent("app_login_fail");
                m_tipsStatusLabel.text = LanguageUtil.getText("offline_show");
            }
        }
        // Only online players sync a portrait; the PortraitController on this same object does the
        // upload or download.
        if (isEnable)
        {
            dLocalAccountList.AccountInfo ai = dLocalAccountList.getInstance().getDefaultAccount();
            {
                Texture2D photo= PortraitController.LoadPhotoFromLocal(ai.m_photoName);
                PortraitController pc = this.GetComponent<PortraitController>();
                if (null != photo)
                {
                    pc.uploadPhotoToServer(photo, false);
                }
                else
                {
                    pc.loadPhotoFromServer();
                }
            }
        }
    }
}
