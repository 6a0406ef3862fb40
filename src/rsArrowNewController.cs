/*
 * Handles a swipe-arrow beat whose swipe opens only when a UI raycast hits this object's collider.
 * init rotates the arrow and the ring's arrow toward the next beat and starts a bobbing tween.
 * Update routes the first touch, or the left mouse button, into the touch handlers. These open a
 * swipe through checkCollision and grade it in checkTouch against the ring's beatTime. A passing
 * swipe reports its grade to the parent rsBeatController and destroys the parent object.
 */
using UnityEngine;

public class rsArrowNewController : MonoBehaviour {
	
	/// <summary>
	/// Direction tolerance in degrees.
	/// </summary>
	public static float SLIDE_ANGLE_DEVIATION = 45f;
	public static float SLIDE_TOUCH_TIME = 0.375f;
	/// <summary>
	/// Minimum travel in raw screen pixels before a swipe is judged.
	/// </summary>
	public static float SLIDE_TOUCH_CHECK_DISTANCE = 25f;
	public rsRingController m_ringController;
	public Transform m_arrowTrans;
	public Transform m_ringArrowTrans;

	float m_angleFromUp;
	
	float m_touchTime;
	Vector2 m_lastTouchPos;
	
	bool m_isTouchInRange;

	public float angleFromUp {
		get { return m_angleFromUp; }
	}
	
	
	public void init(Vector3 pos, Vector3 fromPos, Vector3 toPos) {
		Vector3 dir = toPos - fromPos;
		float angle = Vector3.Angle(dir, Vector3.up);
		// Leftward directions keep the Vector3.Angle value and rightward ones become 360 minus it,
		// so (1,0) gives 270.
		if (dir.x < 0f) {
			m_angleFromUp = angle;
		} else {
			m_angleFromUp = 360f-angle;
		}
		// The whole object is rotated here, where rsArrowController rotates only its sprite.
		transform.localEulerAngles = new Vector3(0, 0, m_angleFromUp);
		m_ringArrowTrans.localEulerAngles = new Vector3(0, 0, m_angleFromUp);

		// Moves the arrow 20 units up and back, each leg taking half a beat, repeating.
		TweenPosition move = TweenPosition.Begin(m_arrowTrans.gameObject, rsDataLib.sInstance.beatTime/2, m_arrowTrans.localPosition+Vector3.up * 20);
		move.style = UITweener.Style.PingPong;
	}
	
	// Use this for initialization
	void Start () {
		transform.localScale = Vector3.one * 0.01f;
		TweenScale.Begin(gameObject, rsDataLib.SCALE_BETWEEN_TIMER, Vector3.one);
	}
	
	// Update is called once per frame
	void Update () {		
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

	bool checkCollision(Vector2 touchPos) {
		float touchTiming = uTimer.instance.timer - m_ringController.beatTime;
		// A swipe may open only while the current time is inside the good window of the ring's
		// beat and the raycast hits something; the hit is written into the shared
		// UICamera.lastHit.
		if(-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD <touchTiming && touchTiming < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD && UICamera.Raycast(touchPos, ref UICamera.lastHit)) {
			// Instance IDs confirm that the hit collider is this object's own.
			if(UICamera.lastHit.collider.GetInstanceID() == collider.GetInstanceID())
			{
				return true;
			}
		}

		return false;
	}
	
	void touchBegan(Vector2 pos) {

		if(m_isTouchInRange)	{
			checkTouch(pos);
		}
		else
		{
			if(checkCollision(pos))
			{
				m_lastTouchPos = pos;
				m_touchTime = uTimer.instance.timer;
				
				m_isTouchInRange = true;
			}
		}
	}
	
	void touchMove(Vector2 pos) {	
		if(m_isTouchInRange)	{
			checkTouch(pos);
		}
		else
		{
			// A drag that slides onto the arrow can open a swipe mid-move, which rsArrowController
			// does not allow.
			if(checkCollision(pos))
			{
				m_lastTouchPos = pos;
				m_touchTime = uTimer.instance.timer;
				
				m_isTouchInRange = true;
			}
		}
	}
	
	void touchEnd(Vector2 pos) {
		if(m_isTouchInRange)	{
			checkTouch(pos);
		}
		
		// Cleared on every end, so a new swipe can only open through checkCollision again.
		m_isTouchInRange = false;
	}
	
	void checkTouch(Vector2 pos) {
		if(Vector2.Distance(m_lastTouchPos, pos) > SLIDE_TOUCH_CHECK_DISTANCE)	{
			float duration = uTimer.instance.timer - m_touchTime;
			if(duration < rsDataLib.sInstance.beatTime * SLIDE_TOUCH_TIME)	{
				// Checked again because time has passed since checkCollision opened the swipe.
				float touchTiming = uTimer.instance.timer - m_ringController.beatTime;
				if(-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD <touchTiming && touchTiming < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD)	  {
					Vector3 touchDir = pos-m_lastTouchPos;
					float angle = Vector3.Angle(touchDir, Vector3.up);
					if(touchDir.x > 0)	{
						angle = 360f-angle;
					}
					
					// Here the direction tolerance is 45 degrees, wider than the 30 used by
					// rsArrowController, and the comparison wraps around at 0 and 360.
					if(Mathf.Abs(Mathf.DeltaAngle(angle, m_angleFromUp)) < SLIDE_ANGLE_DEVIATION)	{
						GestureResult res = GestureResult.kGood;
						
						// The first matching window, from perfect outward, sets the grade;
						// otherwise it stays kGood.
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
						// Removes the whole beat, this arrow included.
						Destroy(transform.parent.gameObject);
						
					}
				}
			}
		}
	}
}
