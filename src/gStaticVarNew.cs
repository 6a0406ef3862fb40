/*
 * Drives the waiting-room UI. A player slot, when clicked in romantic mode, asks the server to
 * swap groups. Each team widget shows two names and ready states, and the room panel lays out
 * three teams and each remote player's download progress. An invitation panel rebuilds its rows
 * from a network buffer. They all read the shared player and team lists in gStaticVarNew.instance
 * and the local player from GameMain. Progress updates reach only the guids that UpdateGroupInfo
 * has mapped to labels.
 */
using System;
using UnityEngine;

using System.Collections.Generic;


public class UIClickRoomPlayerList : MonoBehaviour
{
    /// <summary>
    /// 0 队伍没有人 1 第一男, 2 第一女 3 第二男 4 第二女
    /// </summary>
    public int m_groupIndex = 0;
    private uint m_selfGuid;
    private byte m_selfSex;

    void Start()
    {
        m_selfGuid = GameMain.instance.m_localCharGUID;
        m_selfSex = GameMain.instance.GetLocalRoleData().sex;
    }

    void Update()
    {
		
    }

    /// <summary>
    /// Clicks are ignored outside the romantic dance mode.
    /// </summary>
    void OnClick()
    {
        if (gStaticVarNew.instance.sDanceMode != DanceMode.kRomantic)
            return;

        ChangeGroup();
    }

    void ChangeGroup()
    {
        // Slots 1 to 3 request groups 0 to 2. Slot 0, 4 or any other value sends nothing.
        switch (m_groupIndex)
        {
            case 1:
                ProNetWorkMsg.ReqSwapGroup(0);
                break;
            case 2:
                ProNetWorkMsg.ReqSwapGroup(1);
                break;
            case 3:
                ProNetWorkMsg.ReqSwapGroup(2);
                break;
        }
        
    }   
}

public class UITeamGroupInfo : MonoBehaviour
{
    public UILabel m_maleName;
    public UILabel m_femleName;
    public UISlicedSprite m_ready1;
    public UISlicedSprite m_unready1;
    public UISlicedSprite m_ready2;
    public UISlicedSprite m_unready2;

    private uint m_teamGuidMale = 0;
    private uint m_teamGuidFemale = 0;

    void Start()
    {
        
    }

    void Update()
    {
    }

    /// <summary>
    /// For each occupied slot, exactly one sprite of the ready/unready pair is shown. A guid of 0
    /// leaves that pair as UpdateTeamListData set it.
    /// </summary>
    public void UpdateTeamReadyState(uint teamMale, uint teamFemale)
    {
        if (teamMale != 0)
        {
            bool ready = GetPlayerAlready(teamMale);
            if (ready)
            {
                m_ready1.active = true;
                m_unready1.active = false;
            }
            else
            {
                m_ready1.active = false;
                m_unready1.active = true;
            }
        }
        if (teamFemale != 0)
        {
            bool ready = GetPlayerAlready(teamFemale);
            if (ready)
            {
                m_ready2.active = true;
                m_unready2.active = false;
            }
            else
            {
                m_ready2.active = false;
                m_unready2.active = true;
            }
        }
    }

    public void UpdateTeamListData(uint teamMale, uint teamFemale)
    {   
        // A guid of 0 marks a closed slot: both sprites are hidden and the name reads "Closed".
        if(teamMale != 0)
        {
            m_maleName.text = GetPlayerName(teamMale);
        }
        else
        {
            m_ready1.active = false;
            m_unready1.active = false;
            m_maleName.text = "Closed";
        }
        if(teamFemale != 0)
        {
            m_femleName.text = GetPlayerName(teamFemale);
        }
        else
        {
            m_ready2.active = false;
            m_unready2.active = false;
            m_femleName.text = "Closed";
        }
    }

    bool GetPlayerAlready(uint guid)
    {   
        // The local player's ready state comes from the waiting room itself, and other players'
        // from the first matching PlayerInfo. Unknown guids count as not ready.
        if (guid == GameMain.instance.m_localCharGUID)
        {
            return NewWaitroom.sInstance.Already;
        }
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (info.m_guid == guid)
            {
                return info.m_isAlready;
            }
        }
        return false;
    }

    string GetPlayerName(uint guid)
    {   
        // The room master gets the "房主:" prefix, which OnClickPlayer strips again. An unknown guid
        // reads " Closed ".
        if (guid == GameMain.instance.m_localCharGUID)
        {
            if (SceManager.sInstance.isRoomMaster(guid))
                return "房主:" + GameMain.instance.GetLocalRoleData().char_name;
            return GameMain.instance.GetLocalRoleData().char_name;
        }
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (info.m_guid == guid)
            {
                if (SceManager.sInstance.isRoomMaster(guid))
                    return "房主:" + info.m_name;
                return info.m_name;
            }
        }
        return " Closed ";
    }
}
public class UIWaitingRoom : MonoBehaviour
{
    public UnityEngine.GameObject m_team1;
    public UnityEngine.GameObject m_team2;
    public UnityEngine.GameObject m_team3;

