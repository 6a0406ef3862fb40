/*
 * Handles the full-screen chat view's buttons. Back hides the view and shows the mini bar, speaker
 * opens the speaker panel, and SMS shares a localized message.
 */
using UnityEngine;

public class csFulllScreenController : MonoBehaviour
{
    public csLeftFrameController m_leftFrame;
    public csRightFrameController m_rightFrame;
    public csSpeakerController m_speaker;
    public csInterectiveController m_interect;
    public csShareController m_share;
    public csShareFbController m_shareFb;

    void OnClickBack(GameObject go)
    {
        gameObject.SetActive(false);
        csMainController.sInstance.m_miniBarController.gameObject.SetActive(true);
    }

    void OnClickSpeaker(GameObject go)
    {
        m_speaker.gameObject.SetActive(true);
    }

    // 分享短信功能
    void OnClickSMS(GameObject go)
    {
        Debug.Log("csFulllScreenController. OnClickSMS...");
        // The "sms_share" text is a format template whose {0} receives the Android download URL.
        string shareContent = string.Format(LanguageUtil.getText("sms_share"), AppInfo.RemoteAppVersion.androidUrl);
        PluginUtil.ShareBySms(shareContent);
    }
}
