// Stand-in for the Unity engine: Application (a desktop player, sandbox paths, scene loading, Quit/OpenURL recorded).
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Reports a fixed Windows player outside the editor, and its path getters create their folders
	/// under EngineHost.PersistentDataPath on each read.
	/// </summary>
	public sealed class Application
	{
		internal static string s_loadedLevelName = "";

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.WindowsPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isLoadingLevel
		{
			get { return false; }
		}

		public static string loadedLevelName
		{
			get { return s_loadedLevelName; }
		}

		public static int targetFrameRate { get; set; }

		public static NetworkReachability internetReachability
		{
			get { return EngineHost.Reachability; }
		}

		public static string persistentDataPath
		{
			get { return Folder(EngineHost.PersistentDataPath); }
		}

		public static string temporaryCachePath
		{
			get { return Folder(Path.Combine(EngineHost.PersistentDataPath, "Cache")); }
		}

		public static string dataPath
		{
			get { return Folder(Path.Combine(EngineHost.PersistentDataPath, "AppData")); }
		}

		// Created on demand; no trailing separator.
		static string Folder(string path)
		{
			path = path.TrimEnd('/', '\\');
			Directory.CreateDirectory(path);
			return path;
		}

		public static void LoadLevel(string name)
		{
			EngineHost.LoadScene(name);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Only logs the address, unlike Unity, which opens it.
			Debug.Log("Application.OpenURL " + url);
		}
	}
}
