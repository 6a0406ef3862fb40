/*
 * Ring for an rsArrowController beat. It slides onto the arrow while growing, and if it sits there
 * unpressed for longer than ringDestroyDelay, the beat is reported as a miss.
 */
using UnityEngine;

public class rsArrowRingController : rsRingController {

	public UISprite m_sprite;
	public rsArrowController m_arrowController;

	float		m_moveSpeed;

	// Use this for initialization
	void Start () {
		m_type = rsBeatController.Type.kArrow;
		// At this speed, covering DISTANCE_BETWEEN takes ringMoveDuration, the same time the scale
		// needs to grow from near zero to 1.
		m_moveSpeed = DISTANCE_BETWEEN/rsDataLib.sInstance.ringMoveDuration;
	}
	
	// Update is called once per frame
	void Update () {


		Vector3 destinationPos = m_arrowController.transform.localPosition;
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, destinationPos, m_moveSpeed * Time.deltaTime);

		// isPressed, which rsBeatController.showResult sets on its m_ring, stops this miss timer.
		if(uUtils.equalsVector3(destinationPos, transform.localPosition) && !isPressed)	{
			m_destroyDelay += Time.deltaTime;
			if(m_destroyDelay > rsDataLib.sInstance.ringDestroyDelay)	{
                rsBeatController beatController
                    = transform.parent.GetComponent<rsBeatController>();
                beatController.showResult(GestureResult.kMiss, m_arrowController.gameObject );
			}
		}

		// Growth stops once either axis reaches 1, and the last step may go slightly past it.
		if(transform.localScale.x < 1) {
			if(transform.localScale.y < 1) {
				transform.localScale += Vector3.one * (Time.deltaTime / rsDataLib.sInstance.ringMoveDuration);
			}
		}
	}
}
