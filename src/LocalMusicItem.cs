/*
 * Fills and drives one song tile in the local music list. A manager calls one of the two
 * SetMusicData overloads right after creating the tile. The two-argument form marks the tile
 * locked and shows a lock texture. The six-argument form unlocks the tile, loads the cover through
 * a callback and shows the result stars and the all-combo mark. Both set the difficulty stars and
 * show the new-unlock mark for unbought songs. OnClick reads the lock flags and purchase state set
 * there to choose between a tip, the song info panel and the buy panel.
 */
using UnityEngine;

public class LocalMusicItem : MonoBehaviour
{
	public UILabel m_musicName;
	public UILabel m_songerName;
	public UITexture m_Texture;
	public GameObject m_StarNum;
	private int m_difficulty;
	public int m_musicID;


	public	UILabel m_DiffTitle;
	public GameObject mNewUnlock;

	public GameObject mResultStarNum;

	public UILabel mLocked;
    /// <summary>
    /// Set to true by the two-argument SetMusicData and to false by the six-argument one; OnClick
    /// refuses a tile while it is true.
    /// </summary>
    private bool mIsLocked;

    private bool IsAlwayslock;

    public GameObject mAllCombo;
	// Use this for initialization
	void Start ()
	{
		if(mAllCombo != null)
		{
			mAllCombo.SetActiveRecursively(false);
		}
		
		if(mLocked != null)
		{
			mLocked.text = string.Empty;
		}
        m_DiffTitle.text = LanguageUtil.getText("MusicList_Title_Diff");
	}

	// Update is called once per frame
	void Update ()
	{

	}


	public void SetMusicData(Music md, bool locked)
	{
       
        // Only an IsAlwayslock value of exactly 1 counts as always locked.
        IsAlwayslock = md.IsAlwayslock == 1 ? true : false;
		m_musicID = md.Id;
		m_musicName.text = md.Name;

		string iconPath = md.CoverFilePath;
		m_difficulty = md.Diff;
		UpdateDifficulty();
		mIsLocked = true;
        Texture texture = ResManager.Load("Atlases/suo") as Texture;
		m_Texture.mainTexture = texture;

        mResultStarNum.SetActiveRecursively(false);
        
		mNewUnlock.SetActiveRecursively(!IsPurchaseMusic());
    }


    public void OnTestShowTexture(Texture2D texture)
    {
        m_Texture.mainTexture = texture;
    }
	public void SetMusicData(Music md, bool isNewMusic , int reslutStarNum , bool isAllCombo, bool isAllMaster, bool IsLocked)
	{
     
        IsAlwayslock = md.IsAlwayslock == 1 ? true : false;
		m_musicID = md.Id;
        mIsLocked = false;

		m_musicName.text = md.Name;

		m_difficulty = md.Diff;

		string iconPath = md.CoverFilePath;
		UpdateDifficulty();
        // The cover arrives through OnTestShowTexture, possibly after this method has returned.
        md.GetCoverContent(OnTestShowTexture);
        
		UpdateMusicResult(isNewMusic, reslutStarNum, isAllCombo, isAllMaster);
       
        
         mNewUnlock.SetActiveRecursively(!IsPurchaseMusic());
	}
	
	//new or replay
	private void UpdateMusicResult(bool isNewMusic, int reslutStarNum , bool isAllCombo, bool isAllMaster)
	{

		if(isNewMusic)
		{
			mResultStarNum.SetActiveRecursively(false);
		}else
		{
			UpdateResultStar(reslutStarNum);
		}

		if(isAllCombo)
		{
			ShowAllCombo();
		}
	}
	
	private void UpdateResultStar(int reslutStarNum)
	{
		// -1 means no result and hides the star; any other value picks the sprite named top_ plus
		// the number, such as top_3 for 3.
		if(reslutStarNum == -1)
		{
			mResultStarNum.SetActiveRecursively(false);
		}else
		{
			UISlicedSprite resultNum = mResultStarNum.GetComponent<UISlicedSprite>();
			resultNum.spriteName = "top_" + reslutStarNum;
            
			resultNum.transform.localScale = new Vector3(200,86,60);

		}
	}

