/*
 * Shows the assigned channel group's name on its label at start.
 */
using UnityEngine;

public class chnGroupItemController : MonoBehaviour {

    public UILabel m_nameLabel;
    public chnChannel.ChannelGroup m_channelGroup;

	void Start () {
        m_nameLabel.text = m_channelGroup.m_name;
	}
}
