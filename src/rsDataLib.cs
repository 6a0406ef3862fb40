/*
 * Loads the rhythm chart for the selected music and turns each CSV row into a Beat record, with
 * times in seconds and positions centred on a 1250x750 design screen. It then sorts the records by
 * spawn time and spawns a beat prefab as the shared timer reaches each one. Awake sets the static
 * sInstance, scales the transform for narrow screens, requests the chart content with
 * OnAnsycLoadMusic as the callback, and loads the audio clips. The callback fills m_beatList, and
 * Update consumes that list from the front. showBeat pulls a linked partner beat out of the list
 * so that both spawn together as a double. Other controllers read beatTime, ringMoveDuration,
 * ringDestroyDelay and the self-incrementing depth counters through sInstance.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class rsDataLib : MonoBehaviour 
{
    public static float BEAT_RADUIS = 80.5f;
    /// <summary>
    /// Chart coordinates are given in this design resolution; half of each dimension is subtracted
    /// so that chart points become offsets from the screen centre.
    /// </summary>
    public static float STANDARD_SCREEN_WIDTH = 1250;
    public static float STANDARD_SCREEN_HEIGHT = 750;

    /// <summary>
    /// Multiplier applied to the chart's length column when it is converted from beats to seconds.
    /// </summary>
    public static float BEAT_PER_LENGTH = 1;

    public static float SCALE_BETWEEN_TIMER = 0.05f;
 
    /// <summary>
    /// Fraction of a beat between hold combo ticks; it is also the divisor when maxCombo is derived
    /// from a beat's length.
    /// </summary>
    public static float CHECK_COMBO_BEAT_WHEN_TOUCH = 0.5f;
    /// <summary>
    /// Tolerance, in beats, around a hold's end time within which a lost touch still counts as
    /// held.
    /// </summary>
    public static float CHECK_BEAT_WHEN_END = 1;

    public rsBeatController m_prefab_tap;
    public rsBeatController m_prefab_hold;
    public rsBeatController m_prefab_slide;
    public rsBeatController m_prefab_arrow;
    public rsBeatController m_prefab_arrowNew;

	[HideInInspector]
	public AudioClip m_audioArrow;
	[HideInInspector]
	public AudioClip m_audioBitap;
	[HideInInspector]
	public AudioClip m_audioLong;
	[HideInInspector]
    public AudioClip m_audioPerfect;
	
    /// <summary>
    /// Assigned in Awake; other components dereference it, so this object must wake before they use
    /// it.
    /// </summary>
    public static rsDataLib sInstance;

    /// <summary>
    /// Holds chart beats sorted by ascending m_startTime once loading finishes; Update removes from
    /// index 0, and showBeat removes linked partners from anywhere in the list.
    /// </summary>
    private ArrayList m_beatList = new ArrayList();
    private float m_beatTime;
    /// <summary>
    /// Each read of beatDepth first subtracts 10, so the first value handed out is 99990, then
    /// 99980, and so on.
    /// </summary>
    private int m_beatDepth = 100000;
    /// <summary>
    /// Starts at 0, and each read of zDepth adds 0.1 before returning.
    /// </summary>
    private float m_zDepth;

    private float m_ringMoveDuration; 
    private float m_ringDestroyDelay; 

    void Awake()
    { 
        sInstance = this;
        
        // Scaling runs before the chart loads, so every beat later parented here inherits the
        // scale.
        adjustScale();
        ansycLoad();
        loadAudio();
    }

    private void adjustScale()
    {
        // Only screens narrower than the ratio shrink, by r*0.6: a 4:3 screen (r=1.333) gives 0.8,
        // while 16:9 (r=1.778) keeps scale 1. The factor is about 0.996 at the threshold, so the
        // step is small.
        float r = (float)Screen.width / Screen.height;
        if (r < 1.66f)
        {
            float d = r * 0.600f;
            this.transform.localScale = new Vector3(d, d, 1.000f);
        }
    }

    private void ansycLoad()
    {
        Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        music.GetPUContent(OnAnsycLoadMusic);
    }

    void OnAnsycLoadMusic(string rhythm)
    {
        // Static counters shared by all beat controllers are reset before the new chart is built.
        rsBeatController.sContinuousPerfectCount = 0;
        // int.Parse throws if this game define is not an integer string.
        rsBeatController.sNumOfTranslateToCriticle = int.Parse(GameDefine.GetGameDefine(56));

        //引导信息全局清零
        rsTutorial.ResetAll();

        m_beatList.Clear();
        // Seconds per beat: a BPM of 120 gives 0.5 s.
        m_beatTime = 60f / GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId).BPM;
        ScoreConfig.fMusicDiffFactor = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId).MusicFactor;
        m_ringMoveDuration = m_beatTime * rsRingController.moveDurationRate;
        m_ringDestroyDelay = rsResultController.RESULT_TIMER_AFTER_BEAT_GOOD;

        string[] rowArray;

        // Splitting on both '\r' and '\n' with RemoveEmptyEntries accepts CRLF and LF files and
        // drops blank lines.
        rowArray = rhythm.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Starts at 1 to skip the header row.
        for (int i = 1; i < rowArray.Length; i++)
        {
            // Because empty entries are removed, an empty column shifts later values left, and the
            // row then counts as short.
            string[] colArray = rowArray[i].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            // A malformed row is logged; a row missing columns is skipped so the rest of the chart
            // still loads.
            if (colArray.Length != 8)
            {
                Debug.LogError("The row " + i + " format is error.");
                // A row with more than eight columns is logged but still parsed from its first
                // eight.
                if (colArray.Length < 8)
                {
                    continue;
                }
            }
            Beat beat = new Beat();
            // InvariantCulture makes '.' the decimal separator whatever the device locale.
            beat.m_beat = float.Parse(colArray[0].Trim(), CultureInfo.InvariantCulture);
            // The chart's type index is shifted up by one to match the enum; a value that lands on
            // kArrow is remapped to kArrowNew on the next line.
            beat.m_type = (rsBeatController.Type)int.Parse(colArray[1].Trim()) + 1;
            if (beat.m_type == rsBeatController.Type.kArrow)
            {
                beat.m_type = rsBeatController.Type.kArrowNew;
            }
            // Converts a top-left, y-down chart point to a centred, y-up one: (625, 375) becomes
            // (0, 0), and (0, 0) becomes (-625, 375).
            beat.m_targetPos = new Vector2(float.Parse(colArray[2].Trim(), CultureInfo.InvariantCulture) - STANDARD_SCREEN_WIDTH / 2, STANDARD_SCREEN_HEIGHT / 2 - float.Parse(colArray[3].Trim(), CultureInfo.InvariantCulture));
            // Length in beats becomes seconds: 2 beats at 0.5 s per beat gives 1 s.
            beat.m_moveDuration = float.Parse(colArray[4].Trim(), CultureInfo.InvariantCulture) * m_beatTime * BEAT_PER_LENGTH;
            string[] rotArray = colArray[5].Trim().Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            // With fewer than two parts, z = 10000 marks "no direction", which
            // rsHoldRingController detects through a positive z. With four parts x1:y1:x2:y2, the
            // direction is (x2-x1, y1-y2), with y flipped as for positions, then normalized. Any
            // other count leaves m_rotate at Vector3.zero.
            if (rotArray.Length < 2)
            {
                beat.m_rotate = new Vector3(0, 0, 10000);
            }
            else if (rotArray.Length == 4)
            {
                beat.m_rotate = new Vector3(float.Parse(rotArray[2], CultureInfo.InvariantCulture) - float.Parse(rotArray[0], CultureInfo.InvariantCulture), float.Parse(rotArray[1], CultureInfo.InvariantCulture) - float.Parse(rotArray[3], CultureInfo.InvariantCulture), 0).normalized;
            }
            // Beat number of a partner beat; a value above 0 makes showBeat spawn the partner
            // together with this one.
            beat.m_linkBeat = float.Parse(colArray[6].Trim(), CultureInfo.InvariantCulture);
            string[] pointArray = colArray[7].Trim().Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Values are read in x:y pairs, so an odd trailing value is ignored; each pair gets
            // the same centring as the target position.
            for (int j = 0; j < pointArray.Length / 2; j++)
            {
                Vector3 point = new Vector3(float.Parse(pointArray[j * 2].Trim(), CultureInfo.InvariantCulture) - STANDARD_SCREEN_WIDTH / 2, STANDARD_SCREEN_HEIGHT / 2 - float.Parse(pointArray[j * 2 + 1].Trim(), CultureInfo.InvariantCulture), 0);
                beat.m_points.Add(point);
            }
            if (beat.m_type == rsBeatController.Type.kSlide || beat.m_type == rsBeatController.Type.kHold)
            {
                // Ticks for holds and slides are 1 + floor((length - 0.1) / 0.5). A length of 2
                // beats gives 1 + floor(3.8) = 4, and 0.5 gives 1. The 0.1 keeps an exact multiple
                // from adding a tick: a length of 1 gives 2, not 3.
                beat.m_maxCombo = 1 + (int)Mathf.Floor((float.Parse(colArray[4].Trim(), CultureInfo.InvariantCulture) - 0.1f) / CHECK_COMBO_BEAT_WHEN_TOUCH);
            }
            else
            {
                beat.m_maxCombo = 1;
            }
            // Spawn time is the beat time minus the ring's travel time, so the ring reaches its
            // target exactly on the beat.
            beat.m_startTime = beat.m_beat * m_beatTime - m_ringMoveDuration;
            m_beatList.Add(beat);
        }

        // Update assumes ascending start times, so sorting must happen before any frame consumes
        // the list.
        sort();
        m_beatList.TrimToSize();

        SimScore.Calculate(m_beatList);
    }

    public float beatTime { get { return m_beatTime; } }

    public float ringMoveDuration { get { return m_ringMoveDuration; } }

    public float ringDestroyDelay { get { return m_ringDestroyDelay; } }

    /// <summary>
    /// Reading this property changes state, so a caller should read it once per object.
    /// </summary>
    public int beatDepth 
    {
        get 
        {
            m_beatDepth -= 10;
            return m_beatDepth;
        }
    }

    public float zDepth 
    {
        get 
        {
            m_zDepth+=0.1f;
            return m_zDepth;
        }
    }

    private void loadAudio ()
    {
		// The `as` cast yields null if the loaded resource is missing or is not an AudioClip.
		m_audioArrow = ResManager.Load ("Audio/arrow")as AudioClip;
        m_audioBitap = ResManager.Load("Audio/BiTap") as AudioClip;
        m_audioLong = ResManager.Load("Audio/Long") as AudioClip;
        m_audioPerfect = ResManager.Load("Audio/perfect") as AudioClip;
    }

    /// <summary>
    /// 排序
    /// </summary>
    private void sort ()
    {
        // Insertion sort with a strict comparison, so beats with equal start times keep their
        // chart order; an already ordered chart costs one comparison per element.
        for (int i = 1; i < m_beatList.Count; i++)
        {
            for (int j = i; j > 0; j--)
            {
                Beat beat1 = (Beat)m_beatList[j];
                Beat beat2 = (Beat)m_beatList[j - 1];
                if (beat1.m_startTime < beat2.m_startTime)
                {
                    Beat tempBeat = beat1;
                    m_beatList[j] = beat2;
                    m_beatList[j - 1] = tempBeat;
                }
                else
                {
                    break;
                }
            }
        }
    }

    void Update () 
    {
        // At most one beat leaves the list per frame.
        if (m_beatList.Count > 0)
        {
            Beat beat = (Beat)m_beatList[0];
            if (uTimer.instance.timer >= beat.m_startTime)
            {
                m_beatList.RemoveAt(0);
                // The removed beat is spawned only if the timer is still less than 0.1 s past the
                // next beat's start. For example, if the next beat starts at 4.8 and the timer
                // reads 5.0, the earlier beat is dropped without appearing.
                if (m_beatList.Count == 0 || uTimer.instance.timer < ((Beat)m_beatList[0]).m_startTime + 0.1f)
                {
                    showBeat(beat);
                }
            }
        }
    }

    /// <summary>
    /// Plain per-beat record built by OnAnsycLoadMusic; each instance gets its own m_points list.
    /// </summary>
    public class Beat 
    {
        public rsBeatController.Type m_type;
        public float m_beat;
        public float m_startTime;
        public Vector2 m_targetPos;
        public ArrayList m_points = new ArrayList();
        public int m_maxCombo;
        public float m_moveDuration;
        public Vector3 m_rotate;
        public float m_linkBeat;
    }

    /// <summary>
    /// Spawns the prefab that matches beat.m_type under this transform and configures its ring. It
    /// first spawns a linked partner so that controller can be passed to init as bpc.
    /// </summary>
    private rsBeatController showBeat(Beat beat, bool isDouble = false)
    {
        rsBeatController bpc = null;
        // The first remaining beat whose number approximately equals m_linkBeat is removed and
        // moved to this beat's time. Its start time is recomputed, using its own duration if it is
        // a hold. It is then spawned recursively as a double, so a partner with its own link
        // chains further.
        if (beat.m_linkBeat > 0)
        {
            for (int i = 0; i < m_beatList.Count; i++)
            {
                Beat dbeat = (Beat)m_beatList[i];
                if (Mathf.Approximately(dbeat.m_beat, beat.m_linkBeat))
                {
                    m_beatList.RemoveAt(i);
                    dbeat.m_beat = beat.m_beat;
                    if (dbeat.m_type == rsBeatController.Type.kHold)
                    {
                        dbeat.m_startTime = dbeat.m_beat * m_beatTime - dbeat.m_moveDuration;
                    }
                    else
                    {
                        dbeat.m_startTime = dbeat.m_beat * m_beatTime - m_ringMoveDuration;
                    }
                    bpc = showBeat(dbeat, true);
                    isDouble = true;
                    break;
                }
            }
        }

        // The next position is read after any partner has been removed, and it falls back to this
        // beat's own target when the list is empty.
        Vector2 nextPos = beat.m_targetPos;
        if (m_beatList.Count > 0)
        {
            Beat nextBeat = (Beat)m_beatList[0];
            nextPos = nextBeat.m_targetPos;
        }

        if (beat.m_type == rsBeatController.Type.kTap)
        {
            rsBeatController tbc = Instantiate(m_prefab_tap) as rsBeatController;

            tbc.transform.parent = this.transform;
            tbc.transform.localScale = Vector3.one;

            tbc.m_isDoubleTap = isDouble;
            tbc.init(beat.m_targetPos, nextPos, bpc);
            tbc.m_ring.beatTime = beat.m_beat * this.beatTime;
            tbc.m_ring.rotation = beat.m_rotate;

            return tbc;
        }
        else if (beat.m_type == rsBeatController.Type.kHold)
        {
            rsBeatController hbc = Instantiate(m_prefab_hold) as rsBeatController;

            hbc.transform.parent = this.transform;
            hbc.transform.localScale = Vector3.one;

            hbc.m_isDoubleTap = isDouble;

            hbc.init(beat.m_targetPos, nextPos, bpc);
            hbc.m_ring.beatTime = beat.m_beat * this.beatTime;
            hbc.m_ring.maxCombo = beat.m_maxCombo;
            hbc.m_ring.rotation = beat.m_rotate;
            ((rsHoldRingController)hbc.m_ring).moveDuration = beat.m_moveDuration;

            return hbc;
        }
        else if (beat.m_type == rsBeatController.Type.kSlide)
        {
            rsBeatController lbc = Instantiate(m_prefab_slide) as rsBeatController;

            lbc.transform.parent = this.transform;
            lbc.transform.localScale = Vector3.one;

            lbc.m_isDoubleTap = isDouble;
            lbc.init(beat.m_targetPos, nextPos, bpc);
            // A slide needs at least one point, because the ring target is set to the last point.
            lbc.m_target.GetComponent<rsSlideController>().init(beat.m_points, beat.m_moveDuration, beat.m_beat);

            lbc.m_ring.beatTime = beat.m_beat * this.beatTime;
            lbc.m_ring.maxCombo = beat.m_maxCombo;
            lbc.m_ring.rotation = beat.m_rotate;
            lbc.m_ring.targetPos = (Vector3)beat.m_points[beat.m_points.Count - 1];

            return lbc;
        }
        else if (beat.m_type == rsBeatController.Type.kArrow)
        {
            rsBeatController abc = Instantiate(m_prefab_arrow) as rsBeatController;

            abc.transform.parent = this.transform;
            abc.transform.localScale = Vector3.one;

            abc.m_ring.beatTime = beat.m_beat * this.beatTime;
            abc.m_target.GetComponent<rsArrowController>().init((Vector3)beat.m_targetPos, (Vector3)beat.m_points[0], (Vector3)beat.m_points[beat.m_points.Count - 1]);

            return abc;
        }
        else if (beat.m_type == rsBeatController.Type.kArrowNew)
        {
            rsBeatController abc = Instantiate(m_prefab_arrowNew) as rsBeatController;

            abc.transform.parent = this.transform;
            abc.transform.localScale = Vector3.one;

            abc.m_isDoubleTap = isDouble;
            abc.init(beat.m_targetPos, nextPos, bpc);
            abc.m_ring.beatTime = beat.m_beat * this.beatTime;
            abc.m_ring.rotation = beat.m_rotate;
            abc.m_target.GetComponent<rsArrowNewController>().init((Vector3)beat.m_targetPos, (Vector3)beat.m_points[0], (Vector3)beat.m_points[beat.m_points.Count - 1]);

            return abc;
        }

        // Types without a branch spawn nothing and return null.
        return null;
    }
}
