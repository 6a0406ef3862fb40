/*
 * Holds the app's configuration and runtime state as static fields shared across the program.
 * BaseAppInfoLoader fills the local build values and gate URLs. ServerInfoLoader fills the server,
 * version and tip data from the gate response, and UserPreferLoader fills the Wi-Fi preference, so
 * readers depend on those loaders having run first. The computed properties read the device's
 * reachability on every access rather than caching it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppInfo
{
	//是否是完整版
	public static bool IsFullVersion = false;
	// 网关地址
	public static string GateUrl;
	public static string GateAppBaseUrl;
	public static string ServerConfigUrl;
	public static string MusicListUrl;
	//客户端语言环境
	public static string Locale;
	//运营类型
	public static string OperationType;
	//运营平台
	public static string OperationPlatform;
	
	
	
	/**
	 * 当前客户端应用版本
	 */
	public static string MyAppVersion;
	/**
	 * 当前客户端应用是否过老
	 */ 
	public static bool IsMyAppVersionOutOfDate;
	/**
	 * 当前客户端资源版本
	 */ 
	public static string MyAssetVersion;
	
	// 服务器应用最新版版本
	public static Version RemoteAppVersion;
	// 服务器资源最新版本
	public static Version RemoteAssetVersion;
	// 服务器资源历史版本与升级包地址
	public static List<AssetVersion> HistoricalAssetVersions;
	// 服务器乐曲版本
	public static Version MusicVersion;
	
	/****用户特征值**************************/
	/**
	 * 是否询问过用户,是否在没有WIFI环境下下载
	 */ 
	public static bool AskedCommWithoutWifi;
	/**
	 * 是否允许在没有WIFI状态下通信下载
	 */ 
	public static bool CommWithoutWifi;
	
	/****服务器端特征值***************************/
	/**
	 * 连接服务器
	 */
	public static Server GameServer;
	/**
	 * 协作应用服务器
	 */
	public static string ExtAppServer;
	/**
	 * 资源服务器地址
	 */
	public static string AssetBaseUrl;
	/**
	 * 乐曲列表服务器
	 */
	public static string MusicBaseUrl;

	/**
	 * debugMode开关设置
	 */
	private static bool _IsDebugMode = false;
	/// <summary>
	/// Initialized with the Performance singleton, so this field and Performance.instance() refer
	/// to the same object.
	/// </summary>
	public static Performance Performance = global::Performance.instance();
	/// <summary>
	/// Starts empty; ServerInfoLoader appends one entry per LoadingTip child, and LoadingAction
	/// rotates through them.
	/// </summary>
	public static List<string> LoadingTips = new List<string>();
	public static bool DebugMode
	{
		get{
			return _IsDebugMode;
		}
		
		set
		{
			_IsDebugMode = value;
			if(_IsDebugMode)
			{
				Debug.LogWarning("DebugMode 已经开启 " +DebugMode);
			}
		}
	}

	
	/**
	 * 获取当前是否具有有下载资源的条件
	 */
	public static bool CanDownload
	{
		get{
			// True on local-network reachability, or on carrier data only when CommWithoutWifi is
			// set; with no reachability both branches are false.
			return (HasNetwork && Application.internetReachability==NetworkReachability.ReachableViaLocalAreaNetwork) || (Application.internetReachability==NetworkReachability.ReachableViaCarrierDataNetwork && CommWithoutWifi);
		}
	}
	/**
	 * 判断当前设备是否有网络连接
	 */ 
	public static bool HasNetwork
	{
		get{
			return Application.internetReachability!=NetworkReachability.NotReachable;
		}
	}


	
	public class LocaleID
	{

		public static string CN = "cn";
		public static string MO = "mo";
		public static string TW = "tw";
		public static string HK = "hk";
		public static string JP = "jp";
		public static string KR = "kr";
	}

	public class Server
	{
		public int id;
		public string name;
		public string ip;
		public ushort port;
		public string ipRedirect;
		public ushort portRedirect;
	}
	
	/// <summary>
	/// Shared by the app, asset and music versions; for assets ServerInfoLoader sets only
	/// latestVersion, VersionIntro and isForce, and for music only latestVersion, leaving the other
	/// fields null.
	/// </summary>
	public class Version
	{
		/**
		 * 版本号
		 */
		public string latestVersion;
		/**
		 * 版本介绍词
		 */
		public string VersionIntro;
		/**
		 * 是否强制更新
		 */ 
		public bool isForce;
		/**
		 * 应用程序地址(ADK)
		 */ 
		public string androidUrl;
		/**
		 * 应用程序地址(APK)
		 */ 
		public string androidFullUrl;
		/**
		 * 应用程序地址(IOS)
		 */ 
		public string iosUrl;
		/**
		 * 应用程序地址(IPA)
		 */ 
		public string iosFullUrl;
	}

	public class AssetVersion
	{
		public string Version;
		public string VersionIntro;
		public string Patch;
		public string Url ;
		public long Size ;
	}

	public class ConnectUserInfo
	{
		public static string id;
		public static string name;
		public static string gender;
		public static string type;
	}
}
