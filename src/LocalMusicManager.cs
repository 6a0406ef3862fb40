/*
 * Builds the horizontal list of song tiles for the practice screen, filtered by the selected
 * difficulty type. ShowLoaclMusic clears the old tiles, restores any saved scroll state and then
 * fills the list in stages that share one running slot index. Songs with saved local results come
 * first, then the other songs of the type, sorted bought-first. Always-locked songs are placed
 * last. Each tile comes from CreateElement, which places it by slot and appends it to itemList.
 * Switching the difficulty tab rebuilds the list and resets the panel position. CenterPage, called
 * by a centered tile, turns a tile's place in itemList into a page number.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Orders Music by ascending Diff; both arguments must be Music or the cast throws.
/// </summary>
public class DiffComparer : IComparer
{
    public int Compare(object obj1, object obj2)
    {


        int Diff1 = ((Music)obj1).Diff;
        int Diff2 = ((Music)obj2).Diff;

        if (Diff1 < Diff2)
        {
            return -1;
        }else if (Diff1 > Diff2)
        {
            return 1;
        } else {
            return 0;
        }
    }
}

/// <summary>
/// Puts IsBuy 1 before 0 by returning -1 when the first value is larger. ArrayList.Sort is not
/// stable, so songs with equal IsBuy may not keep their list order.
/// </summary>
public class IsBuyComparer : IComparer
{
    public int Compare(object obj1, object obj2)
    {


        int isBuy1 = ((Music)obj1).IsBuy;
        int isBuy2 = ((Music)obj2).IsBuy;

        if (isBuy1 > isBuy2)
        {
            return -1;
        }
        else if (isBuy1 < isBuy2)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}


public class LocalMusicManager : MonoBehaviour
{
    /// <summary>
    /// Holds the created tiles in layout order, so a tile's index here equals the slot index used
    /// for its x position and for its page number.
    /// </summary>
    public ArrayList itemList = new ArrayList();

    public LocalMusicItem m_musicItemPrefab;

    private UIGrid m_grid;
    /// <summary>
    /// Holds boxed uint ids; CheckNeedHideMusic unboxes each one as uint, so only uint values may
    /// be added.
    /// </summary>
    private ArrayList hideMusic = new ArrayList();

    private MusicDiffType mCurMusicDiffType;

    public GameObject mEasyButton;
    public GameObject mNormalButton;
    public GameObject mHardButton;

    public UILabel m_curPage;
    public UILabel m_AllPage;

    public GameObject m_EasyBG;
    public GameObject m_EasyTitle;

    public GameObject m_NormalBG;
    public GameObject m_NormalTitle;

    public GameObject m_HardBG;
    public GameObject m_HardTitle;
    /// <summary>
    /// Slot n sits at x = -140 + 315 * n.
    /// </summary>
    private static float START_CREATE_POSITION = -140;
    private static float ITEM_WIDTH = 315;

	private UIDraggablePanel mDrag;
	// Use this for initialization

	void Start ()
	{
        
		PluginUtil.LogEvent("main_select_mod_freemod");

		// The steps run in order. The drag hook and grid are found first. EASY is set as the
		// default before ShowLoaclMusic, which may replace it with a saved type. GetStartPanelPos
		// runs afterwards, so its fixed position and clip range replace any restored by
		// CheckOpenState.
		InitDragPanel();
		m_grid = GetComponent<UIGrid>();

        mCurMusicDiffType = MusicDiffType.EASY;
        CheckTypeBg(mCurMusicDiffType);
		ShowLoaclMusic();
		GetStartPanelPos();

        CheckShowDiffButton();

        GameMain.instance.m_localCharGameObject.transform.localPosition = new Vector3(-110.5f, 0.24f, 0);
        GameMain.instance.SetAnimationState(false);

    }
	
	// Update is called once per frame
	void Update ()
	{

	}
	

	//强制使得Panel不选择到正确的位置
	private void GetStartPanelPos()
	{
		// Puts the panel at x -337 and sets its clip range; StartCreate applies the same values
		// after a tab switch.
		gameObject.transform.localPosition = new Vector3(-337, 0, -5);
		gameObject.GetComponent<UIPanel>().clipRange = new Vector4(337, 15, 1260, 600);
	}

	private void UnlockDefMusic()
	{
		// Each id is parsed and recorded as purchased through PurchaseMusicLib.
		string[]strings = { "82", "83", "90", "136", "133", "160", "166", "167", "171", "175", "179", "190", "191", "192", "195", "203", "205", "207", "210", "234", "250", "261", "268", "269", "275"   };

		int count = strings.Length;
		for (int i = 0; i < count; i++)
		{
			int id = int.Parse(strings[i]);
			PurchaseMusicLib.getInstance.PurchaseMusic((uint)id);
		}
	}

    //是否购买过的音乐
    public void CreateBuyMusic(ref int index)
    {
        // Collects purchased songs of the current type into tempUnlockItemList and sorts them. Ids
        // with no music data are skipped with a warning, and Type 2 songs are skipped. Ids are
        // converted through ToString and uint.Parse.
        for (int i = 0; i < PurchaseMusicLib.getInstance.sPurchasedMusicList.Count; i++)
        {
            uint id = uint.Parse(PurchaseMusicLib.getInstance.sPurchasedMusicList[i].ToString());

            Music music = GameData.instance.getMusicData((int)id);

            if (music == null)
            {
                Debug.LogWarning("music id " + id + "  con't find " );
                continue;
            }

            if (music.Type == 2)
            {
                continue;
            }

            int musicdDiff = (int)mCurMusicDiffType;
            if (music.DiffType != musicdDiff)
            {
                continue;
            }
            music.IsBuy = PurchaseMusicLib.getInstance.IsPurchasedMuisc((uint)music.Id) ? 1 : 0;
            tempUnlockItemList.Add(music);
        }

        
        IComparer comparer = new IsBuyComparer();
        tempUnlockItemList.Sort(comparer);
    }

    //是否解锁过的音乐
	public void CreateUnlockMusic(ref int index)
	{
        // Walks the saved local results, skipping songs that already have a tile, unknown ids,
        // Type 2 and other difficulty types.
        foreach (uint id in SaveLocalMusicResult.getInstance.mLocalMusicDataList.Keys)
		{
			LocalMusicResult localMusicDate=SaveLocalMusicResult.getInstance.mLocalMusicDataList[id];
            if (IsCreated((int)localMusicDate.mMusicID))
            {
                continue; ;
            }
			
			Music music = GameData.instance.getMusicData((int)localMusicDate.mMusicID);

            if (music == null)
            {
                continue;
            }

            if (music.Type == 2)
            {
                continue;
            }

            int musicdDiff = (int)mCurMusicDiffType;
            if (music.DiffType != musicdDiff)
            {
                continue;
            }

            tempUnlockItemList.Add(music);
		}

        // The sort uses the IsBuy value already stored on each Music; this method does not set it.
        IComparer comparer = new IsBuyComparer();
        tempUnlockItemList.Sort(comparer);

        foreach (Music music in tempUnlockItemList)
        {
            if (!SaveLocalMusicResult.getInstance.mLocalMusicDataList.ContainsKey((uint)music.Id))
            {
                continue;
            }

            LocalMusicResult localMusicDate = SaveLocalMusicResult.getInstance.mLocalMusicDataList[(uint)music.Id];
			bool isNewMusic = false; 
			// A record with both score and save time at zero counts as never played, so its tile
			// hides the result star.
			if(localMusicDate.mScore == 0 && localMusicDate.mSaveTime == 0)
			{
				isNewMusic= true;
				
			}

            CreateElement(music, ref index, isNewMusic, localMusicDate.mStarNum, localMusicDate.mAllCombo, localMusicDate.mAllMaster, true);
		}
	}

    private void Clear()
    {
        // The count is read once before the loop; DestroyImmediate removes each tile within this
        // call, before any rebuild adds new ones.
        for (int i = itemList.Count, j = 0; j < i; j++)
        {
            LocalMusicItem obj = (LocalMusicItem)itemList[j];
            DestroyImmediate(obj.gameObject);
        }
        itemList.Clear();
        tempUnlockItemList.Clear();
        alwayslockList.Clear();
        // Runs after the tiles are destroyed and the lists cleared, so assets referenced only by
        // those tiles can be unloaded.
        Resources.UnloadUnusedAssets();
    }

    private bool CheckNeedHideMusic(int musicID)
	{
		for (int i = 0; i < hideMusic.Count; i++)
		{
			if (musicID == (uint)hideMusic[i])
			{
				return true;
			}
		}

		return false;
	}

	private void IniHideMusic()
	{
		// Each entry is parsed to uint and added to hideMusic; a non-numeric entry would make
		// uint.Parse throw.
		string[] hideMusicList = { "516"};
		for (int i = 0; i < hideMusicList.Length; i++)
		{
			hideMusic.Add(uint.Parse(hideMusicList[i]));
		}
	}

  
    //打开界面时候才需要检查
	private void CheckOpenState()
	{
        // A zero position means there is no saved practice state; otherwise the saved position,
        // clip range and difficulty type are restored and the tabs updated.
        if (GameData.instance.sPracticePos != Vector3.zero)
        {
            gameObject.transform.localPosition = GameData.instance.sPracticePos;
            gameObject.GetComponent<UIPanel>().clipRange = GameData.instance.sPracticeRange;
            mCurMusicDiffType = GameData.instance.sMusicDiffTyep;

            CheckTypeBg(mCurMusicDiffType);
        }
        
    }
    private ArrayList tempUnlockItemList = new ArrayList();
    private ArrayList alwayslockList = new ArrayList();
	public void ShowLoaclMusic()
	{
        // Rebuilds the list from scratch, and each stage starts with tempUnlockItemList emptied.
        // The index carries across the stages so the tiles sit left to right: songs with saved
        // results, then other songs of the type, then always-locked songs.
        Clear();

		CheckOpenState();

		int index = 0;

        tempUnlockItemList.Clear();
		CreateBuyMusic(ref index);

        tempUnlockItemList.Clear();
		CreateUnlockMusic(ref index);

        tempUnlockItemList.Clear();
		CreateNormalMusic(ref index);

        CreateAlwaysLockMusic(ref index);

		// The page labels are blanked here; CenterPage fills in the current page later.
		m_AllPage.text = string.Empty;
		m_curPage.text = string.Empty;

       
	}

    public void OnClickDiffType(GameObject control)
    {
        string typeName = control.name;
        // The clicked control's name must be a MusicDiffType member name, such as EASY; any other
        // name makes Enum.Parse throw ArgumentException.
        mCurMusicDiffType = (MusicDiffType)Enum.Parse(typeof(MusicDiffType), typeName);
        // Saved in GameData so that CheckOpenState can restore this type when the panel is opened
        // again.
        GameData.instance.sMusicDiffTyep = mCurMusicDiffType;
        CheckTypeBg(mCurMusicDiffType);
        ShowLoaclMusic();
        StartCoroutine("StartCreate");
    }

    private void CheckTypeBg(MusicDiffType curType)
    {
        // All backgrounds are hidden and all titles shown first, and then the selected type swaps
        // its pair; a value outside the three cases leaves every background hidden.
        m_EasyBG.SetActiveRecursively(false);
        m_NormalBG.SetActiveRecursively(false);
        m_HardBG.SetActiveRecursively(false);

        m_EasyTitle.SetActiveRecursively(true);
        m_NormalTitle.SetActiveRecursively(true);
        m_HardTitle.SetActiveRecursively(true);

        switch (curType)
        {
            case MusicDiffType.EASY:
                m_EasyBG.SetActiveRecursively(true);
                m_EasyTitle.SetActiveRecursively(false);
                break;
            case MusicDiffType.NORMAL:
                m_NormalBG.SetActiveRecursively(true);
                m_NormalTitle.SetActiveRecursively(false);
                break;
            case MusicDiffType.HARD:
                m_HardBG.SetActiveRecursively(true);
                m_HardTitle.SetActiveRecursively(false);
                break;
        }
    }

    private IEnumerator StartCreate()
    {
        // The short wait defers the reset past the current frame. Clipping repositioning is then
        // switched on, and the same start position and clip range as GetStartPanelPos are applied.
        yield return new WaitForSeconds(0.05f);
        gameObject.GetComponent<UIDraggablePanel>().repositionClipping = true;
        gameObject.transform.localPosition = new Vector3(-337, 0, -5);
        gameObject.GetComponent<UIPanel>().clipRange = new Vector4(337, 15, 1260, 600);
    }

    private void HideButton()
    {
        mEasyButton.SetActiveRecursively(false);
        mNormalButton.SetActiveRecursively(false);
        mHardButton.SetActiveRecursively(false);
    }

    private void OpenDiffButton(int diff)
    {
        // Maps 1, 2 and 3 to the easy, normal and hard buttons and tabs; other values change
        // nothing.
        switch (diff)
        {
            case 1:
                mEasyButton.SetActiveRecursively(true);
                CheckTypeBg(MusicDiffType.EASY);
                break;
            case 2:
                mNormalButton.SetActiveRecursively(true);
                CheckTypeBg(MusicDiffType.NORMAL);
                break;
            case 3:
                mHardButton.SetActiveRecursively(true);
                CheckTypeBg(MusicDiffType.HARD);
                break;
        }
    }

    //检查是否显示category
    private void CheckShowDiffButton()
    {
        int diff = 0;
        foreach (var element in SaveLocalMusicResult.getInstance.mLocalMusicDataList.Values)
        {
            int musicDiff = GetMusicDiff(element.mMusicID);
            if (diff != musicDiff)
            {
                diff = musicDiff;
            }
        }
    }

    private int GetMusicDiff(uint musicID)
    {

        // Linear search over all songs; an id that is not found counts as type 1.
        for (int i = 0; i < GameData.instance.sMusicList.Count; i++)
        {
            Music music = GameData.instance.sMusicList[i];
            if (musicID == music.Id)
            {
                return music.DiffType;
            }
        }

        return 1;
    }

	public void OnClickBack(GameObject control)
	{
        // Tiles are cleared before leaving, the character animation resumes and sOpenPracticePanel
        // is reset, so the lobby starts without this panel's state.
        Clear();
        GameMain.instance.SetAnimationState(true);
        GameData.instance.sOpenPracticePanel = false;
		PanelManager.instance.HidePanel("LocalMusicPanel");
		PanelManager.instance.ShowPanel("LobbyPanel");
	}
	
	//挂上点击方法
	public void InitDragPanel()
	{
		// Hooks OnDragFinished into the nearest UIDraggablePanel in the parent chain; if there is
		// none, a warning is logged and the end of a drag is not reported.
		if (mDrag == null)
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		
		if (mDrag == null)
		{
			Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
		}else{
			mDrag.onDragFinished = OnDragFinished;
		}
		
	}

	private void OnDragFinished()
	{
	}

	private float GetMaxPanelPosX()
	{
		// Gives the leftmost panel x for the current tile count, with at least one slot of travel.
		// Example: 10 tiles give 6 slots, so -337 - 315 * 6 = -2227; four or fewer tiles give -337
		// - 315 = -652.
		int result = itemList.Count - 4;
		if(result <= 0)
		{
			result = 1 ;
		}
		return -337 - ITEM_WIDTH * result ;
	}




	//打开面板后调用方法更新页数
	public void CenterPage(int id)
	{
		// Converts a tile's 1-based place into a page of five. Example: the tile at list index 7
		// is at place 8, so the page is ceil(8 / 5) = 2; an id not in the list gives place 1 and
		// page 1.
		int musicIndex = GetCurCenterPage(id);
		m_curPage.text = Mathf.CeilToInt(musicIndex/5f).ToString();
	}


    private bool IsCreated(int id)
    {
        // Linear scan, used so that a song does not get a second tile.
        for (int i = 0; i < itemList.Count; i++)
        {
            LocalMusicItem item = (LocalMusicItem)itemList[i];

            if (item.m_musicID == id)
            {
                return true;
            }
        }

        return false;
    }

	private int GetCurCenterPage(int id)
	{
		int musicIndex = 1;
		for (int i = 0; i < itemList.Count; i++)
		{
			LocalMusicItem item = (LocalMusicItem)itemList[i];
			if (item.m_musicID == id)
			{
				musicIndex = musicIndex + i;
				break;
			}
		}

		return musicIndex ;
	}
	

	//暂时未使用到
	public void SavePanelRange()
	{
	}


	public void UpdateMusicItem(int musicID)
	{
		// Every tile with this id is refreshed as played with no result, where star -1 hides the
		// result star; an id with no music data stops the scan.
		for (int i = 0; i < itemList.Count; i++)
		{
			LocalMusicItem item = (LocalMusicItem)itemList[i];

			if(item.m_musicID != musicID)
			{
				continue;
			}

			Music md = GameData.instance.getMusicData(musicID);

			if(md == null) break;

            item.SetMusicData(md, false, -1, false, false, true);
		}
	}

    private void CreateNormalMusic(ref int index)
    {
        // First pass: drops Type 2 songs, IsLockHide songs and hidden ids, and records the
        // purchase state in IsBuy for the sort.
        for (int i = 0; i < GameData.instance.sMusicList.Count; i++)
        {
            Music element = GameData.instance.sMusicList[i];

            if (element.Type == 2)
            {
                continue;
            }
            if (element.IsLockHide == 1)
            {
                continue;
            }
            if (CheckNeedHideMusic(element.Id))
            {
                continue;
            }

            element.IsBuy = PurchaseMusicLib.getInstance.IsPurchasedMuisc((uint)element.Id) ? 1 : 0;
            tempUnlockItemList.Add(element);
        }

        IComparer comparer = new IsBuyComparer();
        tempUnlockItemList.Sort(comparer);
        // Second pass, in bought-first order. It keeps only the current type and skips songs with
        // saved results, which CreateUnlockMusic already placed. Always-locked songs are held back
        // so they land after all the others.
        foreach (Music element in tempUnlockItemList)
        {
            uint id = (uint)element.Id;
            int musicdDiff = (int)mCurMusicDiffType;
            if (element.DiffType != musicdDiff)
            {
                continue;
            }

            if (SaveLocalMusicResult.getInstance.mLocalMusicDataList.ContainsKey(id))
            {
                continue;
            }

			if(element.IsAlwayslock == 1)
			{
				alwayslockList.Add(element);
			}else
			{
				CreateElement(element, ref index, false,-1,false,false,true);
			}

        }


    }

	private void CreateAlwaysLockMusic(ref int index)
	{
        // Sorted bought-first and laid out after the normal songs, continuing the same index.
        IComparer comparer = new IsBuyComparer();
        alwayslockList.Sort(comparer);
		foreach (Music element in alwayslockList)
		{
			CreateElement(element, ref index, false,-1,false,false,true);
		}
	}

	private void CreateElement(Music md, ref int index, bool isNewMusic, int reslutStarNum, bool isAllCombo, bool isAllMaster , bool IsLocked)
	{
		//音乐盘
		LocalMusicItem musicItem = (LocalMusicItem)Instantiate (m_musicItemPrefab);
		
		musicItem.SetMusicData(md, isNewMusic, reslutStarNum, isAllCombo, isAllMaster , IsLocked);

		// The name gets a number offset by the count of saved results; for example, index 2 with 5
		// saved results gives the suffix 7.
		musicItem.name = musicItem.name + (index + SaveLocalMusicResult.getInstance.mLocalMusicDataList.Count);
		
		musicItem.transform.parent = this.gameObject.transform;
		musicItem.transform.localScale = Vector3.one;

        // Example: index 2 gives x = -140 + 315 * 2 = 490.
        musicItem.transform.localPosition = new Vector3(START_CREATE_POSITION + ITEM_WIDTH * index, 0, 0);



        // A UIPanel on the tile is removed, so the tile's widgets belong to the list's panel.
        if (musicItem.gameObject.GetComponent<UIPanel>() != null)
        {
            DestroyImmediate(musicItem.gameObject.GetComponent<UIPanel>());
        }

		// The index advances only when a tile is created, so the slots stay contiguous.
		index += 1;
		itemList.Add(musicItem);
	}

   
}
