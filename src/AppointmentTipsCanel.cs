/*
 * Cancel button that turns click selection back on and hides the confirmation panel so another
 * player can be picked.
 */
using UnityEngine;

public class AppointmentTipsCanel : MonoBehaviour
{
    private void OnClick()
    {
        AppointmentSelectedPartner.sInstance.m_isSelectingPart = true;
        PanelManager.instance.HidePanel("AppointChoosePanel");
    }
}
