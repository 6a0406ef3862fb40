/*
 * Moves an approach ring along a cubic Bezier path toward its parent beat's target, growing it
 * from near-zero scale. If the ring arrives and stays unpressed past a delay, it reports a miss
 * through the parent beat. Start picks the start point by beat type, samples the curve into a
 * point list, and derives speeds so the trip lasts beatTime times moveDurationRate. Update
 * consumes that list front to back. With IS_MOVE_TWO_SEPERATE the last stretch near the target
 * uses its own slower speed. Start reads rotation and targetPos, so those matter only if set
 * before it runs.
 */
using UnityEngine;
using System.Collections;
/// <summary>
///  ring 运行定义 
/// </summary>
public class rsRingController : MonoBehaviour
{
    /// <summary>
    /// Distance in local units from the target to the ring's start point.
    /// </summary>
    public static float DISTANCE_BETWEEN = 500;
    /// <summary>
    /// Number of sampled points BezierCurve.compute returns for the path.
    /// </summary>
    public static int BEZIER_NUMBER_OF_POINT = 20;
    /// <summary>
    /// Sideways push applied in opposite directions to the two inner control points, bending the
    /// path into an S.
    /// </summary>
    public static int BEZIER_CURVE_OFFSET = 60;
    /// <summary>
    /// Travel time of the ring in beats, before any push-map scaling.
    /// </summary>
    public static float MOVE_DURATION_RATE = 3;
    /// <summary>
    /// Radius around the target inside which the split mode switches to the slow speed.
    /// </summary>
    public static float MOVE_SLOW_DISTANCE = 78;
    public static float MOVE_SLOW_TIME_BEAT = 0.5f;//谱面滑动动画持续时间
    /// <summary>
    /// In degrees, applied to slides.
    /// </summary>
    public static float APPEAR_ANGLE = 45;//从哪个地方出现的角度

    public rsBeatController.Type m_type;
    public GameObject m_prefab_particle;
    public rsTutorial m_prefab_tutorial;

    /// <summary>
    /// Filled in Awake from the particle prefab's child and stopped right away.
    /// </summary>
    [HideInInspector]
    public ParticleSystem m_loopParticle;

    public static bool IS_MOVE_TWO_SEPERATE = false;

    /// <summary>
    /// Remaining waypoints; Update removes points as they are reached, and an empty list means the
    /// ring has arrived.
    /// </summary>
    protected ArrayList m_curveList = new ArrayList();
    protected Vector3 m_targetPos;
    protected float m_firstSpeed;
    protected float m_secondSpeed;
    /// <summary>
    /// List size at which the slow phase begins; Update uses the slow speed once the remaining
    /// count drops below it.
    /// </summary>
    protected int m_secondLineCount = 0;

    protected Vector3 m_rotation = Vector3.zero;
    protected int m_maxCombo = 1;
    protected bool m_isPressed;
    /// <summary>
    /// Time accumulated after arrival while unpressed, compared against ringDestroyDelay.
    /// </summary>
    protected float m_destroyDelay = 0;

    protected float m_beatTime;
    /// <summary>
    /// Ensures the tutorial is spawned at most once per ring.
    /// </summary>
    protected bool m_showTutorial = false;
    /// <summary>
    /// awake
    /// </summary>
    void Awake()
    {
        if ( null != m_prefab_particle )
        {
            // The particle sits 10 units toward the camera side of the ring, and stays stopped
            // until something else plays it.
            GameObject obj = Instantiate(m_prefab_particle) as GameObject;
            obj.transform.parent = transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.back * 10;

            m_loopParticle = obj.GetComponentInChildren<ParticleSystem>();
            m_loopParticle.Stop();
        }
    }

