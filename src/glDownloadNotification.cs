/*
 * Shows this object only in a build that is not the full version, and only until the notification
 * key exists in PlayerPrefs.
 */
using UnityEngine;

public class glDownloadNotification : MonoBehaviour {

	public static string DOWNLOAD_FULL_VERSION_NOTIFICATION = "download_full_version_notification";
	
	void Start()
	{
        if (AppInfo.IsFullVersion || PlayerPrefs.HasKey(DOWNLOAD_FULL_VERSION_NOTIFICATION))
		{
			gameObject.SetActive(false);
		}
		else {
			gameObject.SetActive(true);
		}
	}
}
