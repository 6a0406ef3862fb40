using UnityEngine;

public class UI_SelfCenter : MonoBehaviour {

	// Use this for initialization
    public GameObject curCamera;
	void Start () 
    {
        curCamera = GameObject.Find("Def_Camera");
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}


    void OnClick()
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("PersonalPanel");
        // Depth 3 draws the default camera above the others behind the personal panel.
        curCamera.camera.depth = 3;
    }
}
