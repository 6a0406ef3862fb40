/*
 * Fills the fixed row of MusicItem tiles from GameData's recommended song list, slot by slot, on
 * start or whenever UpdateMusicItem is called.
 */
using UnityEngine;

public class SetMusicInfo : MonoBehaviour
{
	public MusicItem[] m_MusicList;
	public UILabel m_RefashLabel;
	
	void Start ()
	{
		UpdateMusicItem();
	}

	void Update ()
	{
	
	}
	
	public void UpdateMusicItem()
	{
		for(int i = 0; i < m_MusicList.Length; i++)
		{
			MusicItem m = m_MusicList[i];
			
			uint musicID = GetMusicID(i);
			// Zero marks a slot past the end of the list. Such slots, and songs with no data, are
			// skipped and keep their previous contents.
			if(musicID == 0)
			{
				continue;
			}
			m.m_musicID = int.Parse(musicID.ToString());
			//增加上缺少歌曲的判断，
			Music md = GameData.instance.getMusicData(m.m_musicID);
			if(md == null)
			{
				Debug.LogError("music data is null " + m.m_musicID);
				continue ;
			}
			
			m.SetMusicItemData(md.Name,md.Artist,md.Diff,md.MP3File);
	        
		}
	}
	
	uint GetMusicID(int index)
	{
		if(index >= GameData.instance.sRecommendSongs.Count || index < 0)
			return 0;
		return (uint)GameData.instance.sRecommendSongs[index];
	}
	
	void InitPanelScale()
	{
		// The panel is scaled by how far height/width is from 0.59777427. At 1280x720 the ratio is
		// 0.5625 and the difference 0.0353 is rounded to two decimals as 0.04, giving a scale of
		// 1.04; a difference over 0.05 is rounded to one decimal.
		float height = Screen.height;
		float width  = Screen.width;
		
		float ratio  = height / width;
		
		float scale  = 0.59777427f;
		
		float minus  = scale - ratio;
		
		float minusStr = 0f;
		if(Mathf.Abs(minus) > 0.05f)
		{
			minusStr = float.Parse(minus.ToString ("0.0"));
		}
		else
		{
			minusStr = float.Parse(minus.ToString ("0.00"));
		}
		gameObject.transform.localScale = new Vector3(1f + minusStr,1f + minusStr,1f);
	}
}
