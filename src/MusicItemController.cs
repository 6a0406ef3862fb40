/*
 * Drives a load dialog that shows a song's name, artist, cover and difficulty and, when the audio
 * file is missing, downloads it with a progress slider. The OK button is shrunk until the file is
 * present, then restored to full size. Both ShowLoadPanel overloads do the same work and differ
 * only in how the OK tap is routed: to a named message on a given object, or to a stored Action
 * through OnClickOK.
 */
using UnityEngine;

public class MusicItemController : MonoBehaviour
{
	public UISlider m_loadingSlider;
	public GameObject m_button;
	public UILabel m_loadProcess;
	
	int m_musicID;
	
	public UILabel m_labelMusicName;
	public UILabel m_labelSingerName;
	public UITexture m_musicTexture;
	
	
	public GameObject m_startNum;
	int m_difficulty;
	
	
	/// <summary>
	/// Set by each ShowLoadPanel call; the download callbacks work on the Music they are given
	/// instead.
	/// </summary>
	Music mCurDownloadMusic;
	
	public UILabel m_difficultyTitle;
	
	void Start()
	{
		m_difficultyTitle.text = LanguageUtil.getText (new string[]{"LoadMusicDiffTitle"});
	}
	void Update()
	{
	
	}
	
	
	void Clear()
	{
		m_musicID = 0;
		mCurDownloadMusic = null;
	}
	
	public void ShowLoadPanel(Music curMusic,string okButtonCallback = "",GameObject trigger = null)
	{
		mCurDownloadMusic = curMusic;
		
		// SetOkButtonCallback shrinks the button to near zero, so it runs before the download, whose
		// callback may come at once (offline), and before an existing file shows the button.
		SetOkButtonCallback(okButtonCallback,trigger);
		
		if (!mCurDownloadMusic.IsExistMusicFile)
        {
            // The download's finish and progress arrive through CallBackDownLoadOK and
            // CallBackDownLoadProgress.
            MusicProxy.Instance.StartDownloadMusicAsset(mCurDownloadMusic.Id, new System.Action<Music>(CallBackDownLoadOK),
                                                                        new System.Action<Music>(CallBackDownLoadProgress));
			m_loadingSlider.sliderValue = 0;
		}
		else
		{
			
			// With the file already present, the button is shown at once and the slider is not
			// touched.
			m_button.transform.localScale = new Vector3(1,1,1);
		}

		ShowData(mCurDownloadMusic.Name,mCurDownloadMusic.Artist,mCurDownloadMusic.Diff,mCurDownloadMusic.CoverFile,mCurDownloadMusic.MP3File);		
		
		// The cover is requested here as well as after a download, so a song whose file already
		// exists still gets its image.
		curMusic.GetCoverContent(new System.Action<Texture2D>(OnTestShowTexture));
	}
	
	public void ShowLoadPanel(Music curMusic,System.Action trigger)
	{
		mCurDownloadMusic = curMusic;
		
		// This overload routes the OK tap through okTrigger instead of a caller-given message
		// name.
		SetOkButtonCallback(trigger);
		if (!mCurDownloadMusic.IsExistMusicFile)
        {
            MusicProxy.Instance.StartDownloadMusicAsset(mCurDownloadMusic.Id, new System.Action<Music>(CallBackDownLoadOK),
                                                                        new System.Action<Music>(CallBackDownLoadProgress));
			m_loadingSlider.sliderValue = 0;
		}
		else
		{
			m_button.transform.localScale = new Vector3(1,1,1);
		}

		
		ShowData(mCurDownloadMusic.Name,mCurDownloadMusic.Artist,mCurDownloadMusic.Diff,mCurDownloadMusic.CoverFile,mCurDownloadMusic.MP3File);		
		
		curMusic.GetCoverContent(new System.Action<Texture2D>(OnTestShowTexture));
	}
	
