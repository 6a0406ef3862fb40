/*
 * One input lane that judges the taps under it. Presses come from OnPress, NGUI's press event, or
 * from the bound key, and both lead to pressed or released. pressed casts a vertical line through
 * the lane and either holds the tap it hits, if continuous, or judges it by its distance from the
 * track in tap sizes. released clears the flag that held taps poll each frame and hides a looping
 * fire.
 */
using UnityEngine;

public class tpTouchTrack : MonoBehaviour
{
    public tpFireController m_fire;
    public bool m_isPressed = false;
    public KeyCode m_keyCode;

    void Awake()
    {
        // Takes the first tpFireController found in this object or its children.
        m_fire = GetComponentInChildren<tpFireController>();
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            pressed();
        }
        else
        {
            released();
        }
    }

    void Update()
    {
        // KeyCode.None turns keyboard input off, leaving only the press event.
        if (m_keyCode != KeyCode.None)
        {
            if (Input.GetKeyDown(m_keyCode))
            {
                OnPress(true);
            }
            else if (Input.GetKeyUp(m_keyCode))
            {
                OnPress(false);
            }
        }
    }

    private void pressed()
    {
        m_isPressed = true;

        // The segment reaches GESTURE_RESULT_DISTANCE_BAD tap sizes above and below the track
        // center.
        Vector3 pos1 = transform.position + Vector3.down * uUtils.local2World(tpSectionController.TAP_SIZE * dgDefine.GESTURE_RESULT_DISTANCE_BAD);
        Vector3 pos2 = transform.position + Vector3.up * uUtils.local2World(tpSectionController.TAP_SIZE * dgDefine.GESTURE_RESULT_DISTANCE_BAD);

        RaycastHit hit;

        // int.MinValue has only bit 31 set, so the linecast hits colliders on layer 31 only.
        int culling_mask = int.MinValue;
        if (Physics.Linecast(pos1, pos2, out hit, culling_mask))
        {
            tpTapController tap = hit.transform.GetComponent<tpTapController>();
            if (null != tap)
            {
                if (tap.m_info.m_type == TapType.kContinuous)
                {
                    tap.holdOn(this);
                    m_fire.isEnabled = true;
                    m_fire.isLoop = true;
                    m_fire.reset();
                }
                else
                {
                    // The distance is measured in tap sizes: taps 43 local units apart give 0.5.
                    float offset = uUtils.world2Local(Vector3.Distance(transform.position, tap.transform.position)) / tpSectionController.TAP_SIZE;

                    if (offset < dgDefine.GESTURE_RESULT_DISTANCE_PERFECT)
                    {
                        tpTapManager.sInstance.showResult(GestureResult.kPerfect, tap);
                    }
                    else if (offset < dgDefine.GESTURE_RESULT_DISTANCE_GREAT)
                    {
                        tpTapManager.sInstance.showResult(GestureResult.kGreat, tap);
                    }
                    else if (offset < dgDefine.GESTURE_RESULT_DISTANCE_BAD)
                    {
                        tpTapManager.sInstance.showResult(GestureResult.kGood, tap);
                    }

                    // At or beyond the bad distance there is no result and no fire, and the tap
                    // keeps falling toward the miss check.
                    if (offset < dgDefine.GESTURE_RESULT_DISTANCE_BAD)
                    {
                        m_fire.isEnabled = true;
                        m_fire.isLoop = false;
                        m_fire.reset();
                    }
                }
            }
        }
    }
    private void released()
    {
        m_isPressed = false;
        // Only a looping fire is hidden here; a one-shot fire hides itself after its eighth frame.
        if (m_fire.isLoop)
        {
            m_fire.isEnabled = false;
        }
    }
}
