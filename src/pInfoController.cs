/*
 * Drives the profile info page. init picks the button set from pDataLib's self and friend flags,
 * and the click handlers send flower, follow, unfollow or edit requests through ProNetWorkMsg.
 * Editing has two steps: OnClickEdit enables the name and tips editors, and OnClickOK checks and
 * sends only the changed values. Replies arrive at pDataLib's static handlers, and the labels and
 * guest controllers here are filled by pDataLib.receiveData.
 */
using UnityEngine;

public class pInfoController : MonoBehaviour
{
    public UITexture m_portraitTex;
    public UISprite m_genderSprite;
    public UILabel m_lastLoginTime;

    public UILabel m_nameLabel;
    public UILabel m_levelLabel;
    public UILabel m_expLabel;
    public UILabel m_tipsLabel;

    public UILabel m_statsTitleLabel;
    public UILabel m_statsLabel;

    public UILabel m_channelLabel;

    public GameObject m_linesGO;
    public GameObject m_addButtonGO;
    public GameObject m_deleteButtonGO;
    public GameObject m_editButtonGO;
    public GameObject m_okButtonGO;
    public GameObject m_portraitEditGO;
    public GameObject m_changeMenuGO;
    public GameObject m_nameEditGO;
    public UISprite m_nameIconSprite;
    public GameObject m_tipsEditGO;
    public UISprite m_tipsIconSprite;

    public pGuestController[] m_guestControllers;

    /// <summary>
    /// Turns edit mode off and shows one of add, delete or edit: edit for the own profile, delete
    /// for a followed player, add otherwise. The flower button's collider is off on the own
    /// profile, so the player cannot send flowers to themselves.
    /// </summary>
    public void init()
    {
        m_changeMenuGO.SetActive(false);
        m_portraitEditGO.SetActive(false);
        m_nameEditGO.collider.enabled = false;
        m_nameIconSprite.enabled = false;
        m_tipsEditGO.collider.enabled = false;
        m_tipsIconSprite.enabled = false;
        pDataLib pDatalib = pDataLib.getInstance();
        if (pDatalib.m_isSelf)
        {
            m_addButtonGO.SetActive(false);
            m_deleteButtonGO.SetActive(false);
            m_editButtonGO.SetActive(true);
            m_okButtonGO.SetActive(false);
        }
        else if (pDatalib.m_isFriend)
        {
            m_addButtonGO.SetActive(false);
            m_deleteButtonGO.SetActive(true);
            m_editButtonGO.SetActive(false);
            m_okButtonGO.SetActive(false);
        }
        else
        {
            m_addButtonGO.SetActive(true);
            m_deleteButtonGO.SetActive(false);
            m_editButtonGO.SetActive(false);
            m_okButtonGO.SetActive(false);
        }

        if (pDataLib.getInstance().m_isSelf)
        {
            m_flowerButton.collider.enabled = false;
        }
        else
        {
            m_flowerButton.collider.enabled = true;
        }
    }

