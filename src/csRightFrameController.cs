/*
 * Fills the right-hand chat pane with either lobby/room channel messages or a one-to-one
 * conversation, stacking item prefabs downward inside a draggable clipped panel. initWithType
 * clears the pane, sets the mode and backfills up to ten stored messages. It does this through the
 * same receive methods used for live traffic, and those methods ignore items that do not match the
 * current mode. Each new item is placed below the previous one by that item's advance. The oldest
 * items are destroyed past the reserve limit, and the panel auto-scrolls when the newest item
 * lands just under the visible bottom. isLock lets other views pause lobby auto-scrolling.
 */
using UnityEngine;
using System.Collections.Generic;

public class csRightFrameController : MonoBehaviour
{
    public enum Type
    {
        kNone = 0, // 未知
        kLobbyOrRoom, // 世界频道
        kFriendOrRecent, // 朋友或最近对话
        kSystem, // 系统
        kCount,
    }

    //------------------------------------------------------------------------------
    // inspector
    //------------------------------------------------------------------------------
    public csLobbyItemController m_lobbyItemPrefab;
    public csFriendItemController m_leftItemPrefab; // 接收内容
    public csFriendItemController m_rightItemPrefab; // 发送内容
    public GameObject m_chatterGO;
    public UILabel m_chatterLabel;
    public UISprite m_chatterSprite;
    public GameObject m_speakerGO;
    public UIDraggablePanel m_listPanel;

    //------------------------------------------------------------------------------
    // public
    //------------------------------------------------------------------------------
    public csRightFrameController.Type m_type;
    [HideInInspector]
    public csPlayerItemController.PlayerInfo m_playerInfo;

    //------------------------------------------------------------------------------
    // private
    //------------------------------------------------------------------------------
    bool m_isLock;
    /// <summary>
    /// Items in display order, oldest first. The last entry is the anchor for positioning the next
    /// one, and entries match the mode set by initWithType.
    /// </summary>
    List<MonoBehaviour> m_itemList = new List<MonoBehaviour>();
    /// <summary>
    /// Caps only the backfill in initWithType; live messages are trimmed by
    /// csLobbyLib.RESERVE_MAX_COUNT instead.
    /// </summary>
    static int MAX_DISPLAY_ITEM_COUNT = 10; // 界面显示项总个数

