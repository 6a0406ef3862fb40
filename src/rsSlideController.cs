/*
 * Drives one slide note: init turns the control points into one sampled Bezier polyline and a
 * speed that covers it in moveDuration, and Update runs two cursors along it at that speed. The
 * head cursor always advances, moves the cursor sprite and queues each sample it passes in
 * m_curvePoints. The tail cursor carries this object and the ring, advances only while the ring is
 * pressed, and consumes that queue. The path drawn each frame spans tail to head. OnPress starts
 * and grades a hold, periodic checks award combos or report a miss, and the note is destroyed once
 * the tail runs out of samples.
 */
using UnityEngine;
using System.Collections;

public class rsSlideController : MonoBehaviour
{
    public rsRingController m_ringController;
    public UISprite m_cursorSprite;
    public CurvePath m_curvePath;
    public GameObject m_boomSlide;
    public Transform m_tutorialTrans;

    /// <summary>
    /// Sampled points of the whole slide curve, built by init and walked by the head through
    /// m_toPointIndex.
    /// </summary>
    private ArrayList m_bezierPoints = new ArrayList();
    /// <summary>
    /// Samples the head has passed but the tail has not yet consumed; together with the two cursor
    /// positions, they form the path that is drawn.
    /// </summary>
    private ArrayList m_curvePoints = new ArrayList();
    private bool m_isFirstShowResult = true;

    private Vector3 m_fromPointPos;
    private Vector3 m_toPointPos;
    private int m_toPointIndex;
    private float m_moveSpeed;
    private float m_arrowTipOffset;
    private int m_comboCount = 0;
    private bool m_isHold = false;
    private GestureResult m_resultType;
    private float m_checkTimer;
    private float m_moveDuration;

