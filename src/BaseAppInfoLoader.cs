/*
 * Reads the bundled AppConfig XML from Resources into AppInfo, then builds the two gate request
 * URLs from those values. InitLocalConfig is the entry point. Parsing must come first because the
 * URLs concatenate GateAppBaseUrl, Locale, OperationType, OperationPlatform and MyAppVersion,
 * which stay null until then. A missing config asset or node throws a NullReferenceException,
 * since no lookup result is checked.
 */
using UnityEngine;
using System.Xml;
public class BaseAppInfoLoader
{
	
	private static string APP_INFO_PATH = "Download/Configs/AppInfoXML";
	public static void InitLocalConfig(){
		TextAsset defaultAppAsset = (TextAsset)Resources.Load(APP_INFO_PATH);
		string configContent = defaultAppAsset.text;
		parseAppConfig(configContent);
		setupLocalConfig();
	}
	
	private static void parseAppConfig(string config)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(config);
		string rootPath = "/AppConfig/";
			
		// Only the exact text "true" enables the full version; "True" or "1" give false.
		AppInfo.IsFullVersion = doc.SelectSingleNode(rootPath+"IsFullVersion").InnerText=="true"?true:false;
		AppInfo.GateUrl = doc.SelectSingleNode(rootPath+"GateUrl").InnerText;
		AppInfo.GateAppBaseUrl = AppInfo.GateUrl+"/app/index.php?";
		AppInfo.MyAppVersion = doc.SelectSingleNode(rootPath+"AppVersion").InnerText;
		AppInfo.MyAssetVersion = doc.SelectSingleNode(rootPath+"AssetVersion").InnerText;
		AppInfo.Locale = doc.SelectSingleNode(rootPath+"Locale").InnerText;
		AppInfo.OperationType = doc.SelectSingleNode(rootPath+"OperationType").InnerText;
		AppInfo.OperationPlatform = doc.SelectSingleNode(rootPath+"OperationPlatform").InnerText;

	}
	private static void setupLocalConfig()
	{
		
		AppInfo.ServerConfigUrl = getServerUrl ();
	
		AppInfo.MusicListUrl = getMusicListUrl ();

	}
	
	
	
	private class Tokens
	{
		public static string CTRL = "c";
		public static string ACTION = "a";
		public static string LOCALE = "m";
		public static string OP_TYPE = "p";
		public static string OP_PLATFORM = "i";
		public static string OS = "os";
		public static string VERSION = "v";
	}
	
	private class CTRLS
	{
		public static string GAME_INFO = "gameinfo";
		public static string ASSETS ="assets";
	}
	
	private static class ACTIONS
	{
		public static string GET_GATE = "getGate";
		public static string MUSIC_LIST = "getMusicList";
	}
	
	private static string getServerUrl()
	{
		// With GateUrl "G" on Android this yields
		// "G/app/index.php?c=gameinfo&a=getGate&m=<Locale>&p=<OperationType>&i=<OperationPlatform>&os=and&v=<AppVersion>";
		// the music list URL differs only in c=assets&a=getMusicList.
		return AppInfo.GateAppBaseUrl + Tokens.CTRL+"="+CTRLS.GAME_INFO+"&"+Tokens.ACTION+"="+ACTIONS.GET_GATE+"&"+GetCommonInfo();
	}
	
	private static string getMusicListUrl()
	{
		return AppInfo.GateAppBaseUrl + Tokens.CTRL+"="+CTRLS.ASSETS+"&"+Tokens.ACTION+"="+ACTIONS.MUSIC_LIST+"&"+GetCommonInfo();
	}
	
	private static string GetCommonInfo(){
		return Tokens.LOCALE+"="+AppInfo.Locale+"&"+Tokens.OP_TYPE+"="+AppInfo.OperationType+"&"+
		Tokens.OP_PLATFORM+"="+AppInfo.OperationPlatform+"&"+Tokens.OS+"="+osString+"&"+
		Tokens.VERSION+"="+AppInfo.MyAppVersion;
	}
   
    /// <summary>
    /// Maps Android to "and" and the iPhone player to "ios"; every other platform, the editor
    /// included, gets "other".
    /// </summary>
    private static string osString{
		get{
			switch(Application.platform){
			case RuntimePlatform.Android: return "and";
			case RuntimePlatform.IPhonePlayer: return "ios";
			default: return "other";
			
			}
		}
	}

}
