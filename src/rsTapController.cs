/*
 * A tap note that grows in from 1% scale. When pressed, it grades the press time against its
 * sibling ring's beat, reports the grade to the parent rsBeatController and destroys the note.
 */
using UnityEngine;

public class rsTapController : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        transform.localScale = Vector3.one * 0.01f;
        TweenScale.Begin(gameObject, rsDataLib.SCALE_BETWEEN_TIMER, Vector3.one);
	}

    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            // The ring is searched among the parent's children; if there is none, the press is
            // ignored.
            rsRingController ring = transform.parent.GetComponentInChildren<rsRingController>();
            if (null != ring)
            {
                // kCount marks a press outside every window. The windows are tried narrowest
                // first, so a press inside several of them gets the best grade.
                GestureResult resultType = GestureResult.kCount;
                float diff = uTimer.instance.timer - ring.beatTime;
                if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_PERFECT < diff && diff < rsResultController.RESULT_TIMER_AFTER_BEAT_PERFECT)
                {
                    resultType = GestureResult.kPerfect;
                }
                else if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GREAT < diff && diff < rsResultController.RESULT_TIMER_AFTER_BEAT_GREAT)
                {
                    resultType = GestureResult.kGreat;
                }
                else if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD_BETTER < diff && diff < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD_BETTER)
                {
                    resultType = GestureResult.kGoodBetter;
                }
                else if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD < diff && diff < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD)
                {
                    resultType = GestureResult.kGood;
                }

                // A press outside the GOOD window leaves the note in place, so it can still be
                // pressed again.
                if (resultType != GestureResult.kCount)
                {
                    transform.parent.GetComponent<rsBeatController>().showResult(resultType, null, true, true, true);
                    Destroy(transform.parent.gameObject);
                }
                
            }
        }
    }
}
