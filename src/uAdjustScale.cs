using UnityEngine;

/// <summary>
/// The UI is laid out for a 1250 x 750 screen and shown 750 units high, so on a screen narrower
/// than 5:3 the visible width is 750 * width / height units, less than 1250. Values laid out on the
/// standard width are shrunk by that ratio, never grown (as pAdjustScale does for whole panels).
/// </summary>
public class uAdjustScale
{
	public static float STANDARD_SCREEN_WIDTH = 1250f;
	public static float STANDARD_SCREEN_HEIGHT = 750f;

	public static float scaleValue(float value)
	{
		float realWidth = STANDARD_SCREEN_HEIGHT * Screen.width / Screen.height;
		float ratio = realWidth / STANDARD_SCREEN_WIDTH;
		if (ratio > 1f)
		{
			ratio = 1f;
		}
		return value * ratio;
	}
}