    void Start()
    {
        // The target position is in the parent's local space, which requires the parent to carry
        // an rsBeatController.
        Vector3 target = (transform.parent.GetComponent(typeof(rsBeatController)) as rsBeatController).m_target.localPosition;

        Vector3 startPos = Vector3.zero;

        // A positive rotation z means a vertical approach. The ring starts 500 above a target in
        // the lower half (y < 0), or 500 below otherwise. Otherwise rotation is used as a
        // direction: (1,0,0) starts it 500 to the right. Hold and arrow leave startPos at zero,
        // the parent's origin.
        if (m_type == rsBeatController.Type.kTap|| m_type == rsBeatController.Type.kArrowNew)
        {
            if (m_rotation.z > 0)
            {
                if (target.y < 0)
                {
                    startPos = target + Vector3.up * DISTANCE_BETWEEN;
                }
                else
                {
                    startPos = target + Vector3.down * DISTANCE_BETWEEN;
                }
            }
            else
            {
                startPos = target + m_rotation * DISTANCE_BETWEEN;
            }
        }
        else if (m_type == rsBeatController.Type.kHold)
        {

        }
        else if (m_type == rsBeatController.Type.kSlide)
        {
            if (m_rotation.z > 0)
            {
                // The ring starts along the target-to-targetPos direction rotated by APPEAR_ANGLE.
                Vector3 dir = (m_targetPos - target).normalized;
                startPos = target + Quaternion.Euler(0, 0, APPEAR_ANGLE) * dir * DISTANCE_BETWEEN;
            }
            else
            {
                startPos = target + m_rotation * DISTANCE_BETWEEN;
            }
        }
        else if (m_type == rsBeatController.Type.kArrow)
        {

        }

        m_curveList.Clear();
        // Starts almost invisible; Update grows the scale while the ring moves.
        transform.localScale = Vector3.one * 0.01f;
        transform.localPosition = startPos;
        // Rotating the path direction 90 degrees gives the sideways offset. From (0,500) to (0,0),
        // the offset is (60,0), so p1 = (60,325) and p2 = (-60,175).
        Vector3 offset = Quaternion.Euler(0, 0, 90) * (target - startPos).normalized * BEZIER_CURVE_OFFSET;
        Vector3 p1 = startPos + (target - startPos) * 0.35f + offset;
        Vector3 p2 = startPos + (target - startPos) * 0.65f - offset;
        m_curveList = BezierCurve.compute(new[] { startPos, p1, p2, target }, BEZIER_NUMBER_OF_POINT);

        if (IS_MOVE_TWO_SEPERATE)
        {
            float totalLength = 0;
            float secondLength = 0;
            bool firstLine = true;

            // Sums segment lengths until the first point within MOVE_SLOW_DISTANCE of the target.
            // That index fixes m_secondLineCount, and the first speed spreads the first length
            // over all but MOVE_SLOW_TIME_BEAT beats. The rest becomes secondLength. With beatTime
            // 0.5 and rate 3, the first part takes 1.25 and the slow part 0.25.
            for (int i = 0; i < m_curveList.Count - 1; ++i)
            {
                if (firstLine)
                {
                    if (Vector3.Distance((Vector3)m_curveList[i], target) > MOVE_SLOW_DISTANCE)
                    {
                        totalLength += Vector3.Distance((Vector3)m_curveList[i], (Vector3)m_curveList[i + 1]);
                    }
                    else
                    {
                        m_secondLineCount = m_curveList.Count - i;
                        m_firstSpeed = totalLength / (rsDataLib.sInstance.beatTime * (moveDurationRate - MOVE_SLOW_TIME_BEAT));
                        firstLine = false;
                        secondLength += Vector3.Distance((Vector3)m_curveList[i], (Vector3)m_curveList[i + 1]);
                    }
                }
                else
                {
                    secondLength += Vector3.Distance((Vector3)m_curveList[i], (Vector3)m_curveList[i + 1]);
                    if (m_curveList.Count - 2 == i)
                    {
                        // Set on the last segment index, once the whole slow stretch has been
                        // summed.
                        m_secondSpeed = secondLength / (rsDataLib.sInstance.beatTime * MOVE_SLOW_TIME_BEAT);
                    }
                }
            }
        }
        else
        {
            float totalLength = 0;

            for (int i = 0; i < m_curveList.Count - 1; ++i)
            {
                totalLength += Vector3.Distance((Vector3)m_curveList[i], (Vector3)m_curveList[i + 1]);
            }
            // Constant speed over the whole path: a 600-long path with beatTime 0.5 and rate 3
            // gives 600 / 1.5 = 400 per second.
            m_firstSpeed = totalLength / (rsDataLib.sInstance.beatTime * moveDurationRate);
        }
    }

