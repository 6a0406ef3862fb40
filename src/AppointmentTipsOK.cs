/*
 * Confirm button that draws the local arrow first, then sends the choice to the server, then hides
 * the confirmation panel.
 */
using UnityEngine;

public class AppointmentTipsOK : MonoBehaviour
{
    private void OnClick()
    {
        AppointmentDrawArrows.sInstance.DrawLocalArrow();
        AppointmentSelectedPartner.sInstance.TellServerChoosePartner();
        PanelManager.instance.HidePanel("AppointChoosePanel");
    }
}
