/*
 * Fills one song tile with its name, cover, difficulty stars and a lock sprite for songs that are
 * neither bought nor free. m_musicID must be set before SetMusicItemData, because it keys the song
 * and purchase lookups.
 */
using UnityEngine;
public class MusicItem : MonoBehaviour
{
	public int m_musicID;
	public int m_difficulty;

	public UILabel m_labelMusicName;
	public UILabel m_labelSingerName;
	public UITexture m_musicTexture;
	
	public GameObject m_startNum;
	public UILabel m_NeedDown;
	
	public UISprite m_LockedSprite;
	
	public UILabel m_diffLabel;
	
	void Start()
	{
		m_diffLabel.text = LanguageUtil.getText (new string[]{"MusicList_Title_Diff"});
	}

	void Update()
	{
	
	}	
	
	//设置Music数据
	public void SetMusicItemData(string musicName,string singerName,int diffNum,string textureName)
	{
		m_difficulty = diffNum;
		m_labelMusicName.text = musicName;
		
		UpdateDifficulty();
		
		Music md = GameData.instance.getMusicData(m_musicID);	
		// The cover is loaded through the callback and may arrive after this method returns.
		md.GetCoverContent(new System.Action<Texture2D>(OnTestShowTexture));
		
		// IsPurchasedMuisc also returns true for free songs, so the lock only shows for paid songs
		// not yet bought.
		bool isLocked = !PurchaseMusicLib.getInstance.IsPurchasedMuisc((uint)m_musicID);
		m_LockedSprite.gameObject.SetActiveRecursively(isLocked);
	}
	
	//设置图片
	public void OnTestShowTexture(Texture2D texture)
    {
        m_musicTexture.mainTexture = texture;
    }
	
	//难度值转化
	void UpdateDifficulty()
	{
		// Uses the same halving rule as the info panel. Difficulty 6 gives 3 full stars plus the
		// half sprite at index 3, which keeps its existing scale.
		int stars = Mathf.FloorToInt((m_difficulty + 1) / 2.0f);
		bool isBanker = m_difficulty % 2 == 0;

		UISprite []starsSprites = m_startNum.GetComponentsInChildren<UISprite>(true);
		for(int i = 0; i < starsSprites.Length; i++)
		{
			UISprite s = starsSprites[i];
			if(i < stars)
			{
				s.gameObject.SetActiveRecursively(true);
				s.spriteName = "nanduxing";
				s.gameObject.transform.localScale = new Vector3(78,78,0);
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
			lastStar.spriteName = "nanduxing banke";
		}		
	}
	private bool IsExist(int musicID)
	{
		return GameData.instance.CheckMusicResExist(musicID);
	}
}
