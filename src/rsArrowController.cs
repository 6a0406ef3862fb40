/*
 * Handles one swipe-arrow beat. init turns the arrow sprite toward the next beat and places its
 * ring beside it. Update feeds the first touch, or the left mouse button, into touchBegan,
 * touchMove and touchEnd, and checkTouch grades the swipe. A swipe opens only near the arrow; its
 * start point and time are kept in m_lastTouchPos and m_touchTime while m_isTouchInRange is set,
 * and it is timed against the ring's beatTime. A passing swipe makes the parent rsBeatController
 * show the grade, and then the parent object is destroyed.
 */
using UnityEngine;

public class rsArrowController : MonoBehaviour {

	/// <summary>
	/// Widest allowed difference in degrees between the swipe direction and the arrow direction.
	/// </summary>
	public static float SLIDE_ANGLE_DEVIATION = 30f;
	/// <summary>
	/// Fraction of rsDataLib beatTime that a swipe may take from its start point to passing.
	/// </summary>
	public static float SLIDE_TOUCH_TIME = 0.375f;
	/// <summary>
	/// Distance in raw screen pixels a swipe must travel before it is judged.
	/// </summary>
	public static float SLIDE_TOUCH_CHECK_DISTANCE = 40f;
	public rsArrowRingController m_ringController;
	public UISprite	m_sprite;

	/// <summary>
	/// Counterclockwise rotation in degrees from up, set by init in the range 0 to 360.
	/// </summary>
	float		m_angleFromUp;

	float		m_touchTime;
	Vector2		m_lastTouchPos;

	/// <summary>
	/// True from a touch that began near the arrow until touchEnd; every swipe check depends on it.
	/// </summary>
	bool	m_isTouchInRange;



	public float angleFromUp {
		get { return m_angleFromUp; }
	}


	public void init(Vector3 pos, Vector3 fromPos, Vector3 toPos) {
		Vector3 dir = toPos - fromPos;
		// Vector3.Angle gives only 0 to 180, so rightward directions are mirrored to 360 minus the
		// angle: (-1,0) gives 90, (1,0) gives 270, and straight up gives 360 because x is not
		// negative.
		float angle = Vector3.Angle(dir, Vector3.up);
		if (dir.x < 0f) {
			m_angleFromUp = angle;
		} else {
			m_angleFromUp = 360f-angle;
		}

		transform.localPosition = pos;
		m_sprite.transform.localEulerAngles = new Vector3(0, 0, m_angleFromUp);


		// The ring starts nearly invisible; rsArrowRingController grows it and slides it onto the
		// arrow.
		m_ringController.transform.localScale = Vector3.one * 0.01f;

		m_ringController.m_sprite.transform.localEulerAngles = new Vector3(0, 0, m_angleFromUp);
		// dir turned 90 degrees counterclockwise, so the ring sits DISTANCE_BETWEEN to one side of
		// the arrow's path; the branches below choose the side from whether the arrow is above or
		// below the centre and which way it points.
		Vector3 ringOffset = Quaternion.Euler(0, 0, 90f) * dir.normalized * rsRingController.DISTANCE_BETWEEN;

		if (transform.localPosition.y > 0) {
			if (dir.x > 0 ) {
				m_ringController.transform.localPosition = transform.localPosition - ringOffset;
			} else {
				m_ringController.transform.localPosition = transform.localPosition + ringOffset;
			}
		} else {
			if (dir.x > 0 ) {
				m_ringController.transform.localPosition = transform.localPosition + ringOffset;
			} else {
				m_ringController.transform.localPosition = transform.localPosition - ringOffset;
			}
		}
	}
		
	
	
	// Use this for initialization
	void Start () {
		// Pops in from 1 percent scale to full size over SCALE_BETWEEN_TIMER.
		transform.localScale = Vector3.one * 0.01f;

		TweenScale.Begin(gameObject, rsDataLib.SCALE_BETWEEN_TIMER, Vector3.one);
	}
	
