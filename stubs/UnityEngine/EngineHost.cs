// Stand-in for the Unity engine: EngineHost, the part the player drives (frame loop, lifecycle, scene roots, settings).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static float FrameStep = 1f / 30f;
		public static Action<string> SceneBuilder;
		public static Action<string> LogSink = Console.WriteLine;
		public static Func<Ray, RaycastHit?> RaycastHook;
		public static string PlatformName = "WindowsPlayer";
		public static bool QuitRequested;   // set by Application.Quit

		sealed class PendingDestroy
		{
			public Object target;
			public double due;
		}

		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
		static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();

		// ---- the frame ----

		// One frame: time, main-thread actions, Start, FixedUpdate, Update, coroutines, Invokes, LateUpdate, OnGUI, Destroys,
		// then the input edges (button down/up) end.
		public static void RunFrame()
		{
			RunDestroys();   // asked between frames (the host's clicks): that frame has ended
			Time.Advance(FrameStep);
			WWW.WaitForRequests();
			RunPosted();

			int count = s_behaviours.Count;   // scripts added during this frame start next frame
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = s_behaviours[i];
				if (!mb.m_started && CanRun(mb))
				{
					mb.m_started = true;
					Messages.CallLifecycle(mb, "Start");
				}
			}
			RunHook(count, 0);
			RunHook(count, 1);
			Scheduler.RunCoroutines();
			Scheduler.RunInvokes();
			RunHook(count, 2);
			RunHook(count, 3);
			RunDestroys();
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
			Input.EndFrame();
		}

		public static void RunFor(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
			for (int i = 0; i < frames; i++)
				RunFrame();
		}

		// Thread-safe: the action runs on the main thread at the start of the next frame.
		public static void Post(Action a)
		{
			s_posted.Enqueue(a);
		}

		public static List<GameObject> Roots()
		{
			return new List<GameObject>(s_roots);
		}

		// Sends a message to every active script (OnApplicationPause, OnApplicationQuit).
		public static void SendToAll(string message, object arg = null)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_destroyed && mb.m_awoken && mb.gameObject.m_live)
					Messages.Deliver(mb, message, arg, arg != null);
			}
		}

		// The application's end: OnApplicationQuit to every script, then every object is disabled and destroyed
		// (OnDisable, OnDestroy).
		public static void Quit()
		{
			SendToAll("OnApplicationQuit");
			foreach (GameObject root in Roots())
				DestroyNow(root);
		}

		// Destroys everything now and clears the clock, timers, coroutines, caches and the mouse (between tests).
		public static void Reset()
		{
			foreach (GameObject root in Roots())
				DestroyNow(root);
			s_roots.Clear();
			s_behaviours.Clear();
			s_destroys.Clear();
			Action ignored;
			while (s_posted.TryDequeue(out ignored))
			{
			}
			Scheduler.Clear();
			Time.Reset();
			QuitRequested = false;
			Application.s_loadedLevelName = "";
			Resources.ClearCache();
			PlayerPrefs.Forget();
			Input.SetMouse(Vector3.zero, false);   // no button left held from before
			Input.SetTouches();                     // nor a finger
			Random.Reset();
			Input.EndFrame();
		}

		static bool CanRun(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.gameObject.m_live;
		}

		static void RunPosted()
		{
			Action a;
			while (s_posted.TryDequeue(out a))
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// which: 0 FixedUpdate, 1 Update, 2 LateUpdate, 3 OnGUI; for started scripts that are enabled on active objects.
		static void RunHook(int count, int which)
		{
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = s_behaviours[i];
				if (!mb.m_started || !CanRun(mb))
					continue;
				if (!mb.m_hooksFound)
				{
					mb.m_hooksFound = true;
					mb.m_fixedUpdate = Messages.FrameHook(mb, "FixedUpdate");
					mb.m_update = Messages.FrameHook(mb, "Update");
					mb.m_lateUpdate = Messages.FrameHook(mb, "LateUpdate");
					mb.m_onGUI = Messages.FrameHook(mb, "OnGUI");
				}
				Action hook = which == 0 ? mb.m_fixedUpdate : which == 1 ? mb.m_update : which == 2 ? mb.m_lateUpdate : mb.m_onGUI;
				if (hook == null)
					continue;
				try
				{
					hook();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		// ---- scene roots and scripts ----

		internal static void AddRoot(GameObject go)
		{
			if (go.m_isSceneRoot)
				return;
			go.m_isSceneRoot = true;
			s_roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			if (!go.m_isSceneRoot)
				return;
			go.m_isSceneRoot = false;
			s_roots.Remove(go);
		}

		internal static void Register(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
		}

		// ---- activation ----

		// Brings the scripts under go in line with the active state: Awake/OnEnable on activation, OnDisable on deactivation.
		internal static void Refresh(GameObject go)
		{
			if (go.m_destroyed || go.m_destroying)
				return;
			bool live = go.activeInHierarchy;
			if (live != go.m_live)
			{
				go.m_live = live;
				foreach (Component c in go.m_components.ToArray())
				{
					if (live)
					{
						if (!go.m_live)
							break;   // a script's Awake deactivated it again
						Activate(c);
					}
					else
					{
						Deactivate(c);
					}
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				Refresh(child.gameObject);
		}

		// Awake once, then OnEnable when enabled.
		internal static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed || mb.m_destroying)
				return;
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Messages.CallLifecycle(mb, "Awake");
			}
			if (mb.m_destroyed || mb.m_destroying || !mb.gameObject.m_live)
				return;
			if (mb.m_enabled && !mb.m_enableSent)
			{
				mb.m_enableSent = true;
				Messages.CallLifecycle(mb, "OnEnable");
			}
		}

		// OnDisable, and its coroutines stop.
		static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
				return;
			Scheduler.StopCoroutines(mb, null, null);
			if (mb.m_enableSent)
			{
				mb.m_enableSent = false;
				Messages.CallLifecycle(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_destroyed || mb.m_destroying || !mb.m_awoken || !mb.gameObject.m_live)
				return;
			if (mb.m_enabled && !mb.m_enableSent)
			{
				mb.m_enableSent = true;
				Messages.CallLifecycle(mb, "OnEnable");
			}
			else if (!mb.m_enabled && mb.m_enableSent)
			{
				mb.m_enableSent = false;
				Messages.CallLifecycle(mb, "OnDisable");
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object target, float delay)
		{
			PendingDestroy p = new PendingDestroy();
			p.target = target;
			p.due = Time.s_time + Math.Max(0f, delay);
			s_destroys.Add(p);
		}

		// At the end of the frame; objects destroyed meanwhile by OnDestroy go too.
		static void RunDestroys()
		{
			while (true)
			{
				List<PendingDestroy> due = s_destroys.FindAll(p => p.due <= Time.s_time + 1e-6);
				if (due.Count == 0)
					return;
				s_destroys.RemoveAll(p => p.due <= Time.s_time + 1e-6);
				foreach (PendingDestroy p in due)
					DestroyNow(p.target);
			}
		}

		// Prefab templates and other loaded assets may not be destroyed.
		internal static bool IsAssetObject(Object o)
		{
			if (o.m_asset)
				return true;
			GameObject go = o as GameObject;
			if (ReferenceEquals(go, null) && o is Component)
				go = ((Component)o).gameObject;
			return !ReferenceEquals(go, null) && go.transform.root.gameObject.m_template;
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsDead(o) || o.m_destroying)
				return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				return;
			}
			Component c = o as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				c.m_destroying = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Deactivate(mb);
					if (mb.m_awoken)
						Messages.CallLifecycle(mb, "OnDestroy");
				}
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				return;
			}
			o.m_destroyed = true;
		}

		// The object and all its children: OnDisable for the active scripts, then OnDestroy, then gone.
		static void DestroyTree(GameObject top)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(top, tree);
			foreach (GameObject g in tree)
				g.m_destroying = true;
			foreach (GameObject g in tree)
			{
				bool wasLive = g.m_live;
				g.m_live = false;
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && wasLive)
						Deactivate(mb);
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_awoken && !mb.m_destroyed && !mb.m_destroying)
					{
						mb.m_destroying = true;
						Messages.CallLifecycle(mb, "OnDestroy");
					}
				}
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_components)
				{
					c.m_destroying = true;
					c.m_destroyed = true;
				}
				g.m_destroyed = true;
			}
			Transform t = top.transform;
			if (t.m_parent != null)
			{
				t.m_parent.m_children.Remove(t);
				t.m_parent = null;
			}
			RemoveRoot(top);
		}

		static void CollectTree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_children)
				CollectTree(child.gameObject, into);
		}

		// ---- scenes ----

		// Application.LoadLevel: the roots not kept by DontDestroyOnLoad go at once, then the player builds the scene.
		internal static void LoadScene(string name)
		{
			foreach (GameObject root in Roots())
			{
				if (!root.m_dontDestroyOnLoad)
					DestroyNow(root);
			}
			Application.s_loadedLevelName = name;
			if (SceneBuilder != null)
				SceneBuilder(name);
		}
	}
}
