/*
 * Fetches the server configuration from the gate, parses it into AppInfo, then calls back the
 * caller. LoadConfigLocalOrServer stores the callback in a static field and requests
 * AppInfo.ServerConfigUrl, posting device details on non-desktop devices. Without network it
 * parses the bundled default and calls back at once, before returning. onServerConfigLoaded falls
 * back to the default config when the request errors or parsing throws, then invokes the callback.
 * parseConfig also writes a reduced copy of the server settings to persistentDataPath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class ServerInfoLoader {
	
	/// <summary>
	/// Shared by all calls; a second call before the first completes replaces it, so the first
	/// response invokes the newer callback.
	/// </summary>
	private static System.Action mCallback;
	
    private static string CONFIG_FILE = "ServerConfig.xml";
    private static string LOCAL_CONFIG_FILE_PATH = Application.persistentDataPath +"/"+CONFIG_FILE;
	
	
	
	public delegate void ServerConfigLoadedCallback();
	
	public static void LoadConfigLocalOrServer (System.Action callback)
	{
		mCallback = callback;
		if(AppInfo.HasNetwork){

			// Desktop is the only device type that skips the device report; handheld, console and
			// unknown devices post it.
			if(SystemInfo.deviceType.ToString() != "Desktop")
			{
				string deviceId = SystemInfo.deviceUniqueIdentifier;
				string deviceModle = SystemInfo.deviceModel;
				float screenHeight = Screen.height;
				float screenWidth = Screen.width;
				float screenDpi = Screen.dpi;
				string operatingSystem = SystemInfo.operatingSystem;
				int memory = SystemInfo.systemMemorySize;
				string cpuType = SystemInfo.processorType;
				int cpuCount = SystemInfo.processorCount;
				string gpuModle = SystemInfo.graphicsDeviceName;
				string gpuBrand= SystemInfo.graphicsDeviceVendor;
				string gpuDriver = SystemInfo.graphicsDeviceVersion;
				string gpuShaderLevel = SystemInfo.graphicsShaderLevel.ToString();
				string gpuMemory = SystemInfo.graphicsMemorySize.ToString();
				
				// The 14 fields are joined by commas in this order, height before width, for
				// example "id,model,1920,1080,480,...".
				string infoString = deviceId +","+ deviceModle +","+
					screenHeight+","+
					screenWidth+","+
					screenDpi+","+
					operatingSystem+","+
					memory+","+
					cpuType+","+
					cpuCount+","+
					gpuModle+","+
					gpuBrand +","+
					gpuDriver +","+
					gpuShaderLevel+","+
					gpuMemory;
				
				WWWForm mWWWForm = new WWWForm();
				mWWWForm.AddField("devices_info",infoString);
				ASyncWWWLoader.Instance.Load(AppInfo.ServerConfigUrl,mWWWForm,new ASyncWWWLoader.LoadFinishDelegate(onServerConfigLoaded));
			}
			else
			{
				ASyncWWWLoader.Instance.Load(AppInfo.ServerConfigUrl,new ASyncWWWLoader.LoadFinishDelegate(onServerConfigLoaded));
			}
		}else{
			loadDefaultConfig();
			mCallback();
		}
	}
	
	private static void onServerConfigLoaded(WWW wwwObj, object param)
	{
		// A transport error skips parsing entirely. A response that parses badly reaches the catch
		// instead, for example a Port above 65535 that makes ushort.Parse overflow.
		if(wwwObj.error!=null)
		{
			loadDefaultConfig();
		}else{
			try
			{
				loadConfig(wwwObj.text);
			}
			catch (Exception)
			{
				// load failed, load the default config again
				Debug.LogWarning("网关不能访问,使用默认配置继续");
				loadDefaultConfig();
			}
		}
		
		mCallback();
	}

	private static void loadDefaultConfig(){
		TextAsset defaultAppAsset = (TextAsset)Resources.Load("Download/Configs/DefaultAppConfig");
		loadConfig(defaultAppAsset.text);
	}
	
	private static void loadConfig(string serverConfig){
		
		
		parseConfig(serverConfig);
		
	}
	
	private static void parseConfig(string config){
	
		XmlDocument doc = new XmlDocument();
		config = config.Trim();
		doc.LoadXml(config);

		XmlNode serverNode = doc.SelectSingleNode("/root/DefaultServer");	
		AppInfo.GameServer = new AppInfo.Server();
		// Every lookup here is unchecked, so a missing node or attribute throws; when called from
		// onServerConfigLoaded, that sends the flow to the default config.
		AppInfo.GameServer.id = int.Parse(serverNode.SelectSingleNode("@ID").Value);
		AppInfo.GameServer.name = serverNode.SelectSingleNode("@Name").Value;
		AppInfo.GameServer.ip = serverNode.SelectSingleNode("@IPAddress").Value;
		AppInfo.GameServer.port = ushort.Parse(serverNode.SelectSingleNode("@Port").Value);
		
		AppInfo.ExtAppServer = doc.SelectSingleNode("/root/ExtAppServer").InnerText;
		AppInfo.AssetBaseUrl = doc.SelectSingleNode("/root/AssetBaseUrl").InnerText;
		AppInfo.MusicBaseUrl = AppInfo.AssetBaseUrl + "Download/Music";
		
		//app info
		XmlNode appNode = doc.SelectSingleNode("/root/AppLatestVersion");
		AppInfo.RemoteAppVersion = new AppInfo.Version();
		AppInfo.RemoteAppVersion.latestVersion = appNode.SelectSingleNode("Version").InnerText;
		AppInfo.RemoteAppVersion.VersionIntro = appNode.SelectSingleNode("VersionIntro").InnerText;
		// bool.Parse accepts "true" or "false" in any letter case and throws on anything else,
		// such as "1".
		AppInfo.RemoteAppVersion.isForce = bool.Parse(appNode.SelectSingleNode("IsForce").InnerText);
		AppInfo.RemoteAppVersion.androidUrl = appNode.SelectSingleNode("AndroidUrl").InnerText;
		AppInfo.RemoteAppVersion.androidFullUrl = appNode.SelectSingleNode("AndroidFullUrl").InnerText;
		AppInfo.RemoteAppVersion.iosUrl = appNode.SelectSingleNode("IOSUrl").InnerText;
		AppInfo.RemoteAppVersion.iosFullUrl= appNode.SelectSingleNode("IOSFullUrl").InnerText;
		
		//res info
		XmlNode resNode = doc.SelectSingleNode("/root/ResLatestVersion");
		AppInfo.RemoteAssetVersion =  new AppInfo.Version();
		AppInfo.RemoteAssetVersion.latestVersion = resNode.SelectSingleNode("Version").InnerText;
		AppInfo.RemoteAssetVersion.VersionIntro = resNode.SelectSingleNode("VersionIntro").InnerText;
		AppInfo.RemoteAssetVersion.isForce = bool.Parse(resNode.SelectSingleNode("IsForce").InnerText);

		XmlNode loadingNode = doc.SelectSingleNode("/root/Notice/LoadingTip");
		foreach (XmlNode node in loadingNode) {
			AppInfo.LoadingTips.Add(node.InnerText);
		}
		
		//历史版本
		AppInfo.HistoricalAssetVersions = new System.Collections.Generic.List<AppInfo.AssetVersion>();
		XmlNode packagesNode = doc.SelectSingleNode ("/root/UpdatePakages");
		// Each package child must carry Version, patchVersion and size attributes, and size must
		// parse as a long; the child's trimmed text is the download URL.
		foreach (XmlNode node in packagesNode.ChildNodes) {
			AppInfo.AssetVersion v = new AppInfo.AssetVersion();
			v.Version = node.SelectSingleNode("@Version").Value;
			v.Patch = node.SelectSingleNode("@patchVersion").Value;
			v.Url = node.InnerText.Trim();
			v.Size = long.Parse(node.SelectSingleNode("@size").Value);
			AppInfo.HistoricalAssetVersions.Add(v);
		}
		// The comparison passes v2 before v1, reversing the order vVersion.compareVersion gives
		// for (v1, v2).
		AppInfo.HistoricalAssetVersions.Sort(delegate (AppInfo.AssetVersion v1,AppInfo.AssetVersion v2){return vVersion.compareVersion(v2.Version,v1.Version);});

		AppInfo.MusicVersion = new AppInfo.Version ();
		AppInfo.MusicVersion.latestVersion = doc.SelectSingleNode("/root/MusicLibLatestVersion/Version").InnerText;

		string localConfig = "<root>\n\t\t\t<DefaultServer ID='"+AppInfo.GameServer.id+"' Name='"+AppInfo.GameServer.name+"' IPAddress='"+AppInfo.GameServer.ip+ "' Port='"+AppInfo.GameServer.port+"' />\n\t\t\t<ExtAppServer>"+AppInfo.ExtAppServer+"</ExtAppServer>\n\t\t\t<AssetBaseUrl>"+AppInfo.AssetBaseUrl+"</AssetBaseUrl>\n\t\t</root>";
		// Written last, so the file is saved only when every earlier step succeeded; it holds only
		// the default server, ExtAppServer and AssetBaseUrl.
		FileUtil.SaveStringFile(LOCAL_CONFIG_FILE_PATH,localConfig);
	}
}
