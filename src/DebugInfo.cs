using UnityEngine;

/// <summary>
/// Frame-rate figure for the analytics events and the dance monitoring.
/// </summary>
public class DebugInfo
{
	/// <summary>
	/// Frames per second of the last frame, 0 while the game is paused.
	/// </summary>
	public static uint Fps
	{
		get
		{
			if (Time.deltaTime <= 0f)
			{
				return 0;
			}
			return (uint)Mathf.RoundToInt(1f / Time.deltaTime);
		}
	}
}