    public UnityEngine.GameObject[] m_groupIcons;

    static float TWEEN_DURATION = 0.15f;

    public UILabel[] m_progess;

    //guid 是key
    private Dictionary<uint, UILabel> m_DownLoadProgess = new Dictionary<uint, UILabel>();

    /// <summary>
    /// Set in Awake so other code can reach this panel; a later instance replaces it.
    /// </summary>
    public static UIWaitingRoom sInstance;

    void Awake()
    {
        sInstance = this;
    }

    void Start()
    {
        HideProgess();
        UpdateGroup();
        UpdateReadyState();
    }

    void Update()
    {
    }

    void UpdateGroup()
    {
        // Outside the romantic mode the group icons are hidden and the panel slides 25 units left
        // of its current position.
        if (gStaticVarNew.instance.sDanceMode != DanceMode.kRomantic)
        {
            foreach (GameObject icon in m_groupIcons)
            {
                icon.active = false;
            }
            TweenPosition.Begin(this.gameObject, TWEEN_DURATION, transform.localPosition + Vector3.left * 25);
        }
    }
    //显示时右移，隐藏时左移
    public void ProcessPanelPos(bool isShow)
    {
        // Both moves are relative to the current position, so show and hide must alternate or the
        // offsets add up.
        if (isShow)
        {
            TweenPosition.Begin(this.gameObject, TWEEN_DURATION, transform.localPosition + Vector3.right * 172);
        }
        else
        {
            TweenPosition.Begin(this.gameObject, TWEEN_DURATION, transform.localPosition + Vector3.left * 172);
        }
    }

    //更新玩家列表信息
    public void UpdateGroupInfo()
    {
        // Team entries map to m_team1 to m_team3 in list order, starting at 1, and SetTeamData
        // ignores any entry after the third. Progress labels are remapped afterwards.
        int index = 1;
        foreach (TeamInfo info in gStaticVarNew.instance.sTeamInfoList)
        {
            SetTeamData(index, info.m_teamMaleGuid, info.m_teamFemaleGuid);
            index++;
        }
        AddProgessLabel(); 
    }


    //获得队伍状态的所有玩家准备情况
    public void UpdateReadyState()
    {
        int index = 1;
        foreach (TeamInfo info in gStaticVarNew.instance.sTeamInfoList)
        {
            UpdatePlayerReady(index, info.m_teamMaleGuid, info.m_teamFemaleGuid);
            index++;
        }
    }

    //队伍名称初始化
    void SetTeamData(int index, uint maleGuid, uint famleGuid)
    {
        switch (index)
        {
            case 1:
                m_team1.GetComponent<UITeamGroupInfo>().UpdateTeamListData(maleGuid, famleGuid);
                break;
            case 2:
                m_team2.GetComponent<UITeamGroupInfo>().UpdateTeamListData(maleGuid, famleGuid);
                break;
            case 3:
                m_team3.GetComponent<UITeamGroupInfo>().UpdateTeamListData(maleGuid, famleGuid);
                break;
        }
    }

    void UpdatePlayerReady(int index, uint maleGuid, uint famleGuid)
    {
        switch (index)
        {
            case 1:
                m_team1.GetComponent<UITeamGroupInfo>().UpdateTeamReadyState(maleGuid, famleGuid);
                break;
            case 2:
                m_team2.GetComponent<UITeamGroupInfo>().UpdateTeamReadyState(maleGuid, famleGuid);
                break;
            case 3:
                m_team3.GetComponent<UITeamGroupInfo>().UpdateTeamReadyState(maleGuid, famleGuid);
                break;
        }
    }

    //隐藏下载条
    void HideProgess()
    {
        foreach(UILabel lb in m_progess)
        {
            lb.text = "  ";
        }
    }

