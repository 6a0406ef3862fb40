using UnityEngine;

/// <summary>
/// One row of the social list (prefab "SocialityListItem"). Its follow button, m_btn_attention,
/// carries a Script_Btn_Attention, and m_attentionLabel is its text: the text set here also
/// decides what the button does, unfollow (type 1) under the "friend_delete" text, follow
/// (type 2) otherwise.
/// </summary>
public class SocialityItem : MonoBehaviour
{
    public GameObject m_btn_attention;
    public UILabel m_attentionLabel;

    public void SetAttentionText(string text)
    {
        m_attentionLabel.text = text;

        Script_Btn_Attention btn = m_btn_attention.GetComponent<Script_Btn_Attention>();
        if (null != btn)
        {
            btn.ButtonType = text == LanguageUtil.getText(LanguageKey.friend_delete) ? (byte)1 : (byte)2;
        }
    }
}
