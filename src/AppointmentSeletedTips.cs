/*
 * Fills the confirmation panel's label once at Start with the name of the player whose guid
 * AppointmentSelectedPartner holds.
 */
using UnityEngine;

public class AppointmentSeletedTips : MonoBehaviour
{
    public UILabel m_chooseName;
    // Use this for initialization
    void Start()
    {
        ShowChoseName();

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ShowChoseName()
    {
        uint partnerId = AppointmentSelectedPartner.sInstance.SelectedGuid;
        // If several entries match, the last one wins; with no match the label keeps its previous
        // text.
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (info.m_guid == partnerId)
            {
                m_chooseName.text = info.m_name;
            }
        }
    }

}