    public static int BEZIER_POINT_COUNT_RATE = 6;
    public static int BROKEN_LINE_ADJUST_COUNT = 6;
    public static string debugStr = string.Empty;
    public void init(ArrayList points, float moveDuration, float beat)
    {
        m_bezierPoints.Clear();
        m_curvePoints.Clear();

        int start = 0;
        int end = points.Count - 1;
        for (int i = 0; i < points.Count; ++i)
        {
            // A segment ends at the last point or where a point equals the next one. The end test
            // comes first, so points[i + 1] is never read past the end. For A,B,C,C,D the segments
            // are A,B,C and C,D, and each segment gets 6 samples per control point.
            if ((points.Count - 1 == i) || uUtils.equalsVector3((Vector3)points[i], (Vector3)points[i + 1]))
            {
                end = i;
                Vector3[] bezierPoints = new Vector3[end - start + 1];
                for (int k = start; k <= end; ++k )
                {
                    bezierPoints[k - start] = (Vector3)points[k];
                }
                int join = -1;
                if (m_bezierPoints.Count > 0)
                {
                    join = m_bezierPoints.Count - 1;
                    // The next segment starts on the same repeated control point, so the previous
                    // curve's last sample is dropped before the new samples are appended at the
                    // joint.
                    m_bezierPoints.RemoveAt(m_bezierPoints.Count - 1);
                }
                m_bezierPoints.AddRange(BezierCurve.compute(bezierPoints, bezierPoints.Length * BEZIER_POINT_COUNT_RATE));
                start = i + 1;
            }
        }
        // Both cursors start on the first sample, and the head's next target is sample 1; that
        // first sample also seeds the drawn path.
        m_toPointPos = m_fromPointPos = (Vector3)m_bezierPoints[0];
        m_toPointIndex = 1;
        m_curvePoints.Add(m_fromPointPos);

        
        float distance = 0;
        for (int i = 0; i < m_bezierPoints.Count - 1; ++i)
        {
            distance = distance + Vector3.Distance((Vector3)m_bezierPoints[i], (Vector3)m_bezierPoints[i + 1]);
        }

        m_moveDuration = moveDuration;
        // Speed is the polyline length over the duration, so 300 units over 1.5 s give 200 units
        // per second and the head covers the curve in moveDuration.
        m_moveSpeed = distance / m_moveDuration;

        debugStr = debugStr + beat.ToString() + "," + m_moveSpeed.ToString() + "\n";
    }
    // Use this for initialization
    void Start()
    {
        m_curvePath.transform.localPosition = Vector3.forward;
        m_cursorSprite.transform.localPosition = transform.localPosition;
        transform.localScale = Vector3.one * 0.01f;
        TweenScale.Begin(gameObject, rsDataLib.SCALE_BETWEEN_TIMER, uUtils.getSpriteSize(GetComponent<UISprite>()));
        audio.loop = true;
        audio.clip = rsDataLib.sInstance.m_audioLong;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_ringController.isPressed)
        {
            // This runs only on the first pressed frame, because the sprite is destroyed here. The
            // heartbeat, next arrow, halo and double line go with it.
            if (null != GetComponent<UISprite>())
            {
                Destroy(GetComponent<UISprite>());
                GetComponent<rsHeartBeat>().enabled = false;
                rsBeatController beatController = transform.parent.GetComponent<rsBeatController>();
                Destroy(beatController.m_nextArrow.gameObject);
                Destroy(beatController.m_halo.gameObject);
                Destroy(beatController.m_doubleLine.gameObject);
            }

            if (m_curvePoints.Count > 0)
            {
                // The tail eats m_curvePoints from the front: at 200 units/s and 0.02 s it has 4
                // units, so if the next sample is 3 away it lands there, drops that sample and
                // moves 1 unit toward the one after.
                float distance = m_moveSpeed * Time.deltaTime;
                while (distance > 0 && m_curvePoints.Count > 0)
                {
                    Vector3 toPoint = (Vector3)m_curvePoints[0];
                    float dist = Vector3.Distance(m_fromPointPos, toPoint);
                    if (distance < dist)
                    {
                        m_fromPointPos = Vector3.MoveTowards(m_fromPointPos, toPoint, distance);
                        break;
                    }
                    else
                    {
                        distance = distance - dist;
                        m_fromPointPos = toPoint;
                        m_curvePoints.RemoveAt(0);
                    }
                }
                // The tutorial hand is shifted by the same step as this object, so it keeps its
                // offset.
                Vector3 dis = m_fromPointPos - transform.localPosition;

                m_ringController.transform.localPosition = m_fromPointPos;
                transform.localPosition = m_fromPointPos;

                m_tutorialTrans.localPosition = m_tutorialTrans.localPosition + dis;

                
            }
            else
            {
                // When the tail has used up every sample, the note is destroyed; the burst effect
                // is spawned only if the hold was still active, 20 units along z from here.
                enabled = false;
                Destroy(transform.parent.gameObject);
                if (m_isHold)
                {
                    GameObject boomSlide = Instantiate(m_boomSlide) as GameObject;
                    boomSlide.transform.parent = transform.parent.parent;
                    boomSlide.transform.localScale = Vector3.one;
                    boomSlide.transform.localPosition = transform.localPosition + Vector3.forward * 20;
                }
            }

            if (m_isHold)
            {
                m_checkTimer = m_checkTimer - Time.deltaTime;
                if (m_checkTimer < 0)
                {
                    // A check passes while the finger is still on the note, during the grace
                    // period after a release, or within CHECK_BEAT_WHEN_END beats of the slide's
                    // end time, which is beatTime plus m_moveDuration.
                    if (checkSlide() || Mathf.Abs(m_ringController.beatTime + m_moveDuration - uTimer.instance.timer) < rsDataLib.sInstance.beatTime * rsDataLib.CHECK_BEAT_WHEN_END )
                    {
                        // Each pass adds one combo, up to maxCombo, shows the grade found in
                        // OnPress, and waits CHECK_COMBO_BEAT_WHEN_TOUCH beats before the next
                        // check; only the first result is flagged as first.
                        if (m_comboCount < m_ringController.maxCombo)
                        {
                            m_comboCount = m_comboCount + 1;
                            m_checkTimer = rsDataLib.sInstance.beatTime * rsDataLib.CHECK_COMBO_BEAT_WHEN_TOUCH;
                            transform.parent.GetComponent<rsBeatController>().showResult(m_resultType, gameObject, false, false, m_isFirstShowResult);
                            m_isFirstShowResult = false;
                        }
                    }
                    else
                    {
                        // A failed check ends the hold: sound and particles stop, and a miss is
                        // reported.
                        audio.Stop();
                        m_isHold = false;
                        m_ringController.m_loopParticle.Clear();
                        m_ringController.m_loopParticle.Stop();
                        transform.parent.GetComponent<rsBeatController>().showResult(GestureResult.kMiss, gameObject, true, true, true);
                    }
                }
            }
        }




