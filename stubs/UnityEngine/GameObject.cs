// Stand-in for the Unity engine: GameObject (components, active state, messages, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		readonly Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_live;              // its components have been told it is active (Awake/OnEnable sent)
		internal bool m_isSceneRoot;       // a root of the scene (in EngineHost's root list)
		internal bool m_template;          // root of a loaded prefab: kept out of the scene, never awake
		internal bool m_dontDestroyOnLoad;

		/// <summary>
		/// A plain field in this stub, so any int is kept; Unity's layer property accepts only 0 to
		/// 31 and logs an error for any other value.
		/// </summary>
		public int layer;
		/// <summary>
		/// A plain field in this stub, so any string is kept; Unity's tag setter throws when the
		/// tag is not defined in the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		// inScene false: a detached root (a prefab template or a copy being built) that is not in the scene yet.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_transform = new Transform();
			Attach(m_transform);
			if (inScene)
			{
				EngineHost.AddRoot(this);
				m_live = true;
			}
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf)
					return false;
				Transform parent = m_transform.m_parent;
				return parent == null ? m_isSceneRoot : parent.gameObject.activeInHierarchy;
			}
		}

		// Active along the chain of parents, whether or not the tree is in the scene (used by the *InChildren lookups).
		internal bool ActiveChain
		{
			get
			{
				if (!m_activeSelf)
					return false;
				Transform parent = m_transform.m_parent;
				return parent == null || parent.gameObject.ActiveChain;
			}
		}

		// The old property: reads the state in the hierarchy, sets this object only.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			EngineHost.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetSelfRecursively(state);
			EngineHost.Refresh(this);
		}

		void SetSelfRecursively(bool state)
		{
			m_activeSelf = state;
			foreach (Transform child in m_transform.m_children)
				child.gameObject.SetSelfRecursively(state);
		}

		// ---- components ----

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				EngineHost.Register(mb);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = TypeRegistry.FindComponentType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent: the class named '" + className + "' could not be found.");
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: " + componentType + " is not a component type.");
				return null;
			}
			if (componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: a GameObject already has a Transform.");
				return null;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (m_live)
				EngineHost.Activate(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			Type t = TypeRegistry.FindComponentType(type);
			return t == null ? null : GetComponent(t);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return ToArray<T>(GetComponents(typeof(T)));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c))
					found.Add(c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, false, true, found);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, false, found);
			return found.ToArray();
		}

		// Depth first: this object, then each child in order. Inactive objects are skipped unless asked for.
		internal void CollectInChildren(Type type, bool includeInactive, bool firstOnly, List<Component> found)
		{
			if (!includeInactive && !ActiveChain)
				return;
			Collect(type, includeInactive, firstOnly, found);
		}

		bool Collect(Type type, bool includeInactive, bool firstOnly, List<Component> found)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (firstOnly)
						return true;
				}
			}
			foreach (Transform child in m_transform.m_children)
			{
				GameObject go = child.gameObject;
				if ((includeInactive || go.m_activeSelf) && go.Collect(type, includeInactive, firstOnly, found))
					return true;
			}
			return false;
		}

		internal Component FindActiveComponent(Type type)
		{
			if (!activeInHierarchy)
				return null;
			List<Component> found = new List<Component>();
			Collect(type, false, true, found);
			return found.Count > 0 ? found[0] : null;
		}

		static T[] ToArray<T>(Component[] components) where T : Component
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
				result[i] = (T)components[i];
			return result;
		}

		// ---- shortcuts of the old API ----

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(this, methodName, value, true, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messages.Send(this, methodName, null, false, options);
		}

		// ---- Find ----

		// Active objects only. "a/b/c" finds an object named a anywhere, then the path below it;
		// a leading "/" anchors the path at a root.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			bool anchored = name[0] == '/';
			string[] path = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (path.Length == 0)
				return null;
			foreach (GameObject root in EngineHost.Roots())
			{
				GameObject found = anchored
					? (root.name == path[0] ? root.MatchPath(path, 1) : null)
					: root.SearchPath(path);
				if (found != null)
					return found;
			}
			return null;
		}

		GameObject SearchPath(string[] path)
		{
			if (!m_activeSelf)
				return null;
			if (name == path[0])
			{
				GameObject found = MatchPath(path, 1);
				if (found != null)
					return found;
			}
			foreach (Transform child in m_transform.m_children)
			{
				GameObject found = child.gameObject.SearchPath(path);
				if (found != null)
					return found;
			}
			return null;
		}

		GameObject MatchPath(string[] path, int index)
		{
			if (!m_activeSelf)
				return null;
			if (index == path.Length)
				return this;
			foreach (Transform child in m_transform.m_children)
			{
				if (child.gameObject.name != path[index])
					continue;
				GameObject found = child.gameObject.MatchPath(path, index + 1);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
