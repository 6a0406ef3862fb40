/*
 * Handles the two ways into the hall: a Facebook login, whose result arrives later as a JSON
 * string passed to the callback, and a quick start. Both paths end in StartShowHall, which logs an
 * app_init event, turns the loading tip on and enables GameMain. Start keeps the loading text and
 * tip hidden until then.
 */
using UnityEngine;
using System;
using LitJson;

public class LoginWith : MonoBehaviour {

    public UILabel loadingText;
    public UIPanel loadingPanel;

    // 用户点击facebook
	public void loginWithFacebook(GameObject o) {
		PluginUtil.LoginByFacebook ();
	}

    //facebook登录回调
	public void OnLoginWithFacebook(string UserInfoStr) {
		// A null or empty callback string counts as a failed login: the stored id and name are
		// cleared and the hall is not opened.
		if (!string.IsNullOrEmpty (UserInfoStr)) {
			Debug.Log ("OnLoginWithFacebook");
			try {
                JsonData data = JsonMapper.ToObject(UserInfoStr.Trim());
				AppInfo.ConnectUserInfo.id = "fb_" + (string)data ["id"];
				AppInfo.ConnectUserInfo.name = (string)data ["name"];
				AppInfo.ConnectUserInfo.gender = (string)data ["gender"];
                string accessToken = (string)data ["accessToken"];
                string expirationDate =  (string)data["expirationDate"];

                // PlayerPrefs keeps the token and expiry across app restarts.
                PlayerPrefs.SetString("accessToken", accessToken);
                PlayerPrefs.SetString("expirationDate", expirationDate);
                Debug.Log("OnLoginWithFacebook, id: " + AppInfo.ConnectUserInfo.id
                    + " ,name: " + AppInfo.ConnectUserInfo.name
                    + " ,gender: " + AppInfo.ConnectUserInfo.gender
                     + " ,expirationDate: " + expirationDate);

                StartShowHall();
            } catch (Exception e) {
                Debug.LogError("OnLoginWithFacebook, " + e.StackTrace);
            }
		} else {
			AppInfo.ConnectUserInfo.id = string.Empty;
			AppInfo.ConnectUserInfo.name = string.Empty;
			Debug.LogError ("OnLoginWithFacebook, Facebook login Fail");
		}
	}

    //快速开始
    public void QuickStart(GameObject o)
    {
        StartShowHall();
    }

    public void StartShowHall()
    {
        PluginUtil.LogEvent("app_init");
        loadingPanel.GetComponent<LoadingAction>().IsEnableLoadingTip = true;
        GameMain.instance.enabled = true;
    }

	void Start () {
        loadingText.enabled = false;
        loadingPanel.GetComponent<LoadingAction>().IsEnableLoadingTip = false;
	}
	
	void Update () {
	}
}
