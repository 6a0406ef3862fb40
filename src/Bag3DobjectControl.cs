using UnityEngine;

/// <summary>
/// On the lobby's main camera: moves it between the lobby view and the close views used by the
/// wardrobe, the mall and the personal space (GameMain.ShowInventory, ShowPerson, MoveBackCamera).
/// A smooth move glides the camera's local position to the target over the given seconds; otherwise,
/// or with no time, it is put there at once. IsMoving is true while a glide runs.
/// </summary>
public class Bag3DobjectControl : MonoBehaviour
{
    private bool m_isMoving = false;
    private Vector3 m_startPos;
    private Vector3 m_targetPos;
    private float m_moveTime;
    private float m_timer;

    public bool IsMoving
    {
        get { return m_isMoving; }
    }

    public void MoveCamera(Vector3 targetPos, bool isSmooth, int moveTime)
    {
        m_targetPos = targetPos;
        if (!isSmooth || moveTime <= 0)
        {
            m_isMoving = false;
            transform.localPosition = targetPos;
            return;
        }
        // A new move starts from wherever the camera is, also in the middle of another one.
        m_startPos = transform.localPosition;
        m_moveTime = moveTime;
        m_timer = 0f;
        m_isMoving = true;
    }

    void Update()
    {
        if (!m_isMoving)
        {
            return;
        }
        m_timer += Time.deltaTime;
        if (m_timer >= m_moveTime)
        {
            transform.localPosition = m_targetPos;
            m_isMoving = false;
            return;
        }
        transform.localPosition = Vector3.Lerp(m_startPos, m_targetPos, m_timer / m_moveTime);
    }
}
