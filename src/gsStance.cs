/*
 * A single stance point in the scene, which at Start renames its GameObject to "<enum>_<index>". A
 * move is armed by SetSingleMoveData (kSelf) or SetPlayerMoveData (kTeam). Update then eases the
 * player toward the target until within 0.3 units. On arrival a single move sets curPoint to the
 * target index, while a team move copies every point field from the target record. The player is
 * then snapped into place and the record is sent to gsStanceMananger.
 */
using UnityEngine;

internal class gsStance : MonoBehaviour
{
    //模型当前的状态
    private enum MoveState
    {
        kNone,
        kSelf,
        kTeam,
    }

    /// <summary>
    /// Chooses which point update runs on arrival. Both setters replace kNone.
    /// </summary>
    private MoveState curState = MoveState.kNone;

    public IStanceEnum m_curStanceEnum;

    public int m_stanceIndex;

    public int m_partnerIndex;

    private Vector3 m_playerMoveTo;

    private StancePointInfo m_movePlayer;

    private StancePointInfo m_tarPlayer;

    private int m_targetIndex;

    private bool m_isMoving = false;

    /// <summary>
    /// Every instance assigns itself in Awake, so this refers to whichever point woke last.
    /// </summary>
    public static gsStance sInstance = null;

    private void Awake()
    {
        sInstance = this;
    }

    // Use this for initialization
    private void Start()
    {
        this.gameObject.name = m_curStanceEnum.ToString() + "_" + m_stanceIndex.ToString();
    }

    // Update is called once per frame
    private void Update()
    {
        if (m_isMoving)
        {
            MoveTo();
        }
    }

    /// <summary>
    /// Each point holds one pending move, so calling again before arrival replaces the earlier
    /// move.
    /// </summary>
    public void SetSingleMoveData(StancePointInfo curPoint, Vector3 toPosition, int index)
    {
        m_isMoving = true;
        m_playerMoveTo = toPosition;
        m_movePlayer = curPoint;
        m_targetIndex = index;
        curState = MoveState.kSelf;
    }

    public void SetPlayerMoveData(Vector3 toPosition, StancePointInfo curPoint, StancePointInfo tarPoint)
    {
        m_isMoving = true;
        m_playerMoveTo = toPosition;
        m_movePlayer = curPoint;
        m_tarPlayer = tarPoint;
        curState = MoveState.kTeam;
    }

    private void MoveTo()
    {
        // m_movePlayer.player is used without a null check, so it must be set before a move is
        // armed.
        m_movePlayer.player.transform.position = Vector3.Lerp(m_movePlayer.player.transform.position, m_playerMoveTo, Time.deltaTime * 5.0f);
        if (Vector3.Distance(m_movePlayer.player.transform.position, m_playerMoveTo) <= 0.3f)
        {
            if (curState == MoveState.kTeam)
            {
                // The point data is updated before the snap and before the record is sent to
                // gsStanceMananger, so the manager receives the new indices.
                UpdatePoint();
            }
            else if (curState == MoveState.kSelf)
            {
                UpdateSelfPoint();
            }
            m_movePlayer.player.transform.position = m_playerMoveTo;
            gsStanceMananger.sInstance.UpdatePlayerStanceInfor(m_movePlayer);
            m_isMoving = false;
        }
    }

    public void SetPartnerData(int partnerIndex)
    {
        m_partnerIndex = partnerIndex;
    }

    /// <summary>
    /// 更新a 到 b 的位置信息
    /// </summary>
    private void UpdatePoint()
    {
        Debug.Log("UpdatePoint  : " + m_movePlayer.curPoint + "  " + m_tarPlayer.curPoint + " ::  " + m_movePlayer.romanticTeamDance + "  " + m_tarPlayer.romanticTeamDance + "  :: " + m_movePlayer.romanticShowTime_Look + "  " + m_tarPlayer.romanticShowTime_Look);
        // Copies the target's values as they are when the move finishes. When the target is a
        // snapshot copy, these are the values taken at snapshot time.
        m_movePlayer.curPoint = m_tarPlayer.curPoint;
        m_movePlayer.romanticTeamDance = m_tarPlayer.romanticTeamDance;
        m_movePlayer.romanticShowTime_Look = m_tarPlayer.romanticShowTime_Look;
        m_movePlayer.romanticShowTime_Show = m_tarPlayer.romanticShowTime_Show;
        m_movePlayer.scenePoint = m_tarPlayer.scenePoint;
    }

    private void UpdateSelfPoint()
    {
        m_movePlayer.curPoint = m_targetIndex;
    }

    public void UpdatePlayerRotation(GameObject player)
    {
        // Gives the player the same rotation as this point.
        player.transform.eulerAngles = this.gameObject.transform.eulerAngles;
    }

    public void UpdateMoveAppointmentPoint()
    {
    }

    public Vector3 GetPointEulerAngles()
    {
        return this.gameObject.transform.eulerAngles;
    }
}
