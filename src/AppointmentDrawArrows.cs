/*
 * Records partner choices as (chooser, chosen) pairs and draws arrow sprites between the players'
 * scene positions. A pair counts as mutual when each side's first recorded choice names the other.
 * Mutual arrows get one sprite, and one-sided arrows are coloured by the chooser's sex. The team
 * list feeds drawing, UpdateStanceInfo (which writes into gsStanceMananger's shared stance table)
 * and the couple count. Arrows are kept in arrowList, and ClearArrow, run at the start of every
 * draw, destroys the previous set. Awake publishes the instance through sInstance for other
 * components.
 */
using UnityEngine;
using System.Collections;

public class AppointmentDrawArrows : MonoBehaviour
{

    /// <summary>
    /// Entries stay in arrival order and duplicates for one chooser are kept, but every lookup goes
    /// through GetPartnerGuid, which only sees the chooser's first entry.
    /// </summary>
    public ArrayList m_teamList = new ArrayList();
    /// <summary>
    /// Holds every arrow GameObject that DrawArrow instantiates, so ClearArrow can destroy them
    /// before the next draw.
    /// </summary>
    private ArrayList arrowList = new ArrayList();
    public class AppointmentTeam
    {
        public uint m_selfGuid;
        public uint m_partnerGuid;
    }

    public static AppointmentDrawArrows sInstance = null;

    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Appends without checking for an existing entry, so a later choice by the same player is
    /// stored but has no effect on lookups.
    /// </summary>
    public void UpdateTeamList(uint self, uint partner)
    {
        AppointmentTeam team = new AppointmentTeam();
        team.m_selfGuid = self;
        team.m_partnerGuid = partner;
        m_teamList.Add(team);
    }

    /// <summary>
    /// Writes partnerGuid back to the stance data from each player's first choice. It is set only
    /// for mutual choices and cleared for everything else.
    /// </summary>
    public void UpdateStanceInfo()
    {
        for (int i = 0; i < m_teamList.Count; i++)
        {
            AppointmentTeam team = (AppointmentTeam)m_teamList[i];
            if(IsChooseEachOther(team.m_selfGuid,GetPartnerGuid(team.m_selfGuid)))
            {
                if(gsStanceMananger.sInstance.dicStancePointInfo.ContainsKey(team.m_selfGuid))
                {
                    gsStanceMananger.sInstance.dicStancePointInfo[team.m_selfGuid].partnerGuid = GetPartnerGuid(team.m_selfGuid);
                }
            }
            else
            {
                if (gsStanceMananger.sInstance.dicStancePointInfo.ContainsKey(team.m_selfGuid))
                {
                    gsStanceMananger.sInstance.dicStancePointInfo[team.m_selfGuid].partnerGuid = 0;
                }
            }
        }
    }
    public void ClearTeamList()
    {
        m_teamList.Clear();
    }

    /// <summary>
    /// Pairs whose partner is 0 have no target and get no arrow; every other pair is redrawn from
    /// scratch.
    /// </summary>
    public void DrawArrows()
    {
        ClearArrow();
        for (int i = 0; i < m_teamList.Count; i++)
        {
            AppointmentTeam team = (AppointmentTeam)m_teamList[i];
            if (team.m_partnerGuid == 0)
            {
                continue;
            }
            Vector3 selfPos = GetPlayerPosition(team.m_selfGuid);
            Vector3 parPos = GetPlayerPosition(team.m_partnerGuid);
            DrawArrow(selfPos, parPos, IsChooseEachOther(team.m_selfGuid, team.m_partnerGuid),GetSelfSex(team.m_selfGuid));
        }
    }

    /// <summary>
    /// Draws only the local player's arrow toward the guid picked in AppointmentSelectedPartner,
    /// using whatever the team list already holds to decide whether it is mutual.
    /// </summary>
    public void DrawLocalArrow()
    {
        ClearArrow();
        Vector3 selfPos = GetPlayerPosition(GameMain.instance.m_localCharGUID);
        Vector3 parPos = GetPlayerPosition(AppointmentSelectedPartner.sInstance.SelectedGuid);

        DrawArrow(selfPos, parPos, IsChooseEachOther(GameMain.instance.m_localCharGUID, AppointmentSelectedPartner.sInstance.SelectedGuid), GetSelfSex(GameMain.instance.m_localCharGUID));
    }

