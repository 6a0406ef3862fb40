using UnityEngine;

/// <summary>
/// The song pick of RefashMusicPanel (the create-room panel's song button and the waiting room's
/// ChangeMusic): the recommended-song cards of SetMusicInfo, reachable through sInstance so that a
/// new recommendation from the server (GameData.SetRecommendSong) refreshes the open list.
/// </summary>
public class ChangeSong : SetMusicInfo
{
	public static ChangeSong sInstance = null;

	void Awake()
	{
		sInstance = this;
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	public void UpdateChangeSongList()
	{
		UpdateMusicItem();
	}

	// A card's pick: the song goes back to the create panel while a room is being created (its Create
	// takes sMusicId), else to the room; a song not owned goes through the buy panel, whose callback
	// does the same after the purchase.
	public void OnSelectedMusic(GameObject control)
	{
		int id = control.GetComponent<MusicItem>().m_musicID;
		if (id == 0)
		{
			return;
		}
		if (GameMain.sIsCreateRoom)
		{
			gStaticVarNew.instance.sMusicId = id;
		}
		if (!PurchaseMusicLib.getInstance.IsPurchasedMuisc((uint)id))
		{
			GameMain.instance.ShowBuyMusicPanel((uint)id, GameMain.sIsCreateRoom ? BuyMusicCallBack.CreateRoomPanel_new : BuyMusicCallBack.ReqSelectSong);
			return;
		}
		PanelManager.instance.HidePanel("RefashMusicPanel");
		if (GameMain.sIsCreateRoom)
		{
			GameObject createRoomObj = PanelManager.instance.ShowPanel("UICreateRoomPanel", new Vector3(0, 0, -100));
			createRoomObj.GetComponent<UICreateRoomPanel_new>().UpdateMusicName(id);
		}
		else
		{
			ProNetWorkMsg.ReqSelectSong(id);
		}
	}
}
