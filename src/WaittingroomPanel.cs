/*
 * Slide-out invitation panel listing online friends from the local role's SocialityDic and lobby
 * players sent by the server in a LorbeVioBuffer. When at least one friend is online, friends and
 * lobby players share mFriendPanel in one column below a title divider. Otherwise the lobby
 * players go into mFullPlayerPanel, which its UIGrid lays out. Opening builds the friend rows,
 * requests the invitation list and draws rows from the last cached reply in invitationDataList,
 * and receivedInvitation replaces those rows when the new reply arrives. Closing destroys the rows
 * but keeps the cached data.
 */
using UnityEngine;
using System;
using System.Collections;

public class WaittingroomPanel : MonoBehaviour {
	#region 变量

	#region 数据区域
	static float TWEEN_DURATION = 0.15f;
    public wrInvitationItem m_prefab_item;
	public GameObject  mFriendPanel;
    public GameObject mFullPlayerPanel;//玩家满员 大厅中没有玩家
    public GameObject mFriendTitle;
    public GameObject mLobbyTitle;
    public GameObject mFullLobbyTitle;
    public GameObject mMemberButton;
    public GameObject mFullImage;
    public GameObject mTitles;
    public ArrayList firendList = new ArrayList();
    public ArrayList playerList = new ArrayList();

    /// <summary>
    /// Vertical step between rows. Row n sits at y = n * -75, so row 3 is at -225.
    /// </summary>
    private float ITEM_WIDTH = -75.0f;
	/// <summary>
	/// Starts true, so the first ShowPanel call opens the panel.
	/// </summary>
	private bool m_isHiden = true;
    public ArrayList invitationList = new ArrayList();
    public ArrayList invitationFriendList = new ArrayList();
    private ArrayList invitationDataList = new ArrayList();

	#endregion
	#endregion
	#region 函数
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void ShowPanel()
    {
        m_isHiden = !m_isHiden;
        if (m_isHiden)
        {
            ClearItem();
            ClearFirendItem();
            TweenPosition.Begin(base.gameObject, TWEEN_DURATION, base.transform.localPosition + Vector3.left * 300);
            mMemberButton.SetActiveRecursively(true);
            mFullImage.SetActiveRecursively(true);
        }
        else
        {
            // Friend rows are built before the cached lobby rows because their count places the
            // divider and the lobby rows below them.
            CheckUIInfor();
            CreateFirendItem();
            ProNetWorkMsg.ReqInvitationList();
            CreateInvitationData();
            mMemberButton.SetActiveRecursively(false);
            mFullImage.SetActiveRecursively(false);
            TweenPosition.Begin(base.gameObject, TWEEN_DURATION, base.transform.localPosition + Vector3.right * 300);
        }
    }
    private void CheckUIInfor()
    {
        if (IsShowFriendPanel())
        {
            mFriendTitle.SetActiveRecursively(true);
            mLobbyTitle.SetActiveRecursively(true);
            mFullLobbyTitle.SetActiveRecursively(false);
            mFriendPanel.SetActiveRecursively(true);
            mFullPlayerPanel.SetActiveRecursively(false);
        }
        else
        {
            mFriendTitle.SetActiveRecursively(false);
            mLobbyTitle.SetActiveRecursively(false);
            mFullLobbyTitle.SetActiveRecursively(true);
            mFriendPanel.SetActiveRecursively(false);
            mFullPlayerPanel.SetActiveRecursively(true);
        }
    }
    /// <summary>
    /// Uses the same online-friend test as CheckUIInfor, so the rows land in whichever panel is
    /// currently shown.
    /// </summary>
    public void receivedInvitation(LorbeVioBuffer msg)
    {
        if (IsShowFriendPanel())
        {
            CreateLobbyItem(msg);
        }
        else
        {
            CreateFullLobbyItem(msg);
        }
    }

