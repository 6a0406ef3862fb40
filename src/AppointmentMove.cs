/*
 * Moves players from gsStanceMananger's stance table between scene points during the appointment
 * stage. Targets are a player's own show point, the partner-show point of their chosen partner,
 * their home scene point, and finally a single or team celebration point. PlayerCenterShow and
 * PlayerPartnerShow step through gStaticVarNew's player list by index. m_ShowPlayerIndex remembers
 * the last player shown, so the next call with an index above 0 first sends that player home.
 * Moves go through SetSingleMoveData, with facing copied from the target point's euler angles.
 * Partner choices are read from AppointmentDrawArrows.
 */
using UnityEngine;

public class AppointmentMove : MonoBehaviour
{
    /// <summary>
    /// Index into sPlayerInfoList of the player currently shown; -1 means nobody, and
    /// PlayerShowOver then does nothing.
    /// </summary>
    private int m_ShowPlayerIndex = -1;
    public static AppointmentMove sInstance = null;

    void Awake()
    {
        sInstance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Does nothing for a guid not in the stance table; unlike MoveToPartnerPoint it leaves
    /// curPoint unchanged.
    /// </summary>
    public void MoveToShowPoint(uint guid)
    {
        if (gsStanceMananger.sInstance.dicStancePointInfo.ContainsKey(guid))
        {
            int index = gsStanceMananger.sInstance.dicStancePointInfo[guid].appointSelfShowPoint;
            Vector3 pos = gsStanceMananger.sInstance.GetPointPositionByIndex(index);
            Vector3 angle = gsStanceMananger.sInstance.GetPointEulerAngles(index);
            gsStanceMananger.sInstance.SetSingleMoveData(pos, gsStanceMananger.sInstance.dicStancePointInfo[guid],index);
            gsStanceMananger.sInstance.dicStancePointInfo[guid].player.transform.eulerAngles = angle;
        }
    }

    /// <summary>
    /// Returns the player to appointScenePoint, the point they are sent back to after each show.
    /// </summary>
    private void MoveBackSelfPoint(uint guid)
    {
        if (gsStanceMananger.sInstance.dicStancePointInfo.ContainsKey(guid))
        {
            int index = gsStanceMananger.sInstance.dicStancePointInfo[guid].appointScenePoint;
            Vector3 pos = gsStanceMananger.sInstance.GetPointPositionByIndex(index);
            Vector3 angle = gsStanceMananger.sInstance.GetPointEulerAngles(index);
            gsStanceMananger.sInstance.SetSingleMoveData(pos, gsStanceMananger.sInstance.dicStancePointInfo[guid], index);
            gsStanceMananger.sInstance.dicStancePointInfo[guid].player.transform.eulerAngles = angle;
        }
    }

    /// <summary>
    /// Moves the player to the appointPartnerShowPoint of their first-chosen partner so the pair
    /// stand together. A partner missing from the stance table yields index 0 from
    /// GetPartnerShowIndex, and a player with no choice does not move.
    /// </summary>
    public void MoveToPartnerPoint(uint guid)
    {
        if(gsStanceMananger.sInstance.dicStancePointInfo.ContainsKey(guid))
        {
            uint choosedGuid = GetFirstChoosePartner(guid);
            if (choosedGuid != 0)
            {
                int index = GetPartnerShowIndex(choosedGuid);
                gsStanceMananger.sInstance.dicStancePointInfo[guid].curPoint = index;
                Vector3 pos = gsStanceMananger.sInstance.GetPointPositionByIndex(index);
                Vector3 angle = gsStanceMananger.sInstance.GetPointEulerAngles(index);
                gsStanceMananger.sInstance.dicStancePointInfo[guid].player.transform.eulerAngles = angle;
                gsStanceMananger.sInstance.SetSingleMoveData(pos, gsStanceMananger.sInstance.dicStancePointInfo[guid], index);
            }
        }
    }

    /// <summary>
    /// Any player whose partnerGuid is 0 goes to their single point; any other value sends them to
    /// a team point.
    /// </summary>
    public void MoveToTeamDance()
    {
        foreach(StancePointInfo spinfo in gsStanceMananger.sInstance.dicStancePointInfo.Values)
        {
            // 单人
            if(spinfo.partnerGuid == 0)
            {
                SingleCelebrate(spinfo);
            }
            else
            {
                TeamCelebrate(spinfo);
            }
        }
    }

    private void SingleCelebrate(StancePointInfo spi)
    {
        Vector3 pos = gsStanceMananger.sInstance.GetPointPositionByIndex(spi.appointSinglePoint);
        spi.curPoint = spi.appointSinglePoint;
        gsStanceMananger.sInstance.SetSingleMoveData(pos, spi, spi.appointSinglePoint);
    }

    /// <summary>
    /// Sets positions directly instead of using SetSingleMoveData. Sex 0 uses its own
    /// appointTeamPoint and sex 1 uses its partner's, so both land on the same point; other sex
    /// values are left untouched.
    /// </summary>
    private void TeamCelebrate(StancePointInfo spi)
    {
        if(spi.sex == 0)
        {
            // male
            spi.curPoint = spi.appointTeamPoint;
            spi.player.transform.position = gsStanceMananger.sInstance.GetPointPositionByIndex(spi.appointTeamPoint);
        }
        else if(spi.sex == 1)
        {
            // female
            StancePointInfo getMaleSpi = gsStanceMananger.sInstance.GetPlayerByGUID(spi.partnerGuid);
            spi.curPoint = getMaleSpi.appointTeamPoint;
            spi.player.transform.position = gsStanceMananger.sInstance.GetPointPositionByIndex(getMaleSpi.appointTeamPoint);
        }
    }

    public void PlayerShowOver()
    {
        if (m_ShowPlayerIndex >= gStaticVarNew.instance.sPlayerInfoList.Count || m_ShowPlayerIndex < 0)
        {
            return;
        }
        PlayerInfo info = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[m_ShowPlayerIndex];
        MoveBackSelfPoint(info.m_guid);
    }

    public int GetPartnerShowIndex(uint partnerGuid)
    {
        if(gsStanceMananger.sInstance.dicStancePointInfo.ContainsKey(partnerGuid))
        {
            return gsStanceMananger.sInstance.dicStancePointInfo[partnerGuid].appointPartnerShowPoint;
        }

        return 0;
    }

    /// <summary>
    /// Calling with 0 and then 1 shows player 0, then sends player 0 home and shows player 1. Index
    /// 0 never sends anyone home, and an index above 0 sends the previous player home even when it
    /// is out of range.
    /// </summary>
    public void PlayerCenterShow(int index)
    {
        if (index > 0)
        {
            PlayerShowOver();
        }
        if (index >= gStaticVarNew.instance.sPlayerInfoList.Count || index < 0)
        {
            return;
        }
        m_ShowPlayerIndex = index;
        PlayerInfo info = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[index];
        MoveToShowPoint(info.m_guid);
    }


    /// <summary>
    /// Follows the same stepping rules as PlayerCenterShow, but the shown player goes to their
    /// chosen partner's point.
    /// </summary>
    public void PlayerPartnerShow(int index)
    {
        if (index > 0)
        {
            PlayerShowOver();
        }
        if (index >= gStaticVarNew.instance.sPlayerInfoList.Count || index < 0)
        {
            return;
        }
        m_ShowPlayerIndex = index;
        PlayerInfo info = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[index];
        MoveToPartnerPoint(info.m_guid);
    }

    private uint GetFirstChoosePartner(uint selfGuid)
    {
        return AppointmentDrawArrows.sInstance.GetFirstChoosePartner(selfGuid);
    }
}
