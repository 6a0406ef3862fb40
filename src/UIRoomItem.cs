/*
 * Shows one room entry in the room list: InitmRoomItemData fills it from a RoomData, and
 * RefashRoomData later applies a server refresh, redrawing cover, counts and mode only when they
 * changed. A join click is ignored while the room is dancing, opens the buy dialog for an
 * unpurchased song, and otherwise sends ReqJoinRoom. Selecting an entry shows its join button and
 * tells UIRoomListManager.sInstance to deselect the others. RoomIDComparer orders RoomData by
 * descending room ID.
 */
using UnityEngine;
using System.Collections;

public class UIRoomItem : MonoBehaviour {

    public UISprite m_isStart;
    public UISprite m_LockedSprite;
	public UILabel m_roomName;
	public UILabel m_roomID;
    public UILabel m_roomMode;
	public UITexture m_musicTexture;
    /// <summary>
    /// UpdatePlayerNumber indexes six slots, so this array needs at least six entries.
    /// </summary>
    public GameObject[] m_Players;		/// 女 、男 、空
    public GameObject mJoinButton;
    public GameObject mSelecteFrame;
    public GameObject mIsDancing;
    private int m_RoomID							= 0;			/// 房间的ID
    private uint m_RoomMusicID						= 0;			/// 房间的歌曲ID
	private int m_maleNum							= 0;
	private int m_femaleNum							= 0;
    private byte m_Mode = 0;
    private bool dancing                            = false;

    public int RoomID
    {
        get { return m_RoomID; }
    }

    void Start()
    {
        // Join button and selection frame stay hidden until SelectedThisItem.
        mJoinButton.SetActiveRecursively(false);
        mSelecteFrame.SetActiveRecursively(false);
    }

    void Update()
    {
    }

	public void InitmRoomItemData( RoomData rd)
	{
        m_RoomMusicID = rd.mMusicID;
        m_maleNum = rd.mMaleNum;
        m_femaleNum = rd.mFemaleNum;
        m_Mode      = rd.mRoomModel;
		// A missing song is logged; cover and song label then stay unchanged.
		Music md = GameData.instance.getMusicData((int)m_RoomMusicID);
        if (null != md)
        {
            md.GetCoverContent(OnTestShowTexture);
        }
        else
        {
            Debug.LogError(" music id  " + m_RoomMusicID + " con't find");
        }
        m_roomName.text = rd.mRoomName ;
		if(rd.mRoomModel == 1)
		{
			m_roomMode.text = LanguageUtil.getText (new string[]{"type_hot_dance"});
		}
		else
		{
			m_roomMode.text = LanguageUtil.getText (new string[]{"type_romantic"});
		}
        // Mode 1 uses a light blue label and every other mode a pink one; RefashRoomData repeats
        // this rule.
        m_roomMode.color = rd.mRoomModel == 1 ? new Color(91.0f / 255.0f, 234.0f / 255.0f, 1.0f) : new Color(255.0f / 255.0f, 0.0f, 177.0f / 255.0f);
		if (null != md)
		{
			m_roomID.text = md.Name;
		}
        m_RoomID    = rd.mRoomID;         
        // RoomData stores the flag as a byte, where only 1 counts as dancing.
        dancing = rd.mIsDancing == 1;
        UpdateDancingState(dancing);
        HidePlayerRatio();
        UpdatePlayerNumber(rd.mFemaleNum, rd.mMaleNum);

        // The lock icon is shown while the song is unpurchased; it is set here and not by
        // RefashRoomData.
        bool bGet = PurchaseMusicLib.getInstance.IsPurchasedMuisc(m_RoomMusicID);
        m_LockedSprite.gameObject.SetActiveRecursively(!bGet);
	}

    public void OnTestShowTexture(Texture2D texture)
    {
        m_musicTexture.mainTexture = texture as Texture;
    }

