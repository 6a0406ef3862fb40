/*
 * Shows one song's detail view and starts it. SetMusicInfoData fills the panel from the song's
 * data and its saved best result, picks the play or download button, requests the cover image and
 * draws the difficulty stars. A play tap either downloads the missing audio or checks the lock and
 * spends energy before handing the song to the game. During a download, the progress and finish
 * callbacks repeat the button and text updates. m_musicID and md are set by SetMusicInfoData and
 * read by every later step, so it must run before any tap is handled.
 */
using UnityEngine;

public class MusicInfoPanel : MonoBehaviour
{
	public UILabel m_hightScore;
	public UILabel m_accuracy;
	public UILabel m_maxCombo;	
	public UILabel m_PowerLabel;
	
	public UISprite m_ButtonTitle;
	public UILabel m_downLoadingTxt;
	public UITexture m_Texture;
	
	
	public UISprite m_diffTypeSprite;
	
	public UISprite m_AllCombo;
	public UISprite m_master;			//全MASTER
	
	public UISprite m_resultStar;
	public GameObject m_StarNum;
	
	int m_musicID;
	int m_diff;
	
	int m_starNum;//评价分数
	
	/// <summary>
	/// Set by the caller of SetMusicInfoData; only StartGame reads it, to refuse play.
	/// </summary>
	bool mIsLocked;
	
	Music md;
	
	bool mIsExist;
	
	/// <summary>
	/// True from the first download progress report until the finish callback clears it;
	/// OnClickPlay ignores taps while it is set.
	/// </summary>
	bool m_IsDownLoading =false;
	
	void Start ()
	{	
	}

	void Update ()
	{
	
	}

	//设置歌曲信息
	public void SetMusicInfoData(int musicID,bool isLoceked)
	{
		// Both lookups below use the same id. md is used without a null check, while a missing
		// result is a normal case handled with placeholders.
		m_musicID = musicID;
		mIsLocked = isLoceked;
		md = GameData.instance.getMusicData(musicID);	
		LocalMusicResult result = SaveLocalMusicResult.getInstance.GetMusicResult((uint)musicID);
		
		m_diff = md.Diff;
		// DiffType 1, 2 and 3 each pick a badge sprite; any other value leaves the sprite as it
		// was.
		if(md.DiffType == 1)//簡單
		{
			m_diffTypeSprite.spriteName = "easy_pu_mian";
		}
		else if(md.DiffType == 2)//普通
		{
			m_diffTypeSprite.spriteName = "nomal_pu_mian";
		}
		else if(md.DiffType == 3)//难
		{
			m_diffTypeSprite.spriteName = "hard_pu_mian";	
		}
				
		// With no saved record, every stat shows dashes and no star or badge is drawn.
		if(result == null)
		{
			m_hightScore.text = "---";
			m_accuracy.text = "--.- %";
			m_maxCombo.text = "--";	
			
			m_starNum = 0;
			UpdateResultStar(0,false,false);
		}
		else
		{
			// A stored zero, as in the records made for unplayed songs, is also shown as dashes;
			// accuracy is printed with one decimal, so 95 becomes "95.0%".
			m_hightScore.text = result.mScore == 0?"- -":result.mScore.ToString();
			m_accuracy.text = result.mAccuracy == 0?"- -.-%":result.mAccuracy.ToString("0.0") + "%";
			m_maxCombo.text = result.mMaxCombo == 0?"- -":result.mMaxCombo.ToString();
			
			m_starNum = result.mStarNum;
			UpdateResultStar(m_starNum,result.mAllMaster,result.mAllCombo);			
		}
		
		// The define is a ';'-separated list with one entry per difficulty type, indexed by
		// DiffType - 1, so DiffType 2 reads the second entry. If the define is empty, the label
		// keeps its previous text.
		string powerTips = GameDefine.GetGameDefine(44);
		if(!string.IsNullOrEmpty(powerTips))
		{
			string []pt = powerTips.Split(';');
			m_PowerLabel.text = "-" + pt[md.DiffType - 1];
		}
		
		// The download text is hidden on every fill, so a panel filled again after a download
		// starts without it.
		m_downLoadingTxt.gameObject.SetActiveRecursively(false);
		//缺少文件
		if(md.IsExistMusicFile == false)
		{
			mIsExist = false;
			m_ButtonTitle.spriteName = "needDown";
			m_ButtonTitle.gameObject.transform.localScale = new Vector3(148,48,1);
		}
		else
		{
			mIsExist = md.IsExistMusicFile;
			m_ButtonTitle.spriteName = "start";
			m_ButtonTitle.gameObject.transform.localScale = new Vector3(133,55,1);
		}
		
		// The cover arrives through the callback, possibly later; OnTestShowTexture only assigns
		// it.
		md.GetCoverContent(new System.Action<Texture2D>(OnTestShowTexture));
		
		//更新星级
		UpdateDifficulty();
	}
	public void OnTestShowTexture(Texture2D texture)
    {
        m_Texture.mainTexture = texture;
    }
	
	
	//根据结果更新资格界面
	void UpdateResultStar(int reslutStarNum,bool isAllMaster,bool isAllCombo)
	{
		// All three indicators are hidden first, so a refill never leaves an older one visible. A
		// three-star result shows at most one badge, with all-master taking priority over
		// all-combo. A three-star result with neither badge, or a 1 or 2, shows the sprite named
		// from the count, so 2 gives "2_star".
		m_AllCombo.gameObject.SetActiveRecursively(false);
		m_master.gameObject.SetActiveRecursively(false);
		m_resultStar.gameObject.SetActiveRecursively(false);		
		
		if(reslutStarNum == 0)
		{
			return;	
		}
		if(reslutStarNum == 3)
		{
			if(isAllMaster)
			{
				m_master.gameObject.SetActiveRecursively(true);
				return;
			}
			else if(isAllCombo)
			{
				m_AllCombo.gameObject.SetActiveRecursively(true);	
				return;
			}
		}
		//显示1,2,3星
		m_resultStar.gameObject.SetActiveRecursively(true);
		m_resultStar.spriteName = reslutStarNum+"_star";
	}
	
