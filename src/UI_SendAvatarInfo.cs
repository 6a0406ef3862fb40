/*
 * Returns from avatar editing to the world map and resets the default camera's depth. Unless the
 * button is marked as go-back, it sends the local character's current part IDs to the server.
 */
using UnityEngine;

public class UI_SendAvatarInfo : MonoBehaviour 
{
    public bool isGoBackBtn;
    public GameObject cameraDef;
    static System.Collections.Generic.Dictionary<string, int> di;
	// Use this for initialization
	void Start ()
    {
        cameraDef = GameObject.Find("Def_Camera");
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

    /// <summary>
    /// Def_Camera is found once in Start, so it must exist by then.
    /// </summary>
    void OnClick()
    {
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("WorldMapPanel");

        cameraDef.camera.depth = 1;
        if (!isGoBackBtn)
        {
            GetPlayerUseAsset();
        }
    }

    /// <summary>
    /// Every part starts at 0, so a part with no used asset is sent as 0.
    /// </summary>
    void GetPlayerUseAsset()
    {
        GameObject obj = GameMain.instance.m_localCharGameObject;
        Avatar avatar = obj.GetComponent<Avatar>();

        uint hair=0, face=0, cloth=0, trouses=0, shoes=0;
        uint staff = 0, wing = 0, suit = 0;

        // Entries are applied in list order, so if two entries share a part name, the later one
        // wins.
        foreach (Avatar.UsedAsset ua in avatar.assetsList)
        {
            RefGetPartID(ua,ref hair, ref face, ref cloth, ref trouses, ref shoes,ref staff, ref wing, ref suit);
        }
        Debug.Log(" hair " + hair +" face " + face + "  cloth " + cloth + "  trouses " + trouses + "   shoses  " + shoes+"  "+staff+wing+suit);
        ProNetWorkMsg.ReqPlayerUpdateAvatar(hair, face, cloth, trouses, shoes, staff, wing, suit);
    }

    void RefGetPartID(Avatar.UsedAsset ua,ref uint hair, ref uint face, ref uint cloth, ref uint trouses, ref uint shoes,ref uint staff,ref uint wing,ref uint suit)
    {
        // Only these five part names are recognised. Any other name, such as "Hand", changes
        // nothing.
        switch (ua.partName)
        {
            case "Hair":
                hair = (uint)ua.assetID;
                break;
            case "Head":
                face = (uint)ua.assetID;
                break;
            case "Leg":
                trouses = (uint)ua.assetID;
                break;
            case "Shose":
                shoes = (uint)ua.assetID;
                break;
            case "Body":
                cloth = (uint)ua.assetID;
                break;
        }
        // These three are reset on every entry, so the request always carries 0 for staff, wing
        // and suit.
        staff = 0;
        wing = 0;
        suit = 0;
    }
}
