/*
 * Shows an error text to the player: a numeric code is turned into text by ErrorString, or a given
 * string is used as is, and ShowErrorPanel writes it into the tips panel's label.
 */
using UnityEngine;

//------------------
// 出错信息读取
//------------------
public static class ProErrorCodes
{
    private static string errorCodesStr = string.Empty;

    public static void ProcessErrorCodes(ushort _errorCode)
    {
        errorCodesStr = ErrorString.GetErrorString(_errorCode);

        ShowErrorPanel();
    }

    public static void PushMessage(string strErrorMessage)
    {
        errorCodesStr = strErrorMessage;
        ShowErrorPanel();
    }

    /// <summary>
    /// The panel is shown before GameObject.Find looks it up, since Find returns only active
    /// objects.
    /// </summary>
    private static void ShowErrorPanel()
    {
        GameObject noEnougRests = null;

        PanelManager.instance.ShowTipsPanel("ErrorCodeTips");

        noEnougRests = GameObject.Find("ErrorCodeTips");

        //--------------
        // 内容
        //--------------
        GameObject needMoneyGo;
        needMoneyGo = noEnougRests.transform.FindChild("Camera/Anchor/UnlockPanel/NeedMoney").gameObject;
        needMoneyGo.GetComponent<UILabel>().text = errorCodesStr;



    }
}
