/*
 * Runs the waiting room's song picker. It shows the current song's name and BPM, builds a list of
 * the current mode's songs under difficulty headers, and opens or closes that list. Only the host
 * can open it, and opening it hides the invitation panel if that panel is showing. Picking a song,
 * or a random one, stores the id, updates the labels and sends a select-song request.
 */
using UnityEngine;

public class wrMusicListController : MonoBehaviour 
{
	//单例
	static public wrMusicListController sInstance = null;

	public glChangeRoomMusic m_prefab_item;
	public GameObject m_prefab_difficulty;
	
	public GameObject m_musicListPanel;
	
	//曲名
	public UILabel m_musicNameLabel;
	//BPM
	public UILabel m_bpmLabel;
	
	// Use this for initialization
	void Awake () 
	{
		// Set here and never cleared in this class, so it keeps pointing at the last controller
		// that woke.
		sInstance = this;		
	}
	
	void Start()
	{
		setMusicInfo(gStaticVarNew.instance.sMusicId);
		loadMusicList();	
		setMusicListEnable(false);
	}
	
	private void setMusicListEnable(bool isEnable)
	{
		// The list's parent object and every collider below it are switched together.
		m_musicListPanel.transform.parent.gameObject.SetActiveRecursively(isEnable);
		
		BoxCollider[] boxCollider = m_musicListPanel.transform.parent.GetComponentsInChildren<BoxCollider>();
		foreach( BoxCollider col in boxCollider )
		{
			col.enabled = isEnable;
		}
	}
	
	public void setMusicInfo(int musicId)
	{
		Music data = GameData.instance.getMusicData(musicId);
		
		m_musicNameLabel.text = data.Name;
		m_bpmLabel.text = "BPM:" + data.BPM.ToString();
	}
	
	private void loadMusicList()
	{
		int posIndex = 0;
		int difficulty = 1;//难易度 从1 开始显示只显示门级数大于1的
		int playMode = (int)GameData.instance.sGameMode;
		
		for (int i = 0; i < GameData.instance.sMusicList.Count; ++i)
		{
			Music data = GameData.instance.sMusicList[i];
			
			// A header is added the first time a song at or above the next difficulty appears, and
			// difficulty then moves past it. Songs with Diff 1, 1, 3 give headers for 1 and 3
			// only.
			if (data.Diff >= difficulty)
			{
				GameObject tmp = Instantiate(m_prefab_difficulty) as GameObject;
				tmp.transform.parent = m_musicListPanel.transform;
				tmp.transform.localScale = Vector3.one;
				// Headers and songs share one position counter, so each row sits 50 units below
				// the last, starting at y = 135.
				tmp.transform.localPosition = new Vector3(0, 135 - 50 * posIndex, 0);
				tmp.GetComponentInChildren<UILabel>().text = LanguageUtil.getText("difficulty") + data.Diff;
				
				difficulty = data.Diff + 1;
				
				posIndex++;
			}
			
			// Headers are placed before this mode filter, so a difficulty header can appear with
			// no songs of the current mode under it.
			if (playMode != data.Type)
			{
				continue;
			}
			
			glChangeRoomMusic item = Instantiate(m_prefab_item) as glChangeRoomMusic;
			item.transform.parent = m_musicListPanel.transform;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = new Vector3(0, 135 - 50 * posIndex, 0);
			item.m_data = data;			
			posIndex++;//调整Y位置编移量
		}
	}
	
	public void OnClickDisappear(GameObject gameObject)
	{
		setMusicListEnable(false);
	}
	
	public void OnClickShowList(GameObject gameObject)
	{
		if (gStaticFun.isHoster())
		{
			setMusicListEnable(true);
			if (!wrWaitingRoom.sInstance.m_invitation.m_isHiden)
			{
				wrWaitingRoom.sInstance.m_invitation.OnClickShowOrHideInvitation(null);
			}
		}
	}
	
	public void OnClickRandom(GameObject gameObject)
	{
		// A null result leaves the current song unchanged, but the list still closes.
		Music data = GameData.instance.getMusicData(-1);
		if (data != null)
		{
			gStaticVarNew.instance.sMusicId = data.Id;
			setMusicInfo(data.Id);
			ProNetWorkMsg.ReqSelectSong(data.Id);
		}
		
		setMusicListEnable(false);
	}
	
	public void OnClickMusic(Music data)
	{
		if (data != null)
		{
			Debug.Log("OnClick Music is Run");
			gStaticVarNew.instance.sMusicId = data.Id;
			setMusicInfo(data.Id);
			ProNetWorkMsg.ReqSelectSong(data.Id);
			setMusicListEnable(false);
		}
		else
		{
			// A null song falls back to a random pick.
			OnClickRandom(null);
		}
		
	}
}
