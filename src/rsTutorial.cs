/*
 * Decides when to show a tutorial hint for each beat type and plays it. Static counters, indexed
 * by the type's integer value, count successes in this session. Reaching the threshold, 3 for tap
 * and 2 for any other type, saves the type as learned in PlayerPrefs and makes ShowTutorial return
 * false. ResetAll reloads the counters from those saved flags. An instance first steps through a
 * short sprite animation in Update, then walks the points given to init at the given speed.
 */
using UnityEngine;
using System.Collections;

public class rsTutorial : MonoBehaviour
{
    public static string PLAYER_PREFS_PREFIX = "Tutorial_";
    public UISprite m_sprite;

    /// <summary>
    /// Six slots indexed by (int)type; ResetAll fills slots 1 to 5, so type values must stay within
    /// 0 to 5.
    /// </summary>
    private static int[] sTutorialCount = new int[6];

    private rsBeatController.Type m_type;

    private string[] m_aniSpriteName;
    private float m_aniTimer;
    private float m_aniDuration;
    private int m_aniIndex;

    private ArrayList m_pointsList = new ArrayList();
    private float m_moveSpeed;
    private rsBeatController m_beatController;

    private static bool IsTutorial(rsBeatController.Type type)
    {
        // The key is the prefix plus the enum name, such as Tutorial_kTap; a missing key or any
        // value other than 1 means not learned.
        string key = PLAYER_PREFS_PREFIX + type.ToString();
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key) == 1;
        }
        return false;
    }

    public static void ResetAll()
    {
        for (int i = 1; i < 6; ++i)
        {
            if (IsTutorial((rsBeatController.Type)i))
            {
                // The value 10 puts a learned type above both thresholds, and because Success
                // saves only on an exact match, later successes from 11 upward never save again.
                sTutorialCount[i] = 10;
            }
            else
            {
                sTutorialCount[i] = 0;
            }
        }
    }

    public static bool ShowTutorial(rsBeatController.Type type)
    {
        if (type == rsBeatController.Type.kTap)
        {
            if (sTutorialCount[(int)type] >= 3)
            {
                return false;
            }
        }
        else
        {
            if (sTutorialCount[(int)type] >= 2)
            {
                return false;
            }
        }
        return true;
    }

    public static void Success(rsBeatController.Type type)
    {
        // The count goes up first and is then compared, so a tap at 2 becomes 3 on this call and
        // is saved.
        ++sTutorialCount[(int)type];

        if (type == rsBeatController.Type.kTap)
        {
            if (sTutorialCount[(int)type] == 3)
            {
                PlayerPrefs.SetInt(PLAYER_PREFS_PREFIX + type.ToString(), 1);
                PlayerPrefs.Save();
            }
        }
        else
        {
            if (sTutorialCount[(int)type] == 2)
            {
                PlayerPrefs.SetInt(PLAYER_PREFS_PREFIX + type.ToString(), 1);
                PlayerPrefs.Save();
            }
        }
        
    }

    public static void Failed(rsBeatController.Type type)
    {
        // Progress resets to zero only while the hint is still being shown; a type past its
        // threshold keeps its count.
        if (ShowTutorial(type))
        {
            sTutorialCount[(int)type] = 0;
        }
    }
    /// <summary>
    /// kArrow and kArrowNew share one sprite name, and a type not listed gives an empty string.
    /// </summary>
    public static string ReadyString(rsBeatController.Type type)
    {
        switch(type)
        {
            case rsBeatController.Type.kTap:
                return "tap_ready";
            case rsBeatController.Type.kSlide:
                return "slide_ready";
            case rsBeatController.Type.kHold:
                return "hold_ready";
            case rsBeatController.Type.kArrow:
            case rsBeatController.Type.kArrowNew:
                return "arrow_ready";
        }
        return string.Empty;
    }

     public static string ActionString(rsBeatController.Type type)
    {
        switch(type)
        {
            case rsBeatController.Type.kTap:
                return "tap_ani_1";
            case rsBeatController.Type.kSlide:
                return "slide_ani_1";
            case rsBeatController.Type.kHold:
                return "hold_ani_1";
            case rsBeatController.Type.kArrow:
            case rsBeatController.Type.kArrowNew:
                return "arrow_ani_1";
        }
        return string.Empty;
    }

     /// <summary>
     /// points is read only for slide and arrow types, where it must not be null. Each point keeps
     /// its x and y but takes this object's z, so the walk stays in one plane.
     /// </summary>
     public void init(rsBeatController.Type type, rsBeatController beat, ArrayList points = null, float moveSpeed = 0)
     {
         m_aniTimer = 0;
         m_type = type;
         switch(type)
         {
             case rsBeatController.Type.kTap:
                 m_aniDuration = 0.1f;
                 m_aniSpriteName = new string[] { "Tutorial3", "Tutorial4", "Tutorial5", "Tutorial4", "Tutorial3" };
                 break;
             case rsBeatController.Type.kHold:
                 m_aniDuration = 0.1f;
                 m_aniSpriteName = new string[] { "Tutorial3", "Tutorial4", "Tutorial5" };
                 break;
             case rsBeatController.Type.kSlide:
                 m_aniDuration = 0.05f;
                 m_aniSpriteName = new string[] { "Tutorial3", "Tutorial4", "Tutorial5" };
                 m_beatController = beat;
                 m_moveSpeed = moveSpeed;
                 foreach(Vector3 v3 in points)
                 {
                     m_pointsList.Add(new Vector3(v3.x, v3.y, transform.localPosition.z));
                 }
                 break;
             case rsBeatController.Type.kArrow:
             case rsBeatController.Type.kArrowNew:
                 m_aniDuration = 0.05f;
                 m_aniSpriteName = new string[] { "Tutorial3", "Tutorial4", "Tutorial5" };
                  m_beatController = beat;
                 m_moveSpeed = moveSpeed;
                 foreach(Vector3 v3 in points)
                 {
                     m_pointsList.Add(new Vector3(v3.x, v3.y, transform.localPosition.z));
                 }                 
                 break;
             default:
                 break;
         }
         m_sprite.spriteName = m_aniSpriteName[0];
         m_sprite.MakePixelPerfect();
    }
	// Update is called once per frame
	void Update ()
    {
        // Frames advance once m_aniTimer passes m_aniDuration, so the five tap frames at 0.1 s
        // take about half a second. After the last frame the index equals the length, and the
        // final sprite stays.
        if (m_aniIndex < m_aniSpriteName.Length)
        {
            m_aniTimer = m_aniTimer + Time.deltaTime;
            if (m_aniTimer > m_aniDuration)
            {                
                m_aniTimer = 0;
                ++m_aniIndex;
                if (m_aniIndex < m_aniSpriteName.Length)
                {
                    m_sprite.spriteName = m_aniSpriteName[m_aniIndex];
                    m_sprite.MakePixelPerfect();
                }
            }
        }
        else
        {
            if (m_pointsList.Count > 0)
            {
                // A slide hint moves only while its ring is held; other types move at once.
                if (m_beatController.m_ring.isPressed || m_beatController.m_type != rsBeatController.Type.kSlide)
                {
                    float distance = m_moveSpeed * Time.deltaTime;
                    Vector3 v3 = (Vector3)m_pointsList[0];
                    // MoveTowards stops on the point, so distance left over is not carried to the
                    // next point as in rsSlideController; the point is dropped once it is reached.
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, v3, distance);
                    if (uUtils.equalsVector3(transform.localPosition, v3))
                    {
                        m_pointsList.RemoveAt(0);
                    }                    
                }
            }
        }
	}
}