    //------------------------------------------------------------------------------
    // interface
    //------------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    public void initWithType(csRightFrameController.Type type, csPlayerItemController.PlayerInfo playerInfo = null)
    {
        m_isLock = false;
        m_type = type;
        m_itemList.Clear();
        // Moving by minus the current y returns the scrolled panel to y zero before the list is
        // rebuilt.
        m_listPanel.MoveRelative(Vector3.down * m_listPanel.transform.localPosition.y);
        // Destroys every child of the panel, not only tracked items. Destroy takes effect at frame
        // end, so the items added by the backfill below are not among these.
        foreach (Transform trans in m_listPanel.transform)
        {
            Destroy(trans.gameObject);
        }
        // 根据type初始化界面
        if (m_type == csRightFrameController.Type.kLobbyOrRoom)
        {
            m_playerInfo = null;
            m_chatterGO.SetActive(false);
            m_speakerGO.SetActive(true);
            // first init
            List<csLobbyLib.Message> msgList = null;
            if (SceManager.sInstance.curScene == _enScene.GameLabby)
            {
                msgList = csLobbyLib.getInstance().msgList(csLobbyLib.Type.kChannel);
            }
            else if (SceManager.sInstance.curScene == _enScene.WaitingRoom)
            {
                msgList = csLobbyLib.getInstance().msgList(csLobbyLib.Type.kRoom);
            }
            for (int ix = 0; ix < MAX_DISPLAY_ITEM_COUNT; ++ix)
            {
                // Takes the last ten stored messages, oldest first. With 3 messages, ix 0 to 6
                // give negative indices and are skipped, and ix 7, 8 and 9 map to 0, 1 and 2. With
                // 25 messages, indices 15 to 24 are shown.
                int index = msgList.Count - MAX_DISPLAY_ITEM_COUNT + ix;
                if (msgList.Count > 0 && index >= 0)
                {
                    receiveChatMessage(msgList[index]);
                }
            }
        }
        else if (m_type == csRightFrameController.Type.kFriendOrRecent)
        {
            m_playerInfo = playerInfo;
            m_speakerGO.SetActive(false);
            m_chatterGO.SetActive(true);
            m_chatterLabel.text = string.Format(LanguageUtil.getText("chat_show"), m_playerInfo.m_name);
            Vector2 size = m_chatterLabel.font.CalculatePrintedSize(
                m_chatterLabel.text, 
                m_chatterLabel.supportEncoding, 
                m_chatterLabel.symbolStyle);
            var scale = m_chatterSprite.transform.localScale;
            // Sizes the name bubble to the printed text width in label scale, plus the label's x
            // offset on both sides. For example, printed width 10, label scale 20 and x offset 8
            // give 10 * 20 + 16 = 216.
            scale.x = size.x * m_chatterLabel.transform.localScale.x + m_chatterLabel.transform.localPosition.x * 2f;
            m_chatterSprite.transform.localScale = scale;

            // first init
            if (csFriendLib.getInstance().m_mailDic.ContainsKey(m_playerInfo.m_name))
            {
                List<csFriendLib.Mail> mailList = csFriendLib.getInstance().m_mailDic[m_playerInfo.m_name];
                for (int ix = 0; ix < MAX_DISPLAY_ITEM_COUNT; ++ix)
                {
                    // Same last-ten backfill as the lobby branch, applied to this player's stored
                    // mails.
                    int index = mailList.Count - MAX_DISPLAY_ITEM_COUNT + ix;
                    if (mailList.Count > 0 && index >= 0)
                    {
                        receiveFriendMail(mailList[index]);
                    }
                }
            }
            // Right frame switch left ui
            Role myRole = GameMain.instance.GetLocalRoleData();
            // Shows the Friend tab in the left frame for an attention relation, and the Recent tab
            // otherwise.
            if (CreateSocialityList.HasRelation(m_playerInfo.m_name, CreateSocialityList.SocialityRelation.SR_Attention))
            {
                csMainController.sInstance.m_fullScreenController.m_leftFrame.ShowTab(csLeftFrameController.TabType.kFriend);
            }
            else
            {
                csMainController.sInstance.m_fullScreenController.m_leftFrame.ShowTab(csLeftFrameController.TabType.kRecent);
            }
        }
    }

