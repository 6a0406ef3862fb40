// Stand-in for the Unity engine: Object, the base of everything the engine owns (fake null, Instantiate, Destroy).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextInstanceId = 1;

		int m_instanceId;
		string m_name = "";
		internal bool m_destroyed;   // destroyed objects compare equal to null
		internal bool m_destroying;  // OnDisable/OnDestroy are running
		internal bool m_asset;       // loaded by Resources: may not be destroyed

		public Object()
		{
			m_instanceId = s_nextInstanceId++;
		}

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_instanceId;
		}

		internal static bool IsDead(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aDead = IsDead(a), bDead = IsDead(b);
			if (aDead || bDead)
				return aDead && bDead;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsDead(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return IsDead(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// A shallow copy with its own identity (Instantiate of a plain asset).
		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_instanceId = s_nextInstanceId++;
			copy.m_asset = false;
			copy.name = name + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return ObjectCloner.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCloner.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsDead(obj))
				return;
			if (EngineHost.IsAssetObject(obj))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsDead(obj))
				return;
			if (EngineHost.IsAssetObject(obj))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			EngineHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component)
				go = ((Component)target).gameObject;
			if (!IsDead(go))
				go.m_dontDestroyOnLoad = true;
		}

		// The first active component of that type in the scene (depth first over the roots).
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject root in EngineHost.Roots())
			{
				Component found = root.FindActiveComponent(type);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
