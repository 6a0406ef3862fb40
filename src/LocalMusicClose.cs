/*
 * Hides every panel and shows the lobby panel when this object is clicked.
 */
using UnityEngine;

public class LocalMusicClose : MonoBehaviour {

    private void OnClick()
    {
        // show lobby pannel
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");
    }
}
