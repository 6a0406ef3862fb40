/*
 * Drives the speaker input panel. The player picks channel or server scope and a text color, then
 * sends filtered, color-tagged text through ProNetWorkMsg.ReqChat. The selectedType setter keeps
 * the two scope buttons in step by disabling whichever one is selected. OnEnable resets the scope
 * to the special channel each time the panel is enabled.
 */
using UnityEngine;

public class csSpeakerController : MonoBehaviour
{
    //------------------------------------------------------------------------------
    // inspector
    //------------------------------------------------------------------------------
    public UIButtonBackground m_channelButton;
    public UIButtonBackground m_serverButton;
    public UIInput m_sendInput;
    public UIButtonTween m_colorButton;

    //------------------------------------------------------------------------------
    // private
    //------------------------------------------------------------------------------
    csLobbyLib.Type m_selectedType;
    /// <summary>
    /// Six hex digits, white by default; OnClickColor replaces it with the clicked button's name.
    /// </summary>
    string m_color = "ffffff";

    //------------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    void OnEnable()
    {
        selectedType = csLobbyLib.Type.kSpecialChannel;
    }

    //------------------------------------------------------------------------------
    // 回调函数
    //------------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // 发送喇叭消息
    void OnClickSend(GameObject go)
    {
        if (!string.IsNullOrEmpty(m_sendInput.text))
        {
            string inputText = FilterWordLibrary.getInstance().replaceWith('*', m_sendInput.text);
            // Banned words become '*' first, then the text is wrapped in label color markup. For
            // example, color ff0000 and text hi give [ff0000]hi[-].
            inputText = "[" + m_color + "]" + inputText + "[-]";
            m_sendInput.text = string.Empty;
            // The input is cleared before the request is sent, and the scope goes out as the enum
            // value narrowed to a byte.
            ProNetWorkMsg.ReqChat((byte)(int)selectedType, inputText);
        }
    }

    //-------------------------------------------------------------------------
    // 关闭发送界面
    void OnClickClose(GameObject go)
    {
        // only hide
        gameObject.SetActive(false);
    }

    //-------------------------------------------------------------------------
    // 选择频道吼话
    void OnClickChannel(GameObject go)
    {
        selectedType = csLobbyLib.Type.kSpecialChannel;
    }

    //-------------------------------------------------------------------------
    // 选择服务器吼话
    void OnClickServer(GameObject go)
    {
        selectedType = csLobbyLib.Type.kServer;
    }

    //-------------------------------------------------------------------------
    void OnClickColor(GameObject go)
    {
        m_color = go.name;
        // The button name must be six hex digits: a shorter name makes Substring throw, and
        // non-hex characters make int.Parse throw. For example, ff8000 gives r 1, g 128/255 ≈
        // 0.502 and b 0.
        float r = (int.Parse(m_color.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f);
        float g = (int.Parse(m_color.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f);
        float b = (int.Parse(m_color.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255.0f);
        Color color = new Color(r, g, b);
        // set input color
        m_sendInput.activeColor = color;
        m_sendInput.label.color = color;

        m_colorButton.Play(true);
    }

    //------------------------------------------------------------------------------
    // property
    //------------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    public csLobbyLib.Type selectedType
    {
        get
        {
            return m_selectedType;
        }
        set
        {
            m_selectedType = value;
            // Types other than kSpecialChannel and kServer leave both buttons as they were.
            if (m_selectedType == csLobbyLib.Type.kSpecialChannel)
            {
                m_channelButton.isEnabled = false;
                m_serverButton.isEnabled = true;
            }
            else if (m_selectedType == csLobbyLib.Type.kServer)
            {
                m_channelButton.isEnabled = true;
                m_serverButton.isEnabled = false;
            }
        }
    }
}
