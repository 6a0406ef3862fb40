/*
 * Holds client-side game state in a lazily created singleton: the chosen dance mode, room fields,
 * the loaded music list, per-song local file state, songs bought by other players and a music
 * skill score. getMusicData fills sMusicList from MusicProxy on first use; the other id lookups
 * read it without loading it, so they return empty results until it is filled. Local file checks
 * build their paths from a song file name, using the text before its first dot as the folder name.
 * The skill score is a weighted sum of local play records, recomputed on each check and compared
 * with the stored value so a tip shows when it rises.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using System.Xml.Schema;
using System.Globalization;
public class GameData
{
	//DanceMode gameMode is what the player chose to do.
	public enum DanceMode
	{
		kRewu=1,
		kLangman = 2,
		kYuehui= 3,
	}
	#region
	private static GameData sInstance = null;
	/// <summary>
	/// The object is created on the first read of this property. Because the constructor is
	/// private, this property is the only way to get it, and the same object is used for the rest
	/// of the process.
	/// </summary>
	public static GameData instance
	{
		get
		{
			if(sInstance == null)
			{
				sInstance = new GameData();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// Reads and writes go straight to the shared game settings, so no copy is kept here and every
	/// reader of those settings sees a change.
	/// </summary>
	public bool UseLiteScene
	{
		get
		{
			return GameSettingLib.getInstance().m_settingData.m_IsUsedLiteScene;
		}
		set
		{
			GameSettingLib.getInstance().m_settingData.m_IsUsedLiteScene = value;
		}

	}
	private GameData()
	{
		sGameMode = DanceMode.kRewu;

		sRecordTime = 0.0f;
		sLeftTimeForStartGame = 0.0f;
	}
	#endregion

    #region Member
	public bool sIsReadyToGame = false;
	public int sRoomId = 0; 
	public string sRoomName = string.Empty;

    //推荐歌曲列表
    public ArrayList sRecommendSongs = new ArrayList();

    /// <summary>
    /// Holds MemoryMusicState entries. The lookups below find an entry by m_musicName and use the
    /// first match.
    /// </summary>
    public ArrayList sMemoryMusicStateList = new ArrayList();

	public float sLeftTimeForStartGame = 0;

	public float sRecordTime = 0.0f;
    public System.DateTime sRecordTime_New;
	public DanceMode sGameMode = DanceMode.kRewu;

    public bool sNeedChangeMusicList = true;

    public bool sCanDownLoadUse3G = false;

    //是否是滑板练习状态
    public bool sOpenPracticePanel = false;
    public Vector3 sPracticePos = Vector3.zero;
    public Vector3 sPracticeRange = Vector3.zero;
    /// <summary>
    /// SavePracticePanelRange writes this field together with sPracticePos and sPracticeRange.
    /// </summary>
    public MusicDiffType sMusicDiffTyep = MusicDiffType.EASY;

    //记录其他玩家购买的音乐
    public Dictionary<uint, ArrayList> sPlayerPurchasedMusicList = new Dictionary<uint, ArrayList>();

    /// <summary>
    /// Local availability of one song, filled by UpdateMemoryMusicList. m_isPackageExist and
    /// m_musicSize come from the downloaded package file, and m_isResourcesExist comes from the
    /// Resources folder.
    /// </summary>
    public class MemoryMusicState
    {
        public string m_musicName;
        public long m_musicSize;
        public bool m_isPackageExist;
        public bool m_isResourcesExist;
        public bool m_isDownExist;
    }

    #region 音乐技巧资源
    public int sLocalMusicSkillNumber;
    public int sShowMusicSkillIndex = 1;
    #endregion


    #endregion

    #region
    /// <summary>
    /// Maps each mode to a localized label. Any value outside the three members gives an empty
    /// string.
    /// </summary>
    public string getDanceModeName(DanceMode mode)
    {
        switch(mode)
        {
            case DanceMode.kRewu:
                return LanguageUtil.getText(new string[] { "type_Hot_dance" });
            case DanceMode.kLangman:
                return LanguageUtil.getText(new string[] { "type_romantic" });
            case DanceMode.kYuehui:
                return LanguageUtil.getText(new string[] { "type_appointment" });
        }
        return string.Empty;
    }

	public class MusicData
	{
		public int		m_id;				// 音乐id
		public int		m_type;				// 音乐类型: 热舞,浪漫,约会
		public int		m_diff;				// 音乐难度
		public int		m_diffType;				// 音乐难度
		public string	m_artist;			// 艺术家
		public string	m_name;				// 音乐名字
		public float	m_BPM;				// BPM
		public int		m_baseScore;		// 基础得分
		public int		m_baseExp;			// 基础经验值
		public int		m_baseCoin;			// 基础金币
		public string	m_fileName;			// 音乐配置文件名
		public string	m_musicFile;		// MP3显示
		public string	m_typeFile;			// 音乐标题
		public string	m_folder;			// 音乐文件夹
		public string   m_expressFile;      // 表情

        public string   m_unLockMusic;      // 是否解锁
        public int      m_IsLockHide;       // 是否需要解锁

        public float     m_musicFactor = 1;     // 歌曲因子

	}

    // <summary>
    // MusicList 排序顺序：难度低-难度高
    // </summary>
    public class DifficultyComparer : IComparer
    {
        /// <summary>
        /// Sorts ascending by m_diff, so difficulty 2 comes before 5, and equal difficulties
        /// compare as 0. Both arguments must be MusicData, or the casts throw InvalidCastException.
        /// </summary>
        public int Compare(object obj1, object obj2)
        {
            int Diff1 = ((MusicData)obj1).m_diff;
            int Diff2 = ((MusicData)obj2).m_diff;

            if (Diff1 > Diff2)
                return 1;

            if (Diff1 < Diff2)
                return -1;

            return 0;
        }
    }


	/// <summary>
	/// loadMusicList replaces this list rather than refilling it, so a reference kept across a
	/// reload points at the old, cleared list.
	/// </summary>
	public List<Music> sMusicList = new List<Music>();

    /// <summary>
    /// Scratch buffer of indices, cleared and reused on every GetTypeRandomIndex call.
    /// </summary>
    private ArrayList thisTypeList = new ArrayList();

    private string testConfig = Application.persistentDataPath;

    /// <summary>
    /// Linear scan that does not load the list, so it returns false while sMusicList is empty.
    /// </summary>
    public bool HasMusic(int musicID)
    {
        foreach (Music data in sMusicList)
        {
            if (data.Id == musicID)
                return true;
        }

        return false;
    }

    #region Get Music Info

    /// <summary>
    /// Loads the list lazily on first use. A negative id returns a random song whose Type equals
    /// the current mode plus one, or null when no song has that Type.
    /// </summary>
    public Music getMusicData(int id)
    {
        // An empty list triggers a reload on every call, so a source that returns no songs is
        // asked again each time.
        if (sMusicList.Count == 0)
            loadMusicList();

        //随机id
        if(id < 0)
        {   
            int index = GetTypeRandomIndex();
            return index < 0 ? null : sMusicList[index];
        }

		// Returns the first song with the id, or null when none matches.
		foreach (Music data in sMusicList)
        {
			if (data.Id == id)
                return data;
        }
        return null;
    }

    //获得同特点的随机音乐索引
    private int GetTypeRandomIndex()
    {
        // Collects the indices of songs whose Type matches the mode, then picks one at random. For
        // kLangman (2) the wanted Type is 3; with matches at indices 4 and 9, Range(0, 2) gives 0
        // or 1, so the result is 4 or 9.
        thisTypeList.Clear();
        int type = (int)sGameMode + 1;
        for (int i = 0; i < sMusicList.Count; i++)
        {
            Music mData = sMusicList[i]; 
            if (mData.Type == type)
                thisTypeList.Add(i); 
        }

        if (thisTypeList.Count == 0)
            return -1;
        int index = UnityEngine.Random.Range(0, thisTypeList.Count);
        return (int)thisTypeList[index];
    }

    /// <summary>
    /// Returns the MP3File of the first match, or an empty string for an unknown id.
    /// </summary>
    public string GetMusicName(int musicID)
    {
        foreach (Music data in sMusicList)
        {
            if (data.Id == musicID)
                return data.MP3File;
				   
        }

        return string.Empty;
    }

    /// <summary>
    /// Unlike GetMusicName, the loop does not stop at a match, so with duplicate ids the last
    /// song's MP3File is returned.
    /// </summary>
    public string GetMusicFileName(int musicID)
    {
        string fileName = string.Empty;
        foreach (Music data in sMusicList)
        {
            if (data.Id == musicID)
                fileName = data.MP3File;
        }

        return fileName;
    }

    /// <summary>
    /// Same result as GetMusicName: the first match, or an empty string.
    /// </summary>
    public string OtherGetFileName(int musicID)
    {
        foreach (Music data in sMusicList)
        {
            if (data.Id == musicID)
                return data.MP3File;
        }

        return string.Empty;
    }


    /// <summary>
    /// The last match wins, as in GetMusicFileName.
    /// </summary>
    public string GetFileName(int musicID)
    {
        string fileName = string.Empty;
        foreach (Music data in sMusicList)
        {
            if (data.Id == musicID)
                fileName = data.MP3File;
        }

        return fileName;
    }

    /// <summary>
    /// Also returns MP3File, taking the last match, and an empty string when the id is absent.
    /// </summary>
    public string GetTypeFileName(int musicID)
    {
        string typeName = string.Empty;
        foreach (Music data in sMusicList)
        {
            if (data.Id == musicID)
                typeName = data.MP3File;
        }

        return typeName;
    }
    

	#endregion

    /// <summary>
    /// 读各个模式的音乐
    /// </summary>
	
	public void loadMusicList()
	{
        // Clearing first empties the old list object, which anyone still holding that reference
        // will see. The field then points at the list MusicProxy returns.
        sMusicList.Clear();
        sMusicList = MusicProxy.Instance.GetMusicList(string.Empty);
    }

    #endregion

    #region memory music
    public void SetRecommendSong(uint music1, uint music2, uint music3, uint music4)
    {
        // Replaces the previous set and keeps the four ids in argument order as boxed uint.
        sRecommendSongs.Clear();
        sRecommendSongs.Add(music1);
        sRecommendSongs.Add(music2);
        sRecommendSongs.Add(music3);
        sRecommendSongs.Add(music4);

        
        // In the lobby, when no room is being created, the song selection panel opens. Otherwise
        // an existing ChangeSong instance refreshes its list, and if there is none, nothing is
        // shown.
        if (!GameMain.sIsCreateRoom && SceManager.sInstance.curScene == _enScene.GameLabby)
        {
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel("SelectedSound");   
        }
        else if (ChangeSong.sInstance != null)
        {
           ChangeSong.sInstance.UpdateChangeSongList();  
        }
        
    }

    public void InitMemoryMusicList()
    {
        sMemoryMusicStateList.Clear();
        for (int i = 0; i < sMusicList.Count; i++)
        {
        }
    }

    public void UpdateMemoryMusicList()
    {
        // Refreshes each entry's flags from disk. Entries already marked as packaged are skipped,
        // so their resource flag is not checked again.
        for (int i = 0; i < sMemoryMusicStateList.Count; i++)
        {
            MemoryMusicState state = (MemoryMusicState)sMemoryMusicStateList[i];
            //已经存在不在检查
            if (state.m_isPackageExist)
                continue;

            //检查是否本地的包里是否已经下载好歌曲
            string packageMusicFilePath = GetMusicSavePath(state.m_musicName, state.m_musicName);
            if (File.Exists(packageMusicFilePath))
            {
                FileInfo info = new FileInfo(packageMusicFilePath);
                // A zero-length package file is deleted and the entry stays marked absent, so the
                // next pass checks it again.
                if (info.Length == 0)
                {
                    info.Delete(); 
                }
                else
                {
                    state.m_isPackageExist = true;
                    state.m_musicSize = info.Length;
                }
            }

            //检查是否资源文件里是否有此文件
            state.m_isResourcesExist = CheckLocalMusicRes(state.m_musicName);

            state.m_isDownExist = true;
            
            //没有检查是否在网上的服务器存在
            string downMusicPath = GetDownMusicPath(state.m_musicName);  
        }
    }

    public bool CheckMusicResExist(int musicID)
    {
        return false;
    }

    /// <summary>
    /// Marks every entry with this name as packaged, but only when its package file exists on disk.
    /// The string argument selects the private file-check overload.
    /// </summary>
    public void UpdateMemoryMusicList(string musicName)
    {
        if (!CheckMusicResExist(musicName))
            return;

        for (int i = 0; i < sMemoryMusicStateList.Count; i++)
        {
            MemoryMusicState state = (MemoryMusicState)sMemoryMusicStateList[i];
            if (state.m_musicName == musicName)
            {
                state.m_isPackageExist = true;
            }
        }
    }

    /// <summary>
    /// 判断包里的歌曲资源是否存在
    /// </summary>
    bool CheckMusicResExist(string musicName)
    {
        //歌曲bundle文件
        string packageMusicFilePath = GetMusicSavePath(musicName, musicName);
        return File.Exists(packageMusicFilePath);
    }

    /// <summary>
    /// 获得网络下载路径
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public string GetMusicDownLoadURLPath(string filePath,string musicName)
    {
        // For filePath "abc.mp3" and musicName "abc.mp3" the result is AssetBaseUrl +
        // "Download/Music/abc/abc.mp3". Only the text before the first dot names the folder, and a
        // name with no dot is used whole.
        string BaseUrl = AppInfo.AssetBaseUrl;
        string[] path = filePath.Split('.');
        return BaseUrl + "Download/Music/" + path[0] + "/" + musicName;
    }


    /// <summary>
    /// 目录斜杠不删
    /// </summary>
    public string GetMusicSavePath(string fileName,string musicName)
    {
        string savePath = string.Empty;
        // The base folder depends on the runtime platform. The Windows player uses the Android
        // package folder under dataPath, and any other platform leaves savePath empty.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            savePath = Application.persistentDataPath + "/../Package/IOS/Music";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            savePath = Application.persistentDataPath + "/../Package/Android/Music";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            savePath = Application.dataPath + "/../Package/Android/Music";
        }

        // On Android, fileName "abc.mp3" with musicName "abc.mp3" gives persistentDataPath +
        // "/../Package/Android/Music/abc/abc.mp3".
        string[] fileN = fileName.Split('.');
        return savePath + "/" + fileN[0] + "/" + musicName;
    }

    /// <summary>
    /// 判断是否存在在Resources目录下存在音乐资源
    /// </summary>
    private bool CheckLocalMusicRes(string musicFile)
    {
        // Tests for the file on disk under dataPath/Resources, so "abc.mp3" is looked up at
        // dataPath + "/Resources/Music/abc/abc.mp3".
        string musicFilePathForR = GetResourcesMusicPath(musicFile);
        musicFilePathForR = Application.dataPath + "/Resources/" + musicFilePathForR;
        return File.Exists(musicFilePathForR);
    }

    /// <summary>
    /// 获得Resources目录下的加载路径
    /// </summary>
    /// <param name="musicName"></param>
    /// <returns></returns>
    public string GetResourcesMusicPath(string musicName)
    {
        // Keeps the extension on the file part: "abc.mp3" becomes "Music/abc/abc.mp3".
        string[] path = musicName.Split('.');
        return "Music/" + path[0] + "/" + musicName;
    }

    /// <summary>
    /// 返回网上的服务器上的加载路径
    /// </summary>
    /// <param name="musicName"></param>
    /// <returns></returns>
    private string GetDownMusicPath(string musicName)
    {
        // Drops the extension on both parts: "abc.mp3" becomes "Music/abc/abc".
        string[] path = musicName.Split('.');
        return "Music/" + path[0] + "/" + path[0];
    }

    private bool CheckResMusicExist(string msuicName)
    {
        // Uses the first entry with that name and returns false when there is none. The two
        // lookups below follow the same rule for their own flags.
        for (int i = 0; i < sMemoryMusicStateList.Count; i++)
        {
            MemoryMusicState state = (MemoryMusicState)sMemoryMusicStateList[i];
            if (state.m_musicName == msuicName)
            {
                return state.m_isResourcesExist;
            }
        }

        return false;
    }

    private bool CheckPackageMusicExist(string msuicName)
    {
        for (int i = 0; i < sMemoryMusicStateList.Count; i++)
        {
            MemoryMusicState state = (MemoryMusicState)sMemoryMusicStateList[i];
            if (state.m_musicName == msuicName)
            {
                return state.m_isPackageExist;
            }
        }

        return false;
    }

    private bool CheckDownMusicExist(string msuicName)
    {
        for (int i = 0; i < sMemoryMusicStateList.Count; i++)
        {
            MemoryMusicState state = (MemoryMusicState)sMemoryMusicStateList[i];
            if (state.m_musicName == msuicName)
            {
                return state.m_isDownExist; 
            }
        }

        return false;
    }

    #endregion

    public void OnPlaySelectedMusic()
    {   
        // Goes ahead only when physical power is above the multiplayer cost; otherwise nothing
        // happens.
        if (PhysicalPowerController.isMoreThan(PhysicalPowerController.PHYSICAL_POWER_PER_MULTIGAME))
        {
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel("LobbyPanel");
            PanelManager.instance.showWaitingPanel(LanguageUtil.getText("matching"), 30, null);

            // The dance model is set to network play before the match request is sent with the
            // current music id and the mode as a byte.
            dgDefine.IdanceModel = IsDanceModel.NetWork_Dance;
            ProNetWorkMsg.ReqStartMulti((uint)gStaticVarNew.instance.sMusicId, (byte)sGameMode);
        }
    }

    /// <summary>
    /// 通过有歌曲id获得封面
    /// </summary>
    public Texture GetMusicTexture(int musicID)
    {
        // For an unknown id the name is empty and the texture path becomes "Music//_p", so the
        // default texture is used if that path loads nothing.
        string musicFileName = GetMusicName(musicID);
        string[] fileStr = musicFileName.Split('.');
        return GetMusicTexture(fileStr[0]);
    }

    /// <summary>
    /// 通过歌曲名字(无.mp3) 加载封面
    /// </summary>
    public Texture GetMusicTexture(string musicFileName)
    {
        // The cover path for "abc" is "Music/abc/abc_p". A null load falls back to
        // "Atlases/define".
        string texStr = "Music/" + musicFileName + "/" +musicFileName + "_p";
        Texture tex = ResManager.Load(texStr) as Texture;

        if (tex == null)
            tex = ResManager.Load("Atlases/define") as Texture;

        return tex;
    }


    public void SavePracticePanelRange(Vector3 pos, Vector4 range,MusicDiffType curtype)
    {
        sPracticePos = pos;
        // The Vector4 range is converted to Vector3, which drops its w component.
        sPracticeRange = range;
        sMusicDiffTyep = curtype;
    }


    #region 记录其他玩家购买音乐

    public void ClearOtherPlayerPurchasedMusics()
    {
        sPlayerPurchasedMusicList.Clear(); 
    }

    /// <summary>
    /// Also accepts unknown guids, since Remove then just returns false. The list is cleared before
    /// it is removed, so any caller still holding it sees it empty.
    /// </summary>
    public void ClearSomeOnePurchasedMusic(uint guid)
    {
        if (sPlayerPurchasedMusicList.ContainsKey(guid))
        {
            sPlayerPurchasedMusicList[guid].Clear();  
        }

        sPlayerPurchasedMusicList.Remove(guid);
    }

    public void AddSomeOnePurchasedMusic(uint guid, ArrayList musics)
    {
        // Only replaces the list of a guid that is already present; an unknown guid is ignored.
        // The list is stored by reference, and its items must be boxed uint for
        // IsPlayerPurchasedMusic to read them.
        if(!sPlayerPurchasedMusicList.ContainsKey(guid))
            return;

        sPlayerPurchasedMusicList[guid] = musics;
    }

    public void AddSomeOnePurchasedMusic(uint guid,uint musicID)
    {
        // Creates the list on a guid's first purchase. Duplicate ids are not filtered out.
        if (sPlayerPurchasedMusicList.ContainsKey(guid))
        {
            sPlayerPurchasedMusicList[guid].Add(musicID);
        }
        else
        {
            ArrayList list = new ArrayList();
            sPlayerPurchasedMusicList[guid] = list;
            sPlayerPurchasedMusicList[guid].Add(musicID);  
        }        
    }

    /// <summary>
    /// 是否在缓存表里
    /// </summary>
    public bool IsPlayerPurchasedMusic(uint guid,uint musicID)
    {
        if (!sPlayerPurchasedMusicList.ContainsKey(guid))
            return false;

        ArrayList list = sPlayerPurchasedMusicList[guid];
        // Linear scan over the player's list. An unknown guid returns false.
        for (int i = 0; i < list.Count; i++)
        {
            uint id = (uint)list[i];
            if (musicID == id)
                return true;
        }

        return false;
    }

    #endregion

    #region 钻石替代金币
    //control:call back属性是被控制的对象
    //callBack:被调用的函数名字，不能为空
    //cancelCallBack 被取消后调用的函数名字,有可能为空
    public bool DiamondReplaceGold(GameObject control, string callBack, int goldCost,string canelCallBack = "")
    {
        //每个钻石可以换的金币数
        int goldPerDiamond = int.Parse(GameDefine.GetGameDefine(57));
        // When goldCost is at most the BGold value, the method returns false without showing any
        // UI. Otherwise it opens a message box and returns true.
        int diamondCount = (int)GameMain.instance.GetLocalRoleData().BGold;
        int goldCount = (int)GameMain.instance.GetLocalRoleData().Gold;
        if (goldCost > diamondCount)
        {            
            GameObject boxObj = PanelManager.instance.ShowPanel("MessageBoxPanel");

            // Multiplies the Gold value by the exchange rate to get the largest cost that this
            // currency can cover.
            int canUseMaxGold = goldCount * goldPerDiamond; //最多可用的金币
            string msg = string.Empty;
            // Above that cap the box offers only OK, wired to canelCallBack when one is given, and
            // has no No button.
            if (goldCost > canUseMaxGold)
            {
                //提示金币钻石都不够了
                msg = LanguageUtil.getText("notice_diamond_gold_not_enough");

                MessageBoxPanelController msgBox = boxObj.GetComponent<MessageBoxPanelController>();
                if (null != msgBox)
                {
                    msgBox.setMessage(string.Empty, msg);
                    if (canelCallBack == string.Empty)
                    {
                        msgBox.setYesButton("OK", null);
                    }
                    else
                    {
                        msgBox.setYesButton("OK", control, canelCallBack);
                    }
                }
            }
            else
            {
                // Below the cap the box states how many diamonds are needed, rounded up: at 10
                // gold per diamond, goldCost 25 gives 2.5, which becomes 3. OK calls callBack on
                // control, and a No button is added.
                msg = LanguageUtil.getText("notice_gold_not_enough");

                //提示需支付多少钻石
                int diamond = Mathf.CeilToInt((float)goldCost / goldPerDiamond);
                msg = string.Format(msg, diamond);

                MessageBoxPanelController msgBox = boxObj.GetComponent<MessageBoxPanelController>();
                if (null != msgBox)
                {
                    msgBox.setMessage(string.Empty, msg);
                    if (callBack == string.Empty)
                    {
                        msgBox.setYesButton("OK", null);
                    }
                    else
                    {
                        msgBox.setYesButton("OK", control, callBack);
                    }

                    msgBox.setNoButton();
                }
            }

            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// 判断购买金币不够时服务器返还的物品是否在背包里
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public bool IsItemInBag(uint itemID)
    {
        // Searches the default account's bag for a matching item_id.
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        foreach (AssetData data in account.listBag)
        {
            if (itemID == data.item_id)
                return true;
        }

        return false;
    }


    #region Count Music Skill


    public void InitMusicSkill()
    {
        // Computes the value only while the stored number is zero, so a computed result of 0 is
        // recomputed on the next call.
        if (sLocalMusicSkillNumber != 0)
            return;
        sLocalMusicSkillNumber = (int)GetMusicSkillNumber();

    }

    public void CheckMusicSkillNumber()
    {
        // Acts only when the score has risen above the stored one. It then stores the new value,
        // advances sShowMusicSkillIndex and shows a bottom tip with the rank for that value.
        int number = (int)GetMusicSkillNumber();
        if (number <= sLocalMusicSkillNumber)
            return;
        
        sShowMusicSkillIndex++;
        sLocalMusicSkillNumber = number;
        string str = string.Empty;

        string rankString = SimulationRankingConfig.instance.GetRank(sLocalMusicSkillNumber);
        str = LanguageUtil.getText("MusicSkillTitle3");
        str = string.Format(str, rankString);
        //被动提示UI
        PanelManager.instance.ShowBottomTips(str);

        
        
    }

    private float GetMusicSkillNumber()
    {
        int number = 0;
        float allComboNum = 0.0f; 
        float allMaster = 0.0f;
        float score = 0.0f; 
        float oneStar = 0.0f; 
        float twoStar = 0.0f; 
        float threeStar = 0.0f;  

        // Fills the song count, all-combo, all-master and score totals from saved results.
        // GetSkillData does not set the three star arguments; they are overwritten below with
        // mpDataLib stage counts.
        GetSkillData(ref number, ref allComboNum,ref allMaster,ref score,ref oneStar,ref twoStar,ref threeStar);

        string defstr = GameDefine.GetGameDefine(65);
        // Seven weights separated by semicolons, parsed with the invariant culture so '.' is the
        // decimal mark. Fewer than seven parts throws IndexOutOfRangeException.
        string[] strs = defstr.Split(';');
        float Num1 = float.Parse(strs[0], CultureInfo.InvariantCulture);
        float Num2 = float.Parse(strs[1], CultureInfo.InvariantCulture);
        float Num3 = float.Parse(strs[2], CultureInfo.InvariantCulture);
        float Num4 = float.Parse(strs[3], CultureInfo.InvariantCulture);
        float Num5 = float.Parse(strs[4], CultureInfo.InvariantCulture);
        float Num6 = float.Parse(strs[5], CultureInfo.InvariantCulture);
        float Num7 = float.Parse(strs[6], CultureInfo.InvariantCulture); 

        oneStar = mpDataLib.getInstance().getCountOfStage(1);
        twoStar = mpDataLib.getInstance().getCountOfStage(2);
        threeStar = mpDataLib.getInstance().getCountOfStage(3);
        Debug.Log(number + " " + Num1 + "  " + allComboNum + " " + Num2 + " " 
            + allMaster + " " + Num3 + "  " + score + " " +Num4 + " " + oneStar + " " 
            + Num5 + "  " + twoStar + " " + Num6 + " " + threeStar + " " + Num7 );
        // Take weights 1;2;3;0.01;1;2;3 with 4 songs, 1 all-combo, 0 all-master, score 5000, and
        // 2, 1 and 0 stages at one, two and three stars. That gives 4 + 2 + 0 + 50 + 2 + 2 + 0 =
        // 60.
        float musicSkillNumber = number * Num1 + allComboNum * Num2 + allMaster * Num3 + score * Num4
                        + oneStar * Num5 + twoStar * Num6 + threeStar * Num7;

        return musicSkillNumber;
    }

    private void GetSkillData(ref int number,ref float allComboNum,ref float allMaster,ref float score,ref float oneStar,ref float twoStar,ref float threeStar)
    {
        
        //本地记录的音乐信息
        foreach (LocalMusicResult localMusicResult in SaveLocalMusicResult.getInstance.mLocalMusicDataList.Values)
        {
            // Results with mSaveTime 0 are skipped and add nothing to any total.
            if (localMusicResult.mSaveTime == 0)
                continue;
            number++;
            if(localMusicResult.mAllCombo)
                allComboNum++;
            if (localMusicResult.mAllMaster)
                allMaster++;
            score += localMusicResult.mScore;
        } 
        
    }
    #endregion

}
