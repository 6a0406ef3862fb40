/*
 * Handles the share popup's SMS and feed buttons. Each button hides the popup, then either hands a
 * fixed text to the native SMS plugin or posts it to the feed endpoint. SendFeed reads the stored
 * access token and expiry, and when csShareFbController.isInvalid rejects them it starts a plugin
 * login instead of posting.
 */
using UnityEngine;

public class csShareController : MonoBehaviour
{
    private const string TAG = "csShareController" ;
    private const string URL_HOST = "https://graph.facebook.com/";
    private const string URL_PREFIX_FRIENDS = "https://graph.facebook.com/me/friends?access_token=";
    private const string URL_FEED = "https://graph.facebook.com/me/feed";

    void Start()
    {

    }

    void Update()
    {

    }

    // -------------------------------------------------
    private void OnClickSms(GameObject go)
    {
        Debug.Log("csShareController. OnClickSms...");

        // disable share view 
        gameObject.SetActive(false);

        // share by sms
        PluginUtil.ShareBySms("csShareController. share by sms...");
    }
    
    // -------------------------------------------------
    private void OnClickFacebook(GameObject go)
    {
        Debug.Log("csShareController. OnClickFacebook...");

        // disable share view
        gameObject.SetActive(false);

        // share by feed
        SendFeed("OnClickFacebook. this is share by feed...");
    }

    public void SendFeed(string feed)
    {
        string accessToken = PlayerPrefs.GetString("accessToken");
        string expirationDate = PlayerPrefs.GetString("expirationDate");

        Debug.Log("SendFeed. feed: " + feed + " ,expirationDate: " + expirationDate);

        // On an invalid token the feed text is dropped; nothing here retries the post after login.
        if (isInvalid(accessToken, expirationDate))
        {
            Debug.LogWarning("SendFeed. accessToken is invalid...");
            PluginUtil.LoginByFacebook();
            return;
        }
    
        WWWForm form = new WWWForm();
        form.AddField("message", feed);
        form.AddField("access_token", accessToken);
        form.AddField("scope", "publish_actions");
        
        // The callback only logs, so success or failure is not reported to the caller.
        ASyncWWWLoader.Instance.Load(URL_FEED, form, delegate(WWW www, object param)
        {
            Debug.Log("csShareController. www.error: " + www);
            return;
        });
    }

    private static bool isInvalid(string accessToken, string expirationDate)
    {
        return csShareFbController.isInvalid(accessToken, expirationDate);
    }
}
