/*
 * Drives the channel selection panel. On start it shows the current group and channel, builds one
 * button row per group and asks the server for crowd data on the current group. loadChannelList
 * called with a request only shows a loading state and sends that request. Called without one, it
 * records the group, restyles the group buttons and rebuilds the channel rows. Picking a channel
 * sends a switch request, and switchChannelSuccess hides the panel and commits the pending ids to
 * the channel singleton.
 */
using UnityEngine;

public class chnMainController : MonoBehaviour {

    public chnGroupItemController m_groupItemPrefab;
    public chnChannelItemController m_channelItemPrefab;

    /// <summary>
    /// Set in Awake so other code can reach the live panel. The last instance to wake is the one
    /// stored.
    /// </summary>
    public static chnMainController sInstance;

    /// <summary>
    /// Rows are laid out downward from y 170 in steps of 80.
    /// </summary>
    static float ORIGINAL_POS_Y = 170.0f;
    static float ORIGINAL_POS_H = 80.0f;

    public UILabel m_curLocationLabel;

    public UIPanel m_groupPanel;
    public UIPanel m_channelPanel;

    public GameObject m_closeButton;
    public GameObject m_loadingGameObject;
    public UILabel m_loadingLabel;

    /// <summary>
    /// The group and channel chosen while a request is pending. They reach the channel singleton
    /// only in switchChannelSuccess.
    /// </summary>
    private int m_tempChannelGroupId;
    private int m_tempChannelId;

    public void Awake()
    {
        sInstance = this;
    }

	// Use this for initialization
    void Start()
    {
        transform.localPosition = new Vector3(0, 0, DepthDef.CHANNEL_PANEL);

        chnChannel.ChannelGroup group = chnChannel.instance.groupById(chnChannel.instance.currentGroupId);
        chnChannel.Channel channel = chnChannel.instance.channelById(chnChannel.instance.currentChannelId);
        // Both lookups can return null, so an unknown current group or channel id makes this line
        // throw.
        m_curLocationLabel.text = LanguageUtil.getText(new string[] { "channel_now" }) + group.m_name + " - " + channel.m_name;

        int index = 0;
        foreach (chnChannel.ChannelGroup chgr in chnChannel.instance.groupDic.Values)
        {
            chnGroupItemController item = Instantiate(m_groupItemPrefab) as chnGroupItemController;
            item.m_channelGroup = chgr;
            item.transform.parent = m_groupPanel.transform;
            item.transform.localScale = Vector3.one;
            // Example: the third group, index 2, sits at 170 - 2 * 80 = 10.
            item.transform.localPosition = Vector3.up * (ORIGINAL_POS_Y - index * ORIGINAL_POS_H);
            item.GetComponent<UIButtonMessage>().target = gameObject;

            if (chgr.m_id == chnChannel.instance.currentGroupId)
            {
                // Scrolls so the current group's row is near the top, clamped so the list is not
                // dragged past its end. Example: 10 groups with a clip height of 400 give maxY =
                // 800 - 400 = 400, so index 7 (560) is clamped to 400. When every row fits, maxY
                // is not positive and no scrolling happens.
                float posY = index * ORIGINAL_POS_H;
                float maxY = ORIGINAL_POS_H * chnChannel.instance.groupDic.Count - m_groupPanel.clipRange.w;
                if (maxY > 0)
                {
                    if (posY > maxY)
                    {
                        posY = maxY;
                    }
                    m_groupPanel.GetComponent<UIDraggablePanel>().MoveRelative(Vector3.up * posY);
                }
            }

            ++index;
        }
        // Start always requests crowd data for the current group instead of building channel rows
        // at once.
        loadChannelList(chnChannel.instance.currentGroupId, true);
    }