	// Update is called once per frame
	void Update () {

		// Only the first touch is read, and the mouse is used only when no touch is present.
		if (Input.touchCount > 0) {
			UnityEngine.Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Began) {
				touchBegan(touch.position);
			} else if(touch.phase == TouchPhase.Moved) {
				touchMove(touch.position);
			} else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				touchEnd(touch.position);
			}
		} else if (Input.GetMouseButtonDown(0)) {
			touchBegan(Input.mousePosition);
		} else if (Input.GetMouseButton(0)) {
			touchMove(Input.mousePosition);
		} else if (Input.GetMouseButtonUp(0)) {
			touchEnd(Input.mousePosition);
		}

	}

	void touchBegan(Vector2 pos) {
		// A touch that begins while a swipe is still open is checked as a continuation, not a new
		// start.
		if(m_isTouchInRange)	{
			checkTouch(pos);
		}
		else
		{
			// Scales screen pixels to the standard resolution and moves the origin to the screen
			// centre so the touch can be compared with localPosition; a touch at the exact centre
			// becomes (0,0).
			Vector2 position = new Vector2(pos.x * rsDataLib.STANDARD_SCREEN_WIDTH / Screen.width, pos.y * rsDataLib.STANDARD_SCREEN_HEIGHT / Screen.height) - new Vector2 (rsDataLib.STANDARD_SCREEN_WIDTH/2, rsDataLib.STANDARD_SCREEN_HEIGHT / 2);
			// Only a touch within 2.5 beat radii of the arrow opens a swipe.
			if(Vector2.Distance(position, transform.localPosition) < rsDataLib.BEAT_RADUIS * 2.5f)
			{
				m_lastTouchPos = pos;
				m_touchTime = uTimer.instance.timer;
				
				m_isTouchInRange = true;
			}
			else
			{
				m_isTouchInRange = false;
			}
		}
	}
	
	void touchMove(Vector2 pos) {	
		if(m_isTouchInRange)	{
			checkTouch(pos);
		}
	}
	
	void touchEnd(Vector2 pos) {
		if(m_isTouchInRange)	{
			checkTouch(pos);
			// The flag is cleared only after the final check, so a swipe can still pass on
			// release.
			m_isTouchInRange = false;
		}
		
	}
	
	void checkTouch(Vector2 pos) {
		// Short movements are ignored without resetting anything, so later moves are still
		// measured from the original start point.
		if(Vector2.Distance(m_lastTouchPos, pos) > SLIDE_TOUCH_CHECK_DISTANCE)	{
			float duration = uTimer.instance.timer - m_touchTime;
			if(duration < rsDataLib.sInstance.beatTime * SLIDE_TOUCH_TIME )	{
				// Positive when the swipe comes after the ring's beat time, negative before it.
				float touchTiming = uTimer.instance.timer - m_ringController.beatTime;
				if(-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD <touchTiming && touchTiming < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD)	  {
					Vector3 touchDir = pos-m_lastTouchPos;
					float angle = Vector3.Angle(touchDir, Vector3.up);
					// Same mirroring as init, so the swipe angle and m_angleFromUp use one
					// convention.
					if(touchDir.x > 0)	{
						angle = 360f-angle;
					}
					
					// The swipe passes when it is within 30 degrees either way of the arrow,
					// measured across the 0/360 seam.
					if(Mathf.Abs(Mathf.DeltaAngle(angle, m_angleFromUp)) < SLIDE_ANGLE_DEVIATION)	{
						// Grades are tried from the perfect window outward; the first window that
						// holds touchTiming wins, otherwise the result stays kGood.
						GestureResult res = GestureResult.kGood;
						
						if(-rsResultController.RESULT_TIMER_BEFORE_BEAT_PERFECT <touchTiming && touchTiming < rsResultController.RESULT_TIMER_AFTER_BEAT_PERFECT)	{			
							res = GestureResult.kPerfect;
						}
						else if(-rsResultController.RESULT_TIMER_BEFORE_BEAT_GREAT <touchTiming && touchTiming < rsResultController.RESULT_TIMER_AFTER_BEAT_GREAT)	{			
							res = GestureResult.kGreat;
						}
						else if(-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD_BETTER <touchTiming && touchTiming < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD_BETTER)	{			
							res = GestureResult.kGoodBetter;
						}
								
						transform.parent.GetComponent<rsBeatController>().showResult(res, gameObject);
						// Destroying the parent removes the whole beat, this arrow and its ring
						// included.
						Destroy(transform.parent.gameObject);
						
					}
				}
			}
		}
	}
}
