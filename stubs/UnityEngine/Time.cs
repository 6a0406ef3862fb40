// Stand-in for the Unity engine: Time, the game clock (advanced by EngineHost.FrameStep per frame).
namespace UnityEngine
{
	public sealed class Time
	{
		internal static double s_time;          // scaled game time
		internal static double s_realtime;      // unscaled, since start
		internal static float s_deltaTime;
		internal static float s_timeScale = 1f;
		internal static int s_frameCount;

		public static float time
		{
			get { return (float)s_time; }
		}

		public static float deltaTime
		{
			get { return s_deltaTime; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_realtime; }
		}

		public static int frameCount
		{
			get { return s_frameCount; }
		}

		// One frame's step: scaled for time/deltaTime, unscaled for realtimeSinceStartup.
		internal static void Advance(float step)
		{
			s_frameCount++;
			s_deltaTime = step * s_timeScale;
			s_time += s_deltaTime;
			s_realtime += step;
		}

		internal static void Reset()
		{
			s_time = 0;
			s_realtime = 0;
			s_deltaTime = 0f;
			s_timeScale = 1f;
			s_frameCount = 0;
		}
	}
}
