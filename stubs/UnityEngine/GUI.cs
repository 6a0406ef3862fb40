// Stand-in for the Unity engine: the immediate-mode GUI (debug overlays); nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
	public class GUIStyle
	{
	}

	public sealed class GUILayoutOption
	{
		internal readonly float m_width;

		internal GUILayoutOption(float width) { m_width = width; }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(width); }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}
}
