/*
 * Loads suit definitions from an XML text asset into a static table, with one item id per clothing
 * slot. The table is keyed by the suit id as a string. GetSuitData flattens a suit into its
 * non-zero item ids in a fixed slot order, and the other lookups build on that list. GetSuitTypes
 * and GetSuitItemTypes key those ids by item type, and UpdateRole copies a suit's parts into a
 * role's slot fields. The default-suit helpers choose between two fixed suit ids by sex. The table
 * starts empty, so LoadConfig has to run before any lookup.
 */
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class SuitConfig
{
    /// <summary>
    /// One item id per slot, with 0 meaning the slot is empty; GetSuitData skips zeros.
    /// </summary>
    private class SuitData
    {
        public uint iSuitID;
        public uint iShoseID;
        public uint iBodyDownID;
        public uint iBodyUpID;
        public uint iFaceID;
        public uint iHairID;
        public uint iWing;
        public uint iInLeftHand;
        public uint iOutDress;
        public uint iBadge;
        public uint iMask;
        public uint iStockings;
        public uint iBodyEffect;
        public uint iFootEffect;
        public uint iWristEffect;
        public uint iInRightHand;
        public uint iUpHead;
        public uint iShoulder;
        public uint iHand;
    }

    /// <summary>
    /// Keys are the decimal text of the suit id; suit 30090000 is stored under "30090000", which is
    /// why GetDefaultSuitPartID can index with the string literal directly.
    /// </summary>
    private static Hashtable HashSuitTable = new Hashtable();

    /// <summary>
    /// Each non-comment child of the AvatarSuit element becomes one SuitData. A missing or
    /// non-numeric attribute makes uint.Parse throw, ending the load with earlier suits already
    /// added.
    /// </summary>
    public static void LoadConfig(string configFile)
    {
        TextAsset suit = (TextAsset)ResManager.Load(configFile);
        string str = suit.text;
        XmlDocument doc = new XmlDocument();
        // With no resolver, XmlDocument does not fetch external resources such as DTDs referenced
        // by the text.
        doc.XmlResolver = null;
        doc.LoadXml(str);
        XmlNode root = doc.SelectSingleNode("AvatarSuit");
        if (root.NodeType == XmlNodeType.Comment)
        {
            return;
        }
        XmlElement vroot = (XmlElement)root;
        XmlNodeList vnodes = vroot.ChildNodes;
        for (int i = 0; i < vnodes.Count; i++)
        {
            if (vnodes[i].NodeType == XmlNodeType.Comment)
            {
                continue;
            }
            XmlElement element = (XmlElement)vnodes[i];
            SuitData data = new SuitData();
            data.iBodyDownID = uint.Parse(element.GetAttribute("trousers"));
            data.iBodyUpID = uint.Parse(element.GetAttribute("clothes"));
            data.iFaceID = uint.Parse(element.GetAttribute("face"));
            data.iHairID = uint.Parse(element.GetAttribute("hair"));
            data.iShoseID = uint.Parse(element.GetAttribute("shoes"));
            data.iBadge = uint.Parse(element.GetAttribute("Badge"));
            data.iInLeftHand = uint.Parse(element.GetAttribute("inlefthand"));
            data.iOutDress = uint.Parse(element.GetAttribute("other_dress"));
            data.iWing = uint.Parse(element.GetAttribute("wing"));
            data.iSuitID = uint.Parse(element.GetAttribute("id"));
            data.iMask = uint.Parse(element.GetAttribute("mask"));
            data.iStockings = uint.Parse(element.GetAttribute("stockings"));
            data.iBodyEffect = uint.Parse(element.GetAttribute("bodyEffect"));
            data.iFootEffect = uint.Parse(element.GetAttribute("footEffect"));
            data.iWristEffect = uint.Parse(element.GetAttribute("wristEffect"));
            data.iInRightHand = uint.Parse(element.GetAttribute("inrighthand"));
            data.iUpHead = uint.Parse(element.GetAttribute("uphead"));
            data.iShoulder = uint.Parse(element.GetAttribute("shoulder"));
            data.iHand = uint.Parse(element.GetAttribute("hand"));
            // Hashtable.Add throws on an existing key, so a repeated suit id, or loading the same
            // file twice, fails here.
            HashSuitTable.Add(data.iSuitID.ToString(), data);
        }
    }

    /// <summary>
    /// Order is hair, face, clothes, trousers, shoes, left hand, right hand, wing, mask, other
    /// dress, body effect, foot effect, wrist effect, stockings, up head, shoulder, hand; iBadge is
    /// never returned. A suit with hair 5, shoes 9 and every other slot 0 gives [5, 9], and an
    /// unknown suit id gives an empty list.
    /// </summary>
    public static List<uint> GetSuitData(uint iSuitID)
    {
        List<uint> result = new List<uint>();
        if (HashSuitTable.ContainsKey(iSuitID.ToString()))
        {
            SuitData data = HashSuitTable[iSuitID.ToString()] as SuitData;
            if (data != null)
            {
                if (data.iHairID != 0)
                {
                    result.Add(data.iHairID);
                }
                if (data.iFaceID != 0)
                {
                    result.Add(data.iFaceID);
                }
                if (data.iBodyUpID != 0)
                {
                    result.Add(data.iBodyUpID);
                }
                if (data.iBodyDownID != 0)
                {
                    result.Add(data.iBodyDownID);
                }
                if (data.iShoseID != 0)
                {
                    result.Add(data.iShoseID);
                }
                if (data.iInLeftHand != 0)
                {
                    result.Add(data.iInLeftHand);
                }
                if (data.iInRightHand != 0)
                {
                    result.Add(data.iInRightHand);
                }
                if (data.iWing != 0)
                {
                    result.Add(data.iWing);
                }
                if (data.iMask != 0)
                {
                    result.Add(data.iMask);
                }
                if (data.iOutDress != 0)
                {
                    result.Add(data.iOutDress);
                }
                if (data.iBodyEffect != 0)
                {
                    result.Add(data.iBodyEffect);
                }
                if (data.iFootEffect != 0)
                {
                    result.Add(data.iFootEffect);
                }
                if (data.iWristEffect != 0)
                {
                    result.Add(data.iWristEffect);
                }
                if (data.iStockings != 0)
                {
                    result.Add(data.iStockings);
                }
                if (data.iUpHead != 0)
                {
                    result.Add(data.iUpHead);
                }
                if (data.iShoulder != 0)
                {
                    result.Add(data.iShoulder);
                }
                if (data.iHand != 0)
                {
                    result.Add(data.iHand);
                }
            }
        }
        return result;
    }

    // 类型对应的ID
    public static Hashtable GetSuitTypes(uint iSuitID)
    {
        // Keys are whatever ItemDataConfig.GetItemType returns, so two parts with the same type
        // make Hashtable.Add throw.
        List<uint> itemids = GetSuitData(iSuitID);
        Hashtable result = new Hashtable();
        for (int i = 0; i < itemids.Count; i++)
        {
            uint itemid = itemids[i];
            if (itemid != 0)
            {
                result.Add(ItemDataConfig.GetItemType(itemid), itemid);
            }
        }
        return result;
    }

    // 类型对应ID
    public static Dictionary<InventoryClothesType, uint> GetSuitItemTypes(uint iSuitID)
    {
        // Same as GetSuitTypes but keyed by AssetData.GetRealItemType; a repeated type makes
        // Dictionary.Add throw.
        List<uint> itemids = GetSuitData(iSuitID);
        Dictionary<InventoryClothesType, uint> result = new Dictionary<InventoryClothesType, uint>();
        for (int i = 0; i < itemids.Count; i++)
        {
            uint itemid = itemids[i];
            if (itemid != 0)
            {
                result.Add(AssetData.GetRealItemType(itemid), itemid);
            }
        }
        return result;
    }

    public static bool IsSuit(uint itemID)
    {
        // An item counts as a suit when its type text equals the game text entry TXT_0004.
        if (ItemDataConfig.GetItemType(itemID) == GameDefine.GetGameText(GameDefine.GDTxt.TXT_0004))
        {
            return true;
        }
        return false;
    }

    // 更新角色的套装
    public static void UpdateRole(Role newRole)
    {
        // Each part goes into the role field matching its real item type. A part whose type has no
        // case below, such as the other-dress part, is not copied to the role.
        if (IsSuit(newRole.suit_item_id))
        {
            List<uint> suitids = GetSuitData(newRole.suit_item_id);
            for (int i = 0; i < suitids.Count; i++)
            {
                uint itemid = suitids[i];
                InventoryClothesType type = AssetData.GetRealItemType(suitids[i]);
                // Runs only if the suit has at least one part, so a suit with no loaded parts
                // keeps its suit_item_id. The list was fetched before this, so zeroing it does not
                // affect the loop.
                newRole.suit_item_id = 0;
                switch (type)
                {
                    case InventoryClothesType.Hair:
                        newRole.hair_item_id = itemid;
                        break;
                    case InventoryClothesType.Face:
                        newRole.face_item_id = itemid;
                        break;
                    case InventoryClothesType.Clothes:
                        newRole.cloth_item_id = itemid;
                        break;
                    case InventoryClothesType.Trousers:
                        newRole.trouses_item_id = itemid;
                        break;
                    case InventoryClothesType.Shose:
                        newRole.shoes_item_id = itemid;
                        break;
                    case InventoryClothesType.Wing:
                        newRole.wing_item_id = itemid;
                        break;
                    case InventoryClothesType.LeftInHand:
                        newRole.leftstaff_item_id = itemid;
                        break;
                    case InventoryClothesType.Mask:
                        newRole.mask_item_id = itemid;
                        break;
                    case InventoryClothesType.Stockings:
                        newRole.stockings_item_id = itemid;
                        break;
                    case InventoryClothesType.BodyEffect:
                        newRole.bodyEffect_item_id = itemid;
                        break;
                    case InventoryClothesType.FootEffect:
                        newRole.footEffect_item_id = itemid;
                        break;
                    case InventoryClothesType.WristEffect:
                        newRole.wristEffect_item_id = itemid;
                        break;
                    case InventoryClothesType.RightInHand:
                        newRole.rightstaff_item_id = itemid;
                        break;
                    case InventoryClothesType.UpHead:
                        newRole.uphead_item_id = itemid;
                        break;
                    case InventoryClothesType.Shoulder:
                        newRole.shoulder_item_id = itemid;
                        break;
                    case InventoryClothesType.Hand:
                        newRole.hand_item_id = itemid;
                        break;
                }
            }
        }
    }

    public static List<uint> GetDefaultSuits( byte sex)
    {
        // Sex 0 maps to suit 30090000 and any other value maps to 30090001.
        string id = sex == 0 ? "30090000" : "30090001";
        return GetSuitData(uint.Parse(id));
    }

    public static uint GetDefaultSuitPartID(InventoryClothesType curType ,byte sex)
    {
        string id = sex == 0 ? "30090000" : "30090001";
        // The default suit must already be loaded, since a missing key gives null here and the
        // slot read below would fail.
        SuitData data = HashSuitTable[id] as SuitData;
        uint result = 0;
        // Slot types with no case below return 0.
        switch (curType)
        {
            case InventoryClothesType.Hair:
                result = data.iHairID;
                break;
            case InventoryClothesType.Face:
                result = data.iFaceID;
                break;
            case InventoryClothesType.Clothes:
                result = data.iBodyUpID;
                break;
            case InventoryClothesType.Trousers:
                result = data.iBodyDownID;
                break;
            case InventoryClothesType.Shose:
                result = data.iShoseID;
                break;
            case InventoryClothesType.Wing:
                result = data.iWing;
                break;
            case InventoryClothesType.LeftInHand:
                result = data.iInLeftHand;
                break;
            case InventoryClothesType.Mask:
                result = data.iMask;
                break;
            case InventoryClothesType.Stockings:
                result = data.iStockings;
                break;
            case InventoryClothesType.BodyEffect:
                result = data.iBodyEffect;
                break;
            case InventoryClothesType.FootEffect:
                result = data.iFootEffect;
                break;
            case InventoryClothesType.WristEffect:
                result = data.iWristEffect;
                break;
            case InventoryClothesType.RightInHand:
                result = data.iInRightHand;
                break;
            case InventoryClothesType.UpHead:
                result = data.iUpHead;
                break;
            case InventoryClothesType.Shoulder:
                result = data.iShoulder;
                break;
            case InventoryClothesType.Hand:
                result = data.iHand;
                break;
        }
        return result;
    }

    public static bool IsDefaultAvatarID(uint id)
    {
        // Uses the local role's sex, so the answer refers to that role's default suit only.
        byte sex = GameMain.instance.GetLocalRoleData().sex;
        string strId = sex == 0 ? "30090000" : "30090001";

        List<uint> suitids = GetSuitData(uint.Parse(strId));
        // Because GetSuitData drops zeros, an id of 0 never matches.
        foreach (var itemId in suitids)
        {
            if(itemId == id)
            {
                return true;
            }
        }

        return false;
    }
}
