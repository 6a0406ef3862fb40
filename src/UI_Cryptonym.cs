/*
 * Guest login button: without a saved default account it creates a local account keyed by a device
 * ID and opens role creation, otherwise it enters the lobby scene. The device ID prefers the
 * connected user's id, then the Android activity's value, then Unity's device identifier.
 */
using UnityEngine;

public class UI_Cryptonym : MonoBehaviour {
    void OnClick()
    {
        dLocalAccountList.AccountInfo info = dLocalAccountList.getInstance().getDefaultAccount();
        if (info == null)
        {
            string uDrivceID = GetDriveID();
            // The device ID is passed along with the fixed string and zero shown.
            GameMain.instance.UpdateLocalFile(uDrivceID, "1234567", 0);
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel("CreateRolePanel");
        }
        else
        {
            GameMain.instance.ChangeScene(_enScene.GameLabby);
        }

        
    }

    public static string GetDriveID()
    {
        string uDriceID = GetTempDeviceID();
        // Falls back to SystemInfo.deviceUniqueIdentifier whenever GetTempDeviceID gives an empty
        // result, as it does off Android with no connected user id.
        if (string.IsNullOrEmpty(uDriceID))
        {
            uDriceID = SystemInfo.deviceUniqueIdentifier;
        }
        return uDriceID;
    }

    /// <summary>
    /// The connected user's id wins when set; otherwise, on Android, the id comes from the activity's
    /// GetMacAddress with the colons stripped, and elsewhere it is empty.
    /// </summary>
    public static string GetTempDeviceID()
    {
        if (!string.IsNullOrEmpty(AppInfo.ConnectUserInfo.id))
        {
            return AppInfo.ConnectUserInfo.id;
        }
        if (Application.platform != RuntimePlatform.Android)
        {
            return string.Empty;
        }
        AndroidJavaClass tJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = tJC.GetStatic<AndroidJavaObject>("currentActivity");
        string uMac = jo.Call<string>("GetMacAddress");
        // Empty pieces are dropped before joining, so "aa:bb::cc" becomes "aabbcc".
        string[] str = uMac.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
        return string.Concat(str);
    }
}
