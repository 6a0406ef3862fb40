/*
 * Builds one row of the lobby or room chat list and its player menu. init fills the name, location
 * tag and content from a csLobbyLib.Message, places the content after the name box, and measures
 * the wrapped text that advance reports as the row size. Clicking the name toggles a
 * csOperationController menu for that sender. Opening a menu closes any menu already open in a
 * sibling row and locks the right frame's player list.
 */
using UnityEngine;

public class csLobbyItemController : MonoBehaviour
{
    public UILabel m_locationLabel;
    public UISprite m_locationSprite;
    public UILabel m_fromNameLabel;
    public UISprite m_fromNameSprite;
    public UISprite m_fromNameSelectedSprite;
    public UILabel m_contentLabel;
    public csOperationController m_operationPrefab;
    [HideInInspector]
    public csOperationController m_operation;

    csLobbyLib.Message m_message;
    private Vector2 m_coordSize = Vector2.one;

    public void init(csLobbyLib.Message msg)
    {
        m_message = msg;

        if (m_message.m_type == csLobbyLib.Type.kInterective)
        {
            m_locationLabel.enabled = false;
            m_locationSprite.enabled = false;
            m_fromNameLabel.enabled = false;
            m_fromNameSprite.enabled = false;

            m_contentLabel.text = m_message.m_content;

            //去掉名字框的点击响应
            m_fromNameSprite.collider.enabled = false;
        }
        else // 普通信息
        {
            m_fromNameLabel.text = m_message.m_fromName + ":";
            m_contentLabel.text = m_message.m_content;

            if (m_message.m_type == csLobbyLib.Type.kChannel)
            {
                m_locationLabel.text = LanguageUtil.getText("hall");
            }
            else if (m_message.m_type == csLobbyLib.Type.kRoom)
            {
                m_locationLabel.text = LanguageUtil.getText("room");
            }
            else if (m_message.m_type == csLobbyLib.Type.kServer)
            {
                m_locationLabel.enabled = false;
                m_locationSprite.type = UISprite.Type.Simple;
                m_locationSprite.spriteName = "speaker_server";
                m_locationSprite.MakePixelPerfect();
            }
            else
            {
                m_locationLabel.enabled = false;
                m_locationSprite.type = UISprite.Type.Simple;
                m_locationSprite.spriteName = "speaker_channel";
                m_locationSprite.MakePixelPerfect();
            }

            // 调整名字框位置
            Vector2 nameSize = m_fromNameLabel.font.CalculatePrintedSize(m_fromNameLabel.text, m_fromNameLabel.supportEncoding, m_fromNameLabel.symbolStyle);
            Vector3 temp = m_fromNameSprite.transform.localScale;
            // The name box is 6 wider than the printed name, so a name 4 font units wide at x
            // scale 20 becomes 86.
            temp.x = nameSize.x * m_fromNameLabel.transform.localScale.x + 6;
            m_fromNameSprite.transform.localScale = temp;

            Vector3 tempPos = m_contentLabel.transform.localPosition;
            // Content x is the name box's x plus its width plus 92, so a longer name shifts the
            // content further right.
            tempPos.x = m_fromNameSprite.transform.localPosition.x + m_fromNameSprite.transform.localScale.x + 92;
            m_contentLabel.transform.localPosition = tempPos;

            // 在线玩家名字不响应操作菜单
            var tempAccount = dLocalAccountList.getInstance().getDefaultAccount();
            // The local player's own name stays unclickable, so no menu opens for oneself.
            if (tempAccount.m_nickName.Equals(msg.m_fromName))
            {
                m_fromNameSprite.collider.enabled = false;
            }
        }

        // 根据消息文本文本调整背景框的长宽
        csAdjustScale priview = m_contentLabel.GetComponent<csAdjustScale>();
        // The padding comes from the content's final x, so this step must follow the positioning
        // above.
        priview.m_leftOrUpPadding = (int)m_contentLabel.transform.localPosition.x;
        priview.response();
        string temp1 = m_contentLabel.font.WrapText(m_message.m_content, m_contentLabel.lineWidth / m_contentLabel.transform.localScale.x, m_contentLabel.maxLineCount, m_contentLabel.supportEncoding, m_contentLabel.symbolStyle);
        m_coordSize = m_contentLabel.font.CalculatePrintedSize(temp1, m_contentLabel.supportEncoding, m_contentLabel.symbolStyle);
    }

    public Vector2 advance
    {
        get
        {
            // Height adds a fixed 25, so two lines at y scale 22 give 44 + 25 = 69; the width gets
            // no padding.
            return new Vector2(m_coordSize.x * m_contentLabel.transform.localScale.x,
                                    m_coordSize.y * m_contentLabel.transform.localScale.y + 5 * 5);   // topPadding, bottomPadding
        }
    }

    public void OnClickName(GameObject go)
    {
        if (null == m_operation) // 用户头像是否可用
        {
            // Only the first sibling row with an open menu is closed, so at most one menu is
            // expected at a time.
            csLobbyItemController[] itemList = transform.parent.GetComponentsInChildren<csLobbyItemController>();
            foreach (csLobbyItemController item in itemList)
            {
                if (null != item.m_operation)
                {
                    item.m_fromNameSelectedSprite.enabled = false;
                    Destroy(item.m_operation.gameObject);
                    break;
                }
            }

            m_fromNameSelectedSprite.enabled = true;
            m_fromNameSelectedSprite.transform.localScale = m_fromNameSprite.transform.localScale + new Vector3(6, 6, 0);

            m_operation = Instantiate(m_operationPrefab) as csOperationController;

            csPlayerItemController.PlayerInfo info = csMainController.GetPlayerInfo(m_message.m_fromName, m_message.m_guid, 2, 0);
            m_operation.init(info, this);

            m_operation.transform.parent = transform;
            m_operation.transform.localScale = Vector3.one;
            // Rows whose y plus the list's y is above -105 get the menu below them at y -20; lower
            // rows get it above them at y 190.
            if (transform.localPosition.y + transform.parent.localPosition.y > -105)
            {
                // 操作项
                m_operation.transform.localPosition = new Vector3(171, -20, -1);
            }
            else
            {
                // 操作项
                m_operation.transform.localPosition = new Vector3(171, 190, -1);
            }

            m_operation.gameObject.SetActive(true);

            // 临时不可选中角色列表
            csMainController.sInstance.m_fullScreenController.m_rightFrame.isLock = true;
        }
        else
        {
            // 去掉头像选中框
            m_fromNameSelectedSprite.enabled = false;
            // Unity treats a destroyed object as equal to null, so after this the next click takes
            // the opening branch again.
            Destroy(m_operation.gameObject);
        }
    }
}
