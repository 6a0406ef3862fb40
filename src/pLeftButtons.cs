/*
 * Switches the profile between the info, album and wish tabs, disabling the active tab's button
 * and showing only its page. init returns to the info tab and shows the message button only on
 * other players' profiles. Sending a message closes the profile and opens the mini bar chat
 * addressed to the viewed name.
 */
using UnityEngine;

public class pLeftButtons : MonoBehaviour
{
    public UIButtonBackground m_infButton;
    public UIButtonBackground m_albumButton;
    public UIButtonBackground m_wishButton;

    public GameObject m_infoGO;
    public GameObject m_albumGO;
    public GameObject m_wishGO;
    public GameObject m_msgGO;

    public void init()
    {
        OnClickInfo(null);
        if (pDataLib.getInstance().m_isSelf)
        {
            m_msgGO.SetActive(false);
        }
        else
        {
            m_msgGO.SetActive(true);
        }
    }

    public void OnClickInfo(GameObject go)
    {
        m_infButton.isEnabled = false;
        m_albumButton.isEnabled = true;
        m_wishButton.isEnabled = true;

        m_infoGO.SetActive(true);
        m_albumGO.SetActive(false);
        m_wishGO.SetActive(false);
    }

    public void OnClickAlbum(GameObject go)
    {
        m_infButton.isEnabled = true;
        m_albumButton.isEnabled = false;
        m_wishButton.isEnabled = true;

        m_infoGO.SetActive(false);
        m_albumGO.SetActive(true);
        m_wishGO.SetActive(false);
    }

    public void OnClickWish(GameObject go)
    {
        m_infButton.isEnabled = true;
        m_albumButton.isEnabled = true;
        m_wishButton.isEnabled = false;

        m_infoGO.SetActive(false);
        m_albumGO.SetActive(false);
        m_wishGO.SetActive(true);
    }

    /// <summary>
    /// Goes back first, so the lobby or the hidden panels are restored before the chat target is
    /// set.
    /// </summary>
    public void OnClickMessage(GameObject go)
    {
        pMainController.sInstance.OnClickBack(null);
        csMainController.sInstance.m_miniBarController.MessageTo(pDataLib.getInstance().m_name);
    }
}
