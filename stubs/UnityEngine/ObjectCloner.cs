// Stand-in for the Unity engine: Instantiate, a deep copy of an object tree with references inside it remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		// A GameObject, or a component (its whole GameObject is copied and the copy's matching component returned),
		// or a plain asset. The copy is a root named "X(Clone)"; its scripts wake inside this call when it is active.
		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsDead(original))
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (ReferenceEquals(source, null) && original is Component)
				source = ((Component)original).gameObject;
			if (ReferenceEquals(source, null))
				return original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (rotation.HasValue)
				copy.transform.rotation = rotation.Value;
			EngineHost.AddRoot(copy);
			EngineHost.Refresh(copy);
			return map[original];
		}

		// The objects and their components, not yet in the scene; fields are copied once every copy exists.
		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.layer = source.layer;
			go.tag = source.tag;
			go.m_activeSelf = source.m_activeSelf;
			map[source] = go;
			Transform st = source.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
			{
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			foreach (Component c in source.m_components)
			{
				if (c is Transform)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)cc).m_enabled = b.m_enabled;
				go.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in st.m_children)
				CopyTree(child.gameObject, t, map);
			return go;
		}

		// The class's own fields down to the engine's base classes, public and private. Left as the constructor made them:
		// [NonSerialized] and readonly fields, delegates, collections other than arrays and List<T>, and objects of
		// plain classes not marked [Serializable] (the engine would not save those in a prefab, and sharing them
		// between copies would tie the copies together).
		static FieldInfo[] CopiedFields(Type type)
		{
			FieldInfo[] found;
			if (s_fields.TryGetValue(type, out found))
				return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !Copyable(f.FieldType))
						continue;
					list.Add(f);
				}
			}
			found = list.ToArray();
			s_fields[type] = found;
			return found;
		}

		static bool Copyable(Type type)
		{
			if (typeof(Delegate).IsAssignableFrom(type))
				return false;
			if (typeof(Object).IsAssignableFrom(type) || type.IsArray || type == typeof(string) || IsList(type))
				return true;
			if (type.IsClass && !type.IsDefined(typeof(SerializableAttribute), false))
				return false;
			return !typeof(IEnumerable).IsAssignableFrom(type);
		}

		static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in CopiedFields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		// Objects in the copied tree become their copies; arrays and lists are new, element by element;
		// anything else is the same value (structs by value, other classes shared).
		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				if (array.Rank != 1)
					return array.Clone();
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (IsList(value.GetType()))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			return value;
		}
	}
}
