/*
 * Click handler that reads the row's player name and compares it with the default account's
 * nickname.
 */
using UnityEngine;

public class Script_Btn_ShowMenu : MonoBehaviour
{
    public UILabel labelPlayerName;

    void OnClick()
    {
        string name = labelPlayerName.text;
        dLocalAccountList.AccountInfo ai = dLocalAccountList.getInstance().getDefaultAccount();
        if (!ai.m_nickName.Equals(name))
        {
        }
    }
}
