/// <summary>
/// Eight purchase-music callback cases, numbered 0 to 7 in order.
/// </summary>
public enum BuyMusicCallBack:int
{
	ProChangeSongMsg = 0,
	ShowDownLoadPanel,
	CreateRoomPanel_new,
	OnPlaySelectedMusic,
	ReqSelectSong,
	ReqCreateRoom,
	SMSG_ROOM_INVITE,
	WaittingroomPanel
}
