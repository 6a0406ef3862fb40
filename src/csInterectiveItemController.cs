/*
 * One button for a canned interaction. Clicking it sends the interaction in the way that fits the
 * right frame's current mode, then closes the interaction panel.
 */
using UnityEngine;
using System;

public class csInterectiveItemController : MonoBehaviour
{
    public UILabel m_titleLabel;

    csInterective.Interect m_interect;
    string m_toName;
    uint m_guid;

    public void init(csInterective.Interect interect, string toName, uint guid)
    {
        m_guid = guid;

        m_toName = toName;

        m_interect = interect;
        m_titleLabel.text = m_interect.m_title;
    }

    private void OnClick()
    {
        if (csMainController.sInstance.m_fullScreenController.m_rightFrame.m_type == csRightFrameController.Type.kLobbyOrRoom)
        {
            csInterective.instance.sendMsg(m_interect.m_id, m_toName);
        }
        else if (csMainController.sInstance.m_fullScreenController.m_rightFrame.m_type == csRightFrameController.Type.kFriendOrRecent)
        {
            csInterective.instance.sendMail(m_interect.m_id, m_guid);

            // Stored locally as an already-read sent mail with id 0 and the current Unix time in
            // seconds. The content fills {0} with the localized "you" and {1} with the receiver's
            // name, and the mail is then shown in the conversation.
            csFriendLib.Mail mail = csFriendLib.getInstance().receive(0, csFriendLib.Type.kSend, m_toName, string.Format(m_interect.m_content, LanguageUtil.getText("you"), m_toName), (UInt32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0))).TotalSeconds, true);
            csMainController.sInstance.m_fullScreenController.m_rightFrame.receiveFriendMail(mail);
        }
        csMainController.sInstance.m_fullScreenController.m_interect.OnClickClose(null);
    }
}
