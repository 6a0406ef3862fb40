// The class gStaticVarNew lives in this file: gStaticVarNew.cs already holds the waiting-room
// classes (UIClickRoomPlayerList, UITeamGroupInfo, UIWaitingRoom, wrInvitationController).
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// State of the current dance shared by the scenes: the song, the mode, the stage, the room's
/// players and teams, and the clock offsets. gStaticFun holds the logic that works on it.
/// </summary>
public class gStaticVarNew
{
    public static gStaticVarNew instance = new gStaticVarNew();

    //舞蹈模式 (GameData.sGameMode kRewu maps to kVisualPad, the mode every local start uses)
    public DanceMode sDanceMode = DanceMode.kVisualPad;

    //当前歌曲
    public int sMusicId = 0;
    public string sMusicName = string.Empty;
    public float sMusicBPM = 120f;

    /// <summary>
    /// Sections in one round of the visual-pad timeline: a chart row's gesture digits belong to
    /// the section this many rows earlier, and the time bar restarts every round.
    /// </summary>
    public int sMusicSpRoud = 1;
    /// <summary>
    /// Beats in one sweep of the time bar; one round of sMusicSpRoud sections of four beats.
    /// </summary>
    public float sMusicBite = 4f;
    /// <summary>
    /// Seconds per minute, so sMusicBite * sMusicBiteTime / BPM is the sweep in seconds.
    /// </summary>
    public float sMusicBiteTime = 60f;
    /// <summary>
    /// Beats that the prompts of one special-mode section are spread over (one four-beat section).
    /// </summary>
    public float sMusicFrom = 4f;

    /// <summary>
    /// Difficulty of the current song (Music.Diff), read by the life bar; 0 when the song is
    /// unknown.
    /// </summary>
    public float sMusicDifficult
    {
        get
        {
            Music music = GameData.instance.getMusicData(sMusicId);
            if (music == null)
            {
                return 0f;
            }
            return music.Diff;
        }
    }

    /// <summary>
    /// Stage (row id of Configs/background). Below 0 a local dance picks one at random; a network
    /// dance keeps the one the server sent.
    /// </summary>
    public int sDgBackgroundID = -1;

    //舞蹈开始的时间
    public DateTime sDanceStartTimer = DateTime.Now;

    //客户端发送ping的时间, 以及本地时间与服务器时间的差
    public long sDiffClientTime = 0;
    public long sDiffServerTime = 0;

    /// <summary>
    /// PlayerInfo of everyone in the room or dance, the local player included. Cleared on every
    /// scene change and refilled by the scene; the rank views sort it in place.
    /// </summary>
    public ArrayList sPlayerInfoList = new ArrayList();

    /// <summary>
    /// The local player's entry; gStaticFun.addNewPlayer puts this same object in the list.
    /// </summary>
    public PlayerInfo sLocalPlayer = null;

    /// <summary>
    /// Romantic-mode couples, indexed by team number from 0, as the server reports them.
    /// </summary>
    public List<TeamInfo> sTeamInfoList = new List<TeamInfo>();

    //浪漫模式第一个男生(示范点上的第一对)
    public uint sRomanticFirstGuid = 0;
}