	public void OnClose(GameObject control)
	{
		PanelManager.instance.HidePanel("MusicInfoPanel_new");
	}
	
	
	
	
	public void OnClickPlay(GameObject control)
	{
		if(m_IsDownLoading == true)
		{
			return;
		}
		// The file check reads md at tap time, not the state set when the panel was filled.
		if(md.IsExistMusicFile == false)
		{
			if(AppInfo.HasNetwork == true)
			{
				ShowDownLoading();
			}
			else
			{
				GameMain.instance.MessageBox(LanguageUtil.getText(new string[]{"notice_offline3"}));
			}
		}
		else
		{
			StartGame();
		}
	}
	
	void ShowDownLoading()
	{
		// The download text takes the button's place until CallBackDownLoadOK brings the button
		// back with the start sprite.
		m_downLoadingTxt.gameObject.SetActiveRecursively(true);		
		m_ButtonTitle.gameObject.SetActiveRecursively(false);
		MusicProxy.Instance.StartDownloadMusicAsset(m_musicID,
            new System.Action<Music>(CallBackDownLoadOK),
            new System.Action<Music>(CallBackDownLoadProgress));
	}
	
	private void CallBackDownLoadOK(Music curMusic)
    {
    	m_ButtonTitle.gameObject.SetActiveRecursively(true);		
        m_ButtonTitle.spriteName = "start";
		m_ButtonTitle.gameObject.transform.localScale = new Vector3(133,55,1);
        
        m_downLoadingTxt.gameObject.SetActiveRecursively(false);
        
         mIsExist = true;
         // The cover is requested again once the download has finished.
         md.GetCoverContent(new System.Action<Texture2D>(OnTestShowTexture));	
		
		m_IsDownLoading = false;
    }

    private void CallBackDownLoadProgress(Music curMusic)
    {
        // The percent is shown with a sign, so 45 becomes "45%".
        int percent = curMusic.Status.DownloadingPercent;
        m_downLoadingTxt.text = percent.ToString()+"%";
		m_IsDownLoading = true;
    }
	
	//歌曲准备开始
	void StartGame()
	{
		// The lock check runs before the energy is spent, so a locked song costs no energy when
		// tapped.
		if(mIsLocked == true)
		{
			PanelManager.instance.ShowBottomTips (LanguageUtil.getText (new string[]{"notice_locking"}));
			return;
		}
		// expend is given this song's energy cost. The log event, song selection and enter sound
		// follow only when the spend succeeds; on failure nothing else happens here.
		if(PhysicalPowerController.expend(PhysicalPowerController.needPhysicalPower(m_musicID)))
        {
	        PluginUtil.LogEvent("game_freemod_start", new object[] { "music_id=" + m_musicID.ToString() });
	        OnSelectedMusic();
	        GameMain.instance.PlayEnterAudio();
        }
	}
	
	
	public void OnSelectedMusic()
    {
    	// Before the game is entered, the flag is set and the MusicPanel object's position, its
    	// UIPanel clip range and the current diff type are stored in GameData. Find returns null
    	// when no object has that name.
    	GameData.instance.sOpenPracticePanel = true;
    	GameObject musicPanel = GameObject.Find("MusicPanel");
        GameData.instance.SavePracticePanelRange(musicPanel.transform.localPosition,musicPanel.GetComponent<UIPanel>().clipRange,GameData.instance.sMusicDiffTyep);
         GameMain.instance.OnSelecteMusic(m_musicID,false);
    }

	//难度转化
	void UpdateDifficulty()
	{
		// Every two difficulty points make one star, and an even value ends on a half star. For
		// example, m_diff 5 gives 3 full stars; 4 gives 2 full stars plus a half at index 2; 0
		// gives only a half at index 0. Sprites past the count are hidden, and inactive children
		// are included in the search.
		int stars = Mathf.FloorToInt((m_diff + 1) / 2.0f);
		bool isBanker = m_diff % 2 == 0;

		UISprite []starsSprites = m_StarNum.GetComponentsInChildren<UISprite>(true);
		for(int i = 0; i < starsSprites.Length; i++)
		{
			UISprite s = starsSprites[i];
			if(i < stars)
			{
				s.gameObject.SetActiveRecursively(true);
				s.spriteName = "nanduxing";
				s.gameObject.transform.localScale = new Vector3(54,54,0);
			}
			else
			{
				s.gameObject.SetActiveRecursively(false);
			}
		}
		
		if(isBanker)
		{
			UISprite lastStar = starsSprites[stars];
			lastStar.gameObject.SetActiveRecursively(true);
			lastStar.spriteName = "half_star";
			lastStar.gameObject.transform.localScale = new Vector3(54,54,0);
		}		
	}
}
