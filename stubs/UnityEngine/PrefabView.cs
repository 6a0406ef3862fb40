// Stand-in for the Unity engine: prefab views, JSON files under Resources that describe a GameObject template.
//   { "name": "Panel", "active": true, "layer": 0, "components": { "ClassName": { "field": value, ... }, "Transform": { ... } },
//     "children": [ { ... } ] }
// A component key may carry a "#suffix" to put two components of one class on an object ("UIButtonMessage#2").
// Fields by name (public or [SerializeField]), else a public settable property. Values: numbers, strings, bools,
// enums by name, arrays/lists, objects for plain classes/structs (arrays [x, y, z, w] for vectors and colours).
// A string for a GameObject/component field is a path in this tree ("" or "." = root, "Child/Grand");
// "@Some/Resource" names another resource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabView
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class Binding
		{
			public object target;
			public JsonElement fields;
		}

		// The template: a root outside the scene whose scripts never wake (their copies do).
		public static GameObject Load(string file, string name, Action<GameObject> built)
		{
			JsonDocument doc;
			try
			{
				JsonDocumentOptions options = new JsonDocumentOptions();
				options.CommentHandling = JsonCommentHandling.Skip;
				options.AllowTrailingCommas = true;
				doc = JsonDocument.Parse(File.ReadAllText(file), options);
			}
			catch (Exception e)
			{
				Debug.LogError("Prefab view " + file + " is not valid JSON: " + e.Message);
				return null;
			}
			using (doc)
			{
				List<Binding> bindings = new List<Binding>();
				GameObject root = Build(doc.RootElement, null, name, bindings);
				built(root);
				foreach (Binding b in bindings)
					Bind(b.target, b.fields, root, name);
				return root;
			}
		}

		static GameObject Build(JsonElement e, Transform parent, string name, List<Binding> bindings)
		{
			JsonElement value;
			if (parent != null && e.TryGetProperty("name", out value))
				name = value.GetString();
			GameObject go = new GameObject(name, false);
			if (parent == null)
			{
				go.m_template = true;
				go.m_asset = true;
			}
			else
			{
				go.transform.parent = parent;
			}
			if (e.TryGetProperty("active", out value))
				go.m_activeSelf = value.GetBoolean();
			if (e.TryGetProperty("layer", out value))
				go.layer = value.GetInt32();
			if (e.TryGetProperty("components", out value))
			{
				foreach (JsonProperty p in value.EnumerateObject())
				{
					string className = p.Name;
					int hash = className.IndexOf('#');
					if (hash >= 0)
						className = className.Substring(0, hash);
					object target;
					if (className == "Transform")
					{
						target = go.transform;
					}
					else
					{
						Type type = TypeRegistry.FindComponentType(className);
						if (type == null)
						{
							Debug.LogWarning("Prefab view " + name + ": no component class " + className);
							continue;
						}
						target = go.AddComponent(type);
					}
					Binding b = new Binding();
					b.target = target;
					b.fields = p.Value;
					bindings.Add(b);
				}
			}
			if (e.TryGetProperty("children", out value))
			{
				foreach (JsonElement child in value.EnumerateArray())
					Build(child, go.transform, "GameObject", bindings);
			}
			return go;
		}

		// ---- fields ----

		static void Bind(object target, JsonElement fields, GameObject root, string view)
		{
			if (target == null || fields.ValueKind != JsonValueKind.Object)
				return;
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				try
				{
					if (!SetMember(target, p.Name, p.Value, root, view))
						Debug.LogWarning("Prefab view " + view + ": " + target.GetType().Name + " has no field " + p.Name);
				}
				catch (Exception e)
				{
					Debug.LogWarning("Prefab view " + view + ": cannot set " + target.GetType().Name + "." + p.Name + ": " + e.Message);
				}
			}
		}

		static bool SetMember(object target, string member, JsonElement value, GameObject root, string view)
		{
			FieldInfo field = FindField(target.GetType(), member);
			if (field != null)
			{
				field.SetValue(target, Convert(value, field.FieldType, root, view));
				return true;
			}
			// Unity's serializer fills only fields. This loader also falls back to a public
			// settable property, so that property's setter code runs while the view is being
			// built.
			PropertyInfo property = target.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
			if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
			{
				property.SetValue(target, Convert(value, property.PropertyType, root, view));
				return true;
			}
			return false;
		}

		// A public or [SerializeField] field, walking base classes.
		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Fields);
				if (f != null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
					return f;
			}
			return null;
		}

		static object Convert(JsonElement v, Type type, GameObject root, string view)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (typeof(Object).IsAssignableFrom(type))
				return v.ValueKind == JsonValueKind.String ? Reference(v.GetString(), type, root, view) : null;
			if (type == typeof(string))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool))
				return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (type.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.Number)
					return Enum.ToObject(type, v.GetInt64());
				return Enum.Parse(type, v.GetString(), true);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				if (v.ValueKind == JsonValueKind.String)
					return System.Convert.ChangeType(v.GetString(), type, System.Globalization.CultureInfo.InvariantCulture);
				long whole;
				if (v.TryGetInt64(out whole))
					return System.Convert.ChangeType(whole, type);
				return System.Convert.ChangeType(v.GetDouble(), type);
			}
			if (type.IsArray && v.ValueKind == JsonValueKind.Array)
			{
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in v.EnumerateArray())
					array.SetValue(Convert(item, element, root, view), i++);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && v.ValueKind == JsonValueKind.Array)
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in v.EnumerateArray())
					list.Add(Convert(item, element, root, view));
				return list;
			}
			if (v.ValueKind == JsonValueKind.Array)
				return FromNumbers(v, type);
			if (v.ValueKind == JsonValueKind.Object)
			{
				object instance = Activator.CreateInstance(type, true);
				foreach (JsonProperty p in v.EnumerateObject())
				{
					if (!SetMember(instance, p.Name, p.Value, root, view))
						Debug.LogWarning("Prefab view " + view + ": " + type.Name + " has no field " + p.Name);
				}
				return instance;
			}
			throw new FormatException("a " + v.ValueKind + " does not fit a " + type.Name);
		}

		// [1, 2, 3] for a vector or [r, g, b, a] for a colour.
		static object FromNumbers(JsonElement v, Type type)
		{
			object instance = Activator.CreateInstance(type, true);
			string[] names = type.GetField("r") != null ? new string[] { "r", "g", "b", "a" } : new string[] { "x", "y", "z", "w" };
			int i = 0;
			foreach (JsonElement item in v.EnumerateArray())
			{
				FieldInfo f = i < names.Length ? type.GetField(names[i]) : null;
				if (f == null)
					throw new FormatException("too many numbers for a " + type.Name);
				f.SetValue(instance, System.Convert.ChangeType(item.GetDouble(), f.FieldType));
				i++;
			}
			return instance;
		}

		// A path in this view's tree, or "@path" of another resource.
		static object Reference(string s, Type type, GameObject root, string view)
		{
			Object found;
			if (s.StartsWith("@"))
			{
				found = Resources.Load(s.Substring(1), type);
				if (found == null)
					Debug.LogWarning("Prefab view " + view + ": no " + type.Name + " resource " + s.Substring(1));
				return found;
			}
			GameObject go = root;
			if (s != "" && s != ".")
			{
				Transform t = root.transform.Find(s);
				go = t == null ? null : t.gameObject;
			}
			if (go == null)
			{
				Debug.LogWarning("Prefab view " + view + ": no object at " + s);
				return null;
			}
			if (type.IsAssignableFrom(typeof(GameObject)))
				return go;
			Component c = go.GetComponent(type);
			if (c == null)
				Debug.LogWarning("Prefab view " + view + ": no " + type.Name + " on " + s);
			return c;
		}
	}
}
