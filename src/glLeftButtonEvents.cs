using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lobby's scrolling column of mode buttons. m_buttonList holds its glButtonController buttons in
/// screen order, top first; as the column scrolls each button moves the bottom one above the top (or
/// the top one below the bottom) and reorders the list, and calls playSound when it reaches the
/// centre.
/// </summary>
public class glLeftButtonEvents : MonoBehaviour
{
    public static glLeftButtonEvents sInstance = null;

    public List<glButtonController> m_buttonList = new List<glButtonController>();
    public AudioClip m_sound;

    void Awake()
    {
        sInstance = this;

        m_buttonList.Clear();
        m_buttonList.AddRange(GetComponentsInChildren<glButtonController>());
        m_buttonList.Sort(delegate(glButtonController a, glButtonController b)
        {
            return b.transform.localPosition.y.CompareTo(a.transform.localPosition.y);
        });
    }

    void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }

    public void playSound()
    {
        if (m_sound != null)
        {
            NGUITools.PlaySound(m_sound);
        }
    }
}
