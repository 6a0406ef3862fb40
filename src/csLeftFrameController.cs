using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Left-hand player list of the full-screen chat, in three tabs: the players in this lobby or
/// waiting room, the players followed (friends), and recent mail partners. Each row is a
/// csPlayerItemController with its own hidden action menu; at most one menu is open at a time.
/// </summary>
public class csLeftFrameController : MonoBehaviour
{
    public enum TabType
    {
        kLobbyOrWaitingRoom = 0,
        kFriend,
        kRecent,
    }

    //------------------------------------------------------------------------------
    // inspector
    //------------------------------------------------------------------------------
    public csPlayerItemController m_playerItemPrefab;
    public UITable m_itemListTable;
    public UISprite m_friendUnreadSprite; // 好友页签的未读标记
    public UISprite m_recentUnreadSprite; // 最近页签的未读标记

    //------------------------------------------------------------------------------
    // public
    //------------------------------------------------------------------------------
    [HideInInspector]
    public TabType m_curType = TabType.kLobbyOrWaitingRoom;

    List<csPlayerItemController> m_itemList = new List<csPlayerItemController>();

    //------------------------------------------------------------------------------
    // interface
    //------------------------------------------------------------------------------

    /// <summary>
    /// Rebuilds the list for the tab and refreshes both unread marks.
    /// </summary>
    public void ShowTab(TabType type)
    {
        m_curType = type;
        m_curExpendItem = null;
        foreach (Transform t in m_itemListTable.transform)
        {
            t.gameObject.SetActive(false);
            Destroy(t.gameObject);
        }
        m_itemList.Clear();

        foreach (csPlayerItemController.PlayerInfo info in playerList(type))
        {
            csPlayerItemController item = Instantiate(m_playerItemPrefab) as csPlayerItemController;
            item.transform.parent = m_itemListTable.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.init(info);
            m_itemList.Add(item);
        }
        // Unsorted keeps the rows in list order.
        m_itemListTable.sorted = false;
        m_itemListTable.repositionNow = true;

        updateFriendUnread();
        updateRecentUnread();
    }

    /// <summary>
    /// The Friends mark shows while any followed player has unread mail.
    /// </summary>
    public void updateFriendUnread()
    {
        bool hasUnread = false;
        foreach (csPlayerItemController.PlayerInfo info in playerList(TabType.kFriend))
        {
            if (csFriendLib.getInstance().isUnread(info.m_name))
            {
                hasUnread = true;
                break;
            }
        }
        m_friendUnreadSprite.enabled = hasUnread;
    }

    /// <summary>
    /// The Recent mark shows while any recent partner has unread mail.
    /// </summary>
    public void updateRecentUnread()
    {
        bool hasUnread = false;
        foreach (csPlayerItemController.PlayerInfo info in playerList(TabType.kRecent))
        {
            if (csFriendLib.getInstance().isUnread(info.m_name))
            {
                hasUnread = true;
                break;
            }
        }
        m_recentUnreadSprite.enabled = hasUnread;
    }

    /// <summary>
    /// A mail from this player has come in: his row, if listed, shows it (which refreshes the
    /// marks); otherwise only the marks are refreshed.
    /// </summary>
    public void markUnread(string name)
    {
        foreach (csPlayerItemController item in m_itemList)
        {
            if (null != item && item.m_info.m_name == name)
            {
                item.hasUnread = true;
                return;
            }
        }
        updateFriendUnread();
        updateRecentUnread();
    }

    UIButtonTween m_curExpendItem;
    /// <summary>
    /// The row whose menu is open. Setting another row closes the open one first; setting the same
    /// row again (its menu has just closed) leaves none open.
    /// </summary>
    public UIButtonTween curExpendItem
    {
        get { return m_curExpendItem; }
        set
        {
            if (value != m_curExpendItem)
            {
                // Plays the open row's tween back only while its menu is showing.
                if (null != m_curExpendItem && NGUITools.GetActive(m_curExpendItem.tweenTarget))
                {
                    m_curExpendItem.Play(true);
                }
                m_curExpendItem = value;
            }
            else
            {
                m_curExpendItem = null;
            }
            // An open menu takes room below its row.
            m_itemListTable.repositionNow = true;
        }
    }

    //------------------------------------------------------------------------------
    // 回调函数
    //------------------------------------------------------------------------------
    void OnClickLobby(GameObject go)
    {
        ShowTab(TabType.kLobbyOrWaitingRoom);
    }

    void OnClickFriend(GameObject go)
    {
        ShowTab(TabType.kFriend);
    }

    void OnClickRecent(GameObject go)
    {
        ShowTab(TabType.kRecent);
    }

    //------------------------------------------------------------------------------
    // private
    //------------------------------------------------------------------------------

    /// <summary>
    /// kLobbyOrWaitingRoom: the other players online in this scene. kFriend: the players followed,
    /// latest mail first. kRecent: the friend-list players marked as recently chatted or with a
    /// mail thread, latest mail first, then thread partners outside the friend list, latest first.
    /// </summary>
    List<csPlayerItemController.PlayerInfo> playerList(TabType type)
    {
        List<csPlayerItemController.PlayerInfo> list = new List<csPlayerItemController.PlayerInfo>();
        if (type == TabType.kLobbyOrWaitingRoom)
        {
            foreach (InterCharacter interChar in GameMain.instance.m_InterCharDataList)
            {
                if (!interChar.m_isOnline || null == interChar.InterCharData)
                {
                    continue;
                }
                Role role = interChar.InterCharData.RoleData;
                list.Add(new csPlayerItemController.PlayerInfo(interChar.guid, role.char_name, role.sex, (int)role.portrait));
            }
            return list;
        }

        Dictionary<string, List<csFriendLib.Mail>> mailDic = csFriendLib.getInstance().m_mailDic;
        CreateSocialityList.FriendAndRecentSortByMessageTime();
        Dictionary<string, SocialityInfo> socDic = GameMain.instance.GetLocalRoleData().SocialityDic;
        foreach (SocialityInfo info in socDic.Values)
        {
            bool isListed;
            if (type == TabType.kFriend)
            {
                isListed = CreateSocialityList.HasRelation(info.relation, (int)CreateSocialityList.SocialityRelation.SR_Attention);
            }
            else
            {
                isListed = CreateSocialityList.HasRelation(info.relation, (int)CreateSocialityList.SocialityRelation.SR_RECENTLY_CHAT)
                    || mailDic.ContainsKey(info.name);
            }
            if (isListed)
            {
                list.Add(new csPlayerItemController.PlayerInfo(info.guid, info.name, info.sex, info.iconId));
            }
        }

        if (type == TabType.kRecent)
        {
            List<string> others = new List<string>();
            foreach (KeyValuePair<string, List<csFriendLib.Mail>> kvp in mailDic)
            {
                if (!socDic.ContainsKey(kvp.Key) && kvp.Value.Count > 0)
                {
                    others.Add(kvp.Key);
                }
            }
            others.Sort(delegate(string name1, string name2) {
                List<csFriendLib.Mail> mails1 = mailDic[name1];
                List<csFriendLib.Mail> mails2 = mailDic[name2];
                return mails2[mails2.Count - 1].m_ticker.CompareTo(mails1[mails1.Count - 1].m_ticker);
            });
            foreach (string name in others)
            {
                list.Add(csMainController.GetPlayerInfo(name, 0, 2, 0));
            }
        }
        return list;
    }
}