    /// <summary>
    /// Places the prefab at the chooser, turns it to face the partner, and sets the child sprite's
    /// local y scale to their distance; players 4 units apart give a y scale of 4. A sex other than
    /// 0 or 1, such as the 3 from GetSelfSex, keeps the prefab's own sprite name.
    /// </summary>
    private void DrawArrow(Vector3 selfposition, Vector3 partPos, bool isChooseSame , byte sex)
    {
        GameObject spriteGb = (GameObject)Instantiate(ResManager.Load("Arrows"));
        spriteGb.name = "arrow";
        UISlicedSprite sprite = spriteGb.GetComponentInChildren<UISlicedSprite>();
        spriteGb.transform.position = selfposition;
        spriteGb.transform.LookAt(partPos);
        float distance = Vector3.Distance(selfposition, partPos);
        sprite.gameObject.transform.localScale = new Vector3(sprite.transform.localScale.x, distance, sprite.transform.localScale.z);

        if (isChooseSame)
        {
            sprite.spriteName = "double_arraow";
        }
        else
        {
            if (sex == 0)
            {
                sprite.spriteName = "appoint_Red";
            }
            else if (sex == 1)
            {
                sprite.spriteName = "appoint_Blue";
            }
        }
        arrowList.Add(spriteGb);
    }

    public void ClearArrow()
    {
        for (int i = 0; i < arrowList.Count; i++)
        {
            GameObject sprite = (GameObject)arrowList[i];
            Destroy(sprite);
        }
        arrowList.Clear();
    }


    /// <summary>
    /// True only when the chooser's first choice is the partner and the partner's first choice is
    /// the chooser; with an empty team list it returns false.
    /// </summary>
    private bool IsChooseEachOther(uint selfGuid, uint partnerGuid)
    {
        for (int i = 0; i < m_teamList.Count; i++)
        {
            AppointmentTeam team = (AppointmentTeam)m_teamList[i];
            uint selfChooseGuid = GetPartnerGuid(selfGuid);
            uint partnerChooseGuid = GetPartnerGuid(partnerGuid);
            if (selfChooseGuid == partnerGuid && partnerChooseGuid == selfGuid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the partner of the first entry for this chooser, or 0 when the chooser has no entry.
    /// </summary>
    private uint GetPartnerGuid(uint selfGuid)
    {
        for (int i = 0; i < m_teamList.Count; i++)
        {
            AppointmentTeam team = (AppointmentTeam)m_teamList[i];
            if (team.m_selfGuid == selfGuid)
            {
                return team.m_partnerGuid;
            }
        }
        return 0;
    }

    /// <summary>
    /// Players missing from the stance table get 3, which DrawArrow maps to neither colour.
    /// </summary>
    private byte GetSelfSex(uint guid)
    {
        if(gsStanceMananger.sInstance.dicStancePointInfo.ContainsKey(guid))
        {
            return gsStanceMananger.sInstance.dicStancePointInfo[guid].sex;
        }

        return 3;
    }


    private Vector3 GetPlayerPosition(uint guid)
    {
        return gsStanceMananger.sInstance.GetPlayerScenePositionByGUID(guid);
    }

    public uint GetFirstChoosePartner(uint selfGuid)
    {
        return GetPartnerGuid(selfGuid);
    }

    /// <summary>
    /// Each entry whose two sides chose each other adds one; with A and B choosing each other and C
    /// choosing D, the entries for A and B give 2 before halving.
    /// </summary>
    public int GetSuccessNumber()
    {
        int number = 0;
        for (int i = 0; i < m_teamList.Count; i++)
        {
            AppointmentTeam team = (AppointmentTeam)m_teamList[i];
            if(IsChooseEachOther(team.m_selfGuid,team.m_partnerGuid))
            {
                number++;
            }
        }

        // A mutual pair is counted once for each side, so the halved count is the couples'. A count
        // above 3 is treated as invalid and reported as 0.
        number /= 2;
        if (number > 3)
        {
            Debug.LogError(" Get Success number is error");
            return 0;
        }

        return number;

    }
}
