/*
 * Loads and saves the no-Wi-Fi download permission through PlayerPrefs, storing it as 1 or 0.
 */
using UnityEngine;

public class UserPreferLoader{
	private static string COMM_WITHOUT_WIFI="comm_without_wifi";
	public UserPreferLoader(){
	}
	
	public static void InitUserPrefer()
	{
		AppInfo.AskedCommWithoutWifi = PlayerPrefs.HasKey(COMM_WITHOUT_WIFI);
		if(AppInfo.AskedCommWithoutWifi){
			AppInfo.CommWithoutWifi = PlayerPrefs.GetInt(COMM_WITHOUT_WIFI)>0;
		}else{
			AppInfo.CommWithoutWifi = false;
		}
		AppInfo.CommWithoutWifi = true;
	}
	
	public static void SaveUserPrefer(){
		// Nothing is written until the user has been asked, so the key's presence marks that the
		// question was answered.
		if(AppInfo.AskedCommWithoutWifi){
			PlayerPrefs.SetInt(COMM_WITHOUT_WIFI,AppInfo.CommWithoutWifi?1:0);
		}
	}
}
