// The player: stand-in for the engine's host program — sets the paths, builds the first scene, runs frames and takes typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

static class Program
{
	const float CommandTime = 0.1f;     // game time run after each command so its effects show
	const float BootTime = 0.5f;        // game time run after building the first scene (frames wait for web replies)

	static int Main(string[] args)
	{
		Console.OutputEncoding = new UTF8Encoding(false);
		Console.InputEncoding = new UTF8Encoding(false);
		string data = Path.Combine(AppContext.BaseDirectory, "PlayerData");
		bool offline = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--offline")
				offline = true;
			else if (args[i] == "--data" && i + 1 < args.Length)
				data = Path.GetFullPath(args[++i]);
			else
			{
				Console.Error.WriteLine("usage: Player [--offline] [--data DIR]");
				return 2;
			}
		}
		// Set before any game type is touched: game static fields read Application.persistentDataPath.
		EngineHost.PersistentDataPath = data;
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		if (offline)
			EngineHost.Reachability = NetworkReachability.NotReachable;
		Run();
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static void Run()
	{
		EngineHost.SceneBuilder = Scenes.Build;
		Application.LoadLevel("StartUp");
		EngineHost.RunFor(BootTime);

		string line;
		while (!Quitting && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (line == "quit")
				break;
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
			if (!Quitting)
				EngineHost.RunFor(CommandTime);
		}
		EngineHost.SendToAll("OnApplicationQuit");
	}

	static bool Quitting
	{
		get { return EngineHost.QuitRequested; }
	}

	static void Execute(string line)
	{
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "show":
				Show();
				return;
			case "wait":
				float seconds;
				if (float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
					EngineHost.RunFor(seconds);
				else
					Console.WriteLine("error: wait SECONDS");
				return;
			case "click":
			case "press":
			case "release":
			case "type":
				break;
			default:
				Console.WriteLine("error: unknown command " + command + " (show, click, press, release, type, wait, quit)");
				return;
		}
		string path = rest, text = null;
		if (command == "type")
		{
			// The path has no spaces; everything after it is the text.
			int cut = rest.IndexOf(' ');
			path = cut < 0 ? rest : rest.Substring(0, cut);
			text = cut < 0 ? "" : rest.Substring(cut + 1);
		}
		GameObject go = Find(path);
		if (go == null)
		{
			Console.WriteLine("error: no active object " + path);
			return;
		}
		switch (command)
		{
			case "press":
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				break;
			case "release":
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				break;
			case "click":
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				EngineHost.RunFrame();
				if (go == null || !go.activeInHierarchy)
					break;
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				break;
			case "type":
				UIInput input = go.GetComponent<UIInput>();
				if (input == null)
					Console.WriteLine("error: no UIInput on " + path);
				else
					input.text = text;
				break;
		}
	}

	/// <summary>A GameObject.Find path, else the full path or the name of any active object.</summary>
	static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go != null)
			return go;
		string full = path.TrimStart('/');
		GameObject byName = null;
		foreach (Transform t in ActiveObjects())
		{
			if (PathOf(t) == full)
				return t.gameObject;
			if (byName == null && t.name == path)
				byName = t.gameObject;
		}
		return byName;
	}

	static List<Transform> ActiveObjects()
	{
		List<Transform> list = new List<Transform>();
		foreach (GameObject root in EngineHost.Roots())
			if (root != null && root.activeInHierarchy)
				AddActive(root.transform, list);
		return list;
	}

	static void AddActive(Transform t, List<Transform> list)
	{
		list.Add(t);
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf)
				AddActive(child, list);
		}
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>Every active label and input with its text, then the clickable objects.</summary>
	static void Show()
	{
		List<string> clickable = new List<string>();
		foreach (Transform t in ActiveObjects())
		{
			GameObject go = t.gameObject;
			UIInput input = go.GetComponent<UIInput>();
			UILabel label = go.GetComponent<UILabel>();
			if (input != null)
				Console.WriteLine("  " + PathOf(t) + " [input] \"" + OneLine(input.text) + "\"");
			else if (label != null && label.enabled)
				Console.WriteLine("  " + PathOf(t) + " \"" + OneLine(label.text) + "\"");
			if (go.GetComponent<Collider>() != null || go.GetComponent<UIButtonMessage>() != null)
				clickable.Add(PathOf(t));
		}
		foreach (string path in clickable)
			Console.WriteLine("  click> " + path);
	}

	static string OneLine(string text)
	{
		return text == null ? "" : text.Replace("\r", "").Replace("\n", "\\n");
	}
}
