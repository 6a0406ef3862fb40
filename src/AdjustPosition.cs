using UnityEngine;

namespace Util
{
	/// <summary>
	/// Keeps the object at a corner of the screen, m_offset UI units in from it, whatever the
	/// screen's shape.
	/// </summary>
	public class AdjustPosition : MonoBehaviour
	{
		public enum ScreenAlignment
		{
			BottomRight,
		}

		public ScreenAlignment m_align = ScreenAlignment.BottomRight;
		public Vector2 m_offset = Vector2.zero;

		void Update()
		{
			Vector2 screenSize = uUtils.getScreenSize(gameObject);
			Vector3 pos = transform.localPosition;
			switch (m_align)
			{
				case ScreenAlignment.BottomRight:
					pos.x = screenSize.x / 2f - m_offset.x;
					pos.y = -screenSize.y / 2f + m_offset.y;
					break;
			}
			transform.localPosition = pos;
		}
	}
}
