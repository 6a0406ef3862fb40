// The player: stand-in for the engine's host program — the scene table: per scene name, the few root objects the code finds or needs.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Scenes
{
	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		{ "StartUp", BuildStartUp },
		// Later scenes go here: "LoginScene", "GameLabby", "WaitingRoom", "DanceGame", "Stand_alone".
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

		GameObject ui = Make("PanelParent", null);
		ui.AddComponent<UICamera>();
		UILabel loadingText = Label("LoadingText", ui, "加载中...");

		GameObject loading = Make("LoadingPanel", ui);
		UIPanel loadingPanel = loading.AddComponent<UIPanel>();
		loading.AddComponent<LoadingAction>().TipText = Label("TipText", loading, "");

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
}
