/*
 * Lays out one private-message bubble. init shows the mail text, marks the mail read and measures
 * the wrapped text. It then sizes the background from advance, and for the other side's messages
 * also places the background near the right edge.
 */
using UnityEngine;

public class csFriendItemController : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right,
    }
    public Direction m_direction;
    public UILabel m_messageLabel;
    public UISprite m_bgSprite;

    csFriendLib.Mail m_mail;
    private Vector2 m_coordSize = Vector2.one;

    public void init(csFriendLib.Mail mail)
    {
        // 防止自适应
        m_messageLabel.GetComponent<csAdjustScale>().response();

        m_messageLabel.text = mail.m_content;

        mail.m_isRead = true;

        // 解析消息文本的长宽，用于调整背景尺寸
        string temp = m_messageLabel.font.WrapText(m_messageLabel.text, m_messageLabel.lineWidth / m_messageLabel.transform.localScale.x, m_messageLabel.maxLineCount, m_messageLabel.supportEncoding, m_messageLabel.symbolStyle);
        // Wrapping uses lineWidth divided by the label's x scale, so the width is in font units.
        // advance multiplies the measured size back by the scale, so m_coordSize must be set
        // before advance is read.
        m_coordSize = m_messageLabel.font.CalculatePrintedSize(temp, m_messageLabel.supportEncoding, m_messageLabel.symbolStyle);

        // 对方发言,背景框靠右
        if (m_direction == Direction.Right)
        {
            Vector3 tempPos = m_bgSprite.transform.localPosition;
            // This is integer arithmetic on the screen size. At 1280x720, 750*1280/720 gives 1333,
            // so x is 1333-500+15 = 848.
            tempPos.x = 750 * Screen.width / Screen.height - 500 + 15;
            m_bgSprite.transform.localPosition = tempPos;

            m_bgSprite.transform.localScale = new Vector3(advance.x + 30, advance.y, 1);

            tempPos = m_messageLabel.transform.localPosition;
            tempPos.x = m_bgSprite.transform.localPosition.x - m_bgSprite.transform.localScale.x + 10;
            m_messageLabel.transform.localPosition = tempPos;

            // text is alone in line, adjust the bg
            if (m_coordSize.y < 1.1f)
            {
                m_messageLabel.lineWidth = (int)(m_bgSprite.transform.localScale.x) - 42;
            }
        }// 我发言, 背景框靠左, 内容和背景框根据文本尺寸计算
        else if (m_direction == Direction.Left)
        {
            m_bgSprite.transform.localScale = new Vector3(advance.x + 30, advance.y, 1);
        }
    }
    public Vector2 advance
    {
        get
        {
            return new Vector2(m_coordSize.x * m_messageLabel.transform.localScale.x + 10 + 10, // leftPadding, rightPadding
                                    m_coordSize.y * m_messageLabel.transform.localScale.y + 14 + 14);   // topPadding, bottomPadding
        }
    }
}