    public GameObject m_flowerButton;
    /// <summary>
    /// Sending needs the flower item in the inventory; with it, a flower request by name and a gift
    /// mail by guid are both sent.
    /// </summary>
    private void OnClickFlower(GameObject go)
    {
        if (!pDataLib.getInstance().m_isSelf)
        {
            if (GameMain.instance.GetItemManage().GetPlayerIsOwnItem(pDataLib.ITEM_FLOWER_ID))
            {
                ProNetWorkMsg.ReqFlowers(pDataLib.getInstance().m_name);
                csInterective.instance.sendMail(csInterective.GIFT_FLOWER_ID, pDataLib.getInstance().m_guid);
            }
            else
            {
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText(new string[] { "gift_flower_fail" }));
            }
        }
    }

    private void OnClickEdit(GameObject go)
    {
        m_changeMenuGO.SetActive(false);
        m_portraitEditGO.SetActive(true);

        m_nameEditGO.collider.enabled = true;
        m_nameIconSprite.enabled = true;
        m_tipsEditGO.collider.enabled = true;
        m_tipsIconSprite.enabled = true;

        m_editButtonGO.SetActive(false);
        m_okButtonGO.SetActive(true);
    }

    /// <summary>
    /// Compares the trimmed label text with the stored values, so only edited fields are sent. A
    /// changed name must be non-empty and between 4 and 12 as measured by uUtils.LengthOfUTF8. A
    /// failing name shows an error and returns before the tips are checked, which leaves edit mode
    /// on.
    /// </summary>
    private void OnClickOK(GameObject go)
    {
        bool needSendMsg = false;
        if (!pDataLib.getInstance().m_name.Equals(m_nameLabel.text.Trim()))
        {
            if (string.IsNullOrEmpty(m_nameLabel.text.Trim()))
            {
                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_name_empty" }));
                return;
            }
            else if (uUtils.LengthOfUTF8(m_nameLabel.text.Trim()) < 4)
            {
                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_name_short" }));
                return;
            }
            else if (uUtils.LengthOfUTF8(m_nameLabel.text.Trim()) > 12)
            {
                PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(new string[] { "notice_name_long" }));
                return;
            }
            else
            {
                needSendMsg = true;
                // The converted name is stored before the reply; HandleRename saves it on success
                // or restores the label on failure.
                pDataLib.getInstance().m_name = uUtils.toSBC(m_nameLabel.text.Trim());
                pMananger.instance.personalInfo.name = pDataLib.getInstance().m_name;
                ProNetWorkMsg.ReqReName(pDataLib.getInstance().m_name);
            }
        }

        if (!pDataLib.getInstance().m_tips.Equals(m_tipsLabel.text.Trim()))
        {
            PluginUtil.LogEvent("space_edit_profile", new object[0]);
            needSendMsg = true;
            // The tips are not stored locally here; HandleChangeTips takes them from the reply.
            ProNetWorkMsg.ReqChangeTips(uUtils.toSBC(m_tipsLabel.text.Trim()));
        }

        // One waiting panel covers both requests, and the reply handlers close it.
        if (needSendMsg)
        {
            PanelManager.instance.showWaitingPanel(LanguageUtil.getText(new string[] { "loading" }), 30.0f, null, string.Empty);
        }

        m_editButtonGO.SetActive(true);
        m_okButtonGO.SetActive(false);

        m_changeMenuGO.SetActive(false);
        m_portraitEditGO.SetActive(false);

        m_nameEditGO.collider.enabled = false;
        m_nameIconSprite.enabled = false;
        m_tipsEditGO.collider.enabled = false;
        m_tipsIconSprite.enabled = false;
    }

    /// <summary>
    /// Sends the follow request and hides the add button at once, without waiting for a reply;
    /// m_isFriend is not changed here.
    /// </summary>
    private void OnClickAdd(GameObject go)
    {
        if (!pDataLib.getInstance().m_isSelf 
            && !pDataLib.getInstance().m_isFriend)
        {
            ProNetWorkMsg.ReqAttention(pDataLib.getInstance().m_name);
            m_addButtonGO.SetActive(false);
            csInterective.instance.sendMail(csInterective.ADD_FRIEND_ID, pDataLib.getInstance().m_guid);
        }
    }

    /// <summary>
    /// Asks for confirmation first. The Yes button names removeFriend on this object by string, so
    /// renaming that method breaks the link.
    /// </summary>
    private void OnClickDelete(GameObject go)
    {
        if (!pDataLib.getInstance().m_isSelf && pDataLib.getInstance().m_isFriend)
        {
            GameObject panel = PanelManager.instance.ShowPanel("MessageBoxPanel");
            MessageBoxPanelController mbp = panel.GetComponent<MessageBoxPanelController>();
            mbp.setMessage(string.Empty, string.Format(LanguageUtil.getText(new string[] { "notice_friend_delete_success" }), pDataLib.getInstance().m_name));
            mbp.setYesButton("Yes", gameObject, "removeFriend"); 
            mbp.setNoButton("No", null, string.Empty);
        }
    }

    private void removeFriend()
    {
        m_deleteButtonGO.SetActive(false);
        ProNetWorkMsg.ReqCancelAttention(pDataLib.getInstance().m_name);
    }

    /// <summary>
    /// Each click toggles the portrait change menu.
    /// </summary>
    private void OnClickChangePortrait(GameObject go)
    {
        m_changeMenuGO.SetActive(!m_changeMenuGO.activeSelf);
    }
}