	private void UpdateDifficulty()
	{
		// Each full star covers two difficulty points, and an even difficulty adds a half star
		// after the full ones. Example: difficulty 4 gives floor(5/2) = 2 full stars at indexes 0
		// and 1 and a half star at index 2; difficulty 3 gives 2 full stars and no half. The half
		// star uses the child sprite at index ShowSum, so m_StarNum needs more children than full
		// stars.
		int ShowSum = Mathf.FloorToInt((m_difficulty + 1f) / 2f);
        bool isHalfTag = m_difficulty % 2 == 0;
		UISprite[] sprtes = m_StarNum.GetComponentsInChildren<UISprite>(true);

		for(int i = 0 ; i < sprtes.Length ; i++)
		{
			UISprite starPic = sprtes[i];
			if(i < ShowSum)
			{
                
				starPic.gameObject.SetActiveRecursively(true);
				starPic.spriteName = "nanduxing";

				starPic.gameObject.transform.localScale = new Vector3(78,78,0);
			}else{
				starPic.gameObject.SetActiveRecursively(false);
			}
		}
		if(isHalfTag)
		{
			
			UISprite star = sprtes[ShowSum];

			star.gameObject.SetActiveRecursively(true);
			star.spriteName = "half_star";

			star.gameObject.transform.localScale = new Vector3(30,30,0);
		}

		
	}
	//打开音乐面板，点击播放

	void OnClick()
	{
        // Clicks are ignored while the buy or info panel is open, so a second panel is not stacked
        // over it; the remaining checks run in order: always-locked, locked, then purchased.
        if (PanelManager.instance.IsPanelShowing("BuyMusicPanel") ||
            PanelManager.instance.IsPanelShowing("MusicInfoPanel_new"))
        {
            return;
        }

        if (IsAlwayslock)
        {
            string log = LanguageUtil.getText("MusicAlwayslockTitle");
            PanelManager.instance.ShowBottomTips(log);
            return ;
        }

        if (mIsLocked)
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("notice_locking"));
            return;
        }
       
        if (IsPurchaseMusic())
        {

           

            // Purchased songs log a music_use_ event keyed by the id and open the info panel at z
            // -100.
            string key = "music_use_" + m_musicID;

            PluginUtil.LogEvent(key, "in_mode=2");
            


            GameObject mInfoUI = PanelManager.instance.ShowPanel("MusicInfoPanel_new", new Vector3(0, 0, -100));

            MusicInfoPanel lMusicInfoPanel = mInfoUI.GetComponent<MusicInfoPanel>();
            lMusicInfoPanel.SetMusicInfoData(m_musicID, mIsLocked);
            
        }
        else
        {

            // Unbought songs log a music_buy_ event and open the buy panel with ShowDownLoadPanel
            // as its callback.
            string key = "music_buy_" + m_musicID;
            
            PluginUtil.LogEvent(key, "in_mode=2");
            

            GameMain.instance.ShowBuyMusicPanel((uint)m_musicID, BuyMusicCallBack.ShowDownLoadPanel);
        }
        

    }

    private bool IsPurchaseMusic()
    {
        return PurchaseMusicLib.getInstance.IsPurchasedMuisc((uint)m_musicID);
    }

	public void OnSelectedMusic()
	{
		GameMain.instance.OnSelecteMusic(m_musicID, false);
	}


	private bool  CheckMusic(int id)
	{
		return GameData.instance.CheckMusicResExist(id);
	}

	private void ShowAllCombo()
	{
		if(mAllCombo!= null)
		{
			mAllCombo.SetActiveRecursively(true);
		}
    }


    public void UpdateSomeControlDepth(float percent)
    {

        Vector3 min,max;
        
       
	}
   
}
