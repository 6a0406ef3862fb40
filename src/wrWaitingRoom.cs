/*
 * Fills the waiting room header with room id, name, game mode and player count. Every frame it
 * refreshes the count, an FPS readout and a room id and master line. The back button sends a
 * leave-room request and switches to the GameLabby scene. The static sInstance is set in Awake and
 * cleared in OnDisable.
 */
using UnityEngine;





public class wrWaitingRoom : MonoBehaviour 
{
	//单例
	static public wrWaitingRoom sInstance = null;
	//房间ID
	public UILabel m_roomIdLabel;
	//房间名
	public UILabel m_roomNameLabel;
	//游戏模式
	public UILabel m_gameModeLabel;
	//玩家人数
	public UILabel m_playerCountLabel;

	public UILabel m_label_fps;
	
	public UILabel m_roomID;
	
	private int m_fps = 0;
	
	private int m_nextFps = 0;
	
	private float m_timer = 0;
	
	
	public wrInvitationController m_invitation;

	void Awake()
	{
		sInstance = this;
	}
	
	void OnDisable()
	{
		sInstance = null;
	}
	
	void Start()
	{
		// Only the last four digits are shown, padded to at least three: 1234567 gives 4567, and
		// 10042 gives 042.
		m_roomIdLabel.text = (GameData.instance.sRoomId % 10000).ToString("000");
		m_roomNameLabel.text = GameData.instance.sRoomName;
		m_gameModeLabel.text = GameData.instance.getDanceModeName(GameData.instance.sGameMode);
		m_playerCountLabel.text = gStaticVarNew.instance.sPlayerInfoList.Count + "/6";

	}
	
	void Update()
	{
		m_playerCountLabel.text = gStaticVarNew.instance.sPlayerInfoList.Count + "/6";
		
		++m_nextFps;
		// Dividing by timeScale turns scaled frame time back into real seconds, so the count
		// covers one real second when time is slowed.
		m_timer += Time.deltaTime / Time.timeScale;
		if (m_timer > 1)
		{
			m_timer = 0;
			// The frames counted in just over one second become the FPS shown until the next
			// second ends.
			m_fps = m_nextFps;
			m_label_fps.text = "fps:" + m_fps; 
			m_nextFps = 0;	
		}
		
		m_roomID.text = "RoomID: " + GameData.instance.sRoomId + " room master : " + GameMain.instance.m_localGameData.roomMaster;
	}
	
	public void OnClickBack(GameObject gameObject)
	{
		ProNetWorkMsg.ReqPlayerLeaveRoom();
		GameMain.instance.RefashRoomMaster();
		
		if (SceManager.sInstance != null)
		{
			SceManager.sInstance.CheckPlayerOnlineState();
		}
		
		GameMain.instance.ChangeScene(_enScene.GameLabby);
	}
}
