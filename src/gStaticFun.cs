using System.Collections;
using UnityEngine;

/// <summary>
/// Logic on the shared dance state in gStaticVarNew: the room's player list (scores, ranks, combo,
/// ready and online state), the romantic teams and partners, the stance positions, the start of a
/// network dance and its end.
/// </summary>
public class gStaticFun
{
    /// <summary>
    /// Most couples in a romantic room: six players, three teams.
    /// </summary>
    private static int MAX_TEAM_COUNT = 3;

    #region 玩家列表

    private static PlayerInfo GetPlayerInfo(uint guid)
    {
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (info.m_guid == guid)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// The local player's entry in the list, or sLocalPlayer once the list has been cleared by a
    /// scene change.
    /// </summary>
    private static PlayerInfo GetLocalPlayerInfo()
    {
        PlayerInfo info = GetPlayerInfo(GameMain.instance.m_localCharGUID);
        if (info != null)
        {
            return info;
        }
        PlayerInfo local = gStaticVarNew.instance.sLocalPlayer;
        if (local != null && local.m_guid == GameMain.instance.m_localCharGUID)
        {
            return local;
        }
        return null;
    }

    /// <summary>
    /// Adds a player, or refreshes the name, level, portrait and gender of one already listed (the
    /// scene and the server both announce the same players). The local player's entry is
    /// sLocalPlayer itself when that has the same guid.
    /// </summary>
    public static void addNewPlayer(uint guid, string name, int score, int level, int portraitId, int gender)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        if (info != null)
        {
            info.m_name = name;
            info.m_level = level;
            info.m_portraitId = portraitId;
            info.m_gender = gender;
            return;
        }

        PlayerInfo local = gStaticVarNew.instance.sLocalPlayer;
        if (local != null && local.m_guid == guid)
        {
            info = local;
            info.m_name = name;
            info.m_score = score;
            info.m_level = level;
            info.m_portraitId = portraitId;
            info.m_gender = gender;
        }
        else
        {
            info = new PlayerInfo(guid, name, score, level, portraitId, gender);
        }
        gStaticVarNew.instance.sPlayerInfoList.Add(info);
    }

