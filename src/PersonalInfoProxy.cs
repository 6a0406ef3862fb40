/*
 * Holds the shared profile data for the person being viewed and fills it from server messages.
 * UpdatePersonalInfo records who is viewed and whether it is the local player, and
 * OnReceivePersonalInfo reads one profile message in a fixed field order into PersonalInfo. While
 * reading, it splits packed strings into moods, an outfit and a wish list, builds the viewed
 * person's 3D model from the outfit, and tells whichever profile panel is open to refresh.
 * Handle_Flowers updates the flower count when the message is for the person shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PersonalInfoProxy
{
    private static PersonalInfoProxy instance;

    public static PersonalInfoProxy Instance
    {
        // Created on first use; there is one instance for the whole program.
        get { return instance ?? (instance = new PersonalInfoProxy()); }
    }

    public string PersonName;
    public bool IsSelf;
    public string LastPanelName;
    public PersonalSocialityInfo PersonalInfo = new PersonalSocialityInfo();

    private PersonalInfoProxy() { }

    public void UpdatePersonalInfo(string name, string lastPanelName = null)
    {
        PersonName = name;
        LastPanelName = lastPanelName;
        // IsSelf compares the name exactly with the local character name.
        IsSelf = name.Equals(GameMain.instance.GetLocalRoleData().char_name);
    }

    /// <summary>
    /// Fields are read in the order the message carries them, so adding or moving a field here must
    /// match the sender.
    /// </summary>
    public void OnReceivePersonalInfo(ref LorbeVioBuffer msg)
    {
        // temp refers to the same object as PersonalInfo, so every read fills the shared profile.
        var temp = PersonalInfo;
        msg.getUInt32(ref temp.guid);
        msg.getString(ref temp.name);
        msg.getString(ref temp.tips);
        msg.getInt32(ref temp.iconId);
        msg.getUInt32(ref temp.attention);
        msg.getInt8(ref temp.sex);
        msg.getInt8(ref temp.level);
        msg.getUInt32(ref temp.pop);
        // The mate text is always the same localized value; no mate field is read from the
        // message.
        temp.mate = LanguageUtil.getText ("single_noble");
        string mood = string.Empty;
        msg.getString(ref mood);
        SetMood(mood);
        string currentItemList = string.Empty;
        msg.getString(ref currentItemList);
        SetAvatar(currentItemList, temp.sex);
        string wishItemList = string.Empty;
        msg.getString(ref wishItemList);
        SetWish(wishItemList);

        int num = 0;
        msg.getInt32(ref num);
        // Both lists are cleared first so a count of zero leaves them empty instead of keeping the
        // previous person's entries.
        temp.vistorList.Clear();
        for (int i = 0; i < num; i++)
        {
            VistorInfo t = new VistorInfo();
            msg.getUInt32(ref t.guid);
            msg.getString(ref t.name);
            msg.getInt32(ref t.iconId);
            msg.getInt8(ref t.sex);
            msg.getInt32(ref t.time);
            temp.vistorList.Add(t);
        }

        num = 0;
        msg.getInt32(ref num);
        temp.impressList.Clear();
        for (int i = 0; i < num; i++)
        {
            ImpressInfo t = new ImpressInfo();
            msg.getUInt32(ref t.guid);
            msg.getString(ref t.name);
            msg.getString(ref t.impress);
            temp.impressList.Add(t);
        }

        // Only an open profile panel is told to rebuild; if neither panel is showing, the data is
        // just stored.
        if (PanelManager.instance.IsPanelShowing("PersonalCenterPanel"))
        {
            pMananger.instance.CreateRoleInfo();
        }
        else if (PanelManager.instance.IsPanelShowing("Friend Panel"))
        {
            GameMain.instance.AddOtherAvatar();
        } 
    }

    private void SetMood(string moodTemp)
    {
        // All four mood fields are reset, so a string with no entries or more than two entries
        // leaves them empty.
        PersonalInfo.mood1 = string.Empty;
        PersonalInfo.moodTime1 = string.Empty;
        PersonalInfo.mood2 = string.Empty;
        PersonalInfo.moodTime2 = string.Empty;
        if (moodTemp != string.Empty)
        {
            // Empty pieces are dropped, so "a,0;;" counts as one entry.
            string[] allMoods = moodTemp.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if ((allMoods.Length == 1) && (allMoods[0] != string.Empty))
            {
                string moodTime;
                PersonalInfo.mood1 = ParseMood(allMoods[0], out moodTime);
                PersonalInfo.moodTime1 = moodTime;
            }
            else if (allMoods.Length == 2)
            {
                if (allMoods[1] != string.Empty)
                {
                    string moodTime;
                    PersonalInfo.mood1 = ParseMood(allMoods[1], out moodTime);
                    PersonalInfo.moodTime1 = moodTime;
                }
                if (allMoods[0] != string.Empty)
                {
                    string moodTime;
                    PersonalInfo.mood2 = ParseMood(allMoods[0], out moodTime);
                    PersonalInfo.moodTime2 = moodTime;
                }
            }
        }
    }

    // An entry is "text,seconds"; the text ends at the last comma and the seconds are Unix time,
    // so 86400 gives 1970.01.02. Without a valid time the whole entry is the text and the date is empty.
    internal static string ParseMood(string entry, out string moodTime)
    {
        int comma = entry.LastIndexOf(',');
        int seconds = 0;
        // The number after the last comma is counted from the Unix epoch with no local time-zone
        // shift.
        bool hasTime = comma >= 0 && int.TryParse(entry.Substring(comma + 1), out seconds);
        moodTime = hasTime ? new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(seconds).ToString("yyyy.MM.dd") : string.Empty;
        return hasTime ? entry.Substring(0, comma) : entry;
    }

    private void SetAvatar(string equipItems, byte sex)
    {
        // The earlier model is destroyed first; when equipItems is empty no new model is built.
        if (GameMain.instance.m_otherCharGameObject != null)
        {
            GameObject.Destroy(GameMain.instance.m_otherCharGameObject);
        }

        CharacterData playerData = null;

        Role currentRole = new Role();
        currentRole.sex = sex;

        if (equipItems != string.Empty)
        {
            string[] temp = equipItems.Split(new[] { ";" }, StringSplitOptions.None);
            foreach (string item in temp)
            {
                if (item != string.Empty)
                {
                    // A suit is expanded into its parts, and each part goes into its own slot.
                    if (AssetData.GetRealItemType(uint.Parse(item)) == InventoryClothesType.Suit)
                    {//如果是套装
                        List<uint> itemList = SuitConfig.GetSuitData(uint.Parse(item));
                        foreach (uint i in itemList)
                        {
                            SetAvatarItem(AssetData.GetRealItemType(i), i, ref currentRole);
                        }
                    }
                    else
                    {
                        // Items are applied in order, so a later item of the same type replaces an
                        // earlier one.
                        SetAvatarItem(AssetData.GetRealItemType(uint.Parse(item)), uint.Parse(item), ref currentRole);
                    }
                }
            }
            // Builds the model from the filled Role and stores it in m_otherCharGameObject.
            GameMain.instance.UpdateCharacterData(ref GameMain.instance.m_otherCharGameObject, ref currentRole, ref playerData);

            GameMain.instance.m_otherCharGameObject.transform.localPosition = new Vector3(-0.5f, -0.05f, 0);

            Animation thisAnimation = GameMain.instance.m_otherCharGameObject.GetComponentInChildren<Animation>() as Animation;
            if (null != thisAnimation)
            {
                string defaultAction = GameDefine.GetGameDefine(1);
                // The define holds ';'-separated animation names, and the sex value picks the
                // entry, so there must be one for each sex value used.
                string[] actions = defaultAction.Split(new[] { ';' });
                thisAnimation.Play(actions[sex], PlayMode.StopAll);

                thisAnimation.wrapMode = WrapMode.Loop;
            }
        }
    }

    private void SetAvatarItem(InventoryClothesType curType, uint itemID, ref Role newRole)
    {
        // Types with no case here are left off the model.
        switch (curType)
        {
            case (InventoryClothesType.Hair):
                newRole.hair_item_id = itemID;
                break;
            case (InventoryClothesType.Face):
                newRole.face_item_id = itemID;
                break;
            case (InventoryClothesType.Clothes):
                newRole.cloth_item_id = itemID;
                break;
            case (InventoryClothesType.Trousers):
                newRole.trouses_item_id = itemID;
                break;
            case (InventoryClothesType.Shose):
                newRole.shoes_item_id = itemID;
                break;
            case (InventoryClothesType.Wing):
                newRole.wing_item_id = itemID;
                break;
            case (InventoryClothesType.LeftInHand):
                newRole.leftstaff_item_id = itemID;
                break;

            case (InventoryClothesType.Mask):
                newRole.mask_item_id = itemID;
                break;
            case (InventoryClothesType.Stockings):
                newRole.stockings_item_id = itemID;
                break;
            case (InventoryClothesType.BodyEffect):
                newRole.bodyEffect_item_id = itemID;
                break;
            case (InventoryClothesType.FootEffect):
                newRole.footEffect_item_id = itemID;
                break;
            case (InventoryClothesType.WristEffect):
                newRole.wristEffect_item_id = itemID;
                break;
            case (InventoryClothesType.RightInHand):
                newRole.rightstaff_item_id = itemID;
                break;
            case (InventoryClothesType.UpHead):
                newRole.uphead_item_id = itemID;
                break;
            case (InventoryClothesType.Shoulder):
                newRole.shoulder_item_id = itemID;
                break;
            case (InventoryClothesType.Hand):
                newRole.hand_item_id = itemID;
                break;
        }
    }

    private void SetWish(string wishTemp)
    {
        PersonalInfo.wishList.Clear();
        if (wishTemp != string.Empty)
        {
            string[] temp = wishTemp.Split(new[] { ";" }, StringSplitOptions.None);
            foreach (string item in temp)
            {
                if (item == string.Empty)
                {
                    continue;
                }
                // Ids are shop item keys; null entries are not added to the wish list.
                AssetData tempAD = GameMain.instance.m_localGameData.allShopItemList[Convert.ToUInt32(item)];
                if (tempAD != null)
                {
                    PersonalInfo.wishList.Add(tempAD);
                }
            }
        }
    }
    
    public void Handle_Flowers(ref LorbeVioBuffer msg)
    {
        string tempname = string.Empty;
        msg.getString(ref tempname);
        // The count is read only when the message is for the person currently held; otherwise the
        // rest of the message is not read.
        if (tempname.Equals(PersonalInfo.name))
        {
            msg.getUInt32(ref PersonalInfo.pop);
        }

        //刷新个人中心以显示鲜花
        if (PanelManager.instance.IsPanelShowing("PersonalCenterPanelNew"))
        {
            pMananger.instance.CreateRoleInfo();
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("gift_flower_success"));
        }
    }
}
