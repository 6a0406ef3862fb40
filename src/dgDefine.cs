/*
 * Holds global tuning values for the gesture game as mutable statics. vpSectionController compares
 * the result distance thresholds in ascending order: a normalized distance under 0.2 is perfect,
 * under 0.6 great and under 1.2 good, and 1.2 or more is outside the window. The two fields
 * without initializers start at 0.
 */
using UnityEngine;

public class dgDefine 
{

	public static int SECTION_DISAPPEAR_OFFSET_X;
	public static float GESTURE_TARGET_POS;
	public static float TOUCH_TRACK_SLIDE_MIN_DISTANCE = 5f;
	public static float GESTURE_DURATION_MIN = 2f;
	public static float GESTURE_DURATION_RATE = 0.01f;
	public static int TOUCH_TRACK_MAX_COUNT = 2;
	
	public static int SECTION_DISAPPEAR_OFFSET_Y = 30;
	
	public static int GESTURE_SCORE_MISS = 0;
	/// <summary>
	/// These distances are in the units vpSectionController produces by dividing time-bar distance
	/// by 20, or marker offset by marker width.
	/// </summary>
	public static float GESTURE_RESULT_DISTANCE_BAD = 1.2f;
	public static float GESTURE_RESULT_DISTANCE_GOOD = 1f;
	public static float GESTURE_RESULT_DISTANCE_GREAT = 0.6f;
	public static float GESTURE_RESULT_DISTANCE_PERFECT = 0.2f;
	
	public static float GESTURE_SIZE = 50f;
	
	public static string RESULT_STRING_MISS = "miss";
	public static string RESULT_STRING_BAD = "bad";
	public static string RESULT_STRING_GOOD = "good";
	public static string RESULT_STRING_GOODBETTER = "goodBetter";
	public static string RESULT_STRING_GREAT = "great";
	public static string RESULT_STRING_PERFECT = "perfect";
	public static string RESULT_STRING_CRITICAL = "critical";
	
	public static int GESTURE_SCORE_BAD = 1;
	public static int GESTURE_SCORE_GOOD= 2;
	public static int GESTURE_SCORE_GREAT= 3;
	public static int GESTURE_SCORE_PERFECT= 4;
	public static int GESTURE_SCORE_CRITICAL= 5;
	public static float GESTURE_SCORE_COMBO_RATE = 1.5f;
	
	public static float RESULT_SPRITE_DURATION = 0.5f;
	
	public static int IDLE_GESTURE_COUNT = 2;

	public static IsDanceModel IdanceModel = IsDanceModel.NetWork_Dance;

	/// <summary>
	/// BitDensity beats span one STANDARD_SCREEN_WIDTH. This sets both the gesture spacing and the
	/// strip speed in special mode.
	/// </summary>
	public static float BitDensity = 9f; //一屏的小节数
	public static int offset_width = 8; //八拍

	public static bool IsPushMap = false; 
	public static mpDataLib.Stage PushMapStage = null;
	
}
