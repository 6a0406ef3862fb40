/*
 * Pulses the sprite to m_scaleRate times its size and back each time the shared timer crosses into
 * a new whole beat, using the beat length from rsDataLib.
 */
using UnityEngine;

public class rsHeartBeat : MonoBehaviour  
{
    public string m_selectedSpriteName;

    private int m_curBeat;

    private Vector3 m_originScale;

    private UISprite m_sprite;

    public float m_scaleRate = 1.1f;

    void Start()
    {
        m_sprite = this.GetComponent<UISprite>();
        m_originScale = uUtils.getSpriteSize(m_sprite);
        m_curBeat = (int)(uTimer.instance.timer / rsDataLib.sInstance.beatTime);
    }

    void Update () 
    {
        int beat = (int)(uTimer.instance.timer / rsDataLib.sInstance.beatTime);
        if (beat > m_curBeat)
        {
            // When a selected sprite name is set, pulses happen only while the sprite shows that
            // name. m_curBeat is not advanced otherwise, so a pulse fires as soon as the name
            // matches.
            if (string.IsNullOrEmpty(m_selectedSpriteName) == true || m_sprite.spriteName.Equals(m_selectedSpriteName) == true)
            {
                m_curBeat = beat;

                // Scales up over 0.05 s, then the finish callback scales back over another 0.05 s.
                TweenScale ts = TweenScale.Begin(this.gameObject, 0.05f, m_originScale * m_scaleRate);
                ts.callWhenFinished = "backToOrigin";
                ts.eventReceiver = this.gameObject;
            }
        }
	}

    private void backToOrigin()
    {
        TweenScale.Begin(this.gameObject, 0.05f, m_originScale);
    }
}
