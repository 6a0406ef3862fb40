/*
 * Shows a shared "ConfirmPanel" with a message and routes its confirm and cancel buttons back to
 * the caller in one of two ways. One way names methods to send to a receiver object; the other
 * hands over delegates. A static ShowConfirmPanel call fills the component's fields, and OnConfirm
 * or OnCancel reads them when a button fires, then hides the panel.
 */
using UnityEngine;

public class ConfirmPanelController : MonoBehaviour
{
    public UIButtonBackground btn_confirm = null;
    public UIButtonBackground btn_cancel = null;
    public UILabel label_message = null;

    public GameObject eventReceiver = null;
    public string callOnConfirm;
    public string callOnCanel;

    public System.Action onConfirmCallback = null;
    public System.Action onCancelCallback = null;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Message mode: when a button fires, the named method is sent to receiver, and a missing
    /// method is ignored. The delegate fields are left as they are.
    /// </summary>
    public static void ShowConfirmPanel(string msg, GameObject receiver = null, string onConfirm = "", string onCancel = "")
    {
        GameObject confirmPanelGo = PanelManager.instance.ShowPanel("ConfirmPanel");
        ConfirmPanelController confirmPanel = confirmPanelGo.GetComponent<ConfirmPanelController>();
        confirmPanel.transform.localPosition = new Vector3(0, 0, -150);
        confirmPanel.label_message.text = msg;
        confirmPanel.eventReceiver = receiver;
        confirmPanel.callOnConfirm = onConfirm;
        confirmPanel.callOnCanel = onCancel;
    }

    /// <summary>
    /// Delegate mode: this overload sets only the two delegates and leaves eventReceiver as it was.
    /// </summary>
    public static void ShowConfirmPanel(string msg, System.Action onConfirmCallbck, System.Action onCancelCallback)
    {
        GameObject confirmPanelGo = PanelManager.instance.ShowPanel("ConfirmPanel");
        ConfirmPanelController confirmPanel = confirmPanelGo.GetComponent<ConfirmPanelController>();
        confirmPanel.transform.localPosition = new Vector3(0, 0, -150);
        confirmPanel.label_message.text = msg;
        confirmPanel.onConfirmCallback = onConfirmCallbck;
        confirmPanel.onCancelCallback = onCancelCallback;
    }

    /// <summary>
    /// A non-null eventReceiver wins, so the delegate is not run while a receiver is set. The panel
    /// is hidden in either case.
    /// </summary>
    void OnConfirm()
    {
        if (eventReceiver != null)
        {
            eventReceiver.SendMessage(callOnConfirm, SendMessageOptions.DontRequireReceiver);
        }
        else if (onConfirmCallback != null)
        {
            onConfirmCallback();
            // Cleared after one run, so a later click with no new delegate does nothing.
            onConfirmCallback = null;
        }

        PanelManager.instance.HidePanel("ConfirmPanel");
    }

    void OnCancel()
    {
        if (eventReceiver != null)
        {
            eventReceiver.SendMessage(callOnCanel, SendMessageOptions.DontRequireReceiver);
        }
        else if (onCancelCallback != null)
        {
            onCancelCallback();
            // Cleared for the same reason as the confirm delegate: each delegate runs at most
            // once.
            onCancelCallback = null;
        }

        PanelManager.instance.HidePanel("ConfirmPanel");
    }
}
