/*
 * Holds the level table and the exp and coin bonus tables, and turns a song result into
 * experience, coins, level-ups and their rewards. LoadExpConfig and LoadExpMoneyRatioFile fill
 * these tables and must run before the getters or reward math, which otherwise fall back to 0 or
 * empty values. GetFinishExp and GetFinishMoney compute rewards and, by play mode, write them to
 * the local account or role data. UpdatePlayerInfo and GetNewLevel turn accumulated exp into
 * levels and set the static flags that ShowDiamondPanel reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using mobileClientSim;
using System.Globalization;

public class ExpConfig
{
    /// <summary>
    /// Keyed by level.ToString(), so every lookup converts its int or byte level to the same string
    /// form.
    /// </summary>
    private static Hashtable hashExpTable = new Hashtable();
    private static Hashtable hashMusicTable = new Hashtable();
    /// <summary>
    /// One Levelup row; iExpValue is the exp that has to be reached to leave this level, and
    /// iUnLockMusic a ';'-separated list of music IDs.
    /// </summary>
    public class Expinfo
    {
        public int iLevel = 1;
        public int iExpValue;
        public int iDiamondValue;
        public string iAchievement;
        public int iMaxPhysicalPower;
        public int iRestorePhysicalPower;
        public string iUnLockMusic;
    }
    
    public static int iBGold = 0;
    public static int iStarNum = 0;
    public static int iExpValue = 0;
    public static float iPrecisionRate = 0.0f;//经验精确率
    public static long iExpInterpolation =0;//经验增长插值
    public static bool bShowDiamond = false;//是否显示钻石提示
    /// <summary>
    /// Reward diamonds of the level before and after a level-up; GetNewLevel stores their
    /// difference in LevelUpManage.iDiamondNum.
    /// </summary>
    private static int iCurrentDiamondNum = 0;
    private static int iFinallyDiamondNum = 0;

    /// <summary>
    /// A missing Levelup element or a non-numeric numeric attribute throws out of this method. When
    /// a level repeats, its first row is kept.
    /// </summary>
    public static void LoadExpConfig(string configFile)
    {
        TextAsset textAsset = (TextAsset)ResManager.Load(configFile);
        string text = textAsset.text;
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(text);

        XmlNode Ftable = doc.SelectSingleNode("Levelup");
        if (Ftable.NodeType == XmlNodeType.Comment) //XML的注释，略过不管
            return;
        XmlElement root = (XmlElement)Ftable;
        XmlNodeList nodeList = root.ChildNodes;
        for (int i = 0; i < nodeList.Count; i++)
        {
            XmlNode xn = nodeList[i];
            if (xn.NodeType == XmlNodeType.Comment)
                continue;

            //获取子节点
            XmlElement xe2 = (XmlElement)xn;

            Expinfo st = new Expinfo();
            st.iLevel = int.Parse(xe2.GetAttribute("Level"));
            st.iExpValue = int.Parse(xe2.GetAttribute("Exp"));
            st.iDiamondValue = int.Parse(xe2.GetAttribute("RewardDiamond"));
            st.iAchievement = xe2.GetAttribute("Title");
            st.iMaxPhysicalPower = int.Parse(xe2.GetAttribute("Max_Physical_Power"));
            st.iRestorePhysicalPower = int.Parse(xe2.GetAttribute("Physical_Power_Restore"));
            st.iUnLockMusic = xe2.GetAttribute("UnlockMusic");
            if (!hashExpTable.ContainsKey(st.iLevel.ToString()))
            {
                hashExpTable.Add(st.iLevel.ToString(), st);              
            }
        }
    }

    /// <summary>
    /// Returns 0 and logs when the level is not in the table; GetRestorePhysicalPower and
    /// GetDiamond do the same, while GetLevelAchievement returns an empty string.
    /// </summary>
    public static int GetMaxPhysicalPower(int iLevel)
    {
        if (hashExpTable.ContainsKey(iLevel.ToString()))
        {
            Expinfo info = (Expinfo)hashExpTable[iLevel.ToString()];
            return info.iMaxPhysicalPower;
        }
        else
        {
            Debug.Log("ExpValueNoFind:::" + iLevel);
            return 0;
        }

    }

    public static int GetRestorePhysicalPower(int iLevel)
    {
        if (hashExpTable.ContainsKey(iLevel.ToString()))
        {
            Expinfo info = (Expinfo)hashExpTable[iLevel.ToString()];
            return info.iRestorePhysicalPower;
        }
        else
        {
            Debug.Log("ExpValueNoFind:::" + iLevel);
            return 0;
        }

    }
	
	/// <summary>
	/// Returns 0 for a missing level; GetNewLevel stops climbing there (past the top level).
	/// </summary>
	public static int GetCurrentLevelMaxExp(int iLevel)
    {
        if (hashExpTable.ContainsKey(iLevel.ToString()))
        {
            Expinfo info = (Expinfo)hashExpTable[iLevel.ToString()];
            return info.iExpValue;
        }
		else
		{
			Debug.Log("ExpValueNoFind:::" + iLevel);
            return 0;
		}
		
    }

    public static int GetDiamond(int iLevel)
    {

        if (hashExpTable.ContainsKey(iLevel.ToString()))
        {
            Expinfo info = (Expinfo)hashExpTable[iLevel.ToString()];
            return info.iDiamondValue;
        }
        Debug.Log("DiamondValueNoFind:::" + iLevel);
        return 0;
    }

    public static string GetLevelAchievement(int level)
    {
        if (hashExpTable.ContainsKey(level.ToString()))
        {
            Expinfo info = (Expinfo)hashExpTable[level.ToString()];
            return info.iAchievement;
        }
        return string.Empty;
    }

    /// <summary>
    /// Exp is BaseExp times GetStarNum's 0 or 1 times the ratio for a random row and the current
    /// player count, truncated to int. Example: BaseExp 50, score 12000 against BaseScore 10000 and
    /// ratio 1.5 give 75; a score of 10000 or less gives 0.
    /// </summary>
    public static int GetFinishExp(int iScore)
    {
        Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        float iStarNum = GetStarNum(iScore, music.BaseScore);
		float fExp = music.BaseExp * iStarNum * GetRandingExpRatio((uint)gStaticFun.GetSelfRand());
		// In local mode the exp is added to the saved default account and copied to the role data;
		// above level 10 the amount added is 0, yet the account is still saved.
		if(dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
			//10级以上无经验
			if(GameMain.instance.GetLocalRoleData().level>10)
			{
				fExp=0;
			}
			
            dLocalAccountList.AccountInfo accountInfo = dLocalAccountList.getInstance().getDefaultAccount();
            accountInfo.m_exp += (long)fExp;
            GameMain.instance.GetLocalRoleData().exp = accountInfo.m_exp;
            dLocalAccountList.getInstance().save();
        }
        return (int)fExp;
    }
    
    /// <summary>
    /// Same formula as GetFinishExp, with the random value supplied by the caller and no account
    /// changes.
    /// </summary>
    public static int GetPlayerExp(int iScore, int iRand)
    {
        Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        float iStarNum = GetStarNum(iScore, music.BaseScore);
        float fExp = music.BaseExp * iStarNum * GetRandingExpRatio((uint)iRand);
        return (int)fExp;
    }


    public static int GetPlayerMoney(int iScore, int iRand)
    {
        Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        float iStarNum = GetStarNum(iScore, music.BaseScore);
        float fMoney = music.BaseCoin * iStarNum * GetPlayerMoneyRatio(iRand);
        return (int)fMoney;
    }

    /// <summary>
    /// GetStarNum yields 0 or 1, so this returns 0 or 2.
    /// </summary>
    public static int GetPlayerStarNum(int iScore)
    {
        Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        float starNum = GetStarNum(iScore, music.BaseScore) * 2;
        return (int)starNum;
    }

    /// <summary>
    /// Local mode adds the coins only to the saved account and network mode only to the in-memory
    /// role data; any other mode changes neither.
    /// </summary>
    public static int GetFinishMoney(int iScore)
    {
        Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
        float iStarNum = GetStarNum(iScore, music.BaseScore);
        float fMoney = music.BaseCoin * iStarNum * GetPlayerMoneyRatio(gStaticFun.GetSelfRand());
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            dLocalAccountList.AccountInfo accountInfo = dLocalAccountList.getInstance().getDefaultAccount();
            accountInfo.m_BGold += (long)fMoney;
            dLocalAccountList.getInstance().save();
        }
        else if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
        {
            GameMain.instance.GetLocalRoleData().BGold += (long)fMoney;
        }
        return (int)fMoney;
    }

    /// <summary>
    /// Levels up only when exp reaches the current level's max; otherwise the exp is written at the
    /// same level. A level missing from the table has max 0, which also leads to GetNewLevel, whose
    /// loop then does nothing.
    /// </summary>
    public static void UpdatePlayerInfo()
    {
        byte iCurlevel = GameMain.instance.GetLocalRoleData().level;
        long iCurExp = GameMain.instance.GetLocalRoleData().exp;
        long iMaxExp = ExpConfig.GetCurrentLevelMaxExp(iCurlevel);
        if (iCurExp < iMaxExp)
        {
            LevelUpExp.WriteNewXml(iCurlevel,iCurExp);
        }
        else
        {
            GetNewLevel();
        }
    }

    public static void UpdateAllMoney()
    {
    }

    /// <summary>
    /// Climbs while exp covers the current max, subtracting each max. Example: level 5 (max 100),
    /// level 6 (max 150), exp 280 gives level 6 with 180, then level 7 with 30, if level 7's max is
    /// above 30. A missing next level has max 0 and stops the loop, keeping the leftover exp.
    /// </summary>
    static void GetNewLevel()
    {
        byte iCurlevel = GameMain.instance.GetLocalRoleData().level;
        Int64 iCurExp = GameMain.instance.GetLocalRoleData().exp;
        Int64 iMaxExp = ExpConfig.GetCurrentLevelMaxExp(iCurlevel);
        iCurrentDiamondNum = GetDiamond(iCurlevel);
        int iLeveUpnum = 0;
        while (iCurExp >= iMaxExp && iMaxExp > 0)
        {
            iCurlevel +=1;
            iCurExp -= iMaxExp;
            iMaxExp = ExpConfig.GetCurrentLevelMaxExp(iCurlevel);
            iLeveUpnum++;
        }

        // Outside network mode, any result above 29 is saved as level 30 with zero exp and a
        // notice is shown; the return skips the reward fields and WriteNewXml below.
        if (iCurlevel > 29 && dgDefine.IdanceModel != IsDanceModel.NetWork_Dance)
        {
            iCurlevel = 30;
            iExpValue = 0;
            dLocalAccountList.AccountInfo accountInfo = dLocalAccountList.getInstance().getDefaultAccount();
            accountInfo.m_exp = 0;
            accountInfo.m_level = (int)(iCurlevel);
            dLocalAccountList.getInstance().save();
            GameMain.instance.MessageBox(LanguageUtil.getText("notice_grade_highest"));
            return;
        }

		if(!GameMain.sIsLogin)
        {
            // Only when not logged in. The diamond count shown is the new level's RewardDiamond
            // minus the old level's, such as 30 - 10 = 20, not a sum over the levels passed.
            iFinallyDiamondNum = GetDiamond(iCurlevel);
            LevelUpManage.curNetWay = dgDefine.IdanceModel;
            LevelUpManage.iLevel = iCurlevel;
            bShowDiamond = true;
            LevelUpManage.inotice_flag = 1;
            LevelUpManage.iDiamondNum = iFinallyDiamondNum - iCurrentDiamondNum;
        }
        
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            dLocalAccountList.AccountInfo accountInfo = dLocalAccountList.getInstance().getDefaultAccount();
            accountInfo.m_exp = iCurExp;
            accountInfo.m_level = (int)iCurlevel;
            dLocalAccountList.getInstance().save();
        }
        // Network mode reaches this too, writing the new level without touching the local account.
        LevelUpExp.WriteNewXml(iCurlevel, iCurExp);
    }

    /// <summary>
    /// Returns 1 only when the score is strictly above baseScore, else 0; a baseScore of 0 gives 1
    /// for any positive score, since the float division yields infinity.
    /// </summary>
    private static float GetStarNum(int iScore, int baseScore)
    {
        float value = (float)iScore / (float)baseScore;
        if (value > 1.0f) return 1.0f;
        return 0.0f;
    }

    public class RatioInfo
    {
        int PlayerNum = 1;
        float RatioValue;
    }

    /// <summary>
    /// Outer key is the data row number in ExpMoneyBonus, 1 for the first row after the header;
    /// inner key is the player count 1 to 6.
    /// </summary>
    static Dictionary<uint, Dictionary<uint, float>> ExpRatioMap = new Dictionary<uint, Dictionary<uint, float>>();
    static Dictionary<uint, Dictionary<uint, float>> MoneyRatioMap = new Dictionary<uint, Dictionary<uint, float>>();

    /// <summary>
    /// The random value picks the row and the entry count of sPlayerInfoList the column; a missing
    /// row or count gives ratio 0, and with it 0 exp.
    /// </summary>
    private static float GetRandingExpRatio(uint iRand)
    {
        uint iPlayerNum = (uint)gStaticVarNew.instance.sPlayerInfoList.Count;
        return GetExpCurrentRatio(iRand, iPlayerNum);
    }

    /// <summary>
    /// A negative iRand becomes a large uint here, finds no row and gives 0.
    /// </summary>
    private static float GetPlayerMoneyRatio(int iRand)
    {
        uint iPlayerNum = (uint)gStaticVarNew.instance.sPlayerInfoList.Count;
        return GetMoneyCurrentRatio((uint)iRand, iPlayerNum);
    }

    /// <summary>
    /// Does nothing unless a level-up set bShowDiamond. It restores physical power by the restore
    /// amount of the saved account's level. It then shows diamond tips and requests them when
    /// inotice_flag is 0, or opens LevelUpPanel and unlocks music otherwise; GetNewLevel sets 1.
    /// Both branches clear the flag.
    /// </summary>
    public static void ShowDiamondPanel()
    {
        if (!bShowDiamond)
        {
            return;
        }
        dLocalAccountList.AccountInfo accountInfo = dLocalAccountList.getInstance().getDefaultAccount();
        int iPower = GetRestorePhysicalPower(accountInfo.m_level);
        PhysicalPowerController.restorePhysicalPower(iPower);
        PanelManager.instance.ShowBottomTips(LanguageUtil.getText("power_add") + iPower.ToString());
        if (LevelUpManage.inotice_flag == 0)
        {
            string strNotice = LanguageUtil.getText("GetLevelupMoney");
            PanelManager.instance.ShowBottomTips(strNotice + "  " + LevelUpManage.iDiamondNum);
            ProNetWorkMsg.ReqGetDiamond();
            bShowDiamond = false;
        }
        else
        {
            PanelManager.instance.ShowPanel("LevelUpPanel", new Vector3(0, 0, -100));
            bShowDiamond = false;
            GetUnLockMusic();
        }
    }

    public class MusicDifficuty
    {
        public int iDiff;
        public int iExp;
        public float iMoney;
    }

    /// <summary>
    /// Rebuilds the item manager from the default local account's bag, only when not logged in. The
    /// clear runs first, so a missing account leaves the bag empty.
    /// </summary>
    public static void OffLineBagData()
    {
        if (!GameMain.sIsLogin)
        {
            GameMain.instance.GetItemManage().ClearData();

            dLocalAccountList.AccountInfo cntAccount = dLocalAccountList.getInstance().getDefaultAccount();
            if (cntAccount == null)
            {
                return;
            }
			
			GameMain.instance.GetItemManage().AddDefaultAvatar((ushort)cntAccount.listBag.Count);
			
            foreach (var bagItem in cntAccount.listBag)
            {
                AssetData data = new AssetData();
                data.slot_id = bagItem.slot_id;
                data.item_id = bagItem.item_id;
                data.number = bagItem.number;
                data.isEquipped = bagItem.isEquipped;
                data.item_leave_time = bagItem.item_leave_time;
                GameMain.instance.GetItemManage().AddItemInformation(data.slot_id, data);
            }
        }
    }

    /// <summary>
    /// Returns false when the asset is missing or a cell fails to parse. The first non-comment line
    /// is a header and is skipped.
    /// </summary>
    public static bool LoadExpMoneyRatioFile()
    {
        try
        {
            TextAsset textAsset = ResManager.Load("Configs/ExpMoneyBonus") as TextAsset;
            if (textAsset == null)
            {
                return false;
            }
            string[] line = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            {
                uint count = 0;
                foreach (string s in line)
                {
                    if (s.Trim().Length > 0 && s.Trim()[0] != '#')
                    {
                        string[] value = s.Split(new char[] { ',' });
                        if (count == 0)
                        {
                            ++count;
                            continue;
                        }
                        if (value.Length > 0)
                        {
                            Dictionary<uint, float> PlayerRatio = new Dictionary<uint, float>();
                            Dictionary<uint, float> PlayerMoney = new Dictionary<uint, float>();
                            uint i = 0;
                            // Column 0 is ignored, columns 1 to 6 hold exp ratios and columns 7 to
                            // 12 money ratios for 1 to 6 players. Example: first data row
                            // "a,1,1.2,1.4,1.6,1.8,2,1,1.1,1.2,1.3,1.4,1.5" gives 3 players exp
                            // ratio 1.4 and money ratio 1.2 under key 1. An empty cell still
                            // advances i, leaving that count without a ratio.
                            foreach (string v in value)
                            {
                                string tmp = v.Trim();
                                if (string.IsNullOrEmpty(tmp) == false)
                                {
                                    AddExpMoneyRatio(PlayerRatio, i, tmp);
                                    if (i > 6)
                                    {
                                        AddExpMoneyRatio(PlayerMoney, i - 6, tmp);
                                    }
                                }
                                ++i;
                            }
                            // Dictionary.Add throws on a key already present, so a second call
                            // fails on its first row, returns false and keeps the earlier tables.
                            ExpRatioMap.Add(count, PlayerRatio);
                            MoneyRatioMap.Add(count, PlayerMoney);
                            ++count;
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return false;
        }
        return true;
    }

    private static void AddExpMoneyRatio(Dictionary<uint, float> PlayerRatio, uint index, string s)
    {
        switch (index)
        {
            case 1://玩家数量
                // Parsed with the invariant culture, so '.' is the decimal point whatever the
                // device language.
                AddRatio(PlayerRatio, 1, float.Parse(s, CultureInfo.InvariantCulture));
                break;
            case 2:
                AddRatio(PlayerRatio, 2, float.Parse(s, CultureInfo.InvariantCulture));
                break;
            case 3:
                AddRatio(PlayerRatio, 3, float.Parse(s, CultureInfo.InvariantCulture));
                break;
            case 4:
                AddRatio(PlayerRatio, 4, float.Parse(s, CultureInfo.InvariantCulture));
                break;
            case 5:
                AddRatio(PlayerRatio, 5, float.Parse(s, CultureInfo.InvariantCulture));
                break;
            case 6:
                AddRatio(PlayerRatio, 6, float.Parse(s, CultureInfo.InvariantCulture));
                break;
        }
    }
    private static void AddRatio(Dictionary<uint, float> PlayerRatio, uint PlayerNum, float fRatio)
    {
        PlayerRatio.Add(PlayerNum, fRatio);
    }

    private static float GetExpCurrentRatio(uint iRand, uint iPlayerNum)
    {
        if (ExpRatioMap.ContainsKey(iRand) && ExpRatioMap[iRand].ContainsKey(iPlayerNum))
        {
            Dictionary<uint, float> p = ExpRatioMap[iRand];
            return ExpRatioMap[iRand][iPlayerNum];
        }
        else
        {
            return 0.0f;
        }
    }

     private static float GetMoneyCurrentRatio(uint iRand, uint iPlayerNum)
    {
        if (MoneyRatioMap.ContainsKey(iRand) && MoneyRatioMap[iRand].ContainsKey(iPlayerNum))
        {
            Dictionary<uint, float> p = MoneyRatioMap[iRand];
            return MoneyRatioMap[iRand][iPlayerNum];
        }
        else
        {
            return 0.0f;
        }
    }

    /// <summary>
    /// Unlocks each music ID listed for the role's current level. An empty piece, as from a
    /// trailing ';', or a non-numeric piece makes uint.Parse throw; the IDs before it stay
    /// unlocked.
    /// </summary>
    public static void GetUnLockMusic()
    {
        byte iLevel = GameMain.instance.GetLocalRoleData().level;
        if (!hashExpTable.ContainsKey(iLevel.ToString()))
        {
            return;
        }
        Expinfo info = (Expinfo)hashExpTable[iLevel.ToString()];
        string sMusicStr = info.iUnLockMusic;
        if (string.IsNullOrEmpty(sMusicStr))
        {
            return;
        }

        string[] split = sMusicStr.Split(';');     
        for (int i = 0; i < split.Length; i++)
        {
            uint iMusicID = uint.Parse(split[i].ToString());
            SaveLocalMusicResult.getInstance.UnLockMusic(iMusicID);
        }
    }
}
