/*
 * Picks and persists a render quality level. RunRank sets it from the CPU core count,
 * SetRenderLevel caches it and writes it to PlayerPrefs, and GetRenderLevel reads it back lazily.
 */
using UnityEngine;

public class Performance
{
	private static string RENDER_LEVEL_VALUE = "Render_Level_Value";

	public class RenderLevel
	{
		public static int NONE=0;
		public static int stringHD = 2;
		public static int STANDARD = 1;
		public static int LOW_NO_FFECTS = -1;
		public static int LOW_NO_FFECTS_LIGHT = -2;
		public static int LOW_NO_ALL = -3;
	}

	private int _RenderLevel = RenderLevel.NONE;
	public void RunRank()
	{
		int cpuCount = SystemInfo.processorCount;

		// One core gives LOW_NO_ALL (-3); two or more give STANDARD (1).
		if (cpuCount < 2) {
			SetRenderLevel(RenderLevel.LOW_NO_ALL);
		}else{
			SetRenderLevel(RenderLevel.STANDARD);
		}
	}

	public bool IsRanked {
		get{return PlayerPrefs.HasKey(RENDER_LEVEL_VALUE)?true:false;}
	}

	public void SetRenderLevel (int Value)
	{
		_RenderLevel = Value;
		PlayerPrefs.SetInt(RENDER_LEVEL_VALUE,_RenderLevel);
	}

	public int GetRenderLevel ()
	{
		// NONE (0) doubles as "not yet loaded", so a stored level is read on first use; without a
		// key it stays NONE.
		if (_RenderLevel == RenderLevel.NONE) {
			if(PlayerPrefs.HasKey(RENDER_LEVEL_VALUE))
			{
				_RenderLevel = PlayerPrefs.GetInt(RENDER_LEVEL_VALUE); 
			}else{
				_RenderLevel = RenderLevel.NONE;
			}
		}
		return _RenderLevel;
	}

	private static Performance _instance;
	public static Performance instance ()
	{
		if (_instance == null) {
			_instance = new Performance();
		}
		return _instance;
	}
}