    public void loadChannelList(int groupId, bool isRequest)
    {
        chnChannel.ChannelGroup group = chnChannel.instance.groupById(groupId);
        if (group != null)
        {
            // With a request, nothing is rebuilt here. The loading overlay and disabled colliders
            // block further clicks while it is pending.
            if (isRequest)
            {
                showLoading(LanguageUtil.getText(new string[] { "channel_notice_login" }));
                ProNetWorkMsg.ReqChannelCrowd((uint)groupId);
            }
            else
            {
                // Remembered so that clicking the same group again is ignored in
                // OnClickChannelGroup.
                m_tempChannelGroupId = groupId;

                // Only the chosen group's button gets the alternate normal sprite. Every button is
                // re-enabled, and response applies the change.
                foreach (Transform t in m_groupPanel.transform)
                {
                    UIButtonBackground button = t.GetComponent<UIButtonBackground>();
                    if (groupId == t.GetComponent<chnGroupItemController>().m_channelGroup.m_id)
                    {
                        button.m_normalSpriteName = "pindaozuanniu_anxia";
                    }
                    else
                    {
                        button.m_normalSpriteName = "pindaozuanniu";
                    }
                    button.isEnabled = true;
                    button.response();
                }
                
                UIDraggablePanel d_panel = m_channelPanel.GetComponent<UIDraggablePanel>();
                // The scroll is reset before the rows are replaced, so the new list starts at the
                // top unless it is moved below.
                d_panel.ResetPosition();

                foreach (Transform t in m_channelPanel.transform)
                {
                    // Destroy is deferred to the end of the frame, so the old rows are still
                    // children while the new rows are added.
                    Destroy(t.gameObject);
                }

                int index = 0;
                foreach (chnChannel.Channel channel in group.m_channelDic.Values)
                {
                    chnChannelItemController item = Instantiate(m_channelItemPrefab) as chnChannelItemController;
                    item.m_channel = channel;
                    item.transform.parent = m_channelPanel.transform;
                    item.transform.localScale = Vector3.one;
                    item.transform.localPosition = Vector3.up * (ORIGINAL_POS_Y - index * ORIGINAL_POS_H);
                    item.GetComponent<UIButtonMessage>().target = gameObject;
                    if (chnChannel.instance.currentChannelId == channel.m_id)
                    {
                        float posY = index * ORIGINAL_POS_H;
                        // Same clamp as for the group rows, measured here against the group
                        // panel's clip height.
                        float maxY = ORIGINAL_POS_H * group.m_channelDic.Count - m_groupPanel.clipRange.w;
                        if (maxY > 0)
                        {
                            if (posY > maxY)
                            {
                                posY = maxY;
                            }
                            d_panel.MoveRelative(Vector3.up * posY);
                        }

                        // Only the current channel's row gets the alternate normal sprite.
                        UIButtonBackground button = item.GetComponent<UIButtonBackground>();
                        button.m_normalSpriteName = "pindaoanniu_anxia";
                        button.response();
                    }
                    
                    ++index;
                }
                // The overlay is hidden only after the rows are rebuilt.
                m_loadingGameObject.SetActive(false);
            }
        }
    }

    void showLoading(string message)
    {
        m_loadingGameObject.SetActive(true);
        m_loadingLabel.text = message;

        foreach (Transform t in m_channelPanel.transform)
        {
            // Turning colliders off stops clicks on existing rows while a request is pending.
            t.collider.enabled = false;
        }

        foreach (Transform t in m_groupPanel.transform)
        {
            t.collider.enabled = false;
        }
    }

    private void OnClickChannelGroup(GameObject go)
    {
        // Clicking the group already shown does nothing. Any other group starts a new crowd
        // request.
        int groupId = go.GetComponent<chnGroupItemController>().m_channelGroup.m_id;
        if (groupId != m_tempChannelGroupId)
        {
            loadChannelList(groupId, true);
        }
    }

    void OnClickChannel(GameObject go)
    {

        int channelId  = go.GetComponent<chnChannelItemController>().m_channel.m_id;
        // Picking the current channel does nothing. Otherwise the close button is blocked too, so
        // the panel stays open until the switch answer arrives.
        if (channelId != chnChannel.instance.currentChannelId)
        {
            m_tempChannelId = channelId;
            m_closeButton.collider.enabled = false;
            showLoading(LanguageUtil.getText(new string[] { "channel_notice_change" }));
            ProNetWorkMsg.ReqSwitchChannel((uint)channelId);
        }
    }

    public void switchChannelSuccess()
    {
        // Commits the pending pick. The group is set first, and setting the channel id then
        // replaces it with the channel's own group when that channel is known.
        PanelManager.instance.HidePanel(this.GetComponent<UIPanel>());
        chnChannel.instance.currentGroupId = m_tempChannelGroupId;
        chnChannel.instance.currentChannelId = m_tempChannelId;
    }

    void OnClickClose(GameObject go)
    {
        // Closing leaves the current group and channel unchanged.
        PanelManager.instance.HidePanel(this.GetComponent<UIPanel>());
    }
}
