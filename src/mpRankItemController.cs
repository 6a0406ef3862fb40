/*
 * Fills one friend-ranking row with a name, rank and high score, and sets its portrait. For the
 * local player's row it shows the highlight frame and background and builds the portrait from the
 * default local account's photo name; other rows load their portrait by character guid.
 */
using UnityEngine;

public class mpRankItemController : MonoBehaviour {

    public UILabel m_nameLabel;
    public UILabel m_rankLabel;
    public UILabel m_scoreLabel;
    public UISprite m_lineSprite;
    public UISprite m_myselfBgSprite;
    public UITexture m_portraitFrameTex;

	public void init(mpDataLib.FriendRank rankItem, int rank, bool isMyself = false)
    {
        m_nameLabel.text = rankItem.m_nickname;
        m_rankLabel.text = rank.ToString();
        m_scoreLabel.text = rankItem.m_hiScore.ToString();

        // The divider line is hidden only on the first-ranked row.
        if (rank == 1)
        {
            m_lineSprite.enabled = false;
        }
        else
        {
            m_lineSprite.enabled = true;
        }

        // Requires a PortraitController on the same GameObject; both branches below call it.
        PortraitController portraitController = GetComponent<PortraitController>();
        if (isMyself)
        {
            m_portraitFrameTex.enabled = true;
            m_myselfBgSprite.enabled = true;
            dLocalAccountList.AccountInfo info = dLocalAccountList.getInstance().getDefaultAccount();
            portraitController.changeIcon((int)rankItem.m_gender, (int)rankItem.m_portraitId, info.m_photoName);
        }
        else
        {
            m_portraitFrameTex.enabled = false;
            m_myselfBgSprite.enabled = false;
            portraitController.loadPortraitWithId(rankItem.m_charguid, (int)rankItem.m_gender, (int)rankItem.m_portraitId);
        }
    }
}
