using UnityEngine;

/// <summary>
/// Keeps an effect on a character: each frame the effect is placed at the target's position, raised
/// by a height offset (the waiting-room selection ring at 0.1 above the dancer, the all-combo effect
/// at 1.2 above the skeleton root). It stops following once the target is destroyed.
/// </summary>
public class FollowSkin : MonoBehaviour
{
    private GameObject m_target;
    private float m_height;

    public void SetFollowSkin(GameObject target, float height)
    {
        m_target = target;
        m_height = height;
        Follow();
    }

    void LateUpdate()
    {
        Follow();
    }

    private void Follow()
    {
        if (m_target == null)
        {
            return;
        }
        transform.position = m_target.transform.position + Vector3.up * m_height;
    }
}
