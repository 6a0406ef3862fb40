/*
 * Shows one player in the friend or recent list with a name, gender icon, portrait, unread badge
 * and a hidden operation menu that the row's button tween reveals. init must run before any click,
 * since it creates m_operation. hasUnread keeps the left frame's friend and recent unread counts
 * in step with the badge.
 */
using UnityEngine;

public class csPlayerItemController : MonoBehaviour
{
    public UISprite m_selectedFrame;
    public UILabel m_nameLabel;
    public UISprite m_genderSprite;
    public UISprite m_newSprite;
    public UIButtonTween m_buttonTween;
    public csOperationController m_operationPrefab;

    [HideInInspector]
    public PlayerInfo m_info;
    [HideInInspector]
    public csOperationController m_operation;

    public class PlayerInfo
    {
        public PlayerInfo(uint guid, string name, byte gender, int portraitId)
        {
            m_guid = guid;
            m_name = name;
            m_gender = gender;
            m_portraitId = portraitId;
        }
        public uint m_guid;
        public string m_name;
        public byte m_gender;
        public int m_portraitId;
    }

    public void init(PlayerInfo info)
    {
        m_info = info;
        // The badge is on when any stored private mail with this player is unread.
        m_newSprite.enabled = csFriendLib.getInstance().isUnread(info.m_name);

        m_nameLabel.text = m_info.m_name;

        // Gender 0 is male and 1 is female; any other value hides the icon.
        if (m_info.m_gender == 0)
        {
            m_genderSprite.spriteName = "male_symbol";
        }
        else if( m_info.m_gender == 1)
        {
            m_genderSprite.spriteName = "female_symbol";
        }
        else
        {
            m_genderSprite.enabled = false;
        }
        GetComponent<PortraitController>().loadPortraitWithId(m_info.m_guid, m_info.m_gender, m_info.m_portraitId);

        // The menu is created hidden, 57 below the row, and wired as the tween target, so the
        // row's toggle button shows and hides it.
        m_operation = Instantiate(m_operationPrefab) as csOperationController;
        m_operation.transform.parent = transform;
        m_operation.transform.localScale = Vector3.one;
        m_operation.transform.localPosition = Vector3.down * 57;
        m_operation.gameObject.SetActive(false);
        m_operation.init(m_info, this);
        
        m_buttonTween.tweenTarget = m_operation.gameObject;

        csRightFrameController rightFrame = csMainController.sInstance.m_fullScreenController.m_rightFrame;
        // The frame is highlighted when the right frame is already showing this player, matched by
        // guid.
        if (null != rightFrame.m_playerInfo && rightFrame.m_playerInfo.m_guid == m_info.m_guid)
        {
            m_selectedFrame.enabled = true;
        }
        else
        {
            m_selectedFrame.enabled = false;
        }
    }

    public bool hasUnread
    {
        get
        {
            return m_newSprite.enabled;
        }
        set
        {
            m_newSprite.enabled = value;
            csMainController.sInstance.m_fullScreenController.m_leftFrame.updateFriendUnread();
            csMainController.sInstance.m_fullScreenController.m_leftFrame.updateRecentUnread();
        }
    }

    /// <summary>
    /// Records this row's tween as the left frame's expanded item, then opens the message dialog
    /// straight away if the badge shows unread mail.
    /// </summary>
    private void OnClickToggle()
    {
        csMainController.sInstance.m_fullScreenController.m_leftFrame.curExpendItem = GetComponentInChildren<UIButtonTween>();

        // 如果有未读私信，则直接打开私信界面
        if (hasUnread)
        {
            // 启用私信对话框
            m_operation.OnClickSendMessage(gameObject);
        }
    }
}
