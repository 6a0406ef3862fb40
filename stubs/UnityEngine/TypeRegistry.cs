// Stand-in for the Unity engine: component classes by simple class name (AddComponent("X"), GetComponent("X"), prefab views).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class TypeRegistry
	{
		static readonly Dictionary<string, Type> s_byName = new Dictionary<string, Type>();   // null: not found
		static int s_assemblyCount;

		public static Type FindComponentType(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
			if (loaded.Length != s_assemblyCount)
			{
				// assemblies came in since the last look: forget the misses and load what the scripts reference
				LoadScriptAssemblies();
				loaded = AppDomain.CurrentDomain.GetAssemblies();
				s_assemblyCount = loaded.Length;
				List<string> misses = new List<string>();
				foreach (KeyValuePair<string, Type> kv in s_byName)
				{
					if (kv.Value == null)
						misses.Add(kv.Key);
				}
				foreach (string miss in misses)
					s_byName.Remove(miss);
			}
			Type found;
			if (!s_byName.TryGetValue(name, out found))
			{
				found = Scan(loaded, name);
				s_byName[name] = found;
			}
			return found;
		}

		// Assemblies that can hold components: this one and those referencing it.
		static bool HoldsScripts(Assembly a)
		{
			if (a == typeof(Component).Assembly)
				return true;
			foreach (AssemblyName r in a.GetReferencedAssemblies())
			{
				if (r.Name == typeof(Component).Assembly.GetName().Name)
					return true;
			}
			return false;
		}

		// Prefers a class in the global namespace when several share the name.
		static Type Scan(Assembly[] assemblies, string name)
		{
			Type found = null;
			foreach (Assembly assembly in assemblies)
			{
				if (assembly.IsDynamic || !HoldsScripts(assembly))
					continue;
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null || t.Name != name || t.IsNested || !typeof(Component).IsAssignableFrom(t))
						continue;
					if (found == null || (found.Namespace != null && t.Namespace == null))
						found = t;
				}
			}
			return found;
		}

		// Loads the script assemblies that are referenced but not loaded yet (e.g. NGUI before its first use).
		static void LoadScriptAssemblies()
		{
			HashSet<string> seen = new HashSet<string>();
			Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (queue.Count > 0)
			{
				Assembly a = queue.Dequeue();
				if (a.IsDynamic || !seen.Add(a.GetName().Name) || !HoldsScripts(a))
					continue;
				foreach (AssemblyName reference in a.GetReferencedAssemblies())
				{
					if (seen.Contains(reference.Name))
						continue;
					try
					{
						queue.Enqueue(Assembly.Load(reference));
					}
					catch (Exception)
					{
						// not loadable from here: skip it
					}
				}
			}
		}
	}
}
