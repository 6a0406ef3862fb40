/*
 * Runs the create-room dialog. On Start it logs an event, fills in a default room name from the
 * role's name, picks a fallback song, sets the mode to kRewu, requests recommended songs and
 * raises GameMain.sIsCreateRoom. The create button takes the song from gStaticVarNew.sMusicId, or
 * a random recommended one when that is 0. It then either sends the create-room request or, for an
 * unpurchased song, hides the dialog and opens the buy panel with the ReqCreateRoom callback.
 * Cancel and a sent request both clear sIsCreateRoom.
 */
using UnityEngine;
using System;

public class UICreateRoomPanel : MonoBehaviour
{
    public UILabel mRoomName_Lable;
    public int mMusicID = 0;
    public GameData.DanceMode mMusicMode;
    public UISprite mRewuBG;
    public UISprite mRomanticBG;
    public UILabel mMusicName;

    private string roomName;
    private uint musicID = 0;

    void Start()
    {
        PluginUtil.LogEvent("hall_room_create_ok");
        InitRoomData ();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 初始房间数据
    /// </summary>
    void InitRoomData()
    {
        // The room name comes from the "room_name" format text with the character name
        // substituted.
        roomName = string.Format (LanguageUtil.getText("room_name"), GameMain.instance.GetLocalRoleData().char_name);
        mRoomName_Lable.text = roomName;
        // Draws from whatever sRecommendSongs holds at this point; the recommendation request is
        // sent only afterwards.
        musicID = GetRandomID();

        GameData.instance.sGameMode = GameData.DanceMode.kRewu;
        mMusicMode = GameData.DanceMode.kRewu;
        mRewuBG.spriteName = "moshianniu";
        mRomanticBG.spriteName = "tianxiekuang";
        ProNetWorkMsg.ReqRecommendSong ((byte)mMusicMode);
        GameMain.sIsCreateRoom = true;
    }

    /// <summary>
    /// Gets the random I.
    /// </summary>
    /// <returns>The random I.</returns>
    uint GetRandomID()
    {
        int dataCnt = GameData.instance.sRecommendSongs.Count;
        // With an empty list, Range(0, 0) yields 0, and the count check then returns 0 before any
        // indexing.
        int ramdomID = UnityEngine.Random.Range(0, dataCnt);

        if (dataCnt == 0) {
            return 0;
        }
        return (uint)GameData.instance.sRecommendSongs [ramdomID];
    }

    /// <summary>
    /// 发送协议切换房间模式
    /// </summary>
    /// <param name="sModel">S model.</param>
    public void RefashRoomMode(GameData.DanceMode sModel)
    {
        mMusicMode = sModel;
        GameData.instance.sGameMode = sModel;
        ProNetWorkMsg.ReqRecommendSong ((byte)sModel);
    }

    public void OnClickCreate(GameObject control)
    {
        string newRoomName = mRoomName_Lable.text;
        // A non-zero sMusicId is a song chosen elsewhere; 0 falls back to a random recommended
        // song.
        musicID = (uint)gStaticVarNew.instance.sMusicId;
        if (musicID == 0) {
            musicID = GetRandomID ();
        }

        GameData.instance.sRoomName = newRoomName;
        if (PurchaseMusicLib.getInstance.IsPurchasedMuisc (musicID)) {
            ReqCreateRoom (newRoomName, musicID, (byte)mMusicMode);
        } else {
            PanelManager.instance.HidePanel ("UICreateRoomPanel");
            GameMain.instance.ShowBuyMusicPanel (musicID, BuyMusicCallBack.ReqCreateRoom);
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

    void OnClickRandomMusic(GameObject control)
    {
        PanelManager.instance.HidePanel ("RefashMusicPanel");
        PanelManager.instance.ShowPanel ("RefashMusicPanel", new Vector3 (0, 0, DepthDef.LOCAL_PLAY_PAUSE_MENU));
    }

    public void OnSelectedRewu(GameObject control) {
        RefashRoomMode (GameData.DanceMode.kRewu);
        mRewuBG.spriteName = "moshianniu";
        mRomanticBG.spriteName = "tianxiekuang";
    }
    public void OnSelectedRomantic(GameObject control) {
        // Romantic mode is not selectable here: only a tip is shown and the mode stays unchanged.
        string tipText = LanguageUtil.getText ("Please_look_type_romantic");
        PanelManager.instance.ShowBottomTips (tipText);
    }

    /// <summary>
    /// 更新歌曲名字
    /// </summary>
    /// <param name="musicID">Music I.</param>
    public void UpdateMusicName(int musicID) {
        // Shows the name of the song with this id from GameData.
        Music musicData = GameData.instance.getMusicData(musicID);
        mMusicName.text = musicData.Name;
    }
}
