using UnityEngine;

public class CloseRankPanel : MonoBehaviour
{
    public CloseRankPanel()
    { }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnClick()
    {
        // Clears all tracked panels and returns to the lobby panel.
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");
    }
}
