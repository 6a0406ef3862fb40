using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game in the engine stand-in the way the player does: its paths, its scene table.</summary>
static class Host
{
	static bool sReady;

	/// <summary>Clears the engine and loads the first scene, online or offline, then runs frames.</summary>
	public static void Boot(bool offline)
	{
		if (!sReady)
		{
			EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
			EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
			EngineHost.SceneBuilder = Scenes.Build;
			sReady = true;
		}
		EngineHost.Reset();
		ResetGame();
		EngineHost.Reachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.LoadLevel("StartUp");
		EngineHost.RunFor(0.5f);
	}

	/// <summary>Boot after deleting the saved files (the player's --data folder): a first run.</summary>
	public static void BootFresh(bool offline)
	{
		EngineHost.Reset();
		if (sReady && Directory.Exists(EngineHost.PersistentDataPath))
			Directory.Delete(EngineHost.PersistentDataPath, true);
		Boot(offline);
	}

	// Every Boot is a new run of the player, which is a new process: the game's libraries that keep
	// what they read, the config tables that refuse a second load, and the login and scene flags start
	// as a new process has them.
	static void ResetGame()
	{
		System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
		typeof(dLocalAccountList).GetField("sInstance", hidden).SetValue(null, null);
		((System.Collections.Hashtable)typeof(SuitConfig).GetField("HashSuitTable", hidden).GetValue(null)).Clear();
		foreach (string table in new[] { "HashScore", "HashLevel", "HashRomantic" })
			((System.Collections.Hashtable)typeof(ScoreConfig).GetField(table, hidden).GetValue(null)).Clear();
		foreach (string table in new[] { "ExpRatioMap", "MoneyRatioMap" })
			((System.Collections.IDictionary)typeof(ExpConfig).GetField(table, hidden).GetValue(null)).Clear();
		foreach (Type store in new[] { typeof(csFriendLib), typeof(csLobbyLib) })   // the chat's stores: mail is read from the account's folder
			store.GetField("sInstance", hidden).SetValue(null, null);
		SaveLocalMusicResult.getInstance = null;
		PurchaseMusicLib.getInstance = null;
		mpDataLib.ClearData();
		tDataLib.ClearData();
		GameMain.sIsLogin = false;
		GameMain.sConnectedToServer = false;
		GameMain.sPhoneInvalid = false;      // and no connection yet: a change of network then tells none (wifi_3g_status_change)
		typeof(GameNetWork).GetField("clientHelper", hidden).SetValue(null, null);
		GameMain.sIsShowRoomList = false;
		glButtonsEvents.ClearGameData = false;
		GameData.instance.sOpenPracticePanel = false;
		GameData.instance.sPracticePos = Vector3.zero;      // where the free-play list reopens after a song
		GameData.instance.sMusicDiffTyep = MusicDiffType.EASY;
		dgDefine.IsPushMap = false;
		dgDefine.IdanceModel = IsDanceModel.NetWork_Dance;   // its start value; a solo dance leaves Local_Dance
		gStaticVarNew.instance.sDanceMode = DanceMode.kVisualPad;   // its start value; the dance-mode tests set others
	}
}
