/*
 * Switches between the profile tabs and leaves the panel for the lobby. Buttons and Panels are
 * matched by index: a click finds its button's index, turns that button off and the others on, and
 * activates only the panel at the same index. The back click hides all panels, shows the lobby and
 * removes the other player's model.
 */
using UnityEngine;

internal class PersonalInfoPanelController : MonoBehaviour
{
    public GameObject[] Buttons;
    public GameObject[] Panels;

    private void Awake()
    {
    }

    public void OnClickControlBtn(GameObject go)
    {
        int index = System.Array.IndexOf(Buttons, go);
        // Clicks from objects that are not in Buttons are ignored.
        if (index == -1) return;
        show(index);
    }

    private void show(int index)
    {
        disableButton(index);
        showPanel(index);
    }

    private void disableButton(int index)
    {
        for (int i = 0; i < Buttons.Length; i++)
        {
            var button = Buttons[i].GetComponent<UIButtonBackground>();
            // The selected tab's button is disabled so it can't be clicked again.
            button.enabled = i != index;
            button.isEnabled = button.enabled;
        }
    }

    private void showPanel(int index)
    {
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].SetActive(i == index);
        }
    }

    public void OnClickBack(GameObject go)
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");

        if (GameMain.instance.m_otherCharGameObject != null)
        {
            Destroy(GameMain.instance.m_otherCharGameObject);
            GameMain.instance.m_otherCharGameObject = null;
        }

        GameMain.instance.MovePersonCamera(false);
    }
}