    private void CreateFullLobbyItem(LorbeVioBuffer msg)
    {
        // As CreateLobbyItem: the rows shown from the previous reply give way to this one's.
        ClearItemList();
        byte count = 0;
        byte gender = 0;
        String name = string.Empty;
        uint guid = 0;
        // The reply holds a count byte followed by, for each player, a gender byte, a name string
        // and a uint32 guid. A byte count allows at most 255 entries.
        msg.getInt8(ref count);
        for (int i = 0; i < count; i++)
        {
            msg.getInt8(ref gender);
            msg.getString(ref name);
            msg.getUInt32(ref guid);

            invitationData data = new invitationData();
            data.guid = guid;
            data.m_gender = gender;
            data.m_name = name;
            wrInvitationItem Item = Instantiate(m_prefab_item) as wrInvitationItem;
            Item.InitInvitation(name, gender, this);
            Item.m_guid = guid;
            Item.transform.parent = mFullPlayerPanel.transform;
            Item.transform.localScale = Vector3.one;
            Item.transform.localPosition = Vector3.zero; ;
            invitationList.Add(Item);
            invitationDataList.Add(data);
        }
        mFullPlayerPanel.GetComponent<UIGrid>().repositionNow = true;
    }
    public void CreateLobbyItem(LorbeVioBuffer msg)
    {
        ClearItemList();
        byte count = 0;
        byte gender = 0;
        String name = string.Empty;
        uint guid = 0;
        msg.getInt8(ref count);
        // The divider is instantiated once and reused by later replies and by
        // CreateInvitationData.
        if (mTitles == null)
        {
            mTitles = Instantiate(mLobbyTitle) as GameObject;
        }
        //最上面一栏随着列表增加而往下移动位置
        int index = invitationFriendList.Count;
        mTitles.transform.parent = mFriendPanel.transform;
        mTitles.transform.localScale = new Vector3(120, 32, 0);
        mTitles.transform.localPosition = new Vector3(0, index * ITEM_WIDTH, -1f);
        for (int i = 0; i < count; i++)
        {
            msg.getInt8(ref gender);
            msg.getString(ref name);
            msg.getUInt32(ref guid);
            // Skipped entries are still read from the buffer above, which keeps the read position
            // right. Players found as online friends are left out because they already appear in
            // the friend rows.
            if (!CanCreateLobbyItem(0,name))
                continue;
            index++;

            invitationData data = new invitationData();
            data.guid = guid;
            data.m_gender = gender;
            data.m_name = name;
            
            wrInvitationItem Item = Instantiate(m_prefab_item) as wrInvitationItem;
            Item.InitInvitation(name, gender, this);
            Item.m_guid = guid;
            Item.transform.parent = mFriendPanel.transform;
            Item.transform.localScale = Vector3.one;
            Item.transform.localPosition = new Vector3(0, index * ITEM_WIDTH, -1f);
            invitationList.Add(Item);
            invitationDataList.Add(data);
        }
    }
    public void CreateFirendItem()
    {
        int index = 0;
        // Resets the scroll position and clip range so the list opens at its top.
        mFriendPanel.transform.localPosition = new Vector3(0, 190, 0);
        mFriendPanel.GetComponent<UIPanel>().clipRange = new Vector4(0,-259,300,585);
        foreach (SocialityInfo info in GameMain.instance.GetLocalRoleData().SocialityDic.Values)
        {
            // Offline friends are skipped, and index counts only the rows created, so there are no
            // gaps.
            if (info.online == 0)
                continue;
            wrInvitationItem Item = Instantiate(m_prefab_item) as wrInvitationItem;
            Item.InitInvitation(info.name, info.sex, this);
            Item.m_guid = info.guid;
            Item.transform.parent = mFriendPanel.transform;
            Item.transform.localScale = Vector3.one;
            Item.transform.localPosition = new Vector3(0, index * ITEM_WIDTH,-1f);
            invitationFriendList.Add(Item);
            index++;
        }

    }
    private bool CanCreateLobbyItem(uint guid, string name)
    {
        // Looks the entry up by name. Only an entry with online equal to 1 is excluded, so offline
        // friends can still appear as lobby rows.
        if (GameMain.instance.GetLocalRoleData().SocialityDic.ContainsKey(name))
        {
            SocialityInfo info = GameMain.instance.GetLocalRoleData().SocialityDic[name];
            if (info.online == 1)
                return false;
        }
        return true;
    }
    private bool IsShowFriendPanel()
    {
        // True only when some friend's online value is not zero. An empty dictionary counts as no
        // friends online.
        if(GameMain.instance.GetLocalRoleData().SocialityDic.Count == 0)
        {
            return false;
        }
        bool isOnline = false;
        foreach(SocialityInfo info in GameMain.instance.GetLocalRoleData().SocialityDic.Values)
        {
            if (info.online == 0)
                continue;
            else
                isOnline = true;
        }
        return isOnline;
    }
    //清除Item
    private void ClearItem()
    {
        // Rows are destroyed immediately, so replacement rows built in the same frame do not
        // overlap them. The null check skips rows Unity has already destroyed.
        for (int i = 0; i < invitationList.Count; i++)
        {
            wrInvitationItem item = (wrInvitationItem)invitationList[i];
            if (item != null)
            {
                DestroyImmediate(item.gameObject);
            }
            item = null;
        }
        invitationList.Clear();
    }