    void Update()
    {
        if (m_curveList.Count > 0)
        {
            if (IS_MOVE_TWO_SEPERATE)
            {
                Vector3 target = (Vector3)m_curveList[0];
                // Split mode advances toward at most one point per frame and removes it only once
                // reached.
                if (m_curveList.Count < m_secondLineCount)
                {
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, m_secondSpeed * Time.deltaTime);
                }
                else
                {   
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, m_firstSpeed * Time.deltaTime);
                }
                if (uUtils.equalsVector3(target, transform.localPosition))
                {
                    m_curveList.RemoveAt(0);
                }
            }
            else
            {
                // Spends the whole frame's distance across as many points as it covers, carrying
                // leftover distance forward so large frames neither stall nor overshoot the curve.
                float distance = m_firstSpeed * Time.deltaTime;
                while (distance > 0 && m_curveList.Count > 0)
                {
                    Vector3 target = (Vector3)m_curveList[0];
                    float restDistance = Vector3.Distance(transform.localPosition, target);
                    if (distance < restDistance)
                    {
                        transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, distance);
                        break;
                    }
                    else
                    {
                        distance -= restDistance;
                        transform.localPosition = target;
                        m_curveList.RemoveAt(0);
                    }
                }
            }

            // ring scale

            if (transform.localScale.x < 1)
            {
                // Grows by 1/ringMoveDuration per second only while both axes are below 1 and
                // points remain, so the final scale can slightly exceed 1.
                if (transform.localScale.y < 1)
                {
                    transform.localScale += Vector3.one * (Time.deltaTime / rsDataLib.sInstance.ringMoveDuration);
                }
            }
        }
        else
            if (false == m_isPressed)
            {
                // Once the path is used up, an unpressed ring waits ringDestroyDelay and then
                // reports a miss on its parent beat, marked first and with sound.
                m_destroyDelay += Time.deltaTime;
                if (m_destroyDelay > rsDataLib.sInstance.ringDestroyDelay)
                {
                    (transform.parent.GetComponent(typeof(rsBeatController)) as rsBeatController).showResult(GestureResult.kMiss, (transform.parent.GetComponent(typeof(rsBeatController)) as rsBeatController).m_target.gameObject, true, true, true);
                }
            }

        // show tutorial at here
        if (rsTutorial.ShowTutorial(m_type))
        {
            // Checked every frame whether or not the ring has arrived, and fires once the timer
            // enters the good window.
            if (!m_showTutorial)
            {
                float resultTime = uTimer.instance.timer - beatTime;
                // The window is open at both ends: a beat at 10.0 triggers for timer values
                // strictly between 9.5625 and 10.4375.
                if (-rsResultController.RESULT_TIMER_BEFORE_BEAT_GOOD < resultTime
                    && rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD > resultTime)
                {
                    m_showTutorial = true;
                    rsBeatController bc = (transform.parent.GetComponent(typeof(rsBeatController)) as rsBeatController);
                    bc.m_tutorialSprite.spriteName = rsTutorial.ActionString(m_type);
                    bc.m_tutorialSprite.MakePixelPerfect();
                    (bc.m_tutorialSprite.GetComponent(typeof(UISpriteAnimation)) as UISpriteAnimation).enabled = true;
                    (bc.m_tutorialSprite.GetComponent(typeof(TweenScale)) as TweenScale).enabled = true;
                    if (null != bc.m_tutorialArrowGO)
                    {
                        bc.m_tutorialArrowGO.SetActive(true);
                        // Aligns the hint arrow with the beat target's rotation.
                        bc.m_tutorialArrowGO.transform.localEulerAngles = bc.m_target.localEulerAngles;
                    }
                    rsTutorial _tutorial = Instantiate(m_prefab_tutorial) as rsTutorial;
                    _tutorial.transform.parent = transform.parent;
                    _tutorial.transform.localScale = Vector3.one;
                    // The tutorial sits on the beat target, 10 units toward the camera.
                    _tutorial.transform.localPosition = bc.m_target.localPosition + Vector3.back * 10;
                    if (m_type == rsBeatController.Type.kSlide)
                    {
                        rsSlideController target = (bc.m_target.GetComponent(typeof(rsSlideController)) as rsSlideController);
                        // Slides replay the slide's own bezier points at its move speed.
                        _tutorial.init(m_type, bc, target.bezierPoints, target.moveSpeed);
                    }
                    else if (m_type == rsBeatController.Type.kArrowNew)
                    {
                        rsArrowNewController target = (bc.m_target.GetComponent(typeof(rsArrowNewController)) as rsArrowNewController);
                        // New arrows get a two-point path 150 long in the direction of up rotated
                        // by the target's z angle: at 90 degrees, (-sin, cos) points left.
                        float angle = Mathf.Deg2Rad * target.transform.localEulerAngles.z;
                        ArrayList points = new ArrayList();
                        points.Add(_tutorial.transform.localPosition);
                        points.Add(_tutorial.transform.localPosition + 150 * new Vector3(-Mathf.Sin(angle), Mathf.Cos(angle), 0));
                        _tutorial.init(m_type, bc, points, 1500);
                    }
                    else
                    {
                        // Other types get no path or speed.
                        _tutorial.init(m_type, bc, null, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set by outside code; while true, an arrived ring never reports a miss.
    /// </summary>
    public bool isPressed
    {
        get { return m_isPressed; }
        set { m_isPressed = value; }
    }

    /// <summary>
    /// Write-only; only the slide start point in Start reads it.
    /// </summary>
    public Vector3 targetPos
    {
        set { m_targetPos = value;}
    }
    
    public float beatTime
    {
        get { return m_beatTime; }
        set { m_beatTime = value; }
    }

    public Vector3 rotation
    {
        get { return m_rotation; }
        set { m_rotation = value; }
    }

    public int maxCombo
    {
        get { return m_maxCombo; }
        set { m_maxCombo = value; }
    }

    /// <summary>
    /// Push-map stages scale the travel beats: an m_moveRate of 0.5 turns 3 beats into 1.5.
    /// </summary>
    public static float moveDurationRate
    {
        get
        {
            if(dgDefine.IsPushMap)
            {
                return MOVE_DURATION_RATE * dgDefine.PushMapStage.m_moveRate;
            }
            else
            {
                return MOVE_DURATION_RATE;
            }
        }

    }


}
