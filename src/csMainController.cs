using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of the chat panel ("ChatSystemPanel"): the mini bar shown over the lobby or waiting room,
/// and the full-screen chat it opens. Chat and friend mail from the server come in here; both are
/// stored first (csLobbyLib, csFriendLib), then shown if the full screen is showing them.
/// </summary>
public class csMainController : MonoBehaviour
{
    public csFulllScreenController m_fullScreenController;
    public csMiniBarController m_miniBarController;

    public static csMainController sInstance = null;

    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Hides the mini bar and opens the full screen on the chat of the current scene.
    /// </summary>
    public void showFullScreen()
    {
        m_miniBarController.gameObject.SetActive(false);
        m_fullScreenController.gameObject.SetActive(true);
        m_fullScreenController.m_rightFrame.initWithType(csRightFrameController.Type.kLobbyOrRoom);
        m_fullScreenController.m_leftFrame.ShowTab(csLeftFrameController.TabType.kLobbyOrWaitingRoom);
    }

    /// <summary>
    /// Opens the full screen on the mail thread with the named player; the right frame then picks
    /// the Friends or Recent tab on the left.
    /// </summary>
    public void showFullScreen(string name)
    {
        m_miniBarController.gameObject.SetActive(false);
        m_fullScreenController.gameObject.SetActive(true);
        m_fullScreenController.m_rightFrame.initWithType(csRightFrameController.Type.kFriendOrRecent, GetPlayerInfo(name, 0, 2, 0));
    }

    /// <summary>
    /// What is known of a player, best source first: the friend list, the players in the scene,
    /// the last mail he sent (its id is his guid); otherwise the caller's values. Gender 2 means
    /// unknown.
    /// </summary>
    public static csPlayerItemController.PlayerInfo GetPlayerInfo(string name, uint guid, int gender, int portraitId)
    {
        Dictionary<string, SocialityInfo> socDic = GameMain.instance.GetLocalRoleData().SocialityDic;
        if (socDic.ContainsKey(name))
        {
            SocialityInfo info = socDic[name];
            return new csPlayerItemController.PlayerInfo(info.guid, info.name, info.sex, info.iconId);
        }
        foreach (InterCharacter interChar in GameMain.instance.m_InterCharDataList)
        {
            if (null == interChar.InterCharData)
            {
                continue;
            }
            Role role = interChar.InterCharData.RoleData;
            if (role.char_name == name)
            {
                return new csPlayerItemController.PlayerInfo(interChar.guid, name, role.sex, (int)role.portrait);
            }
        }
        if (0 == guid && csFriendLib.getInstance().m_mailDic.ContainsKey(name))
        {
            List<csFriendLib.Mail> mailList = csFriendLib.getInstance().m_mailDic[name];
            for (int i = mailList.Count - 1; i >= 0; i--)
            {
                if (mailList[i].m_type == csFriendLib.Type.kReceive)
                {
                    guid = mailList[i].m_id;
                    break;
                }
            }
        }
        return new csPlayerItemController.PlayerInfo(guid, name, (byte)gender, portraitId);
    }

    /// <summary>
    /// SMSG_CHAT. Stored by type; shown when the full screen shows the chat of this scene (the
    /// lobby shows kChannel, the waiting room kRoom, and both show the broadcasts csLobbyLib copies
    /// there); a player's own line also shows in a bubble over his dancer.
    /// </summary>
    public void receiveChatMessage(csLobbyLib.Type type, uint guid, string fromName, string content)
    {
        csLobbyLib.getInstance().receive(type, guid, fromName, content);

        csLobbyLib.Message msg = new csLobbyLib.Message();
        msg.m_type = type;
        msg.m_guid = guid;
        msg.m_fromName = fromName;
        msg.m_content = content;

        bool isShownHere = type == csLobbyLib.Type.kServer || type == csLobbyLib.Type.kSpecialChannel || type == csLobbyLib.Type.kInterective;
        if (SceManager.sInstance.curScene == _enScene.GameLabby)
        {
            isShownHere = isShownHere || type == csLobbyLib.Type.kChannel;
        }
        else if (SceManager.sInstance.curScene == _enScene.WaitingRoom)
        {
            isShownHere = isShownHere || type == csLobbyLib.Type.kRoom;
        }
        else
        {
            isShownHere = false;
        }
        if (isShownHere && m_fullScreenController.gameObject.activeSelf)
        {
            m_fullScreenController.m_rightFrame.receiveChatMessage(msg);
        }

        if (type == csLobbyLib.Type.kChannel || type == csLobbyLib.Type.kRoom)
        {
            GameMain.instance.ShowPlayerChatBubble(guid, content);
        }
    }

    /// <summary>
    /// SMSG_SYSTEM_MAIL of type FRIEND_REQUEST: a mail from another player. Stored in csFriendLib
    /// under the sender, with his guid as the mail id, even when no chat panel exists (the dance
    /// scenes); then shown in the open thread with him, or marked unread on the left.
    /// </summary>
    public static void receiveFriendMail(uint guid, string senderName, string content, uint time)
    {
        csFriendLib.Mail mail = csFriendLib.getInstance().receive(guid, csFriendLib.Type.kReceive, senderName, content, time);

        if (null == sInstance || !sInstance.m_fullScreenController.gameObject.activeSelf)
        {
            return;
        }
        csRightFrameController rightFrame = sInstance.m_fullScreenController.m_rightFrame;
        if (rightFrame.m_type == csRightFrameController.Type.kFriendOrRecent && null != rightFrame.m_playerInfo && rightFrame.m_playerInfo.m_name == senderName)
        {
            rightFrame.receiveFriendMail(mail);
            return;
        }
        sInstance.m_fullScreenController.m_leftFrame.markUnread(senderName);
    }
}
