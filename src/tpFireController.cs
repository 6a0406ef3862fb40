/*
 * Plays an eight-frame flame animation by switching the UISprite name through fire1 to fire8, one
 * frame per 0.025 s. The object starts hidden, and isEnabled toggles the GameObject's active flag,
 * which also stops Update from running. With isLoop false the object hides itself after the last
 * frame; reset restarts the animation from fire1.
 */
using UnityEngine;

public class tpFireController : MonoBehaviour
{

    public static float ANIMATION_TIME = 0.025f;
    public static float ANIMATION_COUNT = 8;
    private int m_index = 0;
    private float m_timer = 0;
    private bool m_loop;

    private UISprite m_sprite;

    void Start()
    {
        m_sprite = GetComponent<UISprite>();
        isEnabled = false;
    }

    void Update()
    {
        // The timer resets to zero rather than subtracting the period, so any time past 0.025 s in
        // a frame is dropped.
        m_timer += Time.deltaTime;

        if (m_timer > ANIMATION_TIME)
        {
            m_index++;
            m_timer = 0;

            m_sprite.spriteName = "fire" + m_index;

            if (m_index >= ANIMATION_COUNT)
            {
                m_index = 0;
                if (!m_loop)
                {
                    isEnabled = false;
                }
            }
        }
    }

    public void reset()
    {
        m_index = 0;
        m_sprite.spriteName = "fire1";
    }

    public bool isEnabled
    {
        get
        {
            return gameObject.active;
        }

        set
        {
            gameObject.active = value;
        }
    }

    public bool isLoop
    {
        get
        {
            return m_loop;
        }

        set
        {
            m_loop = value;
        }
    }
}