    public void RefashRoomData(RefashRoomData reRoomData)
    {
        // m_RoomMusicID is updated even when the lookup fails, so a later refresh with the same ID
        // does not retry it.
        if (reRoomData.mMusicID != m_RoomMusicID)
        {
            Music mt = GameData.instance.getMusicData((int)reRoomData.mMusicID);
            if (null != mt)
            {
				m_roomID.text = mt.Name;
                mt.GetCoverContent(OnTestShowTexture);
            }
            else
            {
                Debug.LogError(" music id  " + reRoomData.mMusicID + " con't find");
            }
            m_RoomMusicID = reRoomData.mMusicID;
        }

        // Counts are cached so the slot sprites are only rewritten when either number changes.
        if (m_femaleNum != reRoomData.mFemaleNum || m_maleNum != reRoomData.mMaleNum)
        {
            m_maleNum = reRoomData.mMaleNum;
            m_femaleNum = reRoomData.mFemaleNum;
            UpdatePlayerNumber(m_femaleNum, m_maleNum);
        }
        if (m_Mode != reRoomData.mRoomMode)
        {
			if(reRoomData.mRoomMode == 1)
			{
				m_roomMode.text = LanguageUtil.getText (new string[]{"type_hot_dance"});
			}
			else
			{
				m_roomMode.text = LanguageUtil.getText (new string[]{"type_romantic"});
			}
            m_roomMode.color = reRoomData.mRoomMode == 1 ? new Color(91.0f / 255.0f, 234.0f / 255.0f, 1.0f) : new Color(255.0f / 255.0f, 0.0f, 177.0f / 255.0f);
            m_Mode = reRoomData.mRoomMode;
        }
        // The dancing state is applied on every refresh, unlike the fields above.
        dancing = reRoomData.mIsDancing;
        UpdateDancingState(dancing);

        
    }

    private void HidePlayer()
    {
        for (int i = 0; i < 6; i++)
        {
            GameObject go = m_Players[i];
            go.SetActiveRecursively(false);       
        }
    }
    
    private void UpdatePlayerNumber(int femaleNum, int maleNum)
    {
        // Females fill the first slots, males follow, the rest show empty. Example: 2 females and
        // 3 males give slots 0-1 female, 2-4 male and 5 empty. The total must not exceed the slot
        // count.
        for (int i = 0; i < femaleNum; i++)
        {
            GameObject go = m_Players[i];
            go.GetComponent<UISprite>().spriteName = "female";
        }
        for (int i = femaleNum; i < femaleNum + maleNum; i++)
        {
            GameObject go = m_Players[i];
            go.GetComponent<UISprite>().spriteName = "male";
        }
        if (femaleNum + maleNum < 6)
        {
            for (int i = femaleNum + maleNum; i < 6; i++)
            {
                GameObject go = m_Players[i];
                go.GetComponent<UISprite>().spriteName = "empty";
            }
        }
    }
	
	private void HidePlayerRatio()
	{
		for (int i = 0; i < 6; i++) 
		{
            GameObject go = m_Players[i];
		}
	}

    public void OnClickJoinRoom(GameObject control)
    {
        if (dancing)
        {
            return;
        }

        // An unpurchased song opens the buy dialog for it instead of joining.
        if (!PurchaseMusicLib.getInstance.IsPurchasedMuisc(m_RoomMusicID))
        {
            GameMain.instance.ShowBuyMusicPanel(m_RoomMusicID);
            return;
        }


        // The room name is stored before the join request goes out.
        GameData.instance.sRoomName = m_roomName.text;
        ProNetWorkMsg.ReqJoinRoom(m_RoomID);
    }
    
    public void UpdateRoomData(RoomData newData)
    {
		m_roomName.text = newData.mRoomName;

		// Unlike InitmRoomItemData, this writes the raw mode number and the room ID into the
		// labels and takes the cover from GameData.GetMusicTexture directly.
		m_roomMode.text = newData.mRoomModel.ToString();

		m_roomID.text = newData.mRoomID.ToString();
        Texture musicTexture = GameData.instance.GetMusicTexture((int)newData.mMusicID);
        m_musicTexture.mainTexture = musicTexture;        
    }

    public void SelectedThisItem(GameObject control)
    {
        // The manager deselects only the other items, so this one stays selected.
        UpdateSelectedItem(true);
        UIRoomListManager.sInstance.UpdateButtonState(m_RoomID);
    }


    public void UpdateSelectedItem(bool isShow)
    {
        mJoinButton.SetActiveRecursively(isShow);
        mSelecteFrame.SetActiveRecursively(isShow);
    }
    
    /// <summary>
    /// update if the room is dancing 
    /// </summary>
    public void UpdateDancingState(bool isDancing)
    {
        mIsDancing.SetActiveRecursively(isDancing);
    }
}

public class RoomIDComparer : System.Collections.IComparer
{
    public int Compare(object obj1, object obj2)
    {
        int room1 = ((RoomData)obj1).mRoomID;
        int room2 = ((RoomData)obj2).mRoomID;

        // Higher IDs sort first: comparing 5 with 3 returns -1, so 5 comes before 3.
        if (room1 > room2)
        {
            return -1;
        }

        else if (room1 < room2)
        {
            return 1;
        }

        return 0;
    }
}
