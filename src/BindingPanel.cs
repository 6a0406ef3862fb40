using UnityEngine;

public class BindingPanel : MonoBehaviour
{
    public BindingPanel()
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
        // Clears all tracked panels and opens the account binding panel.
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("BindingAccPanel");
    }
}
