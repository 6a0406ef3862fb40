// Stand-in for the Unity engine: Resources, assets read from the folder EngineHost.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, string[]> s_files = new Dictionary<string, string[]>();   // request -> matching files
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();     // file -> loaded asset

		// A .json file is a prefab view (a GameObject template), .png/.jpg a Texture2D, .mp3/.ogg/.wav an AudioClip,
		// .obj a Mesh, .anim an AnimationClip, anything else a TextAsset. The path has no extension; a miss is null.
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string file in FindFiles(path))
			{
				Object asset = LoadFile(file);
				if (asset == null)
					continue;
				if (systemTypeInstance.IsInstanceOfType(asset))
					return asset;
				GameObject go = asset as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					Component c = go.GetComponent(systemTypeInstance);
					if (c != null)
						return c;
				}
			}
			return null;
		}

		public static void UnloadUnusedAssets()
		{
		}

		internal static void ClearCache()
		{
			s_files.Clear();
			s_assets.Clear();
		}

		// Files named like the last part of the path, in a folder matching the rest (names compared without case
		// when there is no exact match); prefab views first.
		static string[] FindFiles(string path)
		{
			string root = EngineHost.ResourcesPath;
			string key = root + "|" + path;
			string[] found;
			if (s_files.TryGetValue(key, out found))
				return found;
			List<string> files = new List<string>();
			string[] parts = path.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string dir = root;
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Entry(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i]);
			if (dir != null && parts.Length > 0 && Directory.Exists(dir))
			{
				string name = parts[parts.Length - 1];
				string[] all = Directory.GetFiles(dir);
				Array.Sort(all, StringComparer.Ordinal);
				foreach (string f in all)
				{
					if (Path.GetFileNameWithoutExtension(f) == name)
						files.Add(f);
				}
				if (files.Count == 0)
				{
					foreach (string f in all)
					{
						if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
							files.Add(f);
					}
				}
				files.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
			}
			found = files.ToArray();
			s_files[key] = found;
			return found;
		}

		static string Entry(string[] entries, string name)
		{
			foreach (string e in entries)
			{
				if (Path.GetFileName(e) == name)
					return e;
			}
			foreach (string e in entries)
			{
				if (string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase))
					return e;
			}
			return null;
		}

		static int Rank(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".json": return 0;
				case ".png": case ".jpg": case ".jpeg": return 2;
				case ".mp3": case ".ogg": case ".wav": return 3;
				case ".obj": case ".anim": return 4;
				default: return 1;
			}
		}

		static Object LoadFile(string file)
		{
			Object asset;
			if (s_assets.TryGetValue(file, out asset))
				return asset;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".json":
					// cached before its fields are bound, so a view may name itself
					return PrefabView.Load(file, name, delegate (GameObject template) { s_assets[file] = template; });
				case ".png": case ".jpg": case ".jpeg":
					asset = LoadTexture(file, name);
					break;
				case ".mp3": case ".ogg": case ".wav":
					asset = LoadAudio(name);
					break;
				case ".obj":
					asset = new Mesh();
					asset.name = name;
					break;
				case ".anim":
					asset = new AnimationClip();
					asset.name = name;
					break;
				default:
					asset = new TextAsset(name, File.ReadAllBytes(file));
					break;
			}
			asset.m_asset = true;
			s_assets[file] = asset;
			return asset;
		}

		// A placeholder texture of the image's size (2x2 when the file is not a PNG or JPEG).
		static Texture2D LoadTexture(string file, string name)
		{
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(File.ReadAllBytes(file));
			texture.name = name;
			return texture;
		}

		static AudioClip LoadAudio(string name)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
		}
	}
}
