/*
 * Draws the moving hold path. A cubic Bezier runs from a start point offset from the target to the
 * target, and the ring head travels it at constant speed. Each Bezier point the head passes is
 * appended to m_curvePoints. Once moveDuration elapses, the cursor tail follows at the same speed
 * and consumes those points, so the list is always the visible stretch of path. When the tail runs
 * out of points, the parent beat is destroyed, with a burst effect if the hold is still held.
 * Rotation, distance, press and delay state come from the rsRingController base.
 */
using UnityEngine;
using System.Collections;

public class rsHoldRingController : rsRingController 
{
    public UISprite m_cursorSprite;
    public CurvePath m_curvePath;
	public GameObject m_boomHold;

    private Vector3 m_fromPointPos;
    private Vector3 m_toPointPos;
	private int m_toPointIndex;
    private float m_moveSpeed;
    private float m_moveDuration;
    private float m_moveTimer;

    private ArrayList m_bezierPoints = new ArrayList();
    private ArrayList m_curvePoints = new ArrayList();

	void Start () 
    {
        m_toPointPos = transform.parent.GetComponent<rsBeatController>().m_target.localPosition;
        
        // A positive z is the "no direction" marker from the chart loader. The start then sits
        // DISTANCE_BETWEEN above a target in the lower half (y < 0) and below one in the upper
        // half, so it lies toward the centre.
        if (m_rotation.z > 0)
        {
            if (m_toPointPos.y < 0)
            {
                m_fromPointPos = m_toPointPos + Vector3.up * DISTANCE_BETWEEN;
            }
            else
            {
                m_fromPointPos = m_toPointPos + Vector3.down * DISTANCE_BETWEEN;
            }
        }
        else
        {
            m_fromPointPos = m_toPointPos + m_rotation * DISTANCE_BETWEEN;
        }

        m_bezierPoints.Clear();
        m_curvePoints.Clear();
        // The ring starts small and grows toward scale 1 while the head moves.
        transform.localScale = Vector3.one * (CurvePath.CURVE_WIDTH / 125);
        transform.localPosition = m_fromPointPos;

        Quaternion q90 = Quaternion.Euler(0, 0, 90);
        // Control points sit at 35% and 65% along the straight line, pushed to opposite sides
        // along its perpendicular, which gives an S-shaped path.
        Vector3 beizerOffset1 = q90 * (m_toPointPos - m_fromPointPos).normalized * BEZIER_CURVE_OFFSET;
        Vector3 beizerOffset2 = -beizerOffset1;
        Vector3 beizerP1 = m_fromPointPos + (m_toPointPos - m_fromPointPos) * 0.35f + beizerOffset1;
        Vector3 beizerP2 = m_fromPointPos + (m_toPointPos - m_fromPointPos) * 0.65f + beizerOffset2;
        m_bezierPoints = BezierCurve.compute(new Vector3[4] { m_fromPointPos, beizerP1, beizerP2, m_toPointPos }, BEZIER_NUMBER_OF_POINT);

        // Summed polyline length over the head's travel time gives the speed: a 300-unit path over
        // 1 s moves 300 units per second.
        float totalLength = 0;
        for (int i = 0; i < m_bezierPoints.Count - 1; i++)
        {
            totalLength += Vector3.Distance((Vector3)m_bezierPoints[i], (Vector3)m_bezierPoints[i + 1]);
        }
        m_moveSpeed = totalLength / (rsDataLib.sInstance.beatTime * moveDurationRate);

        // Head and tail both restart at the first curve point.
        m_fromPointPos = m_toPointPos = (Vector3)m_bezierPoints[0];
        m_toPointIndex = 1;
        m_cursorSprite.transform.localPosition = m_fromPointPos;
        m_moveTimer = 0;
	}

