/*
 * One falling block of tap notes. initWithSection creates a tap for each non-empty cell. Line i
 * sits i × 110 above the section origin, and column j uses a fixed x of −450, −250, 250 or 450.
 * Update moves the section down at its speed and destroys it once no tap children remain.
 * tpTapManager stores each judged result here through addResult.
 */
using System.Collections;
using UnityEngine;

public class tpSectionController : MonoBehaviour
{

    public tpTapController m_prefab_tap;

    public static float TAP_SIZE = 86;
    public static float RESPOND_SPACE_X = 200;
    public static float RESPOND_SPACE_Y = 110;

    private float m_speed;

    public void initWithSection(tpSection sec)
    {
        m_speed = sec.m_speed;
        // Only four columns exist, so each line may hold at most four taps.
        float[] xs = new float[] { -450, -250, 250, 450 };
        for (int i = 0; i < sec.m_lineList.Count; i++)
        {
            tpLine line = (tpLine)sec.m_lineList[i];

            for (int j = 0; j < line.m_tapList.Count; j++)
            {
                tpTap tap = (tpTap)line.m_tapList[j];
                if (tap.m_type > TapType.kNone)
                {
                    tpTapController gesture = Instantiate(m_prefab_tap) as tpTapController;
                    gesture.m_info.m_type = tap.m_type;
                    gesture.m_info.m_len = tap.m_len;
                    gesture.transform.parent = this.transform;
                    gesture.transform.localScale = new Vector3(TAP_SIZE, TAP_SIZE * tap.m_len, 1);
                    gesture.transform.localPosition = new Vector3(xs[j], TAP_SIZE / 2 * tap.m_len + RESPOND_SPACE_Y * i, 0);
                }
            }
        }
    }

    void Update()
    {
        transform.localPosition += Vector3.down * m_speed * Time.deltaTime;
        // Taps that are fading are moved out of the section, so only unjudged or held taps keep it
        // alive.
        tpTapController[] taps = gameObject.GetComponentsInChildren<tpTapController>();
        if (taps.Length == 0)
        {
            Destroy(gameObject);
        }
    }

    private ArrayList m_results = new ArrayList();
    public void addResult(GestureResult result)
    {
        m_results.Add(result);
    }
    /// <summary>
    /// True only if every recorded result is perfect; a section with no results yet also returns
    /// true.
    /// </summary>
    public bool isPerfectCombo()
    {
        foreach (GestureResult result in m_results)
        {
            if (result != GestureResult.kPerfect)
                return false;
        }
        return true;
    }
}
