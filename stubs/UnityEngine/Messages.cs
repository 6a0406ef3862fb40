// Stand-in for the Unity engine: messages by method name (SendMessage, lifecycle calls, Invoke), found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Methods of that name with 0 or 1 parameters, public or private, most derived class first.
		static MethodInfo[] Candidates(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_cache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_cache[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Declared))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
							list.Add(m);
					}
				}
				found = list.ToArray();
				byName[name] = found;
			}
			return found;
		}

		// The method with no parameters (withValue false), or one taking a single value.
		public static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			int wanted = withValue ? 1 : 0;
			foreach (MethodInfo m in Candidates(type, name))
			{
				if (m.GetParameters().Length == wanted)
					return m;
			}
			return null;
		}

		public static MethodInfo FindCoroutineMethod(Type type, string name, bool withValue)
		{
			MethodInfo best = null;
			foreach (MethodInfo m in Candidates(type, name))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
					continue;
				if ((m.GetParameters().Length == 1) == withValue)
					return m;
				if (best == null)
					best = m;
			}
			return best;
		}

		// Calls a game method; an exception is logged and the caller goes on. A returned IEnumerator runs as a coroutine.
		public static void Call(object target, MethodInfo method, object[] args)
		{
			object result;
			try
			{
				result = method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null)
				mb.StartCoroutine(routine);
		}

		// A lifecycle message without arguments (Awake, OnEnable, Start, OnDisable, OnDestroy...).
		public static void CallLifecycle(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m != null)
				Call(mb, m, null);
		}

		// A delegate for a per-frame message (Update...), or null when the class has none.
		public static Action FrameHook(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m == null)
				return null;
			if (m.ReturnType == typeof(void))
				return (Action)m.CreateDelegate(typeof(Action), mb);
			return delegate { Call(mb, m, null); };
		}

		// Delivers the message to one script. Returns whether it had a receiver.
		public static bool Deliver(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo noArg = null, oneArg = null, anyOneArg = null;
			foreach (MethodInfo m in Candidates(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (noArg == null)
						noArg = m;
				}
				else
				{
					if (anyOneArg == null)
						anyOneArg = m;
					if (oneArg == null && hasValue && Accepts(ps[0].ParameterType, value))
						oneArg = m;
				}
			}
			if (oneArg != null)
			{
				Call(mb, oneArg, new object[] { value });
				return true;
			}
			if (noArg != null)
			{
				Call(mb, noArg, null);
				return true;
			}
			if (anyOneArg != null && !hasValue)
			{
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name
					+ "\nCalling function " + name + " with no parameters but the function requires 1.");
				return true;
			}
			return false;
		}

		static bool Accepts(Type parameterType, object value)
		{
			if (value == null)
				return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
			return parameterType.IsInstanceOfType(value);
		}

		// SendMessage: every script on the object that has the method; inactive objects get nothing.
		public static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !Object.IsDead(mb) && Deliver(mb, name, value, hasValue))
						received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
