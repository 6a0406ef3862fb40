/*
 * Attention button on a list row: mode 1 asks for confirmation and then cancels following the
 * player, while mode 2 requests following at once.
 */
using UnityEngine;

public class Script_Btn_Attention : MonoBehaviour
{
    public UILabel labelPlayerName;
    public byte ButtonType
    {
        set
        {
            mButtonType = value;
        }
    }


    private byte mButtonType;
    private string mPlayerName = string.Empty;

    // Use this for initialization
    void Start()
    {
        // The name is read once at start, so later label changes are not seen; an empty name makes
        // every click do nothing.
        mPlayerName = labelPlayerName.text;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnClick()
    {
        if (mPlayerName.Length == 0)
        {
            return;
        }
        if (mButtonType == (byte)1)
        {
            // The confirm panel calls ClickAttention on this object by name once the player
            // confirms.
            ConfirmPanelController.ShowConfirmPanel(string.Format(LanguageUtil.getText(LanguageKey.notice_friend_delete_success), this.mPlayerName), base.gameObject, "ClickAttention", string.Empty);
        }
        else if (mButtonType == (byte)2)
        {
            ProNetWorkMsg.ReqAttention(mPlayerName);
        }
    }

    void ClickAttention()
    {
        ProNetWorkMsg.ReqCancelAttention(mPlayerName);
    }
}
