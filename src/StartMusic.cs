/*
 * Handles the button that asks the server to refresh recommended songs for the current game mode.
 * The cost comes from game define entry 58. The remaining members choose a song ID, either at
 * random from the local list or from recommended songs whose resources exist, and decide whether a
 * mobile-data download prompt blocks playing it.
 */
using UnityEngine;
using System.Collections;

public class StartMusic : MonoBehaviour {
    private GameObject m_MusicItemList;
    private int m_musicID;

    // Use this for initialization
    void Start () {
        m_MusicItemList = GameObject.Find("MusicItemList");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClick()
    {
        int mCost = int.Parse(GameDefine.GetGameDefine(58));
        // This object and a method name are passed along. A true result ends the click here; false
        // sends the refresh request at once.
        if (GameData.instance.DiamondReplaceGold(gameObject, "OnRefashByDiamond", mCost, string.Empty))
            return;
       OnRefashByDiamond();
    }

    public void OnRefashByDiamond()
    {
        ProNetWorkMsg.ReqRefashRecommendSong((byte)GameData.instance.sGameMode);
    }

    /// <summary>
    /// The ID is stored globally before the prompt check, so the chosen song is kept even when the
    /// prompt stops playback.
    /// </summary>
    void randomServer()
    {
        gStaticVarNew.instance.sMusicId = m_musicID;
        if (IsShow3GDownLoadingTips(m_musicID))
        {
            PanelManager.instance.ShowPanel("DownLoadUse3G", new Vector3(0, 0, -10));
            return;
        }
        GameData.instance.OnPlaySelectedMusic();
    }

    void OnSelectedMusic()
    {
        GameMain.instance.OnSelecteMusic(m_musicID,false);
    }

    /// <summary>
    /// Returns 0 when the local music panel is not showing or the list object was not found.
    /// </summary>
    int GetMusicID_Local()
    {
        int mID = 0;
        if (PanelManager.instance.IsPanelShowing("LocalMusicPanel") && m_MusicItemList != null)
        {
            LocalMusicItem[] mMusicItemList = m_MusicItemList.GetComponentsInChildren<LocalMusicItem>();
            // The int overload of Random.Range excludes the upper bound, so count is a valid index
            // when the list has items.
            int count = Random.Range(0, mMusicItemList.Length);
            LocalMusicItem mLocalMusicItem = mMusicItemList[count];
            mID = mLocalMusicItem.m_musicID;
        }
        return mID;
    }

    /// <summary>
    /// A song whose resources are present never prompts. On a phone, a local-area connection skips
    /// the prompt, and on other platforms that check is not made. Otherwise the prompt appears
    /// unless sCanDownLoadUse3G is set.
    /// </summary>
    bool IsShow3GDownLoadingTips(int id)
    {
        if (GameData.instance.CheckMusicResExist(id))
            return false;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                return false;
        }

        if (GameData.instance.sCanDownLoadUse3G)     
            return false;
        return true;
    }

    /// <summary>
    /// Keeps only recommended songs whose resources already exist, in their original order.
    /// </summary>
    System.Collections.ArrayList GetExistMusic()
    {
        System.Collections.ArrayList mTempSong = new System.Collections.ArrayList();
        for (int i = 0; i < GameData.instance.sRecommendSongs.Count; i++)
        {
            uint mId = (uint)GameData.instance.sRecommendSongs[i];
            if (GameData.instance.CheckMusicResExist(int.Parse(mId.ToString())))
                mTempSong.Add(mId);
        }
        return mTempSong;
    }

    int GetMusicID_Server()
    {
        System.Collections.ArrayList mTempSong=GetExistMusic();
        if (mTempSong.Count == 0)
        { 
            Debug.LogError("GetExist Music NUM is 0");
            // -1 marks that no recommended song is available locally.
            return -1;
        }
        int mRecommandSongIndex = Random.Range(0, mTempSong.Count);
        return int.Parse(((uint)mTempSong[mRecommandSongIndex]).ToString());
    }
}
