/*
 * Animates one entry of the looping vertical button wheel held in glLeftButtonEvents. Each frame
 * it measures its y offset from the wheel centre, then shrinks, shifts left and fades as it moves
 * away. Within 40 units of the centre it highlights itself and plays a sound on entry. When it is
 * the last entry and passes far below, or the first entry and passes far above, it moves 155 units
 * beyond the opposite end and re-enters the list there, so the wheel never runs out.
 * ExecuteInEditMode makes the layout run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class glButtonController : MonoBehaviour
{
    public UISprite m_frameSprite;
    public UISprite m_backgroundSprite;
    public UISprite m_highlightSprite;
    public UISprite m_iconSprite;
    public UISprite m_titleSprite;
    private bool m_isOnCenter = false;
    public bool isOnCenter { get { return m_isOnCenter; } }
    public string m_selectedSpriteName;
    public string m_normalSpriteName;

    void Update()
    {
        // Adding the parent's y means that scrolling the parent moves every button's offset
        // together.
        float absValue = transform.localPosition.y + transform.parent.localPosition.y;
        // For example, an offset of 300 gives crushValue 0.2: scale 0.8, x at -80 and alpha 0.5.
        // Alpha reaches 0 at an offset of 600.
        float crushValue = Mathf.Abs(absValue) / 1500;
        if (crushValue < 1)
        {
            transform.localScale = Vector3.one * (1 - crushValue);
            Vector3 loc = transform.localPosition;
            loc.x = -400 * crushValue;
            transform.localPosition = loc;
            m_backgroundSprite.alpha = 1 - crushValue * 2.5f;
            m_highlightSprite.alpha = 1 - crushValue * 2.5f;
            m_iconSprite.alpha = 1 - crushValue * 2.5f;
            m_titleSprite.alpha = 1 - crushValue * 2.5f;
        }
        else
        {
            // At 1500 units or more the button is hidden by scaling it to zero.
            transform.localScale = Vector3.zero;
        }

        float boundDetla = 40;

        // The m_isOnCenter flag makes the sound and sprite swap happen only on entering or leaving
        // the band, not every frame.
        if (!m_isOnCenter && uUtils.isBetween(-boundDetla, boundDetla, absValue))
        {
            glLeftButtonEvents.sInstance.playSound();
            m_isOnCenter = true;

            m_highlightSprite.enabled = true;
            m_iconSprite.enabled = true;
            m_frameSprite.enabled = true;
            m_titleSprite.spriteName = m_selectedSpriteName;
            m_titleSprite.transform.localPosition = Vector3.right * 40;

        }
        else if (m_isOnCenter && !uUtils.isBetween(-boundDetla, boundDetla, absValue))
        {
            m_isOnCenter = false;
            m_highlightSprite.enabled = false;
            m_iconSprite.enabled = false;
            m_frameSprite.enabled = false;
            m_titleSprite.spriteName = m_normalSpriteName;
            m_titleSprite.transform.localPosition = Vector3.zero;
        }

        // Only the last entry moving below -470 wraps to the top; the first entry above 470 wraps
        // to the bottom.
        if (absValue < -470 && glLeftButtonEvents.sInstance.m_buttonList.Count - 1 == glLeftButtonEvents.sInstance.m_buttonList.IndexOf(this))
        {
            // Remove returns false if this button is not in the list, and then nothing is moved.
            bool needInsert = glLeftButtonEvents.sInstance.m_buttonList.Remove(this);
            if (needInsert)
            {
                transform.localPosition = glLeftButtonEvents.sInstance.m_buttonList[0].transform.localPosition + Vector3.up * 155;
                glLeftButtonEvents.sInstance.m_buttonList.Insert(0, this);
            }
        }
        else if (absValue > 470 && glLeftButtonEvents.sInstance.m_buttonList.IndexOf(this) == 0)
        {
            bool needInsert = glLeftButtonEvents.sInstance.m_buttonList.Remove(this);
            if (needInsert)
            {
                transform.localPosition = glLeftButtonEvents.sInstance.m_buttonList[glLeftButtonEvents.sInstance.m_buttonList.Count - 1].transform.localPosition
                    + Vector3.down * 155;
                glLeftButtonEvents.sInstance.m_buttonList.Add(this);
            }
        }
    }
}
