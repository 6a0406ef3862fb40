/*
 * Drives a dialog for buying one song. SetPanelData fills the labels, star rating and difficulty
 * sprite, then loads the cover through a callback. OnClickOk stops offline players, may hand the
 * purchase to GameData's diamond-for-gold prompt, and otherwise sends ReqBuyMusic for the stored
 * song ID. GetMessageCallBack hides the dialog and runs the follow-up chosen by m_CurResult, while
 * GetFailedCallBack only hides it.
 */
using UnityEngine;

public class BuyMusicPanel : MonoBehaviour 
{
	public UILabel m_MusicNameLabel;
	public UILabel m_MusicArtistLabel;
	public UILabel m_MusicPirce;
	public UILabel m_MusicDiff;
	public UILabel m_MusicUnlock;
	public UITexture m_musicTexture;
	public GameObject m_DiffaultObj;
	public int m_difficulty;
	public int m_Pirce;

	
	private uint m_CurMusicID = 0;
	/// <summary>
	/// Follow-up run after a successful purchase; every SetPanelData call resets it to
	/// ProChangeSongMsg.
	/// </summary>
	BuyMusicCallBack m_CurResult = BuyMusicCallBack.ProChangeSongMsg;

    public UISprite m_DefType;
    /// <summary>
    /// Panel reopened by OnClickCanel; only the string overload sets it, so it keeps its value
    /// across later calls with other overloads.
    /// </summary>
    private string m_CallbackPanel = string.Empty;
	public static BuyMusicPanel sInstance = null;
	void Awake() 
	{
		sInstance = this;
	}
	
	void Start() 
	{
		m_MusicDiff.text = LanguageUtil.getText (new string[]{"Buy_Music_Title_Diff"});
	}
	
	void Update() 
	{
	
	}

    public void SetPanelData(uint musicID)
    {
        // Reset first so a call without a callback never reuses the previous dialog's follow-up.
        m_CurResult = BuyMusicCallBack.ProChangeSongMsg;
        Music md = GameData.instance.getMusicData((int)musicID);
        // An unknown ID leaves all labels and m_CurMusicID from the previous song.
        if (md == null)
        {
            Debug.Log("Buy music Null " + musicID);
            return;
        }

        m_MusicNameLabel.text = md.Name;
        m_CurMusicID = musicID;
        m_MusicPirce.text = md.MusicPrice.ToString();
        m_difficulty = md.Diff;
        m_Pirce = md.MusicPrice;
        // The artist name goes into m_MusicUnlock; m_MusicArtistLabel is not written here.
        m_MusicUnlock.text = md.Artist;
        UpdateDifficulty();
        SetDiffType(md);
        md.GetCoverContent(OnTestShowTexture);
    }

    private void SetDiffType(Music md)
    {
        if (md.DiffType == 1)
        {
            m_DefType.spriteName = "easy_pu_mian";
        }
        else if (md.DiffType == 2)
        {
            m_DefType.spriteName = "nomal_pu_mian";
        }
        else if (md.DiffType == 3)
        {
            m_DefType.spriteName = "hard_pu_mian";
        }

        // The size is applied in every case, even when DiffType is outside 1 to 3 and the sprite
        // name stays as before.
        m_DefType.transform.localScale = new Vector3(188, 47, 0);
    }
    public void OnTestShowTexture(Texture2D texture)
    {
        m_musicTexture.mainTexture = texture as Texture;
    }

	public void SetPanelData(uint musicID, string callbackPanel)
	{
        m_CallbackPanel = callbackPanel;
        SetPanelData(musicID);
	}
	
	public void SetPanelData(uint musicID, BuyMusicCallBack callBack)
	{
		SetPanelData(musicID);
		// Must follow the base call, which resets m_CurResult to ProChangeSongMsg.
		m_CurResult = callBack;
	}

	public void OnClickOk(GameObject control)
	{
        // Offline players get a tip and the dialog closes without contacting the server.
        if (!GameMain.sIsLogin)
        {
			string tempText = LanguageUtil.getText(new string[] {"notice_buy_music_offline"});
			PanelManager.instance.ShowBottomTips(tempText);
			PanelManager.instance.HidePanel("BuyMusicPanel");
            return;
        }
		
		// A true result means GameData has taken over, given this object and the names of
		// OnClickOkCallback and OnCanelCallback for the continuation, so no request is sent here.
		if (GameData.instance.DiamondReplaceGold(gameObject, "OnClickOkCallback", m_Pirce, "OnCanelCallback"))
		{
			
			return;
		}
        
        ProNetWorkMsg.ReqBuyMusic(m_CurMusicID);
	}
	
	public void OnClickOkCallback()
	{
		ProNetWorkMsg.ReqBuyMusic(m_CurMusicID);
	}
	
	public void OnCanelCallback()
	{
		PanelManager.instance.HidePanel("BuyMusicPanel");
	}

	public void OnClickCanel(GameObject control)
	{
		PanelManager.instance.HidePanel("BuyMusicPanel");
        if (m_CallbackPanel != string.Empty)
        {
            PanelManager.instance.ShowPanel(m_CallbackPanel);
        }

	}
	
