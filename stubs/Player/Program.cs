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
				RunFor(CommandTime);
		}
		EngineHost.Quit();
	}

	// Once the game has opened a connection to its servers, each frame also takes FrameStep of real time,
	// so the replies that socket threads read arrive within a script's waits as they would on a device.
	static void RunFor(float seconds)
	{
		int frames = (int)Math.Ceiling(seconds / EngineHost.FrameStep - 1e-4);
		for (int i = 0; i < frames; i++)
		{
			EngineHost.RunFrame();
			if (ClientHelper.tRecvThread != null)
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(EngineHost.FrameStep));
		}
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
					RunFor(seconds);
				else
					Console.WriteLine("error: wait SECONDS");
				return;
			case "pause":
			case "resume":
				// The app going to the background and back, as the device reports it.
				EngineHost.SendToAll("OnApplicationPause", command == "pause");
				return;
			case "click":
			case "press":
			case "release":
			case "type":
			case "swipe":
				break;
			default:
				Console.WriteLine("error: unknown command " + command + " (show, click, press, release, swipe, type, wait, pause, resume, quit)");
				return;
		}
		string path = rest, text = null;
		if (command == "type" || command == "swipe")
		{
			// The path has no spaces; everything after it is the text.
			int cut = rest.IndexOf(' ');
			path = cut < 0 ? rest : rest.Substring(0, cut);
			text = cut < 0 ? "" : rest.Substring(cut + 1);
		}
		// The UI camera's touches reach only objects with an enabled collider.
		bool touch = command == "click" || command == "press" || command == "swipe";
		GameObject go = Find(path, touch);
		if (go == null)
		{
			Console.WriteLine("error: no active " + (touch ? "clickable " : "") + "object " + path);
			return;
		}
		switch (command)
		{
			case "press":
				Hold(go);
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				break;
			case "release":
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				Hold(null);
				break;
			case "swipe":
				Swipe(go, text);
				break;
			case "click":
				if (Tap(go))
					break;
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				EngineHost.RunFrame();
				if (go == null || !go.activeInHierarchy || !Clickable(go))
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

	// The object a `press` keeps the mouse button down on until `release`: meanwhile the UI camera's
	// raycasts hit its collider, as a finger resting on it would (a held note goes on counting).
	static GameObject sHeld;
	static readonly Vector3 sFinger = new Vector3(400f, 300f, 0f);

	static void Hold(GameObject go)
	{
		if (EngineHost.RaycastHook == null)
			EngineHost.RaycastHook = HitHeld;
		sHeld = go;
		Input.SetMouse(sFinger, go != null);
	}

	static RaycastHit? HitHeld(Ray ray)
	{
		Collider c = sHeld != null ? sHeld.GetComponent<Collider>() : null;
		if (c == null || !c.enabled)
			return null;
		return new RaycastHit(c, sHeld.transform.position, 1f);
	}

	// `swipe PATH left|right|up|down`: the finger goes down on the object, moves 40 pixels that way
	// in the next frame, and lifts in the frame after.
	static void Swipe(GameObject go, string direction)
	{
		Vector3 step = direction == "left" ? Vector3.left : direction == "right" ? Vector3.right : direction == "up" ? Vector3.up : Vector3.down;
		Hold(go);
		EngineHost.RunFrame();
		Input.SetMouse(sFinger + step * 40f, true);
		EngineHost.RunFrame();
		Hold(null);
	}

	// `click` on a 3D object (one with a collider, outside the UI): the mouse goes down and up at the
	// screen's centre over two frames, and meanwhile the rays of the 3D cameras hit the object at its
	// position (the UI camera's rays hit nothing), as a tap on it in the scene would.
	static bool Tap(GameObject go)
	{
		Collider collider = go.GetComponent<Collider>();
		if (collider == null || go.transform.root.GetComponentInChildren<UICamera>() != null)
			return false;
		Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Func<Ray, RaycastHit?> hook = EngineHost.RaycastHook;
		EngineHost.RaycastHook = delegate (Ray ray)
		{
			foreach (GameObject root in EngineHost.Roots())
				foreach (Camera camera in root.GetComponentsInChildren<Camera>())
				{
					Ray own = camera.ScreenPointToRay(centre);
					if (camera.GetComponent<UICamera>() == null && own.origin == ray.origin && own.direction == ray.direction)
						return new RaycastHit(collider, go.transform.position, Vector3.Distance(ray.origin, go.transform.position));
				}
			return null;
		};
		Input.SetMouse(centre, true);
		EngineHost.RunFrame();
		Input.SetMouse(centre, false);
		EngineHost.RunFrame();
		EngineHost.RaycastHook = hook;
		return true;
	}

	/// <summary>A GameObject.Find path, else the full path or the name of any active object (of those with an enabled
	/// collider when touched); PATH#N is the N-th of them whose full path is or ends with PATH (copies of one item in a list).</summary>
	static GameObject Find(string path, bool touched)
	{
		int hash = path.LastIndexOf('#');
		int nth;
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
		{
			string key = path.Substring(0, hash).TrimStart('/');
			foreach (Transform t in ActiveObjects())
			{
				string at = PathOf(t);
				if ((at == key || at.EndsWith("/" + key)) && (!touched || Clickable(t.gameObject)) && --nth == 0)
					return t.gameObject;
			}
			return null;
		}
		GameObject go = GameObject.Find(path);
		if (go != null && (!touched || Clickable(go)))
			return go;
		string full = path.TrimStart('/');
		GameObject byName = null;
		foreach (Transform t in ActiveObjects())
		{
			if (touched && !Clickable(t.gameObject))
				continue;
			if (PathOf(t) == full)
				return t.gameObject;
			if (byName == null && t.name == path)
				byName = t.gameObject;
		}
		return byName;
	}

	static bool Clickable(GameObject go)
	{
		foreach (Collider c in go.GetComponents<Collider>())
			if (c.enabled)
				return true;
		return false;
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

	/// <summary>Every active label and input with its text, then the clickable objects (3D ones with their position).</summary>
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
			if (Clickable(go))
				clickable.Add(PathOf(t) + (t.root.GetComponentInChildren<UICamera>() == null ? " at " + t.position : ""));   // 3D objects: where they stand
		}
		foreach (string path in clickable)
			Console.WriteLine("  click> " + path);
	}

	static string OneLine(string text)
	{
		return text == null ? "" : text.Replace("\r", "").Replace("\n", "\\n");
	}
}
