/*
 * Drives one visitor slot in the profile's guest row. receiveData passes it a guest or null, and
 * init shows either the name, time since the visit and portrait, or an empty background. A click
 * opens that visitor's profile through pDataLib.load.
 */
using UnityEngine;

public class pGuestController : MonoBehaviour
{
    public UILabel m_nameLabel; 	// 名称
    public UILabel m_lastVisitTimeLabel; // 来访时间
    public UISprite m_frameSprite; 	// 头像框
    public UITexture m_portraitTex; 	// 头像
    public UISprite m_bgSprite;	// 背景图
    private pDataLib.Guest m_guest;

    /// <summary>
    /// Null turns the slot into a blank background with its collider off, so the slot takes no
    /// clicks; a guest turns the collider back on.
    /// </summary>
    public void init(pDataLib.Guest guest)
    {
        m_guest = guest;
        if (guest == null)
        {
            m_nameLabel.enabled = false;
            m_lastVisitTimeLabel.enabled = false;
            m_frameSprite.enabled = false;
            m_portraitTex.enabled = false;
            m_bgSprite.enabled = true;
            collider.enabled = false;
        }
        else
        {
            m_nameLabel.enabled = true;
            m_lastVisitTimeLabel.enabled = true;
            m_frameSprite.enabled = true;
            m_portraitTex.enabled = true;
            m_bgSprite.enabled = false;
            collider.enabled = true;
            m_nameLabel.text = guest.m_name;
            m_lastVisitTimeLabel.text = TimeUtil.GetFormattedPassedTime(guest.m_visitTime);
            GetComponent<PortraitController>().loadPortraitWithId(guest.m_guid, guest.m_gender, guest.m_portraitId);
        }
    }

    /// <summary>
    /// Clicking the local account's own entry does nothing. Any other guest is loaded with the
    /// current lobby flag, so the avatar branch in receiveData stays the same.
    /// </summary>
    private void OnClick()
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        if (m_guest.m_guid == account.m_guid)
        {
            return;
        }
        else
        {
            pDataLib.getInstance().load(m_guest.m_name, m_guest.m_guid, pDataLib.getInstance().m_openFromLobby);
        }
    }
}
