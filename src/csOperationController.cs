/*
 * Drives the per-player popup opened from a friend or recent-contact list item, or from a lobby
 * chat line. It offers add-friend, message, visit, interact, flower and challenge actions. One of
 * the two init overloads must run first: it stores the player and the item that opened the popup,
 * and sets the add-friend button from the current attention relation. Popups opened from the lobby
 * close themselves by handing the lobby item's name sprite back to its OnClickName handler; popups
 * opened from a list have no lobby item and skip that step. Destroying the popup releases the
 * right chat frame's lock.
 */
using UnityEngine;

public class csOperationController : MonoBehaviour
{
    //------------------------------------------------------------------------------
    // inspector
    //------------------------------------------------------------------------------
    public GameObject m_addFriendButton;
    public UILabel m_addFriendLabel;
    public BoxCollider m_bgCollider;

    //------------------------------------------------------------------------------
    // public
    //------------------------------------------------------------------------------
    [HideInInspector]
    public csPlayerItemController m_playerItem;
    [HideInInspector]
    public csPlayerItemController.PlayerInfo m_playerInfo;
    [HideInInspector]
    public csLobbyItemController m_lobbyItem;

    //------------------------------------------------------------------------------
    // interface
    //------------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    public void init(csPlayerItemController.PlayerInfo playerInfo, csPlayerItemController playerItem)
    {
        m_playerInfo = playerInfo;
        m_playerItem = playerItem;
        if (CreateSocialityList.HasRelation(m_playerInfo.m_name, CreateSocialityList.SocialityRelation.SR_Attention))
        {
            m_addFriendButton.collider.enabled = false;
            m_addFriendLabel.text = LanguageUtil.getText("friend_become");
        }
        else
        {
            m_addFriendLabel.text = LanguageUtil.getText("add_friend");
        }
    }
    /// <summary>
    /// Lobby variant: also enables the background collider, so a tap outside the buttons reaches
    /// OnClickBg and closes the popup.
    /// </summary>
    public void init(csPlayerItemController.PlayerInfo playerInfo, csLobbyItemController lobbyItem)
    {
        m_playerInfo = playerInfo;
        m_lobbyItem = lobbyItem;
        m_bgCollider.enabled = true;
        if (CreateSocialityList.HasRelation(m_playerInfo.m_name, CreateSocialityList.SocialityRelation.SR_Attention))
        {
            m_addFriendButton.collider.enabled = false;
            m_addFriendLabel.text = LanguageUtil.getText("friend_become");
        }
        else
        {
            m_addFriendLabel.text = LanguageUtil.getText("add_friend");
        }
    }

    //------------------------------------------------------------------------------
    // 回调函数
    //------------------------------------------------------------------------------
    void OnDestroy()
    {
        // Clears the lock that receiveChatMessage checks before auto-scrolling, so the lobby chat
        // list scrolls again once this popup is gone.
        csMainController.sInstance.m_fullScreenController.m_rightFrame.isLock = false;
    }

    //-------------------------------------------------------------------------
    void OnClickAddFriend(GameObject go)
    {
        // 协议请求
        m_addFriendButton.collider.enabled = false;
        // Switches the button to the friend state without waiting for any reply, matching what
        // init shows for an existing relation. The request goes by name, while the mail goes by
        // guid.
        m_addFriendLabel.text = LanguageUtil.getText("friend_become");
        ProNetWorkMsg.ReqAttention(m_playerInfo.m_name);
        csInterective.instance.sendMail(csInterective.ADD_FRIEND_ID, m_playerInfo.m_guid);
        // 关闭界面
        if (null != m_lobbyItem)
        {
            m_lobbyItem.OnClickName(m_lobbyItem.m_fromNameSprite.gameObject);
        }
    }

    //-------------------------------------------------------------------------
    public void OnClickSendMessage(GameObject go)
    {
        csRightFrameController rightFrame = csMainController.sInstance.m_fullScreenController.m_rightFrame;
        // Rebuilds the right frame only when it shows no player or a different guid, because
        // initWithType destroys and reloads the whole list. Reopening the same conversation keeps
        // it as it is.
        if (rightFrame.m_playerInfo == null || m_playerInfo.m_guid != rightFrame.m_playerInfo.m_guid)
        {
            // 初始化右侧框架
            rightFrame.initWithType(csRightFrameController.Type.kFriendOrRecent, m_playerInfo);
        }
        // remove unread
        if (null != m_playerItem)
        {
            // Set only when the popup came from a player list item; the lobby variant has no item
            // to mark as read.
            m_playerItem.hasUnread = false;
        }
    }

    //-------------------------------------------------------------------------
    void OnClickChallenge(GameObject go)
    {
        Debug.Log("======= OnClickChallenge");
    }

    //-------------------------------------------------------------------------
    void OnClickVisit(GameObject go)
    {
        PanelManager.instance.ShowPanel("PersonalCenterPanelNew");
        // Opens the panel first, then asks the data library to load this player's profile by name
        // and guid.
        pDataLib.getInstance().load(m_playerInfo.m_name, m_playerInfo.m_guid, false);
    }

    //-------------------------------------------------------------------------
    void OnClickInterect(GameObject go)
    {
        csInterectiveController interect = csMainController.sInstance.m_fullScreenController.m_interect;
        // The player is assigned before the interaction panel is activated.
        interect.m_player = m_playerInfo;
        interect.gameObject.SetActive(true);
        // 关闭界面
        if(null != m_lobbyItem)
        {
            m_lobbyItem.OnClickName(m_lobbyItem.m_fromNameSprite.gameObject);
        }
    }

    //-------------------------------------------------------------------------
    void OnClickFlower(GameObject go)
    {
        // check 是否有鲜花
        if (GameMain.instance.GetItemManage().GetPlayerIsOwnItem(pDataLib.ITEM_FLOWER_ID))
        {
            // 协议
            ProNetWorkMsg.ReqFlowers(m_playerInfo.m_name);
            // mail
            csInterective.instance.sendMail(csInterective.GIFT_FLOWER_ID, m_playerInfo.m_guid);
            // message
            if (csMainController.sInstance.m_fullScreenController.m_leftFrame.m_curType == csLeftFrameController.TabType.kLobbyOrWaitingRoom)
            {
                // The chat notice is sent only while the left frame is on the lobby or
                // waiting-room tab; the request and the mail go out on any tab.
                csInterective.instance.sendMsg(csInterective.GIFT_FLOWER_ID, m_playerInfo.m_name);
            }
            // 关闭界面
            if (null != m_lobbyItem)
            {
                m_lobbyItem.OnClickName(m_lobbyItem.m_fromNameSprite.gameObject);
            }
        }
        else
        {
            // 错误提示
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("gift_flower_fail"));
        }
    }

    //-------------------------------------------------------------------------
    void OnClickBg(GameObject go)
    {
        if (null != m_lobbyItem)
        {
            // Does nothing for popups opened from a player list, which have no lobby item.
            m_lobbyItem.OnClickName(m_lobbyItem.m_fromNameSprite.gameObject);
        }
    }
}