    /// <summary>
    /// Gives each guid not yet mapped the first progress label that no present player holds; the
    /// labels of players who left are freed first.
    /// </summary>
    void AddProgessLabel()
    {
        // Say the labels are [L0, L1, L2] and the map is {A: L0, B: L1}, and the players are now
        // B, C and D. A is freed and B keeps L1. C takes L0 at index 0. For D, L1 is held, so the
        // index moves to 2 and D gets L2.
        List<uint> left = new List<uint>(m_DownLoadProgess.Keys);
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            left.Remove(info.m_guid);
        }
        foreach (uint guid in left)
        {
            m_DownLoadProgess.Remove(guid);
        }
        int index = 0;
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (m_DownLoadProgess.ContainsKey(info.m_guid))
            {
                continue;
            }
            // Needs no more present players than labels; otherwise the index runs past m_progess
            // and throws.
            while (m_DownLoadProgess.ContainsValue(m_progess[index]))
            {
                index++;
            }
            m_DownLoadProgess.Add(info.m_guid, m_progess[index]);
            index++;
        }
    }

    //更新玩家下载进度
    public void UpdateDonwLoadProgess(uint guid, byte progess)
    {
        // The local player and guids without a label are ignored. The byte is shown as its plain
        // number, so 42 displays as "42".
        if (guid == GameMain.instance.m_localCharGUID)
        {
            return;
        }
        if (!m_DownLoadProgess.ContainsKey(guid))
        {
            return;
        }

        m_DownLoadProgess[guid].text = progess.ToString();
    } 

    public void OnClickPlayer(GameObject control)
    {
        UILabel player = control.GetComponent<UILabel>();
        if (player != null)
        {
            string name = player.text;

            // Strips a "房主:" prefix, so "房主:abc" selects "abc". A name with no colon is used as it
            // is.
            string[] strs = name.Split(':');
            if(strs.Length == 1)
            {
                SocialAnimControl.sInstance.SelectdTargetPlayer(name);    
            }
            else
            {
                string pureName = strs[1].Trim();
                SocialAnimControl.sInstance.SelectdTargetPlayer(pureName);
            }
        
        }
    }

}

public class wrInvitationController : MonoBehaviour
{
    public UILabel m_infoLabel;
    public GameObject m_scrollPanel;
    public wrInvitationItem m_prefab_item;

    public bool m_isHiden = true;

    static float TWEEN_DURATION = 0.15f;

    public void OnClickShowOrHideInvitation(GameObject gameObject)
    {
        // The panel starts hidden and each click flips the state. Showing asks the server for a
        // fresh list and slides 160 units right; hiding slides back left.
        m_isHiden = !m_isHiden;
        if (m_isHiden)
        {
            TweenPosition.Begin(this.gameObject, TWEEN_DURATION, transform.localPosition + Vector3.left * 160);
        }
        else
        {
            m_infoLabel.text = "Loading...";
            ProNetWorkMsg.ReqInvitationList();
            TweenPosition.Begin(this.gameObject, TWEEN_DURATION, transform.localPosition + Vector3.right * 160);
        }
    }

    /// <summary>
    /// Reads a count byte, then gender, name and guid per entry (the layout WaittingroomPanel reads),
    /// rebuilding all rows from scratch.
    /// </summary>
    public void receivedInvitation(LorbeVioBuffer msg)
    {
        wrInvitationItem[] items = m_scrollPanel.GetComponentsInChildren<wrInvitationItem>();
        foreach(wrInvitationItem item in items)
        {
            Destroy(item.gameObject);
        }
        // The header shows the current room player count against 6.
        m_infoLabel.text = gStaticVarNew.instance.sPlayerInfoList.Count + "/6" + LanguageUtil.getText("invited");
        byte number = 0;
        byte gender = 0;
        uint guid = 0;
        string name = string.Empty;
        msg.getInt8(ref number);
        for (int i = 0; i < number; i++)
        {
            // Gender and guid are read only to keep the buffer position in step; only the name is
            // displayed.
            msg.getInt8(ref gender);
            msg.getString(ref name);
            msg.getUInt32(ref guid);
            wrInvitationItem obj = Instantiate(m_prefab_item) as wrInvitationItem;
            obj.m_nameLabel.text = name;
            obj.transform.parent = m_scrollPanel.transform;
            obj.transform.localScale = Vector3.one;
            // Rows step down by 45 units, so i = 0, 1 and 2 sit at y = 135, 90 and 45.
            obj.transform.localPosition = new Vector3(0, 135 - 45 * i, -1);
        }
    }

    public void removeItem(wrInvitationItem removeItem)
    {
        wrInvitationItem[] items = m_scrollPanel.GetComponentsInChildren<wrInvitationItem>();
        // The large start value keeps items before the removed one in place. Removing b from [a,
        // b, c] sets the index to 1 and destroys b; then c moves to y = 135 - 45 * 1 = 90, and the
        // index becomes 2. This relies on GetComponentsInChildren returning rows in slot order.
        int lastItemIndex = 9999999;
        for (int i = 0; i < items.Length; i++)
        {
            wrInvitationItem item = items[i];
            if(i > lastItemIndex)
            {
                item.transform.localPosition = new Vector3(0, 135 - 45 * lastItemIndex, -1);
                lastItemIndex = i;
            }
            else if(removeItem == item)
            {
                lastItemIndex = i;
                Destroy(removeItem.gameObject);
            }
        }
    }

    public void OnClickQuickInvite()
    {
        ProNetWorkMsg.ReqInviteQuick();
        // Toggles the panel exactly as a click on the show/hide button would.
        OnClickShowOrHideInvitation(null);
    }
}
