using UnityEngine;

/// <summary>
/// Any key press while this pop-up is active hides the "ErrorCodeTips" tips panel.
/// </summary>
public class HideErrorCodeTips : MonoBehaviour 
{
    public GameObject clickCamera;

	// Use this for initialization
    void Start()
    {	
	
	}

    // Update is called once per frame
    void Update()
    {
        if (GameInput.anyKeyDown)
        {
            PanelManager.instance.HideTipsPanel("ErrorCodeTips");
        }
	}
}
