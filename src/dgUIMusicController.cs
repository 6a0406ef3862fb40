/*
 * Registers itself as the shared instance on Awake and on Start shows the current music name in
 * its first child label.
 */
using UnityEngine;

public class dgUIMusicController : MonoBehaviour
{
    public static dgUIMusicController sInstance = null;

    UISlider m_slider;

    void Awake()
    {
        sInstance = this;
    }

    void Start()
    {
        UILabel label = this.GetComponentInChildren<UILabel>();
        label.text = gStaticVarNew.instance.sMusicName;
    }


    public void updateSlider(float v)
    {
    }
}
