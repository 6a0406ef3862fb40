using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game in the engine stand-in the way the player does: its paths, its scene table; and the
/// player's hands on it (clicks, typing, quick start), which the tests take with <c>using static Host</c>.</summary>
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

	// ---- the player's hands ----

	// Frames, with real time for the socket threads between them (pause, in milliseconds), until done or the time is up.
	public static bool RunUntil(Func<bool> done, float seconds = 10f, int pause = 5)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!done() && DateTime.UtcNow < end)
		{
			EngineHost.RunFrame();
			Thread.Sleep(pause);
		}
		return done();
	}

	public static void Click(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active " + path);
		Click(go);
	}

	// Like the player's click: on an object with an enabled collider, press, a frame, release and click; then a little game time.
	public static void Click(GameObject go)
	{
		Assert.True(Clickable(go), "no enabled collider on " + go.name);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFrame();
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFor(0.2f);
	}

	// What the UI camera's touches reach: an object with an enabled collider.
	public static bool Clickable(GameObject go)
	{
		foreach (Collider c in go.GetComponents<Collider>())
			if (c.enabled)
				return true;
		return false;
	}

	public static void Type(string path, string text)
	{
		GameObject.Find(path).GetComponent<UIInput>().text = text;
	}

	// The label's text, or null when no such object is active.
	public static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		return go == null ? null : go.GetComponent<UILabel>().text;
	}

	// Quick start on the login panel: to the role panel of a new guest, or the lobby of a known one.
	public static void QuickStart()
	{
		Click("PanelParent/LoginPanel/QuickStart");
		EngineHost.RunFor(1f);
	}

	// A new run of the player online: quick start, to the role panel of a new guest.
	public static void QuickStartOnline()
	{
		BootFresh(offline: false);
		QuickStart();
	}

	// ... and a role named so (male, or the panel's female), until glLogin has logged the guest in in the lobby.
	// pause: RunUntil's, between the frames.
	public static void NewGuestOnline(string name, bool male = false, int pause = 5)
	{
		QuickStartOnline();
		if (male)
			Click("PanelParent/CreateRolePanel/Male");
		Type("PanelParent/CreateRolePanel/NameInput", name);
		Click("PanelParent/CreateRolePanel/Submit");
		Assert.True(RunUntil(() => GameMain.sIsLogin, pause: pause));
	}

	// A new guest online, in the lobby as this name.
	public static void Login(string name)
	{
		NewGuestOnline(name);
		EngineHost.RunFor(0.3f);
	}

	// ... and the guest's role on the server.
	public static GameServer.Role QuickStartAs(ServerTests.Online online, string name)
	{
		Login(name);
		lock (online.Server.World)
			return online.Server.World.Find(dLocalAccountList.getInstance().getDefaultAccount().m_account).Role;
	}

	// The same guest's next run of the player, straight into the lobby.
	public static void Relogin(int pause = 5)
	{
		Boot(offline: false);
		Click("PanelParent/LoginPanel/QuickStart");
		Assert.True(RunUntil(() => GameMain.sIsLogin, pause: pause));
		EngineHost.RunFor(0.3f);
	}
}

/// <summary>The solo dance's hands (DanceTests, DanceModeTests): clicks that give the scene a second, offline starts.</summary>
static class Solo
{
	// As the player's click: press, a frame, release and click, then a second of frames.
	public static void Click(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no " + path);
		Click(go);
	}

	public static void Click(GameObject go)
	{
		Assert.True(Host.Clickable(go), "no enabled collider on " + go.name);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.RunFrame();
		if (go != null && go.activeInHierarchy && Host.Clickable(go))
		{
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		EngineHost.RunFor(1f);
	}

	// A new player, offline, in the lobby: a fresh run of the game with no saved files.
	public static void EnterLobby()
	{
		Host.BootFresh(offline: true);
		Click("PanelParent/LoginPanel/QuickStart");
		if (GameObject.Find("PanelParent/CreateRolePanel/Submit") != null)
			Click("PanelParent/CreateRolePanel/Submit");
	}

	// Song01 from the free-play list, the way a player starts it (GameMain.OnSelecteMusic: the visual pad).
	public static void StartSong01()
	{
		EnterLobby();
		Click("PanelParent/LobbyPanel/Practice");
		Click("PanelParent/LocalMusicPanel/MusicPanel/LocalMusicItem(Clone)0");
		Click("PanelParent/MusicInfoPanel_new/Play");
	}

	// Frames until the song's clock reaches that time.
	public static void RunTo(float songTime)
	{
		while (uTimer.instance.timer < songTime - 0.001f)
			EngineHost.RunFrame();
	}
}
