/*
 * Tracks the local player's perfect streak and shows it on the attached UILabel. addCombo is
 * called for each perfect and reset for any other result, and both refresh the label. m_max_PCombo
 * keeps the best streak seen, and m_maxCombo does too but can be overwritten through
 * SetMixComboRemNum. At streaks of 50, 100 and so on up to 500, a combo effect plays for three
 * seconds under PanelParent.
 */
using UnityEngine;

public class dgUIComboController : MonoBehaviour {
    public static dgUIComboController sInstance = null;
    public int m_combo = 0;
    private int m_maxCombo = 0;
	public int	m_max_PCombo = 0;

    void Awake()
    {
        sInstance = this;
    }
	// Use this for initialization
	void Start () {
        hideComboLabel();
	}

    void refreshLabel()
    {
        UILabel label = GetComponent<UILabel>();
        label.text = "Combo x " + m_combo;
    }
    int mParticleIndex = 0;

    /// <summary>
    /// Particles show after 25 straight perfects, counted from the start until the first reset.
    /// </summary>
    int mShowParticleNum = 25;

    /// <summary>
    /// Milestone streaks; only exact matches trigger an effect, so a streak of 149 shows nothing
    /// and 150 loads Combo_150_Effect.
    /// </summary>
    int[] comboIndex = new int[]{50,100,150,200,250,300,350,400,450,500}; 
    public void addCombo()
    {
        m_combo += 1;
        // mParticleIndex counts from 0 until the first reset, which leaves it at -1, so the combo
        // particles do not come back for the rest of the dance.
        if (mParticleIndex >= 0)
            mParticleIndex += 1;
        if (m_combo > m_maxCombo)
        {
            m_maxCombo = m_combo;
        }
        refreshLabel();
        if(m_combo > m_max_PCombo)
        {
            m_max_PCombo = m_combo;
        }

        // Runs on every perfect from the 25th onward, not just once: mParticleIndex reads 25, 26
        // and so on, and each call asks to show the particles.
        if (mParticleIndex >= mShowParticleNum)
        {
            ShowComboParticle(false);
        }
        CheckSelfCombo(m_combo);
    }
    void CheckSelfCombo(int combo)
    {
        for (int i = 0; i < comboIndex.Length; ++i)
        {
            if (combo == comboIndex[i])
            {
                string selfComboName = "Combo_" + combo + "_Effect";
                GameObject comboEffectObject = (GameObject)Instantiate(ResManager.Load("Effect/Particles/Combo_Particles/"+ selfComboName)) as GameObject;
                // The effect is parented to the object named PanelParent at the origin with unit
                // scale, and the Destroy call below removes it after three seconds.
                comboEffectObject.transform.parent = GameObject.Find("PanelParent").transform;
                comboEffectObject.transform.localPosition = new Vector3(0, 0, 0);
                comboEffectObject.transform.localScale = Vector3.one;
                Destroy(comboEffectObject, 3f);
            }
        }
    }
    public void reset()
    {
        // The best streak is saved before m_combo is zeroed, so a streak broken by this reset is
        // still counted.
        if (m_combo > m_max_PCombo)
        {
            m_max_PCombo = m_combo;
        }
        m_combo = 0;
        mParticleIndex = 0;
        refreshLabel();
        // Hides the player particles; mParticleIndex ends at -1, so addCombo never counts up
        // again.
        ShowComboParticle(true);
        mParticleIndex = -1;
    }
    //player particle show or hide
    void ShowComboParticle(bool isHide)
    {
        dgDancerController.sInstance.ShowPlayerParticle(GameMain.instance.m_localCharGUID, isHide);
    }
    public void hideComboLabel()
    {
        UILabel label = GetComponent<UILabel>();
        label.text = string.Empty;
    }
    public void ShowComboLabel()
    {
        // Zeros only the current streak; the maxima and the particle counter are left as they are.
        m_combo = 0;
        UILabel label = GetComponent<UILabel>();
        label.text = "Combo x " + m_combo;
    }
    public void SetMixComboRemNum(int num)
    {
        m_maxCombo = num;
    }
}