        if (m_toPointIndex < m_bezierPoints.Count)
        {
            float distance = m_moveSpeed * Time.deltaTime;
            // The head advances the same way along m_bezierPoints whether or not the ring is
            // pressed, and every sample it reaches is queued in m_curvePoints for the tail.
            while (distance > 0 && m_toPointIndex < m_bezierPoints.Count)
            {
                Vector3 toPoint = (Vector3)m_bezierPoints[m_toPointIndex];
                float dist = Vector3.Distance(m_toPointPos, toPoint);
                if (distance < dist)
                {
                    m_toPointPos = Vector3.MoveTowards(m_toPointPos, toPoint, distance);
                    break;
                }
                else
                {
                    distance = distance - dist;
                    m_toPointPos = toPoint;
                    ++m_toPointIndex;

                    m_curvePoints.Add(m_toPointPos);
                }
            }
            m_cursorSprite.transform.localPosition = m_toPointPos;
            

        }

        if (m_curvePoints.Count > 0)
        {
            Vector3[] points;
            int offset = 0;
            // The drawn array runs tail, stored samples, head, and adds a cursor only where it is
            // not already the end sample. With samples P1,P2 and both cursors between samples, the
            // array is tail,P1,P2,head with offset 1.
            if (uUtils.equalsVector3((Vector3)m_curvePoints[m_curvePoints.Count - 1], m_toPointPos))
            {
                if (uUtils.equalsVector3((Vector3)m_curvePoints[0], m_fromPointPos))
                {
                    points = new Vector3[m_curvePoints.Count];
                    offset = 0;
                }
                else
                {
                    points = new Vector3[m_curvePoints.Count + 1];
                    points[0] = m_fromPointPos;
                    offset = 1;
                }
            }
            else if (uUtils.equalsVector3((Vector3)m_curvePoints[0], m_fromPointPos))
            {
                points = new Vector3[m_curvePoints.Count + 1];
                points[points.Length - 1] = m_toPointPos;
                offset = 0;
            }
            else
            {
                points = new Vector3[m_curvePoints.Count + 2];
                points[0] = m_fromPointPos;
                points[points.Length - 1] = m_toPointPos;
                offset = 1;
            }

            for (int i = 0; i < m_curvePoints.Count; ++i)
            {
                points[i + offset] = (Vector3)m_curvePoints[i];
            }

            float dis = 0;
            int adjustPos = 0;

            // Walks from the tail until FROM_OFFSET of path length is covered and moves the point
            // before that spot onto it. With segments 5 and 10 long and an offset of 8, points[1]
            // is placed 7 units back from points[2]. adjustPos stays 0 if the path is shorter than
            // the offset.
            float adjust = CurvePath.FROM_OFFSET;
            for (int t = 1; t < points.Length; ++t)
            {
                dis = dis + Vector3.Distance(points[t], points[t - 1]);
                if (dis >= adjust)
                {
                    points[t - 1] = points[t] + (points[t - 1] - points[t]).normalized * (dis - adjust);
                    adjustPos = t - 1;
                    break;
                }
            }
            m_curvePath.updatePath(points, adjustPos);
            m_curvePath.updateArrowTips(m_arrowTipOffset, points, adjustPos);

            if (!m_ringController.isPressed)
            {
                // While the ring is not pressed, the arrow tips scroll at half the move speed and
                // wrap to 0 at ARROW_BETWEEN_DIS.
                m_arrowTipOffset = m_arrowTipOffset + m_moveSpeed * Time.deltaTime / 2;
                if (m_arrowTipOffset >= CurvePath.ARROW_BETWEEN_DIS)
                {
                    m_arrowTipOffset = 0;
                }
            }
        }
    }

    /// <summary>
    /// Fires when the grace period after a release runs out. Zeroing the timer forces a check on
    /// the next frame, and with every collider on this object and its children disabled, the touch
    /// test can no longer hit.
    /// </summary>
    private void showMiss()
    {
        m_checkTimer = 0;
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            c.enabled = false;
        }
    }

    public void showGray()
    {
        m_cursorSprite.spriteName = "end_gray";
        m_ringController.GetComponentInChildren<UISprite>().spriteName = "dian_gray";
        m_curvePath.GetComponent<MeshRenderer>().material.mainTexture = Resources.Load("Prefabs/DanceGame/RingStar/path_gray") as Texture2D;
        m_curvePath.m_arrowTips.GetComponent<MeshRenderer>().material.mainTexture = Resources.Load("Prefabs/DanceGame/RingStar/slide_arrow_tips_gray") as Texture2D;
    }

    private bool checkSlide()
    {
        // While a miss is pending after a release, the hold still counts as touched.
        if (IsInvoking("showMiss"))
        {
            return true;
        }
        
        if (Input.touchCount > 0)
        {
            Touch[] touches = Input.touches;
            foreach (Touch touch in touches)
            {
                // Raycast writes into the shared UICamera.lastHit, and a touch counts only when
                // the hit collider is this object's own. With no touches, mouse button 0 is tested
                // the same way.
                if (UICamera.Raycast(touch.position, ref UICamera.lastHit)
                    && UICamera.lastHit.collider.GetInstanceID() == collider.GetInstanceID())
                {
                    return true;
                }
            }
        }
        else if (Input.GetMouseButton(0) 
            && UICamera.Raycast(Input.mousePosition, ref UICamera.lastHit)
            && UICamera.lastHit.collider.GetInstanceID() == collider.GetInstanceID())
        {
            return true;
        }
        return false;
    }

    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            // Pressing again cancels any miss pending from an earlier release.
            CancelInvoke("showMiss");
            float diff = uTimer.instance.timer - m_ringController.beatTime;
            // A hold starts only inside the GOOD window around the ring's beat time, and a press
            // outside it does nothing. The grade is the narrowest window that contains diff.
            if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD < diff && diff < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD)           
            {
                audio.Play();
                m_isHold = true;
                m_checkTimer = 0;
                m_ringController.isPressed = true;
                m_ringController.m_loopParticle.Play();

                if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_PERFECT < diff && diff < rsResultController.RESULT_TIMER_AFTER_BEAT_PERFECT)
                {
                    m_resultType = GestureResult.kPerfect;
                }
                else if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GREAT < diff && diff < rsResultController.RESULT_TIMER_AFTER_BEAT_GREAT)
                {
                    m_resultType = GestureResult.kGreat;
                }
                else if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD_BETTER < diff && diff < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD_BETTER)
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
                // Releasing does not fail the hold at once: the miss is scheduled
                // CHECK_COMBO_BEAT_WHEN_TOUCH beats later, and a new press cancels it.
                Invoke("showMiss", rsDataLib.sInstance.beatTime * rsDataLib.CHECK_COMBO_BEAT_WHEN_TOUCH);
            }
        }

    }

    public ArrayList bezierPoints
    {
        get
        {
            return m_bezierPoints;
        }
    }

    public float moveSpeed
    {
        get
        {
            return m_moveSpeed;
        }
    }
}
