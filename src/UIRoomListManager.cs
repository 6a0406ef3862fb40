/*
 * Builds the paged room list from GameMain.instance.mRoomList and keeps it current. CreateRoomList
 * sorts the shared list by descending room ID and creates UIRoomItem objects for the current page
 * of twelve, stored by room ID with their page number in mRoomUIElements. Each frame the scroll
 * bar is polled to change pages, dropping items of pages no longer kept and asking the server for
 * more rooms past the last page; on page 1 it periodically requests refreshed data and rebuilds
 * when the list changed. Refresh records parsed from a buffer update both visible items and the
 * shared list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRoomListManager : MonoBehaviour
{
    public static UIRoomListManager sInstance = null;
    public class RoomItemData
    {
        public int mPages;
        public GameObject mRoomItem;
    }
    
    public GameObject mRoomListPanel;
    public GameObject mRoomItem;
    public UIGrid mGird;
    public UILabel mWaitLabel;
    public UILabel m_channelLabel;
    public UILabel m_Gold;
    bool m_isShowWaitting;
    
    /// <summary>
    /// Page whose items are built; curPage is the page the scroll gesture points to, and UpdatePage
    /// brings the two back in line.
    /// </summary>
    int mPage;
    int mLastRoomID;
    
    private Vector3 startPos                        = Vector3.zero;

    public int SMaxItemNumber = 12;

    private Vector2 mSoftClip                       = Vector2.zero;
    public UIScrollBar mScorllBar;
    private float barSize;

	public ArrayList mRefashData			= new ArrayList();

    private Dictionary<int, RoomItemData> mRoomUIElements = new Dictionary<int, RoomItemData>();                 //房间的ID，所属哪个页面

    private int curPage                             = 1;
    private int allPageNum                          = 0;

    /// <summary>
    /// sFristRoomID and sRoomListSize snapshot the first room ID and count of the shared list so
    /// CheckRoomListDif can spot changes.
    /// </summary>
    private int sFristRoomID                        = 0;
    private int sRoomListSize                       = 0;
    private bool mIsCreatting                       = false;

    /// <summary>
    /// Starts at -1 so CheckCurChannel fills the channel label on the first frame.
    /// </summary>
    private int curChannelID                        = -1;

    private UIDraggablePanel mDrag                  = null;

    void Awake()
    {
        sInstance = this;
    }
    // Use this for initialization
    void Start()
    {
        m_isShowWaitting = true;
        mPage = 1;

        // Forced to 12 regardless of the inspector, matching the divisor used for allPageNum.
        SMaxItemNumber = 12;

        mIsCreatting = false;

        startPos = mRoomListPanel.transform.localPosition;

        mSoftClip = mRoomListPanel.GetComponent<UIPanel>().clipSoftness;

        GameMain.sIsShowRoomList = true;
        MovePlayer();
    }

    // Update is called once per frame
    private int deltyindex = 0;
    
    void Update()
    {
        if (!GameMain.sConnectedToServer)
        {
            // While disconnected the shared room list is emptied and no paging or refresh runs.
            if (GameMain.instance.mRoomList.Count != 0)
            {
                GameMain.instance.mRoomList.Clear();
            }
            return;
        }
		UpdatePageData ();
		// Paging is skipped while a page build is pending; OpenUpdate clears the flag.
		if(!mIsCreatting)
		{
			UpdatePage();
		}
        CheckCurChannel();
    }

   private void InitDragControl()
    {
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

            if (mDrag == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
                return;
            }

            mDrag.onDragFinished = OnDragFinished;
        }
    }

    private void OnDragFinished()
    {

    }

    /// <summary>
    /// show room list
    /// </summary>
    public void CreateRoomList()
    {
        sRoomListSize = GameMain.instance.mRoomList.Count;
        // Descending order puts the highest room ID at index 0, which CheckRoomListDif and
        // AddNewRoomInst compare against.
        GameMain.instance.mRoomList.Sort(new RoomIDComparer());                 /// 从大到小排序

        if (sRoomListSize > 0)
        {
            RoomData rd = (RoomData)GameMain.instance.mRoomList[0];
            sFristRoomID = rd.mRoomID;
        }
        // Example: 25 rooms give ceil(25/12) = 3 pages.
        allPageNum = Mathf.CeilToInt(((float)GameMain.instance.mRoomList.Count / 12.0f));           /// 总共有 多少页，要初始化玩滚动条，然后在在其他地方也要用到

        mLastRoomID = GameMain.instance.m_LastRoomID;           /// 最后一次刷新列表时请求的房间ID
        CreateSomeItem(true,true);
        // The current bar size becomes the baseline UpdatePage compares against to detect a page
        // flip.
        barSize = mScorllBar.barSize;
    }

    public void AddNewRoomInst()
    {
        // Nothing is rebuilt unless the count or first room changed.
        if (!CheckRoomListDif())
        {
            return;
        }

        // All existing items are destroyed and the current page rebuilt; the shared list is not
        // re-sorted here.
        ClearUIData();

        sRoomListSize = GameMain.instance.mRoomList.Count;

        // Index 0 exists because CheckRoomListDif returns false on an empty list.
        RoomData rd = (RoomData)GameMain.instance.mRoomList[0];
        sFristRoomID = rd.mRoomID;

        allPageNum = Mathf.CeilToInt(((float)GameMain.instance.mRoomList.Count / 12.0f));           /// 总共有 多少页，要初始化玩滚动条，然后在在其他地方也要用到

        CreateSomeItem(false, false);

        barSize = mScorllBar.barSize;
    }

    public bool CheckRoomListDif()
    {
        // An empty list clears the items once, then reports no change.
        if (GameMain.instance.mRoomList.Count == 0)
        {
            if (sRoomListSize != 0)
            {
                ClearUIData();
                sRoomListSize = 0;
            }
            return false;
        }
        // Lists with equal count and equal first room ID count as unchanged.
        if (sRoomListSize != GameMain.instance.mRoomList.Count)
        {
            return true;
        }

        RoomData rd = (RoomData)GameMain.instance.mRoomList[0];
        if (sFristRoomID != rd.mRoomID)
        {
            return true;
        }

        return false;
    }
    
    private void CreateSomeItem(bool needCheck,bool isSmall)
    {
        
        if (needCheck)
        {
            DeleteOldPageData(isSmall);         /// 如果需要删除， 获取显示页的最大值，删除掉不需要显示的数据，注：最后一页不删除
        } 
        
        // Example: page 2 covers list indices 12 to 23; the loop also stops at the end of the
        // list.
        int start = (mPage - 1) * SMaxItemNumber;
        int end = mPage * SMaxItemNumber;

        start = start >= 0 ? start : 0;
        end = end >= 0 ? end : 0;

        for (int i = start; i < GameMain.instance.mRoomList.Count && i < end; i++)
        {
            RoomData curRoom = (RoomData)GameMain.instance.mRoomList[i];
            // Rooms with music ID 0 get no item and rooms that already have one are left alone, so
            // a page can show fewer than twelve.
            if (curRoom.mMusicID == 0) {
                continue;
            }
            if (CheckUIData(curRoom.mRoomID))
            {
                continue;           /// 存在不做改变
            }
            /// create UI

            ShowItem(curRoom);     /// 显示出来
        }
        // The grid repositions its children, and paging stays blocked for one second until
        // OpenUpdate.
        mGird.repositionNow = true;
        Invoke("OpenUpdate", 1.0f);
    }
    
    private void DeleteOldPageData(bool isSmall)
    {
        /// 查找最大页
        int maxPage = 1;
        int deletePage = 1;
        // Moving forward (isSmall true) keeps the highest page built, moving back keeps the
        // lowest; every item of any other page is destroyed. Example: with pages 2 and 3 built,
        // going to 4 deletes page 2, and going back to 2 deletes page 3.
        if (isSmall)
        {
            maxPage = GetMaxPage();
        }
        else
        {
            maxPage = GetLeastPage();
        }

        // When the kept page is 1 nothing is deleted, so the first page survives the first forward
        // move and two pages can coexist.
        if (maxPage == 1)
        {
            return;
        }

        // IDs are collected first because removing from a Dictionary while enumerating it throws.
        ArrayList delLs = new ArrayList();
        foreach (int roomID in mRoomUIElements.Keys)
        {
            RoomItemData castData = (RoomItemData)mRoomUIElements[roomID];
            if (maxPage != castData.mPages)
            {
                /// delete UI
                delLs.Add(roomID);
            }
        }

        for (int i = 0; i < delLs.Count; i++)
        {
            int roomid = (int)delLs[i];
            RoomItemData rd = (RoomItemData)mRoomUIElements[roomid];
            DestroyImmediate(rd.mRoomItem);
            mRoomUIElements.Remove(roomid);
        }
    }
    
    private int GetLeastPage()
    {
        // With no items this returns 999999 and GetMaxPage returns 0, so neither equals 1 and the
        // deletion loop runs over nothing.
        int leastPage = 999999;
        foreach (RoomItemData rd in mRoomUIElements.Values)
        {
            if (leastPage > rd.mPages)
            {
                leastPage = rd.mPages;
            }
        }
        return leastPage;
    }

    private int GetMaxPage()
    {
        int maxPage = 0;
        foreach (RoomItemData rd in mRoomUIElements.Values)
        {
            if (maxPage < rd.mPages)
            {
                maxPage = rd.mPages;
            }
        }
        return maxPage;
    }
    
    /// <summary>
    /// create show create item
    /// </summary>
    /// <param name="curRoom"></param>
    private void ShowItem(RoomData curRoom)
    {
        RoomItemData rd = new RoomItemData();
        // The item is tagged with the page being built, which DeleteOldPageData and RefashData
        // filter on.
        rd.mPages = mPage;

        //Get room ID
        int roomID = curRoom.mRoomID;   

        //create sprite
        GameObject newShowItem = Instantiate(mRoomItem) as GameObject;
 
        UIRoomItem roomItem = newShowItem.GetComponent<UIRoomItem>();
        
        roomItem.InitmRoomItemData(curRoom);

        newShowItem.transform.parent = mRoomListPanel.transform;
        newShowItem.transform.localPosition = Vector3.zero;
        newShowItem.transform.localScale = Vector3.one;

        // Any UIPanel on the clone is removed at once so its widgets are drawn and clipped by the
        // list's panel.
        if (newShowItem.gameObject.GetComponent<UIPanel>() != null)
        {
            DestroyImmediate(newShowItem.gameObject.GetComponent<UIPanel>());
        }

        rd.mRoomItem = newShowItem;
        /// save to table
        if (mRoomUIElements.ContainsKey(roomID))
        {
            mRoomUIElements[roomID] = rd;
        }
        else
        {
            mRoomUIElements.Add(roomID, rd);
        }
    }

    /// <summary>
    /// Judgment a data is exist in the table
    /// </summary>
    /// <param name="roomID"></param>
    /// <returns></returns>
    private bool CheckUIData(int roomID)
    {
        if (mRoomUIElements.ContainsKey(roomID))
        {
            return true;
        }
        return false;
    }

    private void ClearUIData()
    {
        if (mRoomUIElements.Count != 0)
        {
            // Objects are destroyed during enumeration but the dictionary is cleared only
            // afterwards, so the enumeration stays valid.
            foreach (int roomID in mRoomUIElements.Keys)
            {
                RoomItemData castData = (RoomItemData)mRoomUIElements[roomID];
                DestroyImmediate(castData.mRoomItem);
            }
        }
        mRoomUIElements.Clear();
    }

    public void ClearData()
    {
        GameMain.instance.mRoomList.Clear();
    }
    
    void OnClickCreateRoom(GameObject control)
    {
        PanelManager.instance.ShowPanel("UICreateRoomPanel", new Vector3(0, 0, -110));
    }
    
    public void OnClickQuickMach(GameObject control)
    {		
        ClearUIData();
        ClearData();
        // Items and the shared list are cleared before GameMain's OnSelectedMulitGame is called.
        PanelManager.instance.HidePanel("RoomListPanel");
        GameMain.instance.OnSelectedMulitGame ();
    }
    
    public void OnClickGoBack(GameObject control)
    {
        // Returns to the lobby, restores the character animation stopped by MovePlayer and clears
        // both item and room data.
        PanelManager.instance.HideAllPanel();
		
        if (!PanelManager.instance.IsPanelShowing("LobbyPanel"))
        {
            PanelManager.instance.ShowPanel("LobbyPanel");
        }
        GameMain.instance.SetAnimationState(true);
        GameMain.sIsShowRoomList = false;

        ClearUIData();
        ClearData();
    }

    public void UpdateButtonState(int roomID)
    {
        // The caller's own item is skipped; every other item is deselected.
        foreach (int key in mRoomUIElements.Keys)
        {
            if (roomID == key)
            {
                continue;
            }
            RoomItemData rd = mRoomUIElements[key];
            UIRoomItem item = rd.mRoomItem.GetComponent<UIRoomItem>();
            item.UpdateSelectedItem(false);
        }
    }
    
    #region RefashData
    
    public void UpdateRoomData(ref LorbeVioBuffer buf)
    {
        mRefashData.Clear();
        ushort roomNumber = 0;
        // Record layout read in this order: a 16-bit count, then per room a 32-bit type, a 32-bit
        // room ID, an unsigned 32-bit music ID and four bytes for mode, female count, male count
        // and dancing flag. The order must match the sender.
        buf.getUInt16(ref roomNumber);
        for (int i = 0; i < roomNumber; i++)
        {
            AddUpdateRoomData(ref buf);
        }

        RefashElement();
    }

    private void AddUpdateRoomData(ref LorbeVioBuffer buf)
    {
        RefashRoomData refashRoomData = new RefashRoomData();
       
        buf.getInt32(ref refashRoomData.mTypeID);
        buf.getInt32(ref refashRoomData.mRoomID);
        buf.getUInt32(ref refashRoomData.mMusicID);

        buf.getInt8(ref refashRoomData.mRoomMode);
        buf.getInt8(ref refashRoomData.mFemaleNum);
        buf.getInt8(ref refashRoomData.mMaleNum);
        byte temp = 0;
        buf.getInt8(ref temp);
        refashRoomData.mIsDancing = temp == 1;

        mRefashData.Add(refashRoomData);
    }

    private void RefashElement()
    {
        for (int i = 0; i < mRefashData.Count; i++)
        {
            RefashRoomData reRoomData = (RefashRoomData)mRefashData[i];
            if (reRoomData == null)
            {
                continue;
            }

            // Rooms without a built item are skipped, and their shared list entry is left
            // unchanged.
            GameObject curObj = UpdateItems(reRoomData.mRoomID);

            if (curObj == null)
            {
                continue;
            }
            curObj.GetComponent<UIRoomItem>().RefashRoomData(reRoomData);
            // Writes the refresh back into GameMain's RoomData so a later rebuild uses the new
            // values.
            UpdateRoomItemData(reRoomData.mRoomID, reRoomData);
        }
    }
    
    /// <summary>
    /// if must create a new gamObj ? 
    /// </summary>
    /// <param name="roomID"></param>
    /// <returns></returns>
    private GameObject UpdateItems(int roomID)
    {
        if (mRoomUIElements.ContainsKey(roomID))
        {
            return mRoomUIElements[roomID].mRoomItem;
        }
        return null;
    }
    
    /// <summary>
    /// update room data
    /// </summary>
    private void UpdateRoomItemData(int id, RefashRoomData reRoomData)
    {
        for (int i = 0; i < GameMain.instance.mRoomList.Count; i++)
        {
            RoomData rd = (RoomData)GameMain.instance.mRoomList[i];
            
            if (rd.mRoomID == id)
            {
                rd.mFemaleNum = reRoomData.mFemaleNum;
                rd.mMaleNum = reRoomData.mMaleNum;
                rd.mMusicID = reRoomData.mMusicID;
                rd.mRoomModel = reRoomData.mRoomMode;
                rd.mIsDancing = (byte)(reRoomData.mIsDancing ? 1 : 0);
                break;
            }
        }
    }
    
    #endregion
    
    private void UpdatePageInfo()
    {
    }

    void OpenUpdate()
    {
        mIsCreatting = false;
    }
    //朝下滑即往回翻页，
    //朝上滑到最后一页后，刷新房间列表
    private void UpdatePage()
    {
        // The check runs once every eleven frames: the counter must exceed 10, then resets.
        deltyindex++;
        if (deltyindex <= 10)
        {
            return;
        }
        deltyindex = 0;

        float newValue = mScorllBar.barSize;
        // A page flip needs the bar at an end and its size changed by over 8% from the stored
        // baseline. Example: baseline 0.5 and current 0.45 differ by 0.05 > 0.04, so a bar at 1.0
        // means next page and one at or below 0.1 previous page.
        if (mScorllBar.scrollValue >= 1.0f && Mathf.Abs(newValue - barSize) > barSize * 0.08f)
        {
            curPage++;
        }

        if (mScorllBar.scrollValue <= 0.1f && Mathf.Abs(newValue - barSize) > barSize * 0.08f)
        {
            curPage--;
        }

        if (curPage == mPage)
        {
            return;
        }

        if (barSize != mScorllBar.barSize)
        {
            barSize = mScorllBar.barSize;
        }

        // Reaching or passing the last page pins both counters to it and requests more rooms from
        // the server starting at mLastRoomID instead of building items; mIsCreatting then stays
        // set until a later CreateSomeItem schedules OpenUpdate.
        if (curPage >= allPageNum)
        {
            mPage = allPageNum;
            curPage = allPageNum;
            mIsCreatting = true;
            ProNetWorkMsg.ReqRoomInstList((uint)mLastRoomID);
        }
        else if (curPage > mPage)
        {
            mPage = curPage >= allPageNum ? allPageNum : curPage;
            mIsCreatting = true;
            // Forward moves keep the highest built page, then ask the server to refresh the new
            // page's rooms.
            CreateSomeItem(true,true);
            RefashData();
        }
        else if (curPage < mPage)
        {
            // Backward moves clamp to page 1 and keep the lowest built page.
            mPage = curPage <= 1 ? 1 : curPage;
            curPage = mPage;
            mIsCreatting = true;
            CreateSomeItem(true,false);
            RefashData();
        }
        

    }

    private void RefashData()
    {
        if (mRoomUIElements.Count == 0)
        {
            return;
        }
        /// 这种情况要向服务器发送服务器最新
        ArrayList sendList = new ArrayList();
        // Only items tagged with the current page are sent for refresh.
        foreach (int roomID in mRoomUIElements.Keys)
        {
            if (mRoomUIElements[roomID].mPages == mPage)
            {
                sendList.Add(roomID);
            }
        }
        ProNetWorkMsg.ReqRefashRooMData((ushort)sendList.Count, sendList);
    }
    private int indexUpdatTime = 0;

    private float mFristPageUpdateDurantion = 600;
    private float updateTimes = 30000;
    private float updateValue = 100;
    private void UpdatePageData()
    {
        // Periodic refresh only runs on page 1; leaving it resets the frame counter.
        if (mPage > 1)
        {
            indexUpdatTime = 0;
            return;
        }

        indexUpdatTime++;
        // Example: refresh and rebuild check run at frames 100, 200 and so on, and stop once the
        // counter reaches 30000.
        if (updateTimes <= indexUpdatTime)
        {
            return;
        }

        if (indexUpdatTime % updateValue != 0)
        {
            return;
        }

        RefashData();
        AddNewRoomInst();
    }




    private void MovePlayer()
    {
        // Moves the local character to a fixed spot and stops its animation while the list is
        // shown; OnClickGoBack restarts it.
        GameMain.instance.m_localCharGameObject.transform.localPosition = new Vector3(-110.5f, 0.24f, 0.0f);
        GameMain.instance.SetAnimationState(false);
    }
    
    public void OnClickChannel(GameObject control)
    {
        PanelManager.instance.ShowPanel("ChannelPanel", new Vector3(0,0,-10));
    }

    private void CheckCurChannel()
    {
        // The label is rebuilt when the channel changes.
        if (curChannelID != chnChannel.instance.currentChannelId)
        {
            curChannelID = chnChannel.instance.currentChannelId;   
            chnChannel.ChannelGroup group = chnChannel.instance.groupById(chnChannel.instance.currentGroupId);
            chnChannel.Channel channel = chnChannel.instance.channelById(chnChannel.instance.currentChannelId);
            // Text is the group name and channel name joined by a colon.
            m_channelLabel.text = group.m_name + ":" + channel.m_name;
        }
    }
}
