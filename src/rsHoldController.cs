/*
 * Handles the touch target of a hold beat. OnPress grades the press against the ring's beat time
 * and starts the hold. While holding, Update runs a check every half beat and awards one combo
 * tick per passing check, up to the ring's maxCombo. Releasing schedules showMiss after half a
 * beat, and a new press cancels it, so short lifts are forgiven. A failed check stops audio and
 * particles and reports a miss to the parent rsBeatController.
 */
using UnityEngine;

public class rsHoldController : MonoBehaviour 
{
    public rsHoldRingController m_ringController;
    public UISprite m_cursorSprite;

    private int m_comboCount;
    private bool m_isHold = false;
    private GestureResult m_resultType;
    private float m_checkTimer;
    private bool m_isFirstShowResult = true;

	void Start () 
    {
        // Starts nearly invisible and grows to the sprite's own size over SCALE_BETWEEN_TIMER.
        transform.localScale = Vector3.one * 0.010f;
        TweenScale.Begin(this.gameObject, rsDataLib.SCALE_BETWEEN_TIMER, uUtils.getSpriteSize(this.GetComponent<UISprite>()));
        this.audio.loop = true;
        this.audio.clip = rsDataLib.sInstance.m_audioLong;
    }

    void Update () 
    {
        if (m_isHold)
        {
            m_checkTimer -= Time.deltaTime;
            if (m_checkTimer < 0)
            {
                // A check passes while the target is held, or within one beat of the hold's end
                // (beatTime + moveDuration). With 0.5 s beats and an end at 12.0, a lost touch at
                // 11.6 still passes.
                if (checkHold() || Mathf.Abs(m_ringController.beatTime + m_ringController.moveDuration - uTimer.instance.timer) < rsDataLib.sInstance.beatTime * rsDataLib.CHECK_BEAT_WHEN_END)
                {
                    // Extra checks beyond maxCombo pass silently without adding ticks.
                    if (m_comboCount < m_ringController.maxCombo)
                    {
                        m_comboCount++;
                        m_checkTimer = rsDataLib.sInstance.beatTime * rsDataLib.CHECK_COMBO_BEAT_WHEN_TOUCH;
						// Only the first reported tick carries the first-result flag.
						transform.parent.GetComponent<rsBeatController>().showResult(m_resultType, this.gameObject, false, false, m_isFirstShowResult);
                        m_isFirstShowResult = false;
                    }
                }
                else
                {
                    // A failed check ends the hold for good; m_isHold can become true again only
                    // through a new press inside the good window.
                    this.audio.Stop();
                    m_isHold = false;
                    m_ringController.m_loopParticle.Clear();
                    m_ringController.m_loopParticle.Stop();
					transform.parent.GetComponent<rsBeatController>().showResult(GestureResult.kMiss, this.gameObject ,true, true, true);
                }
            }
        }
	}

    /// <summary>
    /// Runs half a beat after a release unless a new press cancels it. It zeroes the timer so the
    /// next Update checks at once, and it disables colliders so the target cannot be pressed again.
    /// </summary>
    private void showMiss()
    {
        m_checkTimer = 0;

        Collider[] cs = GetComponentsInChildren<Collider>();
        foreach (Collider c in cs)
        {
            c.enabled = false;
        }
    }

    public void showGray()
    {
        m_cursorSprite.spriteName = "end_gray";
        GetComponent<UISprite>().spriteName = "quan_gray";
		m_ringController.GetComponentInChildren<UISprite>().spriteName = "dian_gray";
		m_ringController.m_curvePath.GetComponent<MeshRenderer>().material.mainTexture = Resources.Load("Prefabs/DanceGame/RingStar/holdpath_gray") as Texture2D;
    }

    private bool checkHold()
    {
        // While showMiss is still pending, the release counts as held, which gives the grace
        // period.
        if (IsInvoking("showMiss"))
        {
            return true;
        }
        // Touches take priority; the mouse is checked only when there are no touches. A hit counts
        // only if the ray lands on this object's own collider.
        if (Input.touchCount > 0)
        {
            foreach (Touch t in Input.touches)
            {
                if (UICamera.Raycast(t.position, ref UICamera.lastHit) && UICamera.lastHit.collider.GetInstanceID() == collider.GetInstanceID())
                {
                    return true;
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (UICamera.Raycast(Input.mousePosition, ref UICamera.lastHit) && UICamera.lastHit.collider.GetInstanceID() == collider.GetInstanceID())
            {
                return true;
            }
        }
        return false;
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            CancelInvoke("showMiss");
            // t is negative for an early press.
            float t = uTimer.instance.timer - m_ringController.beatTime;
            // A press outside the good window is ignored entirely, and the windows below are
            // tested from tightest to widest.
            if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD < t && t < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD)
            {
                this.audio.Play();

                m_isHold = true;

                m_checkTimer = 0;
                m_ringController.isPressed = true;
                m_ringController.m_loopParticle.Play();

                if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_PERFECT < t && t < rsResultController.RESULT_TIMER_AFTER_BEAT_PERFECT)
                {
                    m_resultType = GestureResult.kPerfect;
                }
                else if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GREAT < t && t < rsResultController.RESULT_TIMER_AFTER_BEAT_GREAT)
                {
                    m_resultType = GestureResult.kGreat;
                }
                else if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD_BETTER < t && t < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD_BETTER)
                {
                    m_resultType = GestureResult.kGoodBetter;
                }
                else
                {
                    m_resultType = GestureResult.kGood;
                }
            }
        }
        else 
        {
            if (m_isHold)
            {
                // Grace period of half a beat before a release becomes a miss.
                Invoke("showMiss", rsDataLib.sInstance.beatTime * rsDataLib.CHECK_COMBO_BEAT_WHEN_TOUCH);
            }
        }
    }

    public bool isHold { get { return m_isHold; } }
}
