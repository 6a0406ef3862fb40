using UnityEngine;

/// <summary>
/// Follows one finger in the rhythm-gesture mode and turns it into a stroke: a tap, or a slide in
/// one of eight directions once the finger has moved more than TOUCH_TRACK_SLIDE_MIN_DISTANCE
/// pixels. Each stroke is offered to the prompt nearest the target; the prompt is judged by its
/// distance from the target when its last stroke is done. One stroke per touch.
/// </summary>
public class dgTouchTrack
{
	private Vector2 m_beganPos;
	private bool m_isTracking = false;

	public void touchBegan(Vector2 pos)
	{
		m_beganPos = pos;
		m_isTracking = true;
	}

	public void touchMove(Vector2 pos)
	{
		if (!m_isTracking)
		{
			return;
		}
		if (Vector2.Distance(m_beganPos, pos) > dgDefine.TOUCH_TRACK_SLIDE_MIN_DISTANCE)
		{
			m_isTracking = false;
			checkGesture(getSlideType(pos - m_beganPos));
		}
	}

	public void touchEnd(Vector2 pos)
	{
		if (!m_isTracking)
		{
			return;
		}
		m_isTracking = false;
		if (Vector2.Distance(m_beganPos, pos) > dgDefine.TOUCH_TRACK_SLIDE_MIN_DISTANCE)
		{
			checkGesture(getSlideType(pos - m_beganPos));
		}
		else
		{
			checkGesture(GestureType.kTap);
		}
	}

	/// <summary>
	/// Screen y points up, so the angle counts counter-clockwise from right: sectors of 45 degrees
	/// centred on right, up-right, up, up-left, left, down-left, down, down-right.
	/// </summary>
	private GestureType getSlideType(Vector2 dir)
	{
		double angle = System.Math.Atan2(dir.y, dir.x) * 180.0 / System.Math.PI;
		int sector = (int)System.Math.Round(angle / 45.0);
		if (sector < 0)
		{
			sector += 8;
		}
		switch (sector % 8)
		{
		case 0:
			return GestureType.kArrowRight;
		case 1:
			return GestureType.kArrowUpRight;
		case 2:
			return GestureType.kArrowUp;
		case 3:
			return GestureType.kArrowUpLeft;
		case 4:
			return GestureType.kArrowLeft;
		case 5:
			return GestureType.kArrowDownLeft;
		case 6:
			return GestureType.kArrowDown;
		default:
			return GestureType.kArrowDownRight;
		}
	}

	/// <summary>
	/// Distance from the target in gesture sizes: below PERFECT a perfect, below GREAT a great,
	/// below BAD a good. A stroke the prompt does not need changes nothing.
	/// </summary>
	private void checkGesture(GestureType type)
	{
		dgGestureController ges = dgGestureManager.sInstance.getLastestGesture();
		if (ges == null)
		{
			return;
		}
		float offset = uUtils.world2Local(Mathf.Abs(ges.transform.position.x - uUtils.local2World(dgDefine.GESTURE_TARGET_POS))) / dgDefine.GESTURE_SIZE;
		if (offset >= dgDefine.GESTURE_RESULT_DISTANCE_BAD)
		{
			return;
		}
		if (!ges.checkDone(type))
		{
			return;
		}

		if (offset < dgDefine.GESTURE_RESULT_DISTANCE_PERFECT)
		{
			dgGestureManager.sInstance.showResult(GestureResult.kPerfect, ges);
		}
		else if (offset < dgDefine.GESTURE_RESULT_DISTANCE_GREAT)
		{
			dgGestureManager.sInstance.showResult(GestureResult.kGreat, ges);
		}
		else
		{
			dgGestureManager.sInstance.showResult(GestureResult.kGood, ges);
		}
	}
}
