/*
 * Builds and maintains the scrollable friend list. Each list builder reads the local role's social
 * data and either filters it by a relation bit or takes a whole source collection. It then turns
 * each entry into a row prefab under Panel_Friend_List through MakeSociatyItem and
 * FillSocialityItem. Rows are keyed by player name in socialityItemDic and stacked downward 155
 * units apart from a fixed origin. curListType records which list is shown, so UpdateSocialityList
 * can rebuild it and ResetUI can show the matching sort buttons. Static sorters reorder the shared
 * dictionaries in place before some lists are built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreateSocialityList : MonoBehaviour
{
    /// <summary>
    /// Serves two limits: tips longer than 10 characters are cut to 10 plus an ellipsis, and in
    /// Start fewer than 10 followed players opens the introduce list instead of the attention list.
    /// </summary>
    private const int TIPS_SUB_NUM = 10;

    public enum SoclialityListType : byte
    {
        LT_NONE,
        LT_INTRODUCE,
        LT_ATTENTION,
        LT_FANS,
        LT_NEAR,
        LT_RECENT_CHAT,
        LT_RECENT_DANCE,
        LT_BAND,
    }

    /// <summary>
    /// Bit flags combined in SocialityInfo.relation, so one player can hold several at once; for
    /// example, relation 5 means SR_Attention plus SR_RECENTLY_CHAT.
    /// </summary>
    public enum SocialityRelation : int
    {
        SR_Attention = 1,
        SR_Fans = 2,
        SR_RECENTLY_CHAT = 4,
        SR_RECENTLY_DANCE = 8,
        SR_Max = 0xffff,
    };


    /// <summary>
    /// Filled lazily by the instance getter and reused afterwards.
    /// </summary>
    protected static CreateSocialityList sInstance = null;

    ArrayList socialityItemArray = new ArrayList();

    /// <summary>
    /// Rows currently shown, keyed by player name; there is one row per name, so a repeated name
    /// refills the existing row instead of adding another.
    /// </summary>
    Dictionary<string, GameObject> socialityItemDic = new Dictionary<string, GameObject>();

    /// <summary>
    /// Local position of the last new row; RecoverPos resets it, and SetNewPos steps it down before
    /// each new row is placed.
    /// </summary>
    Vector3 pos;
    /// <summary>
    /// Suffix for new row object names; it is reset to 0 only when the list is cleared.
    /// </summary>
    uint attentionCountIndex;

    public SoclialityListType curListType;

    /// <summary>
    /// Sex filter for rows: 2 shows everyone, and any other value shows only entries whose sex
    /// equals it.
    /// </summary>
    public int showSex = 2;

    /// <summary>
    /// ORs the flag in and leaves the other bits alone; setting a flag that is already set changes
    /// nothing.
    /// </summary>
    private void SetRelation(ref int scr, int _sr)
    {
        scr |= _sr;
    }
    /// <summary>
    /// True if any bit of _sr is set in scr; with scr 5, _sr 1 gives true and _sr 2 gives false.
    /// </summary>
    public static bool HasRelation(int scr, int _sr)
    {
        return (scr & _sr) > 0;
    }

    /// <summary>
    /// Looks the name up in the local role's SocialityDic; a name with no entry counts as having no
    /// relation.
    /// </summary>
    public static bool HasRelation(string name, SocialityRelation relation)
    {
        if (GameMain.instance.GetLocalRoleData().SocialityDic.ContainsKey(name))
        {
            if (HasRelation(GameMain.instance.GetLocalRoleData().SocialityDic[name].relation, (int)relation))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears only the bits of _sr; for example, 5 with flag 1 removed becomes 4.
    /// </summary>
    private void RemoveRelation(ref int scr, int _sr)
    {
        scr &= ~_sr;
    }

    /// <summary>
    /// Found with FindObjectOfType on first use and cached; it stays null if no such component
    /// exists in the scene.
    /// </summary>
    public static CreateSocialityList instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(CreateSocialityList)) as CreateSocialityList;
            }
            return sInstance;
        }
    }

    public SoclialityListType getCurListType()
    {
        return curListType;
    }

    void RecoverPos()
    {
        // The start point sits one step above the first row: the first SetNewPos moves y to 75,
        // the next row goes to -80, and so on.
        pos = new Vector3(-176f, 230f, -10f);
    }

    void SetNewPos()
    {
        pos.y -= 155f;
    }

    void UpItemPos(GameObject obj)
    {
        // Moves a row up by exactly one row step; DelItem uses this to close the gap left by a
        // removed row.
        obj.transform.localPosition += Vector3.up * 155f;
    }

    // Use this for initialization
    void Start()
    {
        curListType = SoclialityListType.LT_NONE;
        GameObject firstBtn = GameObject.Find("LeftButton").transform.FindChild("btn_introduce").gameObject;
        // Counts followed players to choose the opening list: below TIPS_SUB_NUM the recommended
        // players are shown, otherwise the attention list.
        int attentionNum = 0;
        foreach (SocialityInfo info in GameMain.instance.GetLocalRoleData().SocialityDic.Values)
        {
            if (HasRelation(info.relation, (int)CreateSocialityList.SocialityRelation.SR_Attention))
            {
                attentionNum ++;
            }
        }
        if (attentionNum < CreateSocialityList.TIPS_SUB_NUM)
        {
            GameObject firstPanel = GameObject.Find("LeftPanel/LeftButton");
            // Sends OnClick to the left button group with the introduce button, so that tab is
            // selected before its list is built.
            firstPanel.SendMessage("OnClick", firstBtn);

            CreateSocialityList.instance.CreateintroduceFriendDic();
            // Also selects the sort-by-attention top button; DontRequireReceiver stops Unity from
            // raising an error if nothing handles OnClick.
            GameObject.Find("TopButton").SendMessage("OnClick", GameObject.Find("TopButton/btn_sortByAttention"), SendMessageOptions.DontRequireReceiver);
            GameObject.Find("biaoti_temp_label").GetComponent<UILabel>().text = LanguageUtil.getText(LanguageKey.online_at_present);
        }
        else
        {
            CreateAttentionList();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void ClearSocilityList()
    {
        // Destroys every row object and then empties the map; attentionCountIndex restarts naming
        // at ListItem0.
        foreach (string uuid in socialityItemDic.Keys)
        {
            Destroy(socialityItemDic[uuid]);
        }
        socialityItemDic.Clear();
        attentionCountIndex = 0;
    }

    /// <summary>
    /// Insertion sort over all social entries, newest first by the tick of the last mail exchanged.
    /// Players with no mail are ranked by online*1000 + level instead. The dictionary is then
    /// cleared and refilled in that order, and the list builders walk it in that order when placing
    /// rows.
    /// </summary>
    public static void FriendAndRecentSortByMessageTime()
    {
        List<SocialityInfo> list = new List<SocialityInfo>();
        Dictionary<string, SocialityInfo> socDic = GameMain.instance.GetLocalRoleData().SocialityDic;
        foreach (SocialityInfo info in socDic.Values)
        {
            list.Add(info);
        }

        for (int i = 1; i < list.Count; i++)
        {
            for (int j = i; j > 0; j--)
            {
                SocialityInfo info1 = list[j];
                // Example: online 1 and level 20 give 1020; when the player has mail, the tick of
                // the last mail replaces this value.
                uint ticker1 = info1.online * 1000u + info1.level;
                if (csFriendLib.getInstance().m_mailDic.ContainsKey(info1.name))
                {
                    List<csFriendLib.Mail> mails1 = csFriendLib.getInstance().m_mailDic[info1.name];
                    // Reads the last element, so any name present in m_mailDic must have at least
                    // one mail.
                    ticker1 = mails1[mails1.Count - 1].m_ticker;
                }
                SocialityInfo info2 = list[j - 1];
                uint ticker2 = info2.online * 1000u + info2.level;
                if (csFriendLib.getInstance().m_mailDic.ContainsKey(info2.name))
                {
                    List<csFriendLib.Mail> mails = csFriendLib.getInstance().m_mailDic[info2.name];
                    ticker2 = mails[mails.Count - 1].m_ticker;
                }

                // Swaps while the item ranks above its left neighbour; a tie or a lower rank stops
                // the inner walk, so equal keys keep their order.
                if (ticker1 > ticker2)
                {
                    SocialityInfo temp = info1;
                    list[j] = info2;
                    list[j - 1] = temp;
                    continue;
                }
                else
                {
                    break;
                }
            }
        }

        // Clearing and re-adding in sorted order is how the new order is stored; names were
        // already unique keys, so Add never meets a duplicate.
        socDic.Clear();
        foreach (SocialityInfo info in list)
        {
            socDic.Add(info.name, info);
        }
    }

    /// <summary>
    /// Reorders the whole SocialityDic, not only followed players, by online state and then level,
    /// both descending.
    /// </summary>
    public static void AttetionSortByOnlineLevel()
    {
        List<SocialityInfo> list = new List<SocialityInfo>();
        Dictionary<string, SocialityInfo> socDic = GameMain.instance.GetLocalRoleData().SocialityDic;
        foreach (KeyValuePair<string, SocialityInfo> kvp in socDic)
        {
            list.Add(kvp.Value);
        }

        // descending with online and level
        list.Sort(new IcpAttetionOnlineLevel());

        socDic.Clear();
        foreach (SocialityInfo info in list)
        {
            socDic.Add(info.name, info);
        }
    }

    /// <summary>
    /// Reorders all SocialityDic entries by last mail time, newest first, and stores the order by
    /// clearing and re-adding.
    /// </summary>
    public static void RecentSortByTalkTime()
    {
        List<SocialityInfo> list = new List<SocialityInfo>();
        Dictionary<string, SocialityInfo> socDic = GameMain.instance.GetLocalRoleData().SocialityDic;
        foreach (KeyValuePair<string, SocialityInfo> kvp in socDic)
        {
            list.Add(kvp.Value);
        }

        // descending with time
        list.Sort(new IcpTalkTime());

        socDic.Clear();
        foreach (SocialityInfo info in list)
        {
            socDic.Add(info.name, info);
        }
    }

    /// <summary>
    /// Reorders all SocialityDic entries by passedTime, highest first; CreateFansList calls this
    /// before building its rows.
    /// </summary>
    public static void FansSortByTime()
    {
        List<SocialityInfo> list = new List<SocialityInfo>();
        Dictionary<string, SocialityInfo> socDic = GameMain.instance.GetLocalRoleData().SocialityDic;
        foreach (KeyValuePair<string, SocialityInfo> kvp in socDic)
        {
            list.Add(kvp.Value);
        }

        // descending with time
        list.Sort(new IcpFansTime());

        socDic.Clear();
        foreach (SocialityInfo info in list)
        {
            socDic.Add(info.name, info);
        }
    }

    /// <summary>
    /// Reorders all SocialityDic entries by dancedTime, highest first, using the same
    /// clear-and-refill step.
    /// </summary>
    public static void RecentSortByDanceTime()
    {
        List<SocialityInfo> list = new List<SocialityInfo>();
        Dictionary<string, SocialityInfo> socDic = GameMain.instance.GetLocalRoleData().SocialityDic;
        foreach (KeyValuePair<string, SocialityInfo> kvp in socDic)
        {
            list.Add(kvp.Value);
        }

        // descending with time
        list.Sort(new IcpDanceSocTime());

        socDic.Clear();
        foreach (SocialityInfo info in list)
        {
            socDic.Add(info.name, info);
        }
    }

    /// <summary>
    /// Reorders the recommended players in introduceFriendDic by attention, highest first.
    /// </summary>
    public static void IntroduceSortByAttention()
    {
        List<IntroduceSocialityInfo> list = new List<IntroduceSocialityInfo>();
        Dictionary<string, IntroduceSocialityInfo> socDic = GameMain.instance.GetLocalRoleData().introduceFriendDic;
        foreach (IntroduceSocialityInfo info in socDic.Values)
        {
            list.Add(info);
        }

        // descending with attention
        list.Sort(new IcpIntroduceSocAttention());

        socDic.Clear();
        foreach (IntroduceSocialityInfo info in list)
        {
            socDic.Add(info.name, info);
        }
    }

    /// <summary>
    /// Reorders the recommended players in introduceFriendDic by level, highest first.
    /// </summary>
    public static void IntroduceSortByLevel()
    {
        List<IntroduceSocialityInfo> list = new List<IntroduceSocialityInfo>();
        Dictionary<string, IntroduceSocialityInfo> socDic = GameMain.instance.GetLocalRoleData().introduceFriendDic;
        foreach (IntroduceSocialityInfo info in socDic.Values)
        {
            list.Add(info);
        }

        // descending with level
        list.Sort(new IcpIntroduceSocLevel());

        socDic.Clear();
        foreach (IntroduceSocialityInfo info in list)
        {
            socDic.Add(info.name, info);
        }
    }

    /// <summary>
    /// Sorts first, then rebuilds: it clears the rows, resets the position and adds a row for every
    /// entry with the attention bit, in dictionary order.
    /// </summary>
    public void CreateAttentionList()
    {
        AttetionSortByOnlineLevel();

        ClearSocilityList();

        RecoverPos();

        foreach (KeyValuePair<string, SocialityInfo> kvp in GameMain.instance.GetLocalRoleData().SocialityDic)
        {
            if (!HasRelation(kvp.Value.relation, (int)CreateSocialityList.SocialityRelation.SR_Attention))
            {
                continue;
            }
            MakeSociatyItem(kvp.Value.sex, kvp.Value.name, kvp.Value.level, kvp.Value.tips, kvp.Value.attention, kvp.Value.online, kvp.Value.guid);
        }
        curListType = SoclialityListType.LT_ATTENTION;
        ResetUI();
    }

    /// <summary>
    /// Sorts by passedTime and then rebuilds the rows from entries carrying the fans bit.
    /// </summary>
    public void CreateFansList()
    {
        FansSortByTime();

        ClearSocilityList();

        RecoverPos();

        foreach (KeyValuePair<string, SocialityInfo> kvp in GameMain.instance.GetLocalRoleData().SocialityDic)
        {
            if (!HasRelation(kvp.Value.relation, (int)CreateSocialityList.SocialityRelation.SR_Fans))
            {
                continue;
            }
            MakeSociatyItem(kvp.Value.sex, kvp.Value.name, kvp.Value.level, kvp.Value.tips, kvp.Value.attention, kvp.Value.online,kvp.Value.guid);
        }
        curListType = SoclialityListType.LT_FANS;
        ResetUI();
    }

    /// <summary>
    /// Builds without sorting, so rows follow whatever order the last sort left in SocialityDic.
    /// </summary>
    public void CreateRecentChatList()
    {
        ClearSocilityList();

        RecoverPos();

        foreach (KeyValuePair<string, SocialityInfo> kvp in GameMain.instance.GetLocalRoleData().SocialityDic)
        {
            if (!HasRelation(kvp.Value.relation, (int)CreateSocialityList.SocialityRelation.SR_RECENTLY_CHAT))
            {
                continue;
            }
            MakeSociatyItem(kvp.Value.sex, kvp.Value.name, kvp.Value.level, kvp.Value.tips, kvp.Value.attention, kvp.Value.online,kvp.Value.guid);
        }
        curListType = SoclialityListType.LT_RECENT_CHAT;
        ResetUI();
    }

    /// <summary>
    /// Also builds without sorting, showing entries with the recent-dance bit in the dictionary's
    /// current order.
    /// </summary>
    public void CreateRecentDanceList()
    {
        ClearSocilityList();

        RecoverPos();

        foreach (KeyValuePair<string, SocialityInfo> kvp in GameMain.instance.GetLocalRoleData().SocialityDic)
        {
            if (!HasRelation(kvp.Value.relation, (int)CreateSocialityList.SocialityRelation.SR_RECENTLY_DANCE))
            {
                continue;
            }
            MakeSociatyItem(kvp.Value.sex, kvp.Value.name, kvp.Value.level, kvp.Value.tips, kvp.Value.attention, kvp.Value.online,kvp.Value.guid);
        }
        curListType = SoclialityListType.LT_RECENT_DANCE;
        ResetUI();
    }

    public void CreateNearFriendList()
    {
        ClearSocilityList();

        RecoverPos();

        foreach (NearSocialityInfo info in GameMain.instance.GetLocalRoleData().nearFriendList)
        {
            // Near players are passed online 1, so their rows are never greyed.
            MakeSociatyItem(info.sex, info.name, info.level, info.tips, info.attention, 1, info.guid);
        }
        curListType = SoclialityListType.LT_NEAR;
        ResetUI();
    }

    public void CreateintroduceFriendDic()
    {
        ClearSocilityList();

        RecoverPos();

        foreach (IntroduceSocialityInfo info in GameMain.instance.GetLocalRoleData().introduceFriendDic.Values)
        {
            // Recommended players are also passed online 1, and rows follow the order left by the
            // last introduce sort.
            MakeSociatyItem(info.sex, info.name, info.level, info.tips, info.attention, 1, info.guid);
        }
        curListType = SoclialityListType.LT_INTRODUCE;
        ResetUI();
    }

    /// <summary>
    /// Rebuilds whichever list is shown; LT_NONE and LT_BAND match no branch and leave the rows as
    /// they are.
    /// </summary>
    public void UpdateSocialityList()
    {
        if (curListType == SoclialityListType.LT_ATTENTION)
        {
            CreateAttentionList();
        }
        else if (curListType == SoclialityListType.LT_FANS)
        {
            CreateFansList();
        }
        else if (curListType == SoclialityListType.LT_RECENT_CHAT)
        {
            CreateRecentChatList();
        }
        else if (curListType == SoclialityListType.LT_RECENT_DANCE)
        {
            CreateRecentDanceList();
        }
        else if (curListType == SoclialityListType.LT_INTRODUCE)
        {
            CreateintroduceFriendDic();
        }
        else if (curListType == SoclialityListType.LT_NEAR)
        {
            CreateNearFriendList();
        }
    }

    /// <summary>
    /// Writes one row's labels and sprites; every child is found by a fixed name in the row prefab,
    /// and iconId serves both as the portrait id and, cast to int, as the third argument.
    /// </summary>
    private void FillSocialityItem(GameObject o, int sex, string name, byte level, string tips, uint attention, byte online, uint iconId)
    {
        GameObject obj = null;

        obj = o.transform.FindChild("Label Friend Name").gameObject;
        obj.GetComponent<UILabel>().text = name;
        // Sex 0 gets a blue name and every other value a pink one.
        if (sex == 0)
        {
            obj.GetComponent<UILabel>().color = new Color(0, 0.37f, 1f);
        }
        else
        {
            obj.GetComponent<UILabel>().color = new Color(1f, 0.26f, 0.79f);
        }

        o.GetComponent<PortraitController>().loadPortraitWithId(iconId, sex, (int)iconId);

        // tips
        obj = o.transform.FindChild("Label Friend Tips").gameObject;
        // Example: a 14-character tip becomes its first 10 characters plus "..."; tips of 10
        // characters or fewer stay whole.
        if (tips.Length > TIPS_SUB_NUM)
        {
            tips = tips.Substring(0, TIPS_SUB_NUM) + "...";
        }
        obj.GetComponent<UILabel>().text = tips;

        string lvtexture = string.Empty;
        int textureLv = 0;
        GameMain.instance.GetLevelTextures(level, ref lvtexture, ref textureLv);

        // Shows up to five level icons: a texture count of 3 enables lv1 to lv3 with lvtexture and
        // disables lv4 and lv5, while 7 is capped to 5 and enables all of them.
        textureLv = textureLv > 5 ? 5 : textureLv;
        for (int index = 1; index < textureLv + 1; index++)
        {
            obj = o.transform.FindChild("lv" + index).gameObject;
            obj.GetComponent<UISlicedSprite>().spriteName = lvtexture;
            obj.GetComponent<UISlicedSprite>().enabled = true;
        }

        for (int index = textureLv + 1; index < 6; index++)
        {
            obj = o.transform.FindChild("lv" + index).gameObject;
            obj.GetComponent<UISlicedSprite>().enabled = false;
        }

        // attention
        obj = o.transform.FindChild("Label Friend Attention").gameObject;
        obj.GetComponent<UILabel>().text = LanguageUtil.getText(LanguageKey.popularity) +  attention.ToString();

        // Followed players get the delete text and a hidden attention button; everyone else gets
        // the add text and a visible button.
        if (HasRelation(name, CreateSocialityList.SocialityRelation.SR_Attention))
        {
            o.GetComponent<SocialityItem>().SetAttentionText(LanguageUtil.getText(LanguageKey.friend_delete));
            o.GetComponent<SocialityItem>().m_btn_attention.SetActive(false);
        }
        else
        {
            o.GetComponent<SocialityItem>().SetAttentionText(LanguageUtil.getText(LanguageKey.friend_add));
            o.GetComponent<SocialityItem>().m_btn_attention.SetActive(true);
        }

        // Rows are greyed while their player is offline and set back to white once online.
        if (online == (byte)0)
        {
            o.transform.FindChild("background").GetComponent<UISlicedSprite>().color = Color.gray;
        }
        else
        {
            o.transform.FindChild("background").GetComponent<UISlicedSprite>().color = Color.white;
        }
    }

    public void MakeSociatyItem(int sex, string name, byte level, string tips, uint attention, byte online,uint iconId)
    {
        // Skips entries the sex filter rejects. A name already shown is refilled in place without
        // moving; otherwise a new prefab row is placed one step below the previous new row and
        // registered under its name.
        if ((showSex != 2) && (sex != showSex))
        {
            return;
        }
        if (socialityItemDic.ContainsKey(name))
        {
            FillSocialityItem(socialityItemDic[name], sex, name, level, tips, attention, online, iconId);
        }
        else
        {
            SetNewPos();
            GameObject o = (GameObject)Instantiate(ResManager.Load("Prefabs/Prefab_Items/SocialityListItem"));
            o.name = "ListItem" + attentionCountIndex;
            o.transform.parent = GameObject.Find("Panel_Friend_List").transform;
            o.transform.localScale = new Vector3(1, 1, 1);
            o.transform.localPosition = pos;
            attentionCountIndex++;

            FillSocialityItem(o, sex, name, level, tips, attention, online, iconId);

            socialityItemDic.Add(name, o);
        }
    }

    /// <summary>
    /// Refresh-only counterpart to MakeSociatyItem: a name with no row is ignored instead of being
    /// added.
    /// </summary>
    public void UpdateSociatyItem(int sex, string name, byte level, string tips, uint attention, byte online, uint iconId)
    {
        if ((showSex != 2) && (sex != showSex))
        {
            return;
        }
        if (socialityItemDic.ContainsKey(name))
        {
            FillSocialityItem(socialityItemDic[name], sex, name, level, tips, attention, online, iconId);
        }
    }

    /// <summary>
    /// Only switches the attention text to match the current relation; the button's visibility
    /// stays as FillSocialityItem last set it.
    /// </summary>
    public void DelItemAttention(string name)
    {
        if (socialityItemDic.ContainsKey(name))
        {
            GameObject o = socialityItemDic[name];
            if (HasRelation(name, CreateSocialityList.SocialityRelation.SR_Attention))
            {
                o.GetComponent<SocialityItem>().SetAttentionText(LanguageUtil.getText(LanguageKey.friend_delete));
            }
            else
            {
                o.GetComponent<SocialityItem>().SetAttentionText(LanguageUtil.getText(LanguageKey.friend_add));
            }
        }
    }

    public class IcpIntroduceSocAttention : IComparer<IntroduceSocialityInfo>
    {
        public int Compare(IntroduceSocialityInfo x, IntroduceSocialityInfo y)
        {
            // Negating CompareTo puts the higher attention first.
            return -x.attention.CompareTo(y.attention);
        }
    }

    public class IcpIntroduceSocLevel : IComparer<IntroduceSocialityInfo>
    {
        public int Compare(IntroduceSocialityInfo x, IntroduceSocialityInfo y)
        {
            // Negating CompareTo puts the higher level first.
            return -x.level.CompareTo(y.level);
        }
    }

    public class IcpDanceSocTime : IComparer<SocialityInfo>
    {
        public int Compare(SocialityInfo x, SocialityInfo y)
        {
            // Negating CompareTo puts the larger dancedTime first.
            return -x.dancedTime.CompareTo(y.dancedTime);
        }
    }

    public class IcpFansTime : IComparer<SocialityInfo>
    {
        public int Compare(SocialityInfo x, SocialityInfo y)
        {
            // Negating CompareTo puts the larger passedTime first.
            return -x.passedTime.CompareTo(y.passedTime);
        }
    }

    /// <summary>
    /// By the time of the last mail with the player (csFriendLib), latest first; no mail counts as 0.
    /// </summary>
    public class IcpTalkTime : IComparer<SocialityInfo>
    {
        public int Compare(SocialityInfo x, SocialityInfo y)
        {
            return -LastTalkTime(x.name).CompareTo(LastTalkTime(y.name));
        }

        static uint LastTalkTime(string name)
        {
            List<csFriendLib.Mail> mails;
            if (csFriendLib.getInstance().m_mailDic.TryGetValue(name, out mails) && mails.Count > 0)
            {
                return mails[mails.Count - 1].m_ticker;
            }
            return 0;
        }
    }

    public class IcpAttetionOnlineLevel : IComparer<SocialityInfo>
    {
        public int Compare(SocialityInfo x, SocialityInfo y)
        {
            // Descending by online, then by level; for example, x online 0 and y online 1 give 1,
            // so x sorts after y.
            return x.online != y.online ? y.online - x.online : y.level - x.level;
        }
    }

    /// <summary>
    /// Removes one row and moves every row lying lower (smaller y) up one step, so the column stays
    /// contiguous; an unknown name does nothing.
    /// </summary>
    public void DelItem(string name)
    {
        if (socialityItemDic.ContainsKey(name))
        {
            GameObject del = socialityItemDic[name];
            float localY = del.transform.localPosition.y;
            foreach (GameObject small in socialityItemDic.Values)
            {
                if (localY > small.transform.localPosition.y)
                {
                    UpItemPos(small);
                }
            }

            Destroy(socialityItemDic[name]);

            socialityItemDic.Remove(name);
        }
    }

    private void ResetUI()
    {
        // Returns the scroll panel to its start, then shows only the sort buttons that fit the
        // list: fans and attention2 for attention and fans, the attention and level sorts for
        // introduce, talked and played for the recent lists, and none otherwise.
        UIDraggablePanel draggablePanel = GameObject.Find("Panel_Friend_List").GetComponent<UIDraggablePanel>();
        draggablePanel.ResetPosition();

        if (curListType == SoclialityListType.LT_ATTENTION || curListType == SoclialityListType.LT_FANS)
        {
            GameObject.Find("TopButton").transform.FindChild("btn_sortByAttention").gameObject.SetActiveRecursively(false);
            GameObject.Find("TopButton").transform.FindChild("btn_sortByLevel").gameObject.SetActiveRecursively(false);
            GameObject.Find("TopButton").transform.FindChild("btn_talked").gameObject.SetActiveRecursively(false);
            GameObject.Find("TopButton").transform.FindChild("btn_played").gameObject.SetActiveRecursively(false);
            GameObject.Find("TopButton").transform.FindChild("btn_fans").gameObject.SetActiveRecursively(true);
            GameObject.Find("TopButton").transform.FindChild("btn_attention2").gameObject.SetActiveRecursively(true);
        }
        else
            if (curListType == SoclialityListType.LT_INTRODUCE)
            {
                GameObject.Find("TopButton").transform.FindChild("btn_fans").gameObject.SetActiveRecursively(false);
                GameObject.Find("TopButton").transform.FindChild("btn_attention2").gameObject.SetActiveRecursively(false);
                GameObject.Find("TopButton").transform.FindChild("btn_talked").gameObject.SetActiveRecursively(false);
                GameObject.Find("TopButton").transform.FindChild("btn_played").gameObject.SetActiveRecursively(false);
                GameObject.Find("TopButton").transform.FindChild("btn_sortByAttention").gameObject.SetActiveRecursively(true);
                GameObject.Find("TopButton").transform.FindChild("btn_sortByLevel").gameObject.SetActiveRecursively(true);
            }
            else
                if (curListType == SoclialityListType.LT_RECENT_CHAT || curListType == SoclialityListType.LT_RECENT_DANCE)
                {
                    GameObject.Find("TopButton").transform.FindChild("btn_fans").gameObject.SetActiveRecursively(false);
                    GameObject.Find("TopButton").transform.FindChild("btn_attention2").gameObject.SetActiveRecursively(false);
                    GameObject.Find("TopButton").transform.FindChild("btn_talked").gameObject.SetActiveRecursively(true);
                    GameObject.Find("TopButton").transform.FindChild("btn_played").gameObject.SetActiveRecursively(true);
                    GameObject.Find("TopButton").transform.FindChild("btn_sortByAttention").gameObject.SetActiveRecursively(false);
                    GameObject.Find("TopButton").transform.FindChild("btn_sortByLevel").gameObject.SetActiveRecursively(false);
                }
                else
                {
                    GameObject.Find("TopButton").transform.FindChild("btn_fans").gameObject.SetActiveRecursively(false);
                    GameObject.Find("TopButton").transform.FindChild("btn_attention2").gameObject.SetActiveRecursively(false);
                    GameObject.Find("TopButton").transform.FindChild("btn_talked").gameObject.SetActiveRecursively(false);
                    GameObject.Find("TopButton").transform.FindChild("btn_played").gameObject.SetActiveRecursively(false);
                    GameObject.Find("TopButton").transform.FindChild("btn_sortByAttention").gameObject.SetActiveRecursively(false);
                    GameObject.Find("TopButton").transform.FindChild("btn_sortByLevel").gameObject.SetActiveRecursively(false);
                }
    }
}


/// <summary>
/// Panel component that moves the local character to (1000, 1000, 1000) when it starts.
/// </summary>
public class EnterFriendPanel : MonoBehaviour
{
    private GameObject stage;

    protected static EnterFriendPanel sInstance = null;

    /// <summary>
    /// Found with FindObjectOfType on first use and cached, like CreateSocialityList.instance.
    /// </summary>
    public static EnterFriendPanel instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType(typeof(EnterFriendPanel)) as EnterFriendPanel;
            }
            return sInstance;
        }
    }

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        GameObject player = GameMain.instance.m_localCharGameObject;
        if (player)
        {
            player.transform.localPosition = new Vector3(1000f, 1000f, 1000f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDisable()
    {
        // The double negation applies Unity's object truth test, which is false for a null or
        // already destroyed object.
        if (!!this.stage)
        {
            Destroy(this.stage);
        }
    }

    void Destroy()
    {
    }
}
