/*
 * Drives startup as a chain of callbacks: local preferences and config, then server config, then
 * the music list. With a network, an app version check follows, which can offer an update before
 * reaching AllOK. AllOK opens the login panel. Each stage starts the next from its completion
 * callback.
 */
using UnityEngine;

public class StartUp : MonoBehaviour
{
	public UILabel LoadingText;
	public GameObject loginPanel;
	
	/// <summary>
	/// Set in Start, so Instance is null until this component has started.
	/// </summary>
	static StartUp instance;
	public static StartUp Instance
	{
		get{ return instance;}
	}

	void Start ()
	{
		instance = this;
		CallbackUtil.init();
		
		Debug.Log("START 1 初始化" + Time.realtimeSinceStartup);
		UserPreferLoader.InitUserPrefer();
		BaseAppInfoLoader.InitLocalConfig();
		
		Debug.Log("START 2 读取网关信息" + Time.realtimeSinceStartup);
		ServerInfoLoader.LoadConfigLocalOrServer(onServerConfigLoaded);
	}
	
	private	void onServerConfigLoaded()
	{
		Debug.Log("START 3 音乐列表版本" + Time.realtimeSinceStartup);
		MusicListLoader.Instance.LoadMusicListLocalOrServer(onMusicListLoaded);
		Debug.Log("START 3.5 音乐列表版本ok" + MusicProxy.Instance.MusicDict.Count + "/" + Time.realtimeSinceStartup);
	}

	private void onMusicListLoaded()
	{
		if(AppInfo.HasNetwork)
		{
			checkAppVersion();
		}
		else
		{
			AllOK();
		}
	}
	
	//检查APP更新
	void checkAppVersion()
	{
		Debug.Log("START 4 检查APP版本" + Time.realtimeSinceStartup);
		//检查本地版本和平台提供的版本，如果一致进入下一步
		//否则弹出提示，要求更新
		if(vVersion.compareVersion(AppInfo.MyAppVersion,AppInfo.RemoteAppVersion.latestVersion) < 0)
		{
			AppInfo.IsMyAppVersionOutOfDate = true;
			GameObject window = PanelManager.instance.ShowPanel("MessageBoxPanel");
			MessageBoxPanelController controller = window.GetComponent<MessageBoxPanelController>();
			controller.setMessage("",LanguageUtil.getText("new_version_update") + "\n" + AppInfo.RemoteAppVersion.VersionIntro);
			controller.setYesButton(LanguageUtil.getText("update"),gameObject,"OpenUrl");
			controller.setNoButton(LanguageUtil.getText("ignore"),gameObject,"checkAssetVersion");
		}
		else
		{
			AppInfo.IsMyAppVersionOutOfDate = false;
			checkAssetVersion(); //开始检查资源版本
		}
	}
	
	//打开手机的浏览器，进入下载页
	void OpenUrl()
	{
		string arg = "?v=" + AppInfo.MyAppVersion + "&key=";
		Application.OpenURL(AppInfo.RemoteAppVersion.androidUrl + arg);
		// Quits right after opening the download page.
		Application.Quit();
	}
	
	//检查资源更新
	void checkAssetVersion()
	{
		Debug.Log("START 5资源版本" + Time.realtimeSinceStartup);
		//OncheckAssetVersion这里验证是直接进入下一步
		OncheckAssetVersion();
	}
	
	private void OncheckAssetVersion()
	{
		AllOK();
	}

	private void AllOK()
	{
		Debug.Log("START  AllOK  enabled GameMain" + Time.realtimeSinceStartup);
		AppInfo.Performance.RunRank();
		
		Debug.Log("START  Language " + Time.realtimeSinceStartup);
		
		string filePath =  LanguageUtil.getLanguagePath("ItemDataConfig");
		
		Debug.LogWarning("=========="+AppInfo.Performance.GetRenderLevel()+","+AppInfo.Performance.IsRanked);
		loginPanel.SetActive(true);
	}

}