    void Update()
    {
        m_moveTimer += Time.deltaTime;
        // The tail waits for the hold's length in seconds, then moves at the head's speed, so the
        // path keeps a constant time span.
        if (m_moveTimer >= m_moveDuration)
        {
            if (m_curvePoints.Count > 0)
            {
                float moveLeft = m_moveSpeed * Time.deltaTime;
                // Movement left over after reaching a point carries on toward the next point in
                // the same frame.
                while (moveLeft > 0 && m_curvePoints.Count > 0)
                {
                    Vector3 dest = (Vector3)m_curvePoints[0];
                    float distance = Vector3.Distance(m_fromPointPos, dest);
                    if (moveLeft < distance)
                    {
                        m_fromPointPos = Vector3.MoveTowards(m_fromPointPos, dest, moveLeft);
                        break;
                    }

                    moveLeft -= distance;
                    m_fromPointPos = dest;
                    m_curvePoints.RemoveAt(0);
                }
                m_cursorSprite.transform.localPosition = m_fromPointPos;
            }
            else
            {
                // Destroy takes effect at the end of the frame, so the parent is still reachable
                // on the following lines.
                this.enabled = false;
                Destroy(transform.parent.gameObject);
                if (transform.parent.GetComponent<rsBeatController>().m_target.GetComponent<rsHoldController>().isHold)
                {
                    GameObject boom = Instantiate(m_boomHold) as GameObject;
                    boom.transform.parent = transform.parent.parent;
                    boom.transform.localScale = Vector3.one;
                    boom.transform.localPosition = transform.localPosition + Vector3.forward * 20;
                }
            }
        }
        // The head advances along the Bezier points and records each one it passes for the tail to
        // follow.
        if (m_toPointIndex < m_bezierPoints.Count)
        {
            float moveLeft = m_moveSpeed * Time.deltaTime;
            while (moveLeft > 0 && m_toPointIndex < m_bezierPoints.Count)
            {
                Vector3 dest = (Vector3)m_bezierPoints[m_toPointIndex];
                float distance = Vector3.Distance(m_toPointPos, dest);
                if (moveLeft < distance)
                {
                    m_toPointPos = Vector3.MoveTowards(m_toPointPos, dest, moveLeft);
                    break;
                }

                moveLeft -= distance;
                m_toPointPos = dest;
                m_toPointIndex++;

                m_curvePoints.Add(m_toPointPos);
            }
            transform.localPosition = m_toPointPos;
            // Growth is deltaTime/ringMoveDuration per frame, capped once either axis reaches 1.
            if (transform.localScale.x < 1)
            {
                if (transform.localScale.y < 1)
                {
                    transform.localScale += Vector3.one * (Time.deltaTime / rsDataLib.sInstance.ringMoveDuration);
                }
            }
        }
        else if (!m_isPressed)
        {
            m_destroyDelay += Time.deltaTime;
            if (m_destroyDelay > rsDataLib.sInstance.ringDestroyDelay)
            {
				transform.parent.GetComponent<rsBeatController>().showResult(GestureResult.kMiss, this.gameObject, true, true, true);
            }
        }
        // Builds the drawn strip as tail, recorded points, head, adding each end only when it
        // differs from the list's first or last point. Three points with both ends distinct give
        // five vertices.
        if (m_curvePoints.Count > 0)
        {
            Vector3[] ps;
            int psOffset = 0;
            if (uUtils.equalsVector3((Vector3)m_curvePoints[m_curvePoints.Count - 1], m_toPointPos))
            {
                if (uUtils.equalsVector3((Vector3)m_curvePoints[0], m_fromPointPos))
                {
                    ps = new Vector3[m_curvePoints.Count];
                    psOffset = 0;
                }
                else
                {
                    ps = new Vector3[m_curvePoints.Count + 1];
                    ps[0] = m_fromPointPos;
                    psOffset = 1;
                }
            }
            else if (uUtils.equalsVector3((Vector3)m_curvePoints[0], m_fromPointPos))
            {
                ps = new Vector3[m_curvePoints.Count + 1];
                ps[ps.Length - 1] = m_toPointPos;
                psOffset = 0;
            }
            else
            {
                ps = new Vector3[m_curvePoints.Count + 2];
                ps[0] = m_fromPointPos;
                ps[ps.Length - 1] = m_toPointPos;
                psOffset = 1;
            }
            for (int i = 0; i < m_curvePoints.Count; i++)
            {
                ps[i + psOffset] = (Vector3)m_curvePoints[i];
            }
            m_curvePath.updateHoldPath(ps, 0, 68f, 80f);
        }
        
        //显示引导
        if (rsTutorial.ShowTutorial(m_type))
        {
            // The tutorial appears at most once per ring, when the timer enters the good window
            // around beatTime.
            if (false == m_showTutorial)
            {
                float t = uTimer.instance.timer - beatTime;
                if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD < t && t < rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD)
                {
                    m_showTutorial = true;

                    rsBeatController controller = transform.parent.GetComponent<rsBeatController>();                    

                    controller.m_tutorialSprite.spriteName = rsTutorial.ActionString(m_type);
                    controller.m_tutorialSprite.MakePixelPerfect();
                    controller.m_tutorialSprite.GetComponent<UISpriteAnimation>().enabled = true;
                    controller.m_tutorialSprite.GetComponent<TweenScale>().enabled = true;


                    rsTutorial tutorial = Instantiate(m_prefab_tutorial) as rsTutorial;
                    tutorial.transform.parent = transform.parent;
                    tutorial.transform.localScale = Vector3.one;
                    tutorial.transform.localPosition = controller.m_target.localPosition + Vector3.back * 10;
                    tutorial.init(m_type, controller, null, 0);
                }
            }
        }
    }



    /// <summary>
    /// Set by the chart loader from the beat's length in seconds, and read by rsHoldController to
    /// find the hold's end time.
    /// </summary>
    public float moveDuration
    {
        set
        {
            m_moveDuration = value;
        }
        get
        {
            return m_moveDuration;
        }
    }

	
}
