// The player: stand-in for the engine's host program — the scene table: per scene name, the few root objects the code finds or needs.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Scenes
{
	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		{ "StartUp", BuildStartUp },
		{ "LoginScene", delegate { BuildScene(_enScene.LoginScene); } },
		{ "GameLabby", BuildGameLabby },
		{ "WaitingRoom", BuildWaitingRoom },
		{ "DanceGame", BuildDanceGame },
		{ "Stand_alone", BuildStandAlone },
	};

	public static void Build(string name)
	{
		Action build;
		if (table.TryGetValue(name, out build))
			build();
		else
			Debug.Log("scene " + name + " is empty");
	}

	static GameObject Make(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static void Button(string name, GameObject parent, string text, string functionName)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<BoxCollider>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = parent;
		message.functionName = functionName;
		Label("Label", go, text);
	}

	static void BuildStartUp()
	{
		Make("ResManager", null).AddComponent<ResManager>();
		Make("PanelManager", null).AddComponent<PanelManager>();
		Make("MusicProxy", null).AddComponent<MusicProxy>();
		GameObject main = Make("GameMain", null);
		main.AddComponent<GameMain>();          // disables itself in Awake; LoginWith enables it
		main.AddComponent<ChangeScene>();       // GameMain.ChangeScene finds it on its own object
		main.AddComponent<glLogin>();           // GameNetWork calls it, gLoginToServer reads it every frame

		GameObject ui = Make("PanelParent", null);
		ui.AddComponent<UICamera>();
		UILabel loadingText = Label("LoadingText", ui, "加载中...");

		GameObject loading = Make("LoadingPanel", ui);
		UIPanel loadingPanel = loading.AddComponent<UIPanel>();
		loading.AddComponent<LoadingAction>().TipText = Label("TipText", loading, "");
		UILabel fps = Label("FPS", loading, "");
		fps.gameObject.AddComponent<ShowFPS>().curLabel = fps;     // the frame rate while it loads

		GameObject login = Make("LoginPanel", ui);
		login.SetActive(false);
		login.AddComponent<UIPanel>();
		LoginWith with = login.AddComponent<LoginWith>();
		with.loadingText = loadingText;
		with.loadingPanel = loadingPanel;
		Button("QuickStart", login, "快速开始", "QuickStart");
		Button("Facebook", login, "Facebook登录", "loginWithFacebook");

		StartUp startUp = Make("StartUp", null).AddComponent<StartUp>();
		startUp.LoadingText = loadingText;
		startUp.loginPanel = login;
	}

	// The objects every later scene has: the managers, the UI root with its camera, the 3D camera
	// (Def_Camera, with the sound the scene plays) and the SceManager that sets the scene up.
	static GameObject BuildScene(_enScene scene)
	{
		Make("ResManager", null).AddComponent<ResManager>();
		Make("PanelManager", null).AddComponent<PanelManager>();
		GameObject ui = Make("PanelParent", null);
		ui.AddComponent<UICamera>();
		ui.AddComponent<Camera>();
		GameObject camera = Make("Def_Camera", null);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		camera.transform.localPosition = new Vector3(0f, 2.3f, 7.78f);
		Make("Dancers", Make("Game", null));
		Make("CameraPoints", null);
		SceManager manager = Make("SceManager", null).AddComponent<SceManager>();
		manager.curScene = scene;
		manager.sceneObjs = new GameObject[0];
		return camera;
	}

	// The lobby: the school gate effect the lobby moves, the floor the player taps to walk on, the 3D
	// buttons of the wardrobe and the shop, and the camera's lobby scripts (wardrobe moves, tap to move).
	static void BuildGameLabby()
	{
		Make("EnterSpace_tx", Make("EnterSpace", null));
		GameObject floor = Make("Floor", null);
		floor.layer = LayerMask.NameToLayer("Device3D");
		floor.transform.localPosition = new Vector3(1.5f, 0f, 0f);   // the spot a tap on it walks to
		floor.AddComponent<BoxCollider>();
		Scene3DButtonControl buttons3D = Make("Scene3DButtons", null).AddComponent<Scene3DButtonControl>();
		buttons3D.Mall_Buy = Make("Mall_Buy", buttons3D.gameObject);
		buttons3D.Mall_Cancel = Make("Mall_Cancel", buttons3D.gameObject);
		buttons3D.Inventory_Save = Make("Inventory_Save", buttons3D.gameObject);
		buttons3D.Inventory_Revert = Make("Inventory_Revert", buttons3D.gameObject);
		foreach (Transform button in buttons3D.transform)
			button.gameObject.AddComponent<BoxCollider>();
		// What the fitting room's and the wardrobe's scripts (MallPlayerImage, BagPlayerImage) take a tap on:
		// buy the tried-on outfit, undo it; save the outfit, back to the default look.
		Make("EnterSpace_allBuy", buttons3D.Mall_Buy).AddComponent<BoxCollider>();
		Make("EnterSpace_returnBuy", buttons3D.Mall_Cancel).AddComponent<BoxCollider>();
		Make("EnterSpace_Save", buttons3D.Inventory_Save).AddComponent<BoxCollider>();
		Make("EnterSpace_Recover", buttons3D.Inventory_Revert).AddComponent<BoxCollider>();
		GameObject camera = BuildScene(_enScene.GameLabby);
		// The connection icon (grey while not logged in) and the GPS report.
		GameObject icon = Make("DisconnectedIcon", GameObject.Find("PanelParent"));
		icon.AddComponent<UISlicedSprite>().spriteName = "connected";
		icon.AddComponent<SetDisconnectedIcon>();
		Make("GPSManager", null).AddComponent<GPSManager>();
		camera.AddComponent<Bag3DobjectControl>();
		camera.AddComponent<CameraController>();
		camera.AddComponent<MouseController>().cameraUI = GameObject.Find("PanelParent").camera;
	}

	// The waiting room: the room's UI (ready, start, song, invite, members, countdown, friends, romantic
	// teams) under the UI root, and the camera's tap on the other dancers (SocialAnimControl).
	static void BuildWaitingRoom()
	{
		GameObject camera = BuildScene(_enScene.WaitingRoom);
		GameObject ui = GameObject.Find("PanelParent");
		camera.AddComponent<SocialAnimControl>().cameraUI = ui.camera;
		GameObject room = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/WaitingRoom/WaitingRoomUI"));
		room.name = "WaitingRoomUI";
		room.transform.parent = ui.transform;
	}

	// A room's dance: as the solo dance (the song clock and the song, the stage, the dance UI), with the room's
	// dancers on the stance points of the mode (gsStanceMananger) and, beside them, the romantic partner's presses
	// (RomanticNetData), the romantic show time (PlayerShowTime, RomanticDance) and the dating mode's pick, arrows
	// and moves; the 3D camera stands under Game/Cameras, where the dating mode's pick looks for it.
	static void BuildDanceGame()
	{
		GameObject camera = BuildScene(_enScene.DanceGame);
		camera.transform.parent = Make("Cameras", GameObject.Find("Game")).transform;
		Make("DanceMonitoring", null).AddComponent<dgDanceMonitoringContol>();
		GameObject dancers = GameObject.Find("Game/Dancers");
		dancers.AddComponent<gsStanceMananger>();
		dancers.AddComponent<RomanticNetData>();
		dancers.AddComponent<RomanticDance>();
		dancers.AddComponent<PlayerShowTime>();
		dancers.AddComponent<AppointmentSelectedPartner>();
		dancers.AddComponent<AppointmentDrawArrows>();
		dancers.AddComponent<AppointmentMove>();
		GameObject dance = Make("Dance", null);
		dance.AddComponent<uTimer>();
		dance.AddComponent<dgMusicController>();
		Make("Stage", null).AddComponent<dgSceneManager>();
		GameObject ui = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/DanceGame/DanceUI"));
		ui.name = "DanceUI";
		ui.transform.parent = GameObject.Find("PanelParent").transform;
	}

	// The solo dance: the song clock and the song, the stage, the dancers' places and the dance UI
	// (score, combo, life, pause, the RingStar notes and the endings).
	static void BuildStandAlone()
	{
		BuildScene(_enScene.Stand_alone);
		Make("DanceMonitoring", null).AddComponent<dgDanceMonitoringContol>();   // the frame-rate tip, at the stage's set-up
		GameObject.Find("Game/Dancers").AddComponent<gsStanceMananger>();
		GameObject dance = Make("Dance", null);
		dance.AddComponent<uTimer>();
		dance.AddComponent<dgMusicController>();
		Make("Stage", null).AddComponent<dgSceneManager>();
		GameObject ui = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/DanceGame/DanceUI"));
		ui.name = "DanceUI";
		ui.transform.parent = GameObject.Find("PanelParent").transform;
	}
}
