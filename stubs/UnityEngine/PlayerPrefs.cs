// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under the persistent data path.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static string s_file;
		static Dictionary<string, object> s_values;   // int, float or string

		// Read from the file of the current persistent path (again when the path changes).
		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");
				if (s_values == null || s_file != file)
				{
					s_file = file;
					s_values = Read(file);
				}
				return s_values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			// Each set rewrites the whole file at once in this stub, while Unity keeps changes in
			// memory until Save or quitting.
			Values[key] = value;
			Write();
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
			Write();
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
			Write();
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Write();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		public static void Save()
		{
			Write();
		}

		internal static void Forget()
		{
			s_values = null;
		}

		// { "key": { "int": 1 } | { "float": 0.5 } | { "string": "x" }, ... }
		static Dictionary<string, object> Read(string file)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(file))
				return values;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						JsonElement v;
						if (p.Value.TryGetProperty("int", out v))
							values[p.Name] = v.GetInt32();
						else if (p.Value.TryGetProperty("float", out v))
							values[p.Name] = v.GetSingle();
						else if (p.Value.TryGetProperty("string", out v))
							values[p.Name] = v.GetString();
					}
				}
			}
			catch (JsonException e)
			{
				Debug.LogWarning("PlayerPrefs: " + file + " is unreadable, starting empty: " + e.Message);
			}
			return values;
		}

		static void Write()
		{
			Dictionary<string, object> values = Values;
			Directory.CreateDirectory(Path.GetDirectoryName(s_file));
			using (FileStream stream = File.Create(s_file))
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> kv in values)
				{
					w.WriteStartObject(kv.Key);
					if (kv.Value is int)
						w.WriteNumber("int", (int)kv.Value);
					else if (kv.Value is float)
						w.WriteNumber("float", (float)kv.Value);
					else
						w.WriteString("string", (string)kv.Value);
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}
	}
}