    private void ClearFirendItem()
    {
        for (int i = 0; i < invitationFriendList.Count; i++)
        {
            wrInvitationItem item = (wrInvitationItem)invitationFriendList[i];
            if (item != null)
            {
                DestroyImmediate(item.gameObject);
            }
            item = null;
        }
        invitationFriendList.Clear();
    }

    /// <summary>
    /// Unlike ClearItem alone, which closing the panel uses, this also drops the cached reply data.
    /// </summary>
    private void ClearItemList()
    {
        ClearItem();
        invitationDataList.Clear();
    }

    //点击快速邀请按钮
    public void OnClickQuickInvitation(GameObject control)
    {
        // The quick-invite request is followed by ShowPanel, which toggles the panel, so it closes
        // when the button is pressed with the panel open.
        ProNetWorkMsg.ReqInviteQuick();
        ShowPanel();
    }

    #endregion

    #region 函数
    /// <summary>
    /// One lobby entry cached from a server reply, so the rows can be redrawn when the panel
    /// reopens without waiting for a new reply.
    /// </summary>
    public class invitationData
    {
        public byte m_gender;
        public String m_name;
        public uint guid;
    }
    /// <summary>
    /// Redraws the cached lobby entries at once on opening, in the same two layouts as
    /// receivedInvitation, until the reply requested in ShowPanel replaces them.
    /// </summary>
    public void CreateInvitationData()
    {
        if(IsShowFriendPanel())
        {
            //增加分割线
            if (mTitles == null)
            {
                mTitles = Instantiate(mLobbyTitle) as GameObject;
            }
            mTitles.transform.parent = mFriendPanel.transform;
            mTitles.transform.localScale = new Vector3(120, 32, -1f);
            int index = invitationFriendList.Count;
            mTitles.transform.localPosition = new Vector3(0, index * ITEM_WIDTH);

            for (int i = 0; i < invitationDataList.Count; i++)
            {
                
                index++;
                invitationData data = (invitationData)invitationDataList[i];
                wrInvitationItem Item = Instantiate(m_prefab_item) as wrInvitationItem;
                Item.InitInvitation(data.m_name, data.m_gender, this);
                Item.m_guid = data.guid;
                Item.transform.parent = mFriendPanel.transform;
                Item.transform.localScale = Vector3.one;
                Item.transform.localPosition = new Vector3(0, index * ITEM_WIDTH,-1f); ;
                invitationList.Add(Item);
            }
        }
        else
        {
            for (int i = 0; i < invitationDataList.Count; i++)
            {
                invitationData data = (invitationData)invitationDataList[i];

                wrInvitationItem Item = Instantiate(m_prefab_item) as wrInvitationItem;
                Item.InitInvitation(data.m_name, data.m_gender, this);
                Item.m_guid = data.guid;
                Item.transform.parent = mFullPlayerPanel.transform;
                Item.transform.localScale = Vector3.one;
                Item.transform.localPosition = Vector3.zero; ;
                invitationList.Add(Item);
            }
            mFullPlayerPanel.GetComponent<UIGrid>().repositionNow = true;
        }

    }
    #endregion

}
