// Stand-in for the Unity engine: audio clips, asset bundles and the bundle cache (placeholders; nothing is decoded or cached).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float m_length;

		// Seconds; 0 for a placeholder whose length is unknown.
		public float length { get { return m_length; } internal set { m_length = value; } }
	}

	// A bundle holds its main asset only.
	public class AssetBundle : Object
	{
		Object m_mainAsset;

		public Object mainAsset { get { return m_mainAsset; } internal set { m_mainAsset = value; } }

		public Object Load(string name)
		{
			return m_mainAsset != null && m_mainAsset.name == name ? m_mainAsset : null;
		}

		// Forgets the main asset; with true it is destroyed as well.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_mainAsset != null)
				Object.Destroy(m_mainAsset);
			m_mainAsset = null;
		}
	}

	// Downloads are never cached on this player.
	public static class Caching
	{
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool CleanCache() { return true; }
	}
}