	public void GetMessageCallBack(uint musicID)
	{
		PanelManager.instance.HidePanel("BuyMusicPanel");
		// A value matching no branch only hides the dialog.
		if(m_CurResult == BuyMusicCallBack.ProChangeSongMsg)
		{
            if (NewWaitroom.sInstance != null)
            {
                NewWaitroom.sInstance.ProChangeSongMsg((int)musicID);
            }
		}
        else if (m_CurResult == BuyMusicCallBack.ShowDownLoadPanel)
        {
            // Opens song info for the bought ID and refreshes that song's item in the local music
            // list if that panel is showing.
            GameObject infoObj = PanelManager.instance.ShowPanel("MusicInfoPanel_new", new Vector3(0, 0, -100));
            infoObj.GetComponent<MusicInfoPanel>().SetMusicInfoData((int)musicID, false);
            if (PanelManager.instance.IsPanelShowing("LocalMusicPanel"))
            {
                UIPanel mPanel = PanelManager.instance.GetPanel("LocalMusicPanel");
                LocalMusicManager lm = mPanel.gameObject.GetComponentInChildren<LocalMusicManager>();
                if (lm != null)
                {
                    lm.UpdateMusicItem((int)musicID);
                }
            }
            
        }
        else if (m_CurResult == BuyMusicCallBack.CreateRoomPanel_new)
        {
            // Logs an event named from the song ID, such as music_buy_42, before reopening room
            // creation with the bought song.
            string text = "music_buy_" + musicID;
            PluginUtil.LogEvent(text, "in_mode=3");

            if (PanelManager.instance.IsPanelShowing("RefashMusicPanel"))
            {
                PanelManager.instance.HidePanel("RefashMusicPanel");
            }
			
            GameObject creatRoomObj = PanelManager.instance.ShowPanel("UICreateRoomPanel", new Vector3(0, 0, -100));
            creatRoomObj.GetComponent<UICreateRoomPanel_new>().UpdateMusicName((int)musicID);
        }
        else if (m_CurResult == BuyMusicCallBack.OnPlaySelectedMusic)
        {
            Music mData = GameData.instance.getMusicData((int)musicID);
            // Songs without a local file are downloaded first with OnPlaySelectedMusic as the
            // completion callback; otherwise play starts at once.
            if (!mData.IsExistMusicFile)
            {
                GameMain.instance.ShowDownLoadingUI(mData, new Vector3(0, 0, -100), GameData.instance.OnPlaySelectedMusic);

            }
            else
            {
                GameData.instance.OnPlaySelectedMusic();
            }
        }
        else if (m_CurResult == BuyMusicCallBack.ReqSelectSong)
        {
            ProNetWorkMsg.ReqSelectSong((int)musicID);

            if (PanelManager.instance.IsPanelShowing("RefashMusicPanel"))
            {
                PanelManager.instance.HidePanel("RefashMusicPanel");
            }
        }
        else if (m_CurResult == BuyMusicCallBack.ReqCreateRoom)
	    {
            
            // Clears the flag, then asks the server to create a room with the stored name, mode
            // and the bought song.
            GameMain.sIsCreateRoom = false;
	        ProNetWorkMsg.ReqCreateRoom(GameData.instance.sRoomName, (byte)GameData.instance.sGameMode, musicID);
	    }
        else if (m_CurResult == BuyMusicCallBack.SMSG_ROOM_INVITE)
        {
            GameMain.instance.acceptInvite();
        }
        else if (m_CurResult == BuyMusicCallBack.WaittingroomPanel)
        {
            if (NewWaitroom.sInstance != null)
            {
                NewWaitroom.sInstance.ShowDownLabelTitle();
            }
        }
	}
	
	public void GetFailedCallBack()
	{
		PanelManager.instance.HidePanel("BuyMusicPanel");
	}
	
    private void UpdateDifficulty()
    {
        // Each full star is two difficulty points, and an even value adds a half star at index
        // fullNumber. Example: 3 gives floor(4/2)=2 full stars and no half; 4 gives floor(5/2)=2
        // full plus a half at index 2; 0 gives only a half star. For even values star must hold at
        // least fullNumber+1 sprites.
        int fullNumber = Mathf.FloorToInt((m_difficulty + 1) / 2.0f);
        bool haveHalf = (m_difficulty % 2 == 0);
        // The true argument includes inactive children, so stars hidden earlier are found and
        // reused.
        UISprite[] star = m_DiffaultObj.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < star.Length; i++)
        {
            UISprite sp = star[i];
            if (i < fullNumber)
            {
                sp.gameObject.SetActiveRecursively(true);
                sp.spriteName = "star_back";
            }
            else
            {
                sp.gameObject.SetActiveRecursively(false);
            }
        }

        if (haveHalf)
        {
            UISprite sp = star[fullNumber];
            sp.gameObject.SetActiveRecursively(true);
            sp.spriteName = "half_star";
        }

    }
}
