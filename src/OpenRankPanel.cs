using UnityEngine;

public class OpenRankPanel : MonoBehaviour
{
    public OpenRankPanel()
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
        // Clears all tracked panels and opens the ranking list.
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("Panel_Rank_List");
    }
}