    public static void deletePlayer(uint guid)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        if (info != null)
        {
            gStaticVarNew.instance.sPlayerInfoList.Remove(info);
        }
        RemoveFromTeams(guid);
    }

    //清除与服务器同步的数据
    public static void clearPlayer()
    {
        gStaticVarNew.instance.sPlayerInfoList.Clear();
        gStaticVarNew.instance.sTeamInfoList.Clear();
        gStaticVarNew.instance.sLocalPlayer = null;
        gStaticVarNew.instance.sRomanticFirstGuid = 0;
    }

    public static void SetPlayerOnlineState(bool isOnline, uint guid)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        if (info != null)
        {
            info.m_isOnline = isOnline;
        }
    }

    public static bool IsPlayerOnline(uint guid)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        return info != null && info.m_isOnline;
    }

    /// <summary>
    /// A player dropped out during the dance: the entry stays (for the results) but its combo and
    /// ready flag go, and its combo particles are cleared.
    /// </summary>
    public static void ClearOutlinePlayerData(uint guid)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        if (info != null)
        {
            info.m_combo = 0;
            info.m_isAlready = false;
        }
        if (gsStanceMananger.sInstance != null && dgDanceParticleControl.sInstance != null)
        {
            GameObject player = gsStanceMananger.sInstance.GetPlayer(guid);
            if (player != null)
            {
                dgDanceParticleControl.sInstance.ClearFollowParticle(player, guid);
            }
        }
    }

    #endregion

    #region 房间: 房主和准备

    public static bool isHoster()
    {
        uint master = GameMain.instance.m_localGameData.roomMaster;
        return master != 0 && master == GameMain.instance.m_localCharGUID;
    }

    public static string GetRoomMasterName()
    {
        uint master = GameMain.instance.m_localGameData.roomMaster;
        if (master == 0)
        {
            return string.Empty;
        }
        if (master == GameMain.instance.m_localCharGUID && GameMain.instance.GetLocalRoleData() != null)
        {
            return GameMain.instance.GetLocalRoleData().char_name;
        }
        PlayerInfo info = GetPlayerInfo(master);
        return info == null ? string.Empty : info.m_name;
    }

    /// <summary>
    /// 热舞模式房主领舞: moves the room master's entry to the front of the list.
    /// </summary>
    public static void CheckRoomMaster()
    {
        PlayerInfo info = GetPlayerInfo(GameMain.instance.m_localGameData.roomMaster);
        if (info == null)
        {
            return;
        }
        gStaticVarNew.instance.sPlayerInfoList.Remove(info);
        gStaticVarNew.instance.sPlayerInfoList.Insert(0, info);
    }

    public static void UpDateAlreadyPlayer(uint guid, bool isReady)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        if (info != null)
        {
            info.m_isAlready = isReady;
        }
    }

    /// <summary>
    /// True when every player but the room master is ready; otherwise index and name tell the
    /// first one in the list who is not.
    /// </summary>
    public static bool IsAllPlayerReady(ref int index, ref string name)
    {
        uint master = GameMain.instance.m_localGameData.roomMaster;
        for (int i = 0; i < gStaticVarNew.instance.sPlayerInfoList.Count; i++)
        {
            PlayerInfo info = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[i];
            if (info.m_guid == master)
            {
                continue;
            }
            if (!info.m_isAlready)
            {
                index = i;
                name = info.m_name;
                return false;
            }
        }
        return true;
    }

    #endregion

    #region 积分, 连击, 排名

    /// <summary>
    /// Stores a player's score and team score (the local score controller, or SMSG_MY_SCORE for
    /// the others) and, when the score changed, redraws the live rank rows of a network dance.
    /// Returns true when the score changed.
    /// </summary>
    public static bool receiveScore(int guid, int score, int teamScore)
    {
        PlayerInfo info = GetPlayerInfo((uint)guid);
        if (info == null)
        {
            return false;
        }
        bool changed = info.m_score != score;
        info.m_score = score;
        info.m_teamScore = teamScore;
        if (changed && dgUIScoreRankController.sInstance != null)
        {
            dgUIScoreRankController.sInstance.updateScore();
        }
        return changed;
    }

    public static int GetSelfScore()
    {
        PlayerInfo info = GetLocalPlayerInfo();
        return info == null ? 0 : info.m_score;
    }

    /// <summary>
    /// Stars of the local player: in a network dance those given at the end (m_StarNum); in a
    /// push-map stage the stage's pass conditions; otherwise the life bar.
    /// </summary>
    public static int GetStarNum()
    {
        if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
        {
            PlayerInfo info = GetLocalPlayerInfo();
            return info == null ? 0 : info.m_StarNum;
        }
        if (dgDefine.IsPushMap && dgDefine.PushMapStage != null)
        {
            return mpPassCondition.GetCurStarInGame(dgDefine.PushMapStage);
        }
        if (dgUILifeBarController.sInstance != null)
        {
            return dgUILifeBarController.sInstance.getStar();
        }
        return 0;
    }

    /// <summary>
    /// 1 plus the number of players with a higher score, so equal scores share a rank.
    /// </summary>
    private static int GetRank(PlayerInfo info)
    {
        int rank = 1;
        foreach (PlayerInfo other in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (other.m_score > info.m_score)
            {
                rank++;
            }
        }
        return rank;
    }

    public static void UpdatePlayerRank()
    {
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            info.m_selfRank = GetRank(info);
        }
    }

    //自己的排名
    public static int GetSelfRand()
    {
        PlayerInfo info = GetLocalPlayerInfo();
        if (info == null)
        {
            return 1;
        }
        info.m_selfRank = GetRank(info);
        return info.m_selfRank;
    }

    /// <summary>
    /// The dance is over for this player: ranks are brought up to date and the player's final
    /// score is returned, which ExpConfig turns into stars, exp and gold.
    /// </summary>
    public static int receiveLocalGameEnd(int guid)
    {
        UpdatePlayerRank();
        PlayerInfo info = GetPlayerInfo((uint)guid);
        if (info == null && (uint)guid == GameMain.instance.m_localCharGUID)
        {
            info = GetLocalPlayerInfo();
        }
        return info == null ? 0 : info.m_score;
    }

    /// <summary>
    /// A hit of another player (SMSG_RHYTHM_HIT; the byte is a GestureResult): a miss breaks the
    /// combo, anything else adds one, and the best combo is kept.
    /// </summary>
    public static void UpdateMaxCombo(int guid, byte hit)
    {
        PlayerInfo info = GetPlayerInfo((uint)guid);
        if (info == null)
        {
            return;
        }
        if ((GestureResult)hit == GestureResult.kMiss)
        {
            info.m_combo = 0;
        }
        else
        {
            info.m_combo++;
        }
        if (info.m_combo > info.m_maxPCombo)
        {
            info.m_maxPCombo = info.m_combo;
        }
    }

    public static int GetPlayerComboNum(uint guid)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        return info == null ? 0 : info.m_combo;
    }

    /// <summary>
    /// Counts a hit of another player by judgement (critical as perfect, good-better as good) and
    /// adds its accuracy with the weights of dgUIResultController.ComputerPercisionRate.
    /// </summary>
    public static void UpdatePlayerResult(uint guid, byte hit)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        if (info == null)
        {
            return;
        }
        switch ((GestureResult)hit)
        {
            case GestureResult.kMiss:
                info.m_miss++;
                break;
            case GestureResult.kGood:
                info.m_good++;
                info.m_accuray += 0.2f;
                break;
            case GestureResult.kGoodBetter:
                info.m_good++;
                info.m_accuray += 0.4f;
                break;
            case GestureResult.kGreat:
                info.m_great++;
                info.m_accuray += 0.75f;
                break;
            case GestureResult.kPerfect:
            case GestureResult.kCritical:
                info.m_prefect++;
                info.m_accuray += 1f;
                break;
            default:
                return;
        }
        info.m_controlIndex += 1f;
    }

    #endregion

    #region 浪漫模式队伍

    private static TeamInfo GetTeam(int index)
    {
        while (gStaticVarNew.instance.sTeamInfoList.Count <= index)
        {
            gStaticVarNew.instance.sTeamInfoList.Add(new TeamInfo());
        }
        return gStaticVarNew.instance.sTeamInfoList[index];
    }

    /// <summary>
    /// Team index of a guid (from 0), or -1; isMale tells which place it holds.
    /// </summary>
    private static int FindTeam(uint guid, out bool isMale)
    {
        isMale = false;
        if (guid == 0)
        {
            return -1;
        }
        for (int i = 0; i < gStaticVarNew.instance.sTeamInfoList.Count; i++)
        {
            TeamInfo team = gStaticVarNew.instance.sTeamInfoList[i];
            if (team.m_teamMaleGuid == guid)
            {
                isMale = true;
                return i;
            }
            if (team.m_teamFemaleGuid == guid)
            {
                return i;
            }
        }
        return -1;
    }

    private static void RemoveFromTeams(uint guid)
    {
        foreach (TeamInfo team in gStaticVarNew.instance.sTeamInfoList)
        {
            if (team.m_teamMaleGuid == guid)
            {
                team.m_teamMaleGuid = 0;
            }
            if (team.m_teamFemaleGuid == guid)
            {
                team.m_teamFemaleGuid = 0;
            }
        }
    }

    /// <summary>
    /// Gender of a player: from the list, else from the local role or the other characters of the
    /// room; 1 when unknown.
    /// </summary>
    private static int GetPlayerGender(uint guid)
    {
        PlayerInfo info = GetPlayerInfo(guid);
        if (info != null)
        {
            return info.m_gender;
        }
        if (guid == GameMain.instance.m_localCharGUID && GameMain.instance.GetLocalRoleData() != null)
        {
            return GameMain.instance.GetLocalRoleData().sex;
        }
        foreach (InterCharacter interChar in GameMain.instance.m_InterCharDataList)
        {
            if (interChar.guid == guid && interChar.InterCharData != null && interChar.InterCharData.RoleData != null)
            {
                return interChar.InterCharData.RoleData.sex;
            }
        }
        return 1;
    }

    /// <summary>
    /// Puts a player without a team in the first team with a free place for their gender, opening
    /// a new team after the last one. Returns the team index, or -1 when all are full.
    /// </summary>
    private static int PlaceInTeam(uint guid)
    {
        bool isMale = GetPlayerGender(guid) == 0;
        for (int i = 0; i < MAX_TEAM_COUNT; i++)
        {
            TeamInfo team = GetTeam(i);
            if (isMale && team.m_teamMaleGuid == 0)
            {
                team.m_teamMaleGuid = guid;
                return i;
            }
            if (!isMale && team.m_teamFemaleGuid == 0)
            {
                team.m_teamFemaleGuid = guid;
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// SMSG_SWAP_GROUP: the two teams a swap changed, each as team index (from 0, the group of
    /// CMSG_SWAP_GROUP), male guid, female guid. The waiting room's team rows are redrawn.
    /// </summary>
    public static void CreateGameTeamFromServer(uint leftTeam, uint leftMaleGuid, uint leftFemaleGuid, uint rightTeam, uint rightMaleGuid, uint rightFemaleGuid)
    {
        SetTeam(leftTeam, leftMaleGuid, leftFemaleGuid);
        SetTeam(rightTeam, rightMaleGuid, rightFemaleGuid);

        if (UIWaitingRoom.sInstance != null)
        {
            UIWaitingRoom.sInstance.UpdateGroupInfo();
            UIWaitingRoom.sInstance.UpdateReadyState();
        }
    }

    private static void SetTeam(uint index, uint maleGuid, uint femaleGuid)
    {
        if (index >= MAX_TEAM_COUNT)
        {
            Debug.LogWarning("team index out of range: " + index);
            return;
        }
        // A player appears in one team only, so a guid moving in leaves its old place.
        if (maleGuid != 0)
        {
            RemoveFromTeams(maleGuid);
        }
        if (femaleGuid != 0)
        {
            RemoveFromTeams(femaleGuid);
        }
        TeamInfo team = GetTeam((int)index);
        team.m_teamMaleGuid = maleGuid;
        team.m_teamFemaleGuid = femaleGuid;
    }

    /// <summary>
    /// At the start of a romantic dance: drops from the teams the players who are gone, gives a
    /// team to those who have none, and orders the player list team by team (male, then female),
    /// so entries 2k and 2k+1 are the couple of team k+1.
    /// </summary>
    public static void FillTeamPlayer()
    {
        foreach (TeamInfo team in gStaticVarNew.instance.sTeamInfoList)
        {
            if (team.m_teamMaleGuid != 0 && GetPlayerInfo(team.m_teamMaleGuid) == null)
            {
                team.m_teamMaleGuid = 0;
            }
            if (team.m_teamFemaleGuid != 0 && GetPlayerInfo(team.m_teamFemaleGuid) == null)
            {
                team.m_teamFemaleGuid = 0;
            }
        }

        bool isMale;
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (FindTeam(info.m_guid, out isMale) < 0)
            {
                PlaceInTeam(info.m_guid);
            }
        }

        ArrayList ordered = GetTeamOrderedPlayers();
        gStaticVarNew.instance.sPlayerInfoList.Clear();
        gStaticVarNew.instance.sPlayerInfoList.AddRange(ordered);
    }

    /// <summary>
    /// The players of the list team by team (male, then female), so entries 2k and 2k+1 are the
    /// couple of team k+1 whatever order the rank views have sorted the list into; players left
    /// without a place (teams full) keep their order after the couples.
    /// </summary>
    public static ArrayList GetTeamOrderedPlayers()
    {
        ArrayList ordered = new ArrayList();
        foreach (TeamInfo team in gStaticVarNew.instance.sTeamInfoList)
        {
            PlayerInfo male = team.m_teamMaleGuid == 0 ? null : GetPlayerInfo(team.m_teamMaleGuid);
            PlayerInfo female = team.m_teamFemaleGuid == 0 ? null : GetPlayerInfo(team.m_teamFemaleGuid);
            if (male != null)
            {
                ordered.Add(male);
            }
            if (female != null)
            {
                ordered.Add(female);
            }
        }
        foreach (PlayerInfo info in gStaticVarNew.instance.sPlayerInfoList)
        {
            if (!ordered.Contains(info))
            {
                ordered.Add(info);
            }
        }
        return ordered;
    }

    //浪漫模式的舞伴
    public static uint GetPlayerParnter(uint guid)
    {
        bool isMale;
        int index = FindTeam(guid, out isMale);
        if (index < 0)
        {
            return 0;
        }
        TeamInfo team = gStaticVarNew.instance.sTeamInfoList[index];
        return isMale ? team.m_teamFemaleGuid : team.m_teamMaleGuid;
    }

    /// <summary>
    /// Team score as shown by the romantic score panel teamID (teams counted from 1).
    /// </summary>
    public static void UpdateTeamInfo(int teamID, int teamScore)
    {
        int index = teamID - 1;
        if (index < 0 || index >= gStaticVarNew.instance.sTeamInfoList.Count)
        {
            return;
        }
        gStaticVarNew.instance.sTeamInfoList[index].m_teamScore = teamScore;
    }

    /// <summary>
    /// Rank (1 to 3) of the player's team by team score; equal scores share a rank, and a player
    /// without a team counts after all teams.
    /// </summary>
    public static int GetPlayerTeamRank(uint guid)
    {
        bool isMale;
        int index = FindTeam(guid, out isMale);
        int rank = 1;
        if (index < 0)
        {
            rank = gStaticVarNew.instance.sTeamInfoList.Count + 1;
        }
        else
        {
            int score = gStaticVarNew.instance.sTeamInfoList[index].m_teamScore;
            foreach (TeamInfo team in gStaticVarNew.instance.sTeamInfoList)
            {
                if (team.m_teamScore > score)
                {
                    rank++;
                }
            }
        }
        return rank > MAX_TEAM_COUNT ? MAX_TEAM_COUNT : rank;
    }

    #endregion

    #region 舞台站位

    /// <summary>
    /// Stance number (from 1) of a dancer. Romantic: team k's male stands at 2k+1 and its female
    /// at 2k+2, so partners are neighbours. Other modes: the room master leads at 1, the others
    /// follow at 2, 3... in guid order (SceManager's list of non-master guids).
    /// </summary>
    public static int GetPlayerSlot(uint guid)
    {
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
            bool isMale;
            int index = FindTeam(guid, out isMale);
            if (index < 0)
            {
                index = PlaceInTeam(guid);
                FindTeam(guid, out isMale);
            }
            if (index >= 0)
            {
                return index * 2 + (isMale ? 1 : 2);
            }
        }
        if (guid == GameMain.instance.m_localGameData.roomMaster)
        {
            return 1;
        }
        return SceManager.sInstance.ComparePlayerGUID(guid) + 2;
    }

    /// <summary>
    /// Position of stance index + 1 (index counts from 0: 0 is the first point, where the leader
    /// stands).
    /// </summary>
    public static Vector3 getPos(int index)
    {
        if (gsStanceMananger.sInstance == null)
        {
            return Vector3.zero;
        }
        return gsStanceMananger.sInstance.GetPlayerPositionByIndex(index + 1);
    }

    #endregion

    #region 歌曲, 开始和结束

    private static void SetMusic(int musicId)
    {
        gStaticVarNew.instance.sMusicId = musicId;
        Music music = GameData.instance.getMusicData(musicId);
        if (music == null)
        {
            Debug.LogWarning("music " + musicId + " is not in the music list");
            return;
        }
        gStaticVarNew.instance.sMusicName = music.Name;
        gStaticVarNew.instance.sMusicBPM = music.BPM;
    }

    //房主选择的歌曲
    public static void receiveMusicId(int musicId)
    {
        SetMusic(musicId);
    }

    /// <summary>
    /// SMSG_AUTO_START_DANCE: the server starts the room's dance. Payload after the opcode:
    /// i32 musicId, u8 mode (GameData.DanceMode: 1 hot dance, 2 romantic, 3 date),
    /// i32 stage (row id of Configs/background; 0 or less for the default stage).
    /// Sets the song, mode and stage, loads the mode's chart (the timeline of the dance) and
    /// enters the DanceGame scene.
    /// </summary>
    public static void preloadDataBeforeDanceGame(LorbeVioBuffer msg)
    {
        int musicId = 0;
        byte mode = 0;
        int stage = 0;
        msg.getInt32(ref musicId);
        msg.getInt8(ref mode);
        msg.getInt32(ref stage);

        dgDefine.IdanceModel = IsDanceModel.NetWork_Dance;
        dgDefine.IsPushMap = false;
        GameData.instance.sGameMode = (GameData.DanceMode)mode;
        switch (GameData.instance.sGameMode)
        {
            case GameData.DanceMode.kLangman:
                gStaticVarNew.instance.sDanceMode = DanceMode.kRomantic;
                break;
            case GameData.DanceMode.kYuehui:
                gStaticVarNew.instance.sDanceMode = DanceMode.kAppointment;
                break;
            default:
                gStaticVarNew.instance.sDanceMode = DanceMode.kVisualPad;
                break;
        }
        SetMusic(musicId);
        gStaticVarNew.instance.sDgBackgroundID = stage;
        foreach (TeamInfo team in gStaticVarNew.instance.sTeamInfoList)
        {
            team.m_teamScore = 0;
        }

        bool loaded = false;
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
            loaded = vpGestureLibrary.getInstance().loadRomantic(musicId);
        }
        else if (gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment)
        {
            loaded = vpGestureLibrary.getInstance().loadAppointment(musicId);
        }
        else
        {
            loaded = vpGestureLibrary.getInstance().load(musicId);
        }
        // The others are already on their way to the stage, so a chart that fails to load only
        // loses its timeline; the notes come from the song's own file.
        if (!loaded)
        {
            Debug.LogError("Gesture <" + musicId + "> is error!");
        }
        GameMain.instance.ChangeScene(_enScene.DanceGame);
    }

    /// <summary>
    /// End of a network dance (9 s after the last event): the players are ranked by score and the
    /// result panel replaces the game panel.
    /// </summary>
    public static void requestGameEnd()
    {
        gStaticVarNew.instance.sPlayerInfoList.Sort(new ScoreComparer());
        UpdatePlayerRank();

        if (dgUIPanelEndController.sInstance != null)
        {
            dgUIPanelEndController.sInstance.ShowPanel();
        }
        if (dgUIPanelGameController.sInstance != null)
        {
            dgUIPanelGameController.sInstance.gameObject.SetActiveRecursively(false);
        }
    }

    #endregion
}
