using UnityEngine;

public class UnlockMusicPanel : MonoBehaviour
{
    public LocalMusicItem mItem;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Fills the unlock popup's single item with the unlocked song's data.
    /// </summary>
    public void SetMusic(uint musicID)
    {
        Music mMusic=GameData.instance.getMusicData((int)musicID);
        mItem.SetMusicData(mMusic,false);
    }

    void OnClickOK(GameObject control)
    {
        // The OK button only closes this popup.
        PanelManager.instance.HidePanel("UnlockMusicPanel");
    }
}
