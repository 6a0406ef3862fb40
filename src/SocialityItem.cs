using UnityEngine;

/// <summary>
/// One row of the social list (prefab "SocialityListItem"). m_btn_attention is the follow mark
/// that CreateSocialityList shows only on rows of players not followed yet. m_attentionButton is
/// the row's follow button, always shown, and m_attentionLabel its text: the text set here also
/// decides what the button does, unfollow (type 1) under the "friend_delete" text, follow
/// (type 2) otherwise.
/// </summary>
public class SocialityItem : MonoBehaviour
{
    public GameObject m_btn_attention;
    public Script_Btn_Attention m_attentionButton;
    public UILabel m_attentionLabel;

    public void SetAttentionText(string text)
    {
        m_attentionLabel.text = text;
        m_attentionButton.ButtonType = text == LanguageUtil.getText(LanguageKey.friend_delete) ? (byte)1 : (byte)2;
    }
}
