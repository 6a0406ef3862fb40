/*
 * Keeps a halo sprite hidden for a delay, then shows it and shrinks it from full scale to half
 * over a tween time. Both times come from the ring move duration and from moveDuration, which must
 * be set before Start.
 */
using UnityEngine;

public class rsHaloController : MonoBehaviour
{
    private float m_moveDuration;
    private float m_delayTimer;
    private float m_tweenTimer;

	void Start () 
    {
        this.GetComponentInChildren<UISprite>().enabled = false;

        // With a ring duration of 1.0: a moveDuration of 0 gives a 0.5 delay and a 0.5 tween; 0.3
        // gives no delay and a 0.3 tween; 2.0 gives a 1.5 delay and a 0.5 tween. A nonzero
        // duration therefore always ends the tween at moveDuration.
        if (m_moveDuration == 0)
        {
            m_tweenTimer = rsDataLib.sInstance.ringMoveDuration / 2;
            m_delayTimer = rsDataLib.sInstance.ringMoveDuration / 2;
        }
        else if (m_moveDuration < rsDataLib.sInstance.ringMoveDuration / 2)
        {
            m_tweenTimer = m_moveDuration;
            m_delayTimer = 0;
        }
        else
        {
            m_tweenTimer = rsDataLib.sInstance.ringMoveDuration / 2;
            m_delayTimer = m_moveDuration - m_tweenTimer;
        }
	}

    void Update()
    {
        m_delayTimer -= Time.deltaTime;

        if (m_delayTimer < 0)
        {
            // Disabling the component stops Update, so appear runs only once.
            this.enabled = false;
            appear();
        }
    }

    private void appear()
    {
        this.GetComponentInChildren<UISprite>().enabled = true;
        transform.localScale = Vector3.one;
        TweenScale.Begin(this.gameObject, m_tweenTimer, new Vector3(0.5f, 0.5f, 1));
    }


    public float moveDuration { set { m_moveDuration = value; } }
}
