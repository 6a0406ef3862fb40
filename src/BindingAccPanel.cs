/*
 * On click, asks the server to bind the typed account and password to the account saved under
 * "Account" in PlayerPrefs. It stores them in the in-memory player first, then shows only the
 * world map panel.
 */
using UnityEngine;

public class BindingAccPanel : MonoBehaviour {
    public UILabel accLabel;
    public UILabel passwordLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnClick()
    {
        string acc = accLabel.text;
        string password = passwordLabel.text;
        string oldAcc = PlayerPrefs.GetString("Account");
        GameMain.instance.UpdateMemoryPlayer(acc, password, 1);
        ProNetWorkMsg.ReqBindingAcc(acc, password, oldAcc);
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("WorldMapPanel");
    }
}
