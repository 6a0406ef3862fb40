/*
 * Lists friends from the graph service for selection and posts feed messages, using the access
 * token and expiry kept in PlayerPrefs. Start requests the friend list. A valid token sends the
 * request through ASyncWWWLoader and the trimmed response body goes to the grid adapter, while an
 * invalid one triggers a plugin login instead. Each clicked grid item adds its GameObject name to
 * arrayList.
 */
using UnityEngine;
using System.Collections;

public class csShareFbController : MonoBehaviour
{
    private const string TAG = "csShareFbController" ;
    private const string URL_HOST = "https://graph.facebook.com/";
    private const string URL_PREFIX_FRIENDS = "https://graph.facebook.com/me/friends?access_token=";
    private const string URL_FEED = "https://graph.facebook.com/me/feed";

    public csFbGridAdapter adapter;
    /// <summary>
    /// Created in Start; collects clicked item names in click order, duplicates included.
    /// </summary>
    public ArrayList arrayList;

	// Use this for initialization
	void Start ()
    {
        arrayList = new ArrayList();
        // 请求好友列表
        requestFriendsList();
    }

	// Update is called once per frame
	void Update ()
    {
	    
	}

    private void requestFriendsList()
    {
        Debug.Log("csShareFbController. requestFriendsList");
        string accessToken = PlayerPrefs.GetString("accessToken");
        string expirationDate = PlayerPrefs.GetString("expirationDate");
        Debug.Log("requetFriendsList. expirationDate: " + expirationDate);
        if (isInvalid(accessToken, expirationDate))
        {
            Debug.LogWarning("requetFriendsList. accessToken has expired...");
            PluginUtil.LoginByFacebook();
            return;
        }

        // The token is appended to the query string as it is.
        string url2 = URL_PREFIX_FRIENDS + accessToken;
        ASyncWWWLoader.Instance.Load(url2, onRequestFriendsFinished);
    }

    private void onRequestFriendsFinished(WWW www, object param = null)
    {
        Debug.Log("csShareFbController. onRequestFriendsFinished 1");
        // Stops at a null result or a non-empty error, so the adapter only ever receives a
        // successful body.
        if (null == www)
        {
            Debug.LogWarning("onRequestFriendsFinished. www is null...");
            return;
        }

        Debug.Log("csShareFbController. onRequestFriendsFinished 2");
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("onRequestFriendsFinished. www.error: " + www.error);
            return;
        }

        Debug.Log("csShareFbController. onRequestFriendsFinished 3");
        adapter.FillItemList(www.text.Trim());
    }

    public void OnItemClick(GameObject go)
    {
        Debug.Log("csShareFbController. OnItemClick, id: " + go.name);

        arrayList.Add(go.name);
    }
    
    public void SendFeed(string feed)
    {
        string accessToken = PlayerPrefs.GetString("accessToken");
        string expirationDate = PlayerPrefs.GetString("expirationDate");
        
        Debug.Log("SendFeed. feed: " + feed + " ,expirationDate: " + expirationDate);

        if (isInvalid(accessToken, expirationDate))
        {
            Debug.LogWarning("SendFeed. accessToken has expired...");
            PluginUtil.LoginByFacebook();
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("message", feed);
        form.AddField("access_token", accessToken);
        
        ASyncWWWLoader.Instance.Load(URL_FEED, form, delegate(WWW www, object param)
        {
            Debug.Log("csShareFbController. www.error: " + www.error);
            return;
        });
    }
    
    public void SendAppNotification()
    {
        Debug.Log("csShareFbController. SendAppNotification...");

    }

    internal static bool isInvalid(string accessToken, string expirationDate)
    {
        // A missing or non-numeric expiry fails TryParse and counts as invalid. Otherwise the
        // token must be non-empty and the expiry must not be earlier than
        // TimeUtil.GetCurrentTimeMillis, so it has to be stored in the same millisecond units. For
        // example, expiry 5000 with current time 6000 is invalid, and with current time 4000 it is
        // valid.
        double expirationDateLong;
        if (!double.TryParse(expirationDate, out expirationDateLong))
        {
            return true;
        }
        double currentTimeMillis = TimeUtil.GetCurrentTimeMillis();

        return string.IsNullOrEmpty(accessToken) || currentTimeMillis > expirationDateLong;
    }
}
