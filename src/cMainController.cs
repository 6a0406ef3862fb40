/*
 * On a close click, turns the game's animation state on, hides every panel and shows the lobby
 * panel.
 */
using UnityEngine;

public class cMainController : MonoBehaviour {

    public mpMainController m_mpMainController;

    private void OnClickClose(GameObject gameObject)
    {
        GameMain.instance.SetAnimationState(true);
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");
    }
}
