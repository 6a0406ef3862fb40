/*
 * Fills one channel row on start: the name with the player count in brackets, a slider filled to
 * count over maximum, and a different bar sprite once the count reaches the group's access limit.
 */
using UnityEngine;

public class chnChannelItemController : MonoBehaviour {

    public UILabel m_nameLabel;
    public UISlider m_progressSlider;

    public chnChannel.Channel m_channel;

	void Start () {
        m_nameLabel.text = m_channel.m_name + "(" + m_channel.m_playerCount + ")";
        m_progressSlider.sliderValue = (float)m_channel.m_playerCount / (float)m_channel.m_playerMax;
        if ( m_channel.m_playerCount >= m_channel.m_group.m_maxAccess )
        {
            m_progressSlider.foreground.GetComponent<UISprite>().spriteName = "yongjidutiaohongse";
        }
	}
}
