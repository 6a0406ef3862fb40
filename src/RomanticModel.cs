/*
 * Chooses which two-player team should stand on the romantic show points and swaps it with the
 * team already there. At Start, m_curTeam is seeded with the showing GUID and the partner that
 * gsStanceMananger reports for it. GetHightTeam adds each player's team score to their partner's
 * score, keeps the best pair in m_newTeam, and sets m_isNeedMove when the two teams' members
 * differ. ProcessMove then snapshots the current team's points, sends the current team to the new
 * team's points, and sends the new team to the snapshotted points. The snapshot must come first,
 * because the later moves update the live point records.
 */
using System.Collections;
using UnityEngine;

public class RomanticTeam
{
    /// <summary>
    /// teamList holds GUIDs boxed as uint, so every read casts back with (uint).
    /// </summary>
    public int teamScroe;
    public ArrayList teamList = new ArrayList();
}

/// <summary>
/// 浪漫示范点管理
/// </summary>
public class gsRomanticModel : MonoBehaviour
{
    /// <summary>
    /// Persists across calls, so a team replaces m_newTeam only when it beats the best sum seen so
    /// far, not just the best in this pass.
    /// </summary>
    private int curHightScroe = 0;
    private uint showingGUID = 0;
    public RomanticTeam m_curTeam;
    public RomanticTeam m_newTeam;
    private bool m_isNeedMove = false;
    private bool m_isMoving = false;
    private ArrayList tmpTeamMove = new ArrayList();

    private void Start()
    {
        m_curTeam = new RomanticTeam();
        m_newTeam = new RomanticTeam();
        m_isMoving = false;
        this.InitRomanticPos();
    }