    //-------------------------------------------------------------------------
    // 接收一条聊天信息
    public void receiveChatMessage(csLobbyLib.Message msg)
    {
        if (m_type != csRightFrameController.Type.kLobbyOrRoom)
        {
            return;
        }
        // Trims before adding, so the list holds at most RESERVE_MAX_COUNT + 1 items after this
        // call.
        while (m_itemList.Count > csLobbyLib.RESERVE_MAX_COUNT)
        {
            Destroy(m_itemList[0].gameObject);
            m_itemList.RemoveAt(0);
        }
        // 生成lobby控制信息
        csLobbyItemController lobbyItem = Instantiate(m_lobbyItemPrefab) as csLobbyItemController;
        lobbyItem.transform.parent = m_listPanel.transform;
        lobbyItem.transform.localScale = Vector3.one;
        // 初始化对话信息
        lobbyItem.init(msg);
        // 计算生成lobby控制信息坐标
        float targetY = -m_listPanel.GetComponent<UIPanel>().clipRange.w / 2f; // 较上次lobbyItem增加的y大小
        // targetY is half the clip height below the panel origin. It is the bottom reference both
        // for placing the first item and for the auto-scroll test.
        float y = 0f;
        if(m_itemList.Count > 0)
        {
            csLobbyItemController lastItem = m_itemList[m_itemList.Count - 1] as csLobbyItemController;
            // Stacks downward: the new item sits one advance.y below the previous item's position.
            y = lastItem.transform.localPosition.y - lastItem.advance.y;
        }
        else
        {
            // The first item is offset from targetY by its own advance minus its content label's
            // y, which lines its text up against the clip bottom.
            y = targetY + lobbyItem.advance.y - lobbyItem.m_contentLabel.transform.localPosition.y;
        }
        lobbyItem.transform.localPosition = new Vector3(0f, y, 0f);
        // 存入队列
        m_itemList.Add(lobbyItem);

        csLobbyItemController lastItem2 = m_itemList[m_itemList.Count - 1] as csLobbyItemController;
        // 是否滚动
        if (!isLock)
        {
            // The item's y plus the panel offset is its position within the clip. When
            // uUtils.isBetween places that position in the 48-unit band from targetY downward, the
            // panel moves up by the item's advance.
            if (uUtils.isBetween(targetY, targetY-48f, lastItem2.transform.localPosition.y + m_listPanel.transform.localPosition.y))
            {
                m_listPanel.MoveRelative(Vector3.up * lastItem2.advance.y);
            }
        }
        
    }

    //-------------------------------------------------------------------------
    // 接收一条邮件
    public void receiveFriendMail(csFriendLib.Mail mail)
    {
        if (m_type != csRightFrameController.Type.kFriendOrRecent)
        {
            return;
        }
        while (m_itemList.Count > csLobbyLib.RESERVE_MAX_COUNT)
        {
            Destroy(m_itemList[0].gameObject);
            m_itemList.RemoveAt(0);
        }
        // 生成csFriendItemController
        csFriendItemController friendItem = null;
        if (mail.m_type == csFriendLib.Type.kReceive)
        {
            // Received mails use the left-side prefab and sent mails the right-side prefab.
            friendItem = Instantiate(m_leftItemPrefab) as csFriendItemController;
        }
        else if (mail.m_type == csFriendLib.Type.kSend)
        {
            friendItem = Instantiate(m_rightItemPrefab) as csFriendItemController;
        }
        friendItem.init(mail);
        friendItem.transform.parent = m_listPanel.transform;
        friendItem.transform.localScale = Vector3.one;
        float targetY = -m_listPanel.GetComponent<UIPanel>().clipRange.w / 2f; // 较上次lobbyItem增加的y大小
        float y = 0f;
        if (m_itemList.Count > 0)
        {
            csFriendItemController lastItem = m_itemList[m_itemList.Count - 1] as csFriendItemController;
            // Same downward stacking as lobby items, with an extra 10-unit gap that the scroll
            // below adds back so the two stay in step.
            y = lastItem.transform.localPosition.y - lastItem.advance.y - 10f;
        }
        else
        {
            y = targetY + friendItem.advance.y - friendItem.m_messageLabel.transform.localPosition.y;
        }
        friendItem.transform.localPosition = new Vector3(0f, y, 0f);
        // 存入队列
        m_itemList.Add(friendItem);

        csFriendItemController lastItem2 = m_itemList[m_itemList.Count - 1] as csFriendItemController;
        // 是否滚动
        if (uUtils.isBetween(targetY, targetY - 70f, lastItem2.transform.localPosition.y + m_listPanel.transform.localPosition.y))
        {
            // Unlike receiveChatMessage, this scroll does not consult isLock, and it uses a
            // 70-unit band.
            m_listPanel.MoveRelative(Vector3.up * (lastItem2.advance.y + 10f));
        }
    }

    //------------------------------------------------------------------------------
    // property
    //------------------------------------------------------------------------------
    public bool isLock
    {
        // Only receiveChatMessage reads this within the class; initWithType resets it to false.
        get
        {
            return m_isLock;
        }
        set
        {
            m_isLock = value;
        }
    }

}
