/*
 * Holds the one profile that the personal center shows, as a single shared instance. load resets
 * it, records whether the profile is the local account's own or a followed player's, shows a
 * waiting panel and requests the profile by guid. receiveData later fills the fields from the
 * reply buffer in a fixed read order. When the personal center panel is showing, receiveData also
 * writes the values into pInfoController and the guest slots. It then builds or adjusts the 3D
 * avatar and re-initialises the left buttons, info and album controllers. The static Handle
 * methods take later server replies for flowers, rename, tips, mood and impressions, and update
 * the saved local account and the open panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class pDataLib
{

    /// <summary>
    /// Item the viewer must own before pInfoController.OnClickFlower sends flowers.
    /// </summary>
    public static uint ITEM_FLOWER_ID = 30010004;

    /// <summary>
    /// clear resets these profile fields, and receiveData overwrites most of them from the reply;
    /// receiveData does not set m_channel.
    /// </summary>
    public uint m_guid = 0;
    public string m_channel;
    public int m_portraitId = 0;
    public byte m_gender = 0;
    public byte m_level = 0;
    public string m_location;
    /// <summary>
    /// After receiveData, zero means the player is online now, and any other value goes to TimeUtil
    /// as a past time. clear sets it to -1 so a reset profile does not read as online.
    /// </summary>
    public int m_lastLoginTime;
    public int m_curChannelId = 0;
    public string m_name;
    public long m_exp = 0;
    public string m_tips;
    public int m_danceValue = 0;
    /// <summary>
    /// Stage id; receiveData shows a stage name only when this is above zero, looked up in
    /// mpDataLib's stage table.
    /// </summary>
    public int m_pushmapProgressId;
    public string m_band;
    public string m_mate;
    public uint m_attention = 0;
    public uint m_pop = 0;
    public string m_mood;
    public string m_avatarItems;
    public string m_wishes;
    public int m_dancingSkill = 0;
    public List<Guest> m_guestList = new List<Guest>();
    public List<Impress> m_impressList = new List<Impress>();
    /// <summary>
    /// m_isSelf and m_isFriend choose which buttons pInfoController.init shows and which avatar
    /// branch receiveData takes; load sets them before the request goes out.
    /// </summary>
    public bool m_isSelf = false;
    public bool m_isFriend = false;
    /// <summary>
    /// clear does not touch this; load sets it right after clear, and pGuestController passes the
    /// current value on, so visiting a guest keeps the same mode.
    /// </summary>
    public bool m_openFromLobby = false;

    /// <summary>
    /// Created on the first getInstance call and then kept, so every controller and handler reads
    /// and writes the same profile.
    /// </summary>
    private static pDataLib sInstance = null;
    public static pDataLib getInstance()
    {
        if (sInstance == null)
        {
            sInstance = new pDataLib();
        }
        return sInstance;
    }

    /// <summary>
    /// Resets the profile fields and both flags before a new load, so a partial reply cannot show
    /// the previous player's data. The stage goes to the first stage id. The impress list and
    /// m_openFromLobby are left as they are; receiveData clears the impress list itself.
    /// </summary>
    public void clear()
    {
        m_isSelf = false;
        m_isFriend = false;
        m_guid = 0;
        m_channel = string.Empty;
        m_portraitId = 0;
        m_gender = 0;
        m_level = 0;
        m_location = string.Empty;
        m_lastLoginTime = -1;
        m_curChannelId = 0;
        m_name = string.Empty;
        m_exp = 0;
        m_tips = string.Empty;
        m_danceValue = 0;
        m_pushmapProgressId = mpDataLib.FIRST_STAGE_ID;
        m_band = string.Empty;
        m_mate = string.Empty;
        m_attention = 0;
        m_pop = 0;
        m_mood = string.Empty;
        m_avatarItems = string.Empty;
        m_wishes = string.Empty;
        m_dancingSkill = 0;
        m_guestList.Clear();
    }

    /// <summary>
    /// Does nothing until MallProxy is initialised. Otherwise it shows a waiting panel with a 30
    /// second limit, resets the data and sends the request, and receiveData handles the reply. The
    /// self test compares the nickname, not the guid, with the default local account.
    /// </summary>
    public void load(string name, uint guid, bool openFromLobby)
    {
        if (!MallProxy.Instance.IsInit)
        {
            return;
        }

        PanelManager.instance.showWaitingPanel(LanguageUtil.getText(new string[] { "loading" }), 30.0f, null, string.Empty);
        clear();
        m_openFromLobby = openFromLobby;
        m_name = name;

        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        if (name.Equals(account.m_nickName))
        {
            m_isSelf = true;
        }
        else
        {
            // Friend here means the local player has an attention relation to this name.
            m_isFriend = CreateSocialityList.HasRelation(m_name, CreateSocialityList.SocialityRelation.SR_Attention);
            PluginUtil.LogEvent("space_visit_friend", new object[0]);
        }
        ProNetWorkMsg.ReqPersonalInfo(guid);
    }

    /// <summary>
    /// One visitor entry; m_visitTime is both the sort key and the value shown as time passed since
    /// the visit.
    /// </summary>
    public class Guest
    {
        public uint m_guid;
        public string m_name;
        public int m_portraitId;
        public byte m_gender;
        public int m_visitTime;
    }

    public class Impress
    {
        public uint m_guid;
        public string m_name;
        public string m_impress;
    }

    /// <summary>
    /// The reads must follow the server's field order exactly, because adding or moving one read
    /// shifts every later field. Band and mate are not in the message and get fixed localized text.
    /// </summary>
    public void receiveData(LorbeVioBuffer msg)
    {
        msg.getUInt32(ref m_guid);
        msg.getString(ref m_name);
        msg.getString(ref m_tips);
        msg.getInt32(ref m_portraitId);
        msg.getUInt32(ref m_attention);
        msg.getInt8(ref m_gender);
        msg.getInt8(ref m_level);
        msg.getInt64(ref m_exp);
        msg.getUInt32(ref m_pop);
        m_band = LanguageUtil.getText(new string[] { "band_none" });
        m_mate = LanguageUtil.getText(new string[] { "single_noble" });
        msg.getString(ref m_mood);
        msg.getString(ref m_avatarItems);
        msg.getString(ref m_wishes);

        // Dance skill arrives as a ';'-separated string and only the first part is used, so "85;3"
        // gives 85. An empty string or the literal two quotes leaves the value at 0 from clear.
        string danceSkill = string.Empty;
        msg.getString(ref danceSkill);
        if (!string.IsNullOrEmpty(danceSkill) && danceSkill != "''")
        {
            string[] skillValues = danceSkill.Split(new char[] { ';' });
            m_dancingSkill = int.Parse(skillValues[0]);
        }

        msg.getInt32(ref m_lastLoginTime);
        msg.getInt32(ref m_curChannelId);
        msg.getString(ref m_location);
        msg.getInt32(ref m_pushmapProgressId);

        // Every guest entry is read even when it is dropped, so the buffer stays aligned. Entries
        // with the local account's guid are left out, so the viewer does not appear as their own
        // visitor.
        int count = 0;
        msg.getInt32(ref count);
        m_guestList.Clear();
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        for (int i = 0; i < count; i++)
        {
            Guest guest = new Guest();
            msg.getUInt32(ref guest.m_guid);
            msg.getString(ref guest.m_name);
            msg.getInt32(ref guest.m_portraitId);
            msg.getInt8(ref guest.m_gender);
            msg.getInt32(ref guest.m_visitTime);
            if (guest.m_guid != account.m_guid)
            {
                m_guestList.Add(guest);
            }
        }

        // Newest visit first. Equal times compare as equal, so ties have no fixed order.
        m_guestList.Sort(delegate(Guest guest1, Guest guest2)
        {
            return guest2.m_visitTime.CompareTo(guest1.m_visitTime);
        });
       
        // Impressions keep the server's order and are not filtered.
        int impressCount = 0;
        msg.getInt32(ref impressCount);
        m_impressList.Clear();
        for (int i = 0; i < impressCount; i++)
        {
            Impress imp = new Impress();
            msg.getUInt32(ref imp.m_guid);
            msg.getString(ref imp.m_name);
            msg.getString(ref imp.m_impress);
            m_impressList.Add(imp);
        }

        // The labels are written only while the personal center panel is up; the avatar and
        // controller steps after this block run either way.
        if (PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew"))
        {
            PanelManager.instance.HidePanel("WaitingPanel");
            pInfoController infoController = pMainController.sInstance.m_infoController;
            // Shows m_pop on the flower button, the same label that HandleFlowers later overwrites
            // with the new count.
            infoController.m_flowerButton.GetComponentInChildren<UILabel>().text = m_pop.ToString();

            // For the own profile the icon comes from the local account's portrait and photo, not
            // from the portrait id in the reply.
            if (m_isSelf)
            {
                infoController.GetComponent<PortraitController>().changeIcon(m_gender, account.m_portraitId, account.m_photoName);
            }
            else
            {
                infoController.GetComponent<PortraitController>().loadPortraitWithId(m_guid, m_gender, m_portraitId);
            }

            // Any gender value besides the two handled ones hides the sprite.
            if (m_gender == (byte)ProtoProject.Gender.GENDER_MALE)
            {
                infoController.m_genderSprite.enabled = true;
                infoController.m_genderSprite.spriteName = "boy";
            }
            else if (m_gender == (byte)ProtoProject.Gender.GENDER_FAMELE)
            {
                infoController.m_genderSprite.enabled = true;
                infoController.m_genderSprite.spriteName = "girl";
            }
            else
            {
                infoController.m_genderSprite.enabled = false;
            }

            // Online players also get their channel label, built as group name, a dash, then
            // channel name, from m_curChannelId.
            if (m_lastLoginTime == 0)
            {
                infoController.m_lastLoginTime.text = LanguageUtil.getText(new string[] { "online_at_present" });
                chnChannel.Channel channel = chnChannel.instance.channelById(m_curChannelId);
                infoController.m_channelLabel.text = channel.m_group.m_name + " - " + channel.m_name;
            }
            else
            {
                infoController.m_lastLoginTime.text = TimeUtil.GetFormattedPassedTime(m_lastLoginTime);
            }

            msg.getInt32(ref m_curChannelId);

            infoController.m_nameLabel.text = m_name;
            infoController.m_levelLabel.text = m_level.ToString();
            // Shows experience as current over the level's maximum, for example 350/1000.
            infoController.m_expLabel.text = m_exp.ToString() + "/" + ExpConfig.GetCurrentLevelMaxExp(m_level).ToString();
            infoController.m_tipsLabel.text = m_tips;
            infoController.m_statsTitleLabel.text = LanguageUtil.getText(new string[] { "personal_info_stats" });
            // Four lines in fixed order: dance skill, stage name, band and mate, each indented by
            // four spaces.
            infoController.m_statsLabel.text = "    " + m_dancingSkill + "\n    " + ((m_pushmapProgressId > 0) ? mpDataLib.getInstance().m_stageDic[(uint)m_pushmapProgressId].m_name : string.Empty) + "\n    " + m_band + "\n    " + m_mate;
            infoController.m_linesGO.SetActive(true);

            // Fills the slots in order with the newest visitors, and slots past the end of the
            // list get null, which shows an empty frame. With 3 guests and 5 slots, slots 0 to 2
            // show guests and 3 and 4 are blank; guests beyond the slot count are not shown.
            int count2 = 0;
            foreach (pGuestController guestController in infoController.m_guestControllers)
            {
                if (count2 < infoController.m_guestControllers.Length)
                {
                    if (count2 < m_guestList.Count)
                    {
                        guestController.init(m_guestList[count2]);
                    }
                    else
                    {
                        guestController.init(null);
                    }
                    ++count2;
                }
                else
                {
                    break;
                }
            }
        }

        // Outside the lobby the viewed avatar is always built. From the lobby, another player's
        // profile hides the local character and builds theirs. The own profile reuses the local
        // character and only adds a MouseLook so it can be turned horizontally.
        if (!m_openFromLobby)
        {
            pMainController.SetAvatar(m_avatarItems, m_gender);
        }
        else if (!m_isSelf)
        {
            GameMain.instance.m_localCharGameObject.SetActive(false);
            pMainController.SetAvatar(m_avatarItems, m_gender);
        }
        else
        {
            MouseLook mouseLook = GameMain.instance.m_localCharGameObject.GetComponent<CharacterData>().GetPlayerModel().AddComponent<MouseLook>();
            mouseLook.axes = MouseLook.RotationAxes.MouseX;
            mouseLook.setRange(0, 0.5f);
        }

        // Runs after the flags and data are set, so button visibility and tabs match the loaded
        // profile.
        pMainController.sInstance.m_leftButtons.init();
        pMainController.sInstance.m_infoController.init();
        pMainController.sInstance.m_albumController.init();
    }

    /// <summary>
    /// Reply after sending flowers: reads the sender name and then the new count, and puts the
    /// count on the flower button while the panel is showing.
    /// </summary>
    public static void HandleFlowers(LorbeVioBuffer msg)
    {
        string fromPlayerName = string.Empty;
        uint flowerLeave = 0;
        msg.getString(ref fromPlayerName);
        msg.getUInt32(ref flowerLeave);
        PanelManager.instance.ShowBottomTips(LanguageUtil.getText(new string[] { "gift_flower_success" }));
        if (PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew"))
        {
            pMainController.sInstance.m_infoController.m_flowerButton.GetComponentInChildren<UILabel>().text = flowerLeave.ToString();
        }
    }

    /// <summary>
    /// On success, saves to the local account the name that OnClickOK already put into pDataLib. On
    /// failure, sets the name label back to the saved nickname if the own profile is showing.
    /// Either way the waiting panel is closed and NameUpdated carries the result.
    /// </summary>
    public static void HandleRename(bool successed)
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        if (successed)
        {
            account.m_nickName = getInstance().m_name;
            dLocalAccountList.getInstance().save();
        }
        else
        {
            if (PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew") && sInstance.m_isSelf)
            {
                pMainController.sInstance.m_infoController.m_nameLabel.text = account.m_nickName;
            }
        }

        if (PanelManager.instance.IsPanelShowing("WaitingPanel"))
        {
            PanelManager.instance.HidePanel("WaitingPanel");
        }
        // The profile's older content (PersonalInfoContentController) keeps or takes back its name.
        EventCenter.Instance.DispatchEvent("NameUpdated", null, successed);
    }

    /// <summary>
    /// Writes the new tips straight into the saved local account. pDataLib and the label are
    /// updated only when the own profile is open, and the waiting panel is closed only in that case
    /// too.
    /// </summary>
    public static void HandleChangeTips(LorbeVioBuffer msg)
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        msg.getString(ref account.m_tips);
        dLocalAccountList.getInstance().save();
        if (PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew") && sInstance.m_isSelf)
        {
            getInstance().m_tips = account.m_tips;
            pMainController.sInstance.m_infoController.m_tipsLabel.text = account.m_tips;
            if (PanelManager.instance.IsPanelShowing("WaitingPanel"))
            {
                PanelManager.instance.HidePanel("WaitingPanel");
            }
        }
    }

    public static void HandleChangeMood(LorbeVioBuffer msg)
    {
        string newmood = string.Empty;
        msg.getString(ref newmood);
        if (string.IsNullOrEmpty(newmood))
        {
            return;
        }

        if (PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew") && sInstance.m_isSelf)
        {
        }
    }

    /// <summary>
    /// Reads the result code, impression and name in that order and logs them. While the personal
    /// center panel is open, codes 1 to 4 each show their own localized tip, and other codes show
    /// nothing.
    /// </summary>
    public static void HandleImpress(LorbeVioBuffer msg)
    {
        byte ret = 0;
        string impress = string.Empty;
        string name = string.Empty;
        msg.getInt8(ref ret);
        msg.getString(ref impress);
        msg.getString(ref name);
        Debug.Log("Result:" + ret + ", Impress:" + impress + ", Name:" + name);
        if (!PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew"))
        {
            return;
        }

        switch (ret)
        {
            case 1:
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText(new string[] { "discuss_success" }));
                break;
            case 2:
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText(new string[] { "discuss_exceed_limit" }));
                return;
            case 3:
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText(new string[] { "discuss_fail_friend" }));
                return;
            case 4:
                PanelManager.instance.ShowBottomTips(LanguageUtil.getText(new string[] { "discuss_fail_repeat" }));
                return;
            default:
                break;
        }
    }
}
