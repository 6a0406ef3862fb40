/*
 * Drives one tap note through three states each frame. While waiting, it reports a miss once it
 * scrolls below the screen by half its height. After holdOn, a continuous tap shrinks from the
 * bottom as the pressed track passes through it and scores a perfect at one tap size; releasing
 * the track drops the hold. After destroy(false), it fades and grows for 0.2 s and then destroys
 * itself.
 */
using UnityEngine;

public class tpTapController : MonoBehaviour
{
    private bool m_isDestroy = false;
    private float m_destoryTimer = 0;
    private static float DESTROY_TIME = 0.2f;
    private static float DESTROY_SCALE = 0.4f;

    private bool m_isHoldOn = false;
    private tpTouchTrack m_touch = null;

    public tpTap m_info = new tpTap();

    void Start()
    {
        UISlicedSprite sprite = GetComponent<UISlicedSprite>();

        if (m_info.m_type == TapType.kContinuous)
        {
            sprite.spriteName = "tap_continuous";
        }
        else
        {
            sprite.spriteName = "tap";
        }
    }

    void Update()
    {
        if (m_isHoldOn)
        {
            // With the hold dropped and the collider already off, the tap falls back to the miss
            // check below on later frames.
            if (m_touch.m_isPressed == false)
            {
                m_isHoldOn = false;
                m_touch.m_fire.isEnabled = false;
                return;
            }

            // Compares the track with the center of the tap's bottom tap-sized part: in local
            // units, a 258-high tap centered at 300 has that part centered at 214, so a track at
            // 224 gives offset 10.
            float offset = m_touch.transform.position.y + uUtils.local2World((transform.localScale.y - tpSectionController.TAP_SIZE) / 2) - transform.position.y;
            if (offset > 0)
            {
                if (transform.localScale.y <= tpSectionController.TAP_SIZE)
                {
                    m_isHoldOn = false;
                    GetComponent<UISlicedSprite>().spriteName = "tap";
                    transform.position = m_touch.transform.position;
                    transform.localScale = new Vector3(tpSectionController.TAP_SIZE, tpSectionController.TAP_SIZE, 1);

                    tpTapManager.sInstance.showResult(GestureResult.kPerfect, this);
                }
                else
                {
                    // Continuing that case, the scale drops to 248 and the center rises to 305,
                    // which puts the bottom part's center at 224, on the track.
                    offset = uUtils.world2Local(offset);
                    transform.localScale -= new Vector3(0, offset, 0);
                    transform.localPosition += new Vector3(0, offset / 2, 0);
                }
            }
        }
        else if (m_isDestroy)
        {
            m_destoryTimer += Time.deltaTime;
            if (m_destoryTimer > DESTROY_TIME)
            {
                Destroy(gameObject);
            }
            else
            {
                UISprite sprite = GetComponent<UISprite>();
                // Alpha falls linearly while the size grows up to 1.4 times: at 0.1 s the alpha is
                // 0.5 and the size 1.2 times the sprite size.
                sprite.alpha = (DESTROY_TIME - m_destoryTimer) / DESTROY_TIME;
                Vector2 newSize = uUtils.getSpriteSize(sprite) * (1 + DESTROY_SCALE * m_destoryTimer / DESTROY_TIME);
                transform.localScale = new Vector3(newSize.x, newSize.y, 1);
            }
        }
        else
        {
            // Reports a miss once the tap is below the screen edge by half its height, measured in
            // world units.
            if (transform.position.y < -uUtils.local2World((Screen.height + transform.localScale.y) / 2))
            {
                tpTapManager.sInstance.showResult(GestureResult.kMiss, this);
            }
        }
    }

    public void destroy(bool immediate)
    {
        if(immediate)
        {
            Destroy(gameObject);
        }
        else
        {
            m_destoryTimer = 0;
            m_isDestroy = true;

            // Moving the tap up to the section's parent stops it from scrolling with the section
            // and lets the section's empty check ignore it.
            transform.parent = transform.parent.parent;
        }
    }

    public void holdOn(tpTouchTrack touch)
    {
        m_isHoldOn = true;
        m_touch = touch;
        // With the collider off, later linecasts from any track can no longer hit this tap.
        GetComponent<BoxCollider>().enabled = false;
    }
}
