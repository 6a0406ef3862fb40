/*
 * Swaps a button's sprite among normal, hover and disabled names, using the collider's enabled
 * flag as the enabled state. Start finds a child sprite if none is assigned, then applies
 * m_defaultEnable. A press shows the hover sprite and a release shows the normal one. When
 * m_isResizeAfterHover is set, each swap rescales the sprite to its own size.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Background")]
public class UIButtonBackground : MonoBehaviour {

    public UISprite m_background;
    public string m_normalSpriteName;
    public string m_hoverSpriteName;
    public string m_disableSpriteName;

    public bool m_defaultEnable = true;
    public bool m_isResizeAfterHover = true;



	void Start () {
        if (null == m_background)
        {
            m_background = GetComponentInChildren<UISprite>();
        }
        // The setter acts only when the value differs from the collider's current state. If they
        // already match, the sprite keeps its editor value.
        this.isEnabled = m_defaultEnable;
	}
	
    void OnPress(bool isPressed)
    {
        if (isEnabled) {
            if(isPressed){
                m_background.spriteName = m_hoverSpriteName;
            } else {
                m_background.spriteName = m_normalSpriteName;
            }
            if (m_isResizeAfterHover) {
                m_background.transform.localScale = uUtils.getSpriteSize(m_background);
            }
        }
    }

    public void response() {
        if (isEnabled) {
            m_background.spriteName = m_normalSpriteName;
        } else {
            m_background.spriteName = m_disableSpriteName;
        }
        if (m_isResizeAfterHover) {
            m_background.transform.localScale = uUtils.getSpriteSize(m_background);
        }
    }

	public bool isEnabled
    {
        // Without a collider the button reads as disabled, so presses are ignored and response
        // shows the disabled sprite.
        get { Collider col = collider; return (bool)(col && col.enabled); }
        set {
            Collider col = collider;
            // With no collider the setter returns early and leaves m_defaultEnable unchanged.
            if (!col) return;
            if (col.enabled != value)
            {
                m_defaultEnable = value;
                col.enabled = value;
                if (col.enabled) {
                    m_background.spriteName = m_normalSpriteName;
                } else {
                    m_background.spriteName = m_disableSpriteName;
                }
                if (m_isResizeAfterHover) {
                    m_background.transform.localScale = uUtils.getSpriteSize(m_background);
                }
            }
        }
    }
}
