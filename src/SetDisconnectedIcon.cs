/*
 * Tints this object's sliced sprite white while the game is both connected to the server and
 * logged in, and gray otherwise. It checks every frame but sets the color only when that state
 * changes.
 */
using UnityEngine;

public class SetDisconnectedIcon : MonoBehaviour
{
    private bool m_curConnectedState = false;
    private bool m_realTimeConnected;
    private UISlicedSprite m_iconSprite;
    private Color m_iconColor = Color.white; 
	// Use this for initialization
	void Start () 
    {
        // Starting from "connected" means a disconnected first frame turns the icon gray, while a
        // connected start leaves the sprite's own color.
        m_curConnectedState = true;
        m_iconSprite = gameObject.GetComponent<UISlicedSprite>();
    }
	
	// Update is called once per frame
	void Update () {
		updateState();
	}

    /// <summary>
    /// 实时更新当前链接状态
    /// </summary>
    void updateState()
    {
        //获得实时链接状态
        m_realTimeConnected = GetConnectedState();
        if (m_curConnectedState != m_realTimeConnected)
        {
            m_curConnectedState = m_realTimeConnected;
            m_iconColor = m_curConnectedState ? Color.white : Color.gray;
            SetIconColor();
        }
    }

    /// <summary>
    /// 设置图标颜色
    /// </summary>
    void SetIconColor()
    {
        m_iconSprite.color = m_iconColor;
    }

    /// <summary>
    /// 获得网络连接状态
    /// </summary>
    /// <returns></returns>
    bool GetConnectedState()
    {
        if (GameMain.sConnectedToServer == false)
        {
            return false;
        }

        // true only when both GameMain.sConnectedToServer and GameMain.sIsLogin are true.
        if (GameMain.sConnectedToServer == true && GameMain.sIsLogin == false)
        {
            return false;
        }
        return true;
    }
}
