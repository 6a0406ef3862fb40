/*
 * Runs a variant of the create-room dialog with a mode selector, m_SelectedMode, that Start hides
 * and OnClickSelectedMode shows. Setup follows the same steps as the other create-room panel, but
 * the fallback song is the first purchased one in the recommended list, and the song label stays
 * hidden until UpdateMusicName fills it. Creating with a purchased song logs a music_use event and
 * sends the request; otherwise the dialog named UICreateRoomPanel is hidden and the buy panel
 * opens.
 */
using UnityEngine;

public class UICreateRoomPanel_new : MonoBehaviour {
	public UILabel m_RoomLabel;
	public GameData.DanceMode curMode = GameData.DanceMode.kRewu; 
	public GameObject m_SelectedMode;
	public string m_roomName;
	public uint m_musicID;
	public UILabel mMusicName;
	public UISprite m_randomMusic;
	public UILabel m_CreateRoomTilte; 
	// Use this for initialization
	void Start () {
		
		m_SelectedMode.SetActiveRecursively (false);

		PluginUtil.LogEvent("hall_room_create_ok");
		InitRoomData ();
	}
	
	// Update is called once per frame
	void Update () {

	}
	void InitRoomData()
	{
		// Hides the song label while it has no text; UpdateMusicName shows it again.
		if (mMusicName.text == string.Empty) 
		{
			mMusicName.gameObject.SetActiveRecursively (false);
		}
		m_CreateRoomTilte.text = LanguageUtil.getText ("RoomList_CreateRoom_RoomName");
		m_roomName = string.Format (LanguageUtil.getText("room_name"), GameMain.instance.GetLocalRoleData().char_name);
		m_RoomLabel.text = m_roomName;
		m_musicID = GetRandomID();

		GameData.instance.sGameMode = GameData.DanceMode.kRewu;
		curMode = GameData.DanceMode.kRewu;
		ProNetWorkMsg.ReqRecommendSong ((byte)curMode);
		GameMain.sIsCreateRoom = true;
	}
	/// <summary>
	/// 返回已经购买的随机数
	/// </summary>
	uint GetRandomID()
	{
		int dataCnt = GameData.instance.sRecommendSongs.Count;
		int ramdomID = UnityEngine.Random.Range(0, dataCnt);
		// Returns the first purchased song in list order, for example 7 from [12, 7, 30] when 7
		// and 30 are bought. The random index is used only when none is purchased, and 0 is
		// returned for an empty list.
		for (int i = 0; i < dataCnt; i++) {
			uint n_musicId = (uint)GameData.instance.sRecommendSongs[i];
			if(PurchaseMusicLib.getInstance.IsPurchasedMuisc(n_musicId))
			{
				return 	n_musicId;
			}
		}
		if (dataCnt == 0) {
			return 0;
		}
		return (uint)GameData.instance.sRecommendSongs [ramdomID];
	}

	public void OnSelectedRewu(GameObject control) {
		RefashRoomMode (GameData.DanceMode.kRewu);
		// Both mode choices close the selector; the Romantic choice below only shows a tip.
		m_SelectedMode.SetActiveRecursively (false);
	}
	public void OnSelectedRomantic(GameObject control) {
		m_SelectedMode.SetActiveRecursively (false);
		string tipText = LanguageUtil.getText ("Please_look_type_romantic");
		PanelManager.instance.ShowBottomTips (tipText);

	}
	/// <summary>
	/// 发送协议切换房间模式
	/// </summary>
	/// <param name="sModel">S model.</param>
	public void RefashRoomMode(GameData.DanceMode sModel)
	{
		curMode = sModel;
		GameData.instance.sGameMode = sModel;
		ProNetWorkMsg.ReqRecommendSong ((byte)sModel);
	}
	public void OnClickCreate(GameObject control)
	{
		string newRoomName = m_RoomLabel.text;
		m_musicID = (uint)gStaticVarNew.instance.sMusicId;
		if (m_musicID == 0) {
			m_musicID = GetRandomID ();
		}

		GameData.instance.sRoomName = newRoomName;
		if (PurchaseMusicLib.getInstance.IsPurchasedMuisc (m_musicID)) {
			// The event name carries the id, for example music_use_42, logged with in_mode=3.
			string  strLabel_temp = "music_use_"+m_musicID;
			PluginUtil.LogEvent(strLabel_temp, "in_mode=3");
			ReqCreateRoom (newRoomName, m_musicID, (byte)curMode);
		} else {
			
			PanelManager.instance.HidePanel ("UICreateRoomPanel");
			GameMain.instance.ShowBuyMusicPanel (m_musicID, BuyMusicCallBack.ReqCreateRoom);
		}
	}
	public void OnClickCanel(GameObject control)
	{
		GameMain.sIsCreateRoom = false;
		PanelManager.instance.HidePanel("UICreateRoomPanel");
	}

	void ReqCreateRoom(string newRoomName, uint musicID, byte model)
	{
		GameMain.sIsCreateRoom = false;
		ProNetWorkMsg.ReqCreateRoom (newRoomName, model, musicID);
	}
	public void OnClickSelectedMode(GameObject control)
	{
		m_SelectedMode.SetActiveRecursively (true);
	}
	void OnClickRandomMusic(GameObject control)
	{
		
		// Hides this dialog before showing the music picker.
		PanelManager.instance.HidePanel ("UICreateRoomPanel");
		PanelManager.instance.ShowPanel ("RefashMusicPanel", new Vector3 (0, 0, DepthDef.LOCAL_PLAY_PAUSE_MENU));
	}
	/// <summary>
	/// 更新歌曲名字
	/// </summary>
	/// <param name="musicID">Music I.</param>
	public void UpdateMusicName(int musicID) {
		// Reveals the song label, hides the random-music sprite and wraps the name as "* name *".
		mMusicName.gameObject.SetActiveRecursively (true);
		m_randomMusic.gameObject.SetActiveRecursively (false);
		Music musicData = GameData.instance.getMusicData(musicID);
		mMusicName.text = "* "+musicData.Name+" *";
	}
}
