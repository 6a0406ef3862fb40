/*
 * Fills one account list entry from m_account, which must be set before Start runs. It shows the
 * level, the nickname above the account name, and a portrait chosen by gender, portrait id and
 * photo name.
 */
using UnityEngine;

public class aAccountItemController : MonoBehaviour
{
    public UILabel m_levelLabel;
    public UILabel m_infoLabel;

    public dLocalAccountList.AccountInfo m_account;

    void Start()
    {
        m_levelLabel.text = "Level:" + m_account.m_level.ToString();
        m_infoLabel.text = m_account.m_nickName + "\n" + m_account.m_account;
        transform.GetComponent<PortraitController>().changeIcon(m_account.m_gender, m_account.m_portraitId, m_account.m_photoName);
    }
}
