using UnityEngine;

public class Script_Btn_Personal : MonoBehaviour
{
    public UILabel labelPlayerName;
    private string mPlayerName = string.Empty;

    // Use this for initialization
    void Start()
    {
        // The name is captured once at Start; a label filled in later leaves it empty and clicks
        // are ignored.
        mPlayerName = labelPlayerName.text;
    }

    void OnClick()
    {
        if (mPlayerName.Length == 0)
        {
            return;
        }

        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("PersonalCenterPanelNew");
        
        // Must follow ShowPanel so the personal panel exists before it is filled for this player.
        pMananger.instance.Initialize(mPlayerName, "Friend Panel");

        // The page is filled from the server, as every other way into the panel asks for it; the
        // friend panel's lists know their players by name.
        Role role = GameMain.instance.GetLocalRoleData();
        uint guid = 0;
        if (role.SocialityDic.ContainsKey(mPlayerName))
        {
            guid = role.SocialityDic[mPlayerName].guid;
        }
        else if (role.introduceFriendDic.ContainsKey(mPlayerName))
        {
            guid = role.introduceFriendDic[mPlayerName].guid;
        }
        pDataLib.getInstance().load(mPlayerName, guid, false);
    }
}