	public void OnTestShowTexture(Texture2D texture)
    {
        m_musicTexture.mainTexture = texture;
    }
	
	/// <summary>
	/// 设置OK按钮的回调函数
	 /// </summary>
	void SetOkButtonCallback(string functionNanem,GameObject trigger)
	{
		// A 0.01 scale hides the button while keeping it in place; only an existing file or the
		// download callback sets it back to 1. On click, the button's UIButtonMessage sends
		// functionNanem to trigger.
		m_button.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
		m_button.GetComponent<UIButtonMessage>().target = trigger;
		m_button.GetComponent<UIButtonMessage>().functionName = functionNanem;
	}
	
	/// <summary>
	/// Set only by the Action overload; the string overload leaves it as is but points the button
	/// away from OnClickOK.
	/// </summary>
	System.Action okTrigger;
	void SetOkButtonCallback(System.Action trigger)
	{
		m_button.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
		okTrigger = trigger;
		m_button.GetComponent<UIButtonMessage>().target    = gameObject;
		m_button.GetComponent<UIButtonMessage>().functionName = "OnClickOK";
	}
	
	void OnClickOK(GameObject go)
	{
		// With no stored action, the tap does nothing.
		if(okTrigger != null)
		okTrigger();
	}
	
	//文件下载接口
	private void CallBackDownLoadOK(Music curMusic)
    {
        // The button is restored whether or not the file now exists, and only its label changes on
        // failure; the slider is hidden either way.
        if (!curMusic.IsExistMusicFile)
        {
            m_button.GetComponentInChildren<UILabel>().text = "Failed";
        }
        m_button.transform.localScale = new Vector3(1,1,1);
        m_loadingSlider.gameObject.SetActiveRecursively(false);
							
		//文件下载成功，回到原始界面
        curMusic.GetCoverContent(new System.Action<Texture2D>(CallBackLoadMusicTexture));		
    }

    private void CallBackDownLoadProgress(Music curMusic)
    {
        int percent = curMusic.Status.DownloadingPercent;
        // The label shows the bare number and the slider takes a 0 to 1 fraction, so 45 becomes
        // "45" and 0.45.
        m_loadProcess.text = percent.ToString();
        m_loadingSlider.sliderValue = percent / 100.0f;
    }

    private void CallBackLoadMusicTexture(Texture2D texture)
    {
        m_musicTexture.mainTexture = texture;
    }
	
	void ShowData(string musicName,string singerName,int diffNum,string textureName,string musicFileName)
	{
		m_difficulty = diffNum;
		m_labelSingerName.text = singerName;
		m_labelMusicName.text = musicName;
				
		UpdateDifficulty();
	}
		
	//根据难度来设置星星的个数
	void UpdateDifficulty()
	{
		// Difficulty 7 gives 4 full stars; 8 gives 4 full stars plus a half star at index 4, drawn
		// at 32 against 40 for full stars.
		int stars = Mathf.FloorToInt((m_difficulty + 1) / 2.0f);
		bool isBanker = m_difficulty % 2 == 0;

		// Inactive children are collected too, so stars hidden by an earlier call are found
		// again.
		UISprite []starsSprites = m_startNum.GetComponentsInChildren<UISprite>(true);
		for(int i = 0; i < starsSprites.Length; i++)
		{
			UISprite s = starsSprites[i];
			if(i < stars)
			{
				s.gameObject.SetActiveRecursively(true);
				s.spriteName = "nan_du_xing";
				s.gameObject.transform.localScale = new Vector3(40,40,0);
			}
			else
			{
				s.gameObject.SetActiveRecursively(false);
			}
		}
		
		//如果是双数则最后一个是半个
		if(isBanker)
		{
			UISprite lastStar = starsSprites[stars];
			lastStar.gameObject.SetActiveRecursively(true);
			lastStar.spriteName = "nan_du_xing_2";
			lastStar.gameObject.transform.localScale = new Vector3(32,32,0);
		}		
	}	
}