    private void InitRomanticPos()
    {
        if (IsDanceModel.NetWork_Dance == dgDefine.IdanceModel)
        {
            showingGUID = gStaticVarNew.instance.sRomanticFirstGuid;
        }
        else
        {
            showingGUID = GameMain.instance.m_localCharGUID;
        }

        uint partner = gsStanceMananger.sInstance.GetPartnerGUIDByGUID(showingGUID);
        m_curTeam.teamScroe = 0;
        // The list is always filled as the showing player first, then the partner.
        m_curTeam.teamList.Add(showingGUID);
        m_curTeam.teamList.Add(partner);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Returns the m_teamScore of the first entry with a matching GUID, or 0 when no entry matches.
    /// An unknown partner therefore adds nothing to a pair's sum.
    /// </summary>
    private int GetScroe(uint guid)
    {
        for (int i = 0; i < gStaticVarNew.instance.sPlayerInfoList.Count; i++)
        {
            PlayerInfo curInfo = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[i];
            if (curInfo.m_guid == guid)
            {
                return curInfo.m_teamScore;
            }
        }
        return 0;
    }

    //找到当前应该在浪漫示范点上的队伍
    private void GetHightTeam()
    {
        //当玩家总数为2人的时候就不走下面的流程
        if (2 == gStaticVarNew.instance.sPlayerInfoList.Count)
        {
            m_isNeedMove = false;
            return;
        }

        for (int i = 0; i < gStaticVarNew.instance.sPlayerInfoList.Count; i++)
        {
            int curScroe = 0;
            PlayerInfo playerInfor = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[i];
            uint partner = gsStanceMananger.sInstance.GetPartnerGUIDByGUID(playerInfor.m_guid);

            // A pair's sum is this player's team score plus the partner's. For example, A=30 with
            // partner B=20 gives 50, and C=40 with partner D=5 gives 45, so A and B win. The
            // strict > keeps the pair found first on a tie.
            curScroe += playerInfor.m_teamScore;
            curScroe += this.GetScroe(partner);
            if (curScroe > curHightScroe)
            {
                m_newTeam.teamScroe = 0;
                m_newTeam.teamList.Clear();
                curHightScroe = curScroe;
                m_newTeam.teamScroe = curHightScroe;
                m_newTeam.teamList.Add(playerInfor.m_guid);
                m_newTeam.teamList.Add(partner);
            }
        }

        if (this.IsNeedMove(m_newTeam.teamList, m_curTeam.teamList))
        {
            m_isNeedMove = true;
        }
    }

    /// <summary>
    /// Returns true only when both lists are non-null, the same length, and differ at some position
    /// after sorting. For example, [5,9] against [9,5] sorts to equal lists and returns false.
    /// </summary>
    private bool IsNeedMove(ArrayList curTeam, ArrayList tarTeam)
    {
        if ((null == curTeam) || (null == tarTeam))
        {
            return false;
        }
        if (curTeam.Count != tarTeam.Count)
        {
            return false;
        }

        // Sorting reorders the callers' own lists in place. This changes which members
        // MoveNewToOld and MoveEmptyToNew pair by index.
        curTeam.Sort();
        tarTeam.Sort();

        for (int i = 0; i < curTeam.Count; i++)
        {
            uint curGUID = (uint)curTeam[i];
            uint tarGUID = (uint)tarTeam[i];
            if (curGUID != tarGUID)
            {
                return true;
            }
        }

        return false;
    }

    public void MoveToShowTimePoint()
    {

    }

    //处理移动规则
    private void ProcessMove()
    {
        //将最高的队伍移到空队伍的位置
        this.MoveOldToEmpty();
        //将现在应该在展示点上的队伍移到原来的位置上
        this.MoveNewToOld();
        //将空队伍移到最高队伍的位置
        this.MoveEmptyToNew();
    }

    //将最高的队伍移到空队伍的位置
    private void MoveOldToEmpty()
    {
        // Copies the fields into new StancePointInfo objects, so the later moves, which update the
        // live records, do not change these saved points.
        tmpTeamMove.Clear();
        for (int i = 0; i < m_curTeam.teamList.Count; i++)
        {
            uint curGUID = (uint)m_curTeam.teamList[i];
            StancePointInfo curPlayer = gsStanceMananger.sInstance.GetPlayerByGUID(curGUID);
            StancePointInfo tmpPlayer = new StancePointInfo();
            tmpPlayer.guid = curPlayer.guid;
            tmpPlayer.curPoint = curPlayer.curPoint;
            tmpPlayer.romanticTeamDance = curPlayer.romanticTeamDance;
            tmpPlayer.romanticShowTime_Look = curPlayer.romanticShowTime_Look;
            tmpPlayer.romanticShowTime_Show = curPlayer.romanticShowTime_Show;
            tmpPlayer.scenePoint = curPlayer.scenePoint;
            tmpTeamMove.Add(tmpPlayer);
        }
    }

    //将现在应该在展示点上的队伍移到原来的位置上
    private void MoveNewToOld()
    {
        // Pairs entry i of the new team with entry i of the current team, so both lists must have
        // at least as many entries as m_newTeam. The current member is sent to the new member's
        // curPoint.
        for (int i = 0; i < m_newTeam.teamList.Count; i++)
        {
            uint tarGUID = (uint)m_newTeam.teamList[i];
            uint curGUID = (uint)m_curTeam.teamList[i];
            StancePointInfo tarPlayer = gsStanceMananger.sInstance.GetPlayerByGUID(tarGUID);
            StancePointInfo curPlayer = gsStanceMananger.sInstance.GetPlayerByGUID(curGUID);
            int index = tarPlayer.curPoint;
            Vector3 pos = gsStanceMananger.sInstance.GetPlayerPositionByIndex(index);
            gsStanceMananger.sInstance.SetgsStanceMoveData(pos, curPlayer, tarPlayer, index);
        }
    }

    //将空队伍移到最高队伍的位置
    private void MoveEmptyToNew()
    {
        // Sends new member i to the point saved for current member i before any of the moves.
        for (int i = 0; i < m_newTeam.teamList.Count; i++)
        {
            uint curGUID = (uint)m_newTeam.teamList[i];
            StancePointInfo curPlayer = gsStanceMananger.sInstance.GetPlayerByGUID(curGUID);
            StancePointInfo empPlayer = (StancePointInfo)tmpTeamMove[i];

            int index = empPlayer.curPoint;
            Vector3 pos = gsStanceMananger.sInstance.GetPlayerPositionByIndex(index);
            gsStanceMananger.sInstance.SetgsStanceMoveData(pos, curPlayer, empPlayer, index);
        }
    }

    private void DelayOpenMove()
    {
        // Clears the moving flag and sets nothing else.
        m_isMoving = false;
    }
}
