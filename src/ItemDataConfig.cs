/*
 * Loads item definitions from an XML asset into a static dictionary keyed by item ID, and answers
 * per-field lookups against it. The field getters other than GetItemDes go through the private
 * GetItemData. They return a fixed default for IDs that were not loaded, which covers every ID
 * until LoadConfig runs. Descriptions come from ItemDescription's own table.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public static class ItemDataConfig
{
	public class ItemData
	{
		public uint itemID;

		public string itemName;

		public string itemType;

		public int isex;

		public byte iRemove;

		public int useLevel;

		public int itemQuality;

		public string describe;

		public string iconName;
	}

	/// <summary>
	/// Filled by LoadConfig and never cleared, so a second load overlays the first: entries with
	/// the same ID are replaced and the others stay.
	/// </summary>
	public static Dictionary<uint, ItemData> itemArrayList = new Dictionary<uint, ItemData>();

    public static void LoadConfig(string configFile) {
		TextAsset textAsset = ResManager.Load(configFile) as TextAsset;

        string strXMLData = textAsset.text;
        XmlDocument xDoc = new XmlDocument();
        xDoc.LoadXml(strXMLData);
        XmlNode xRoot = xDoc.SelectSingleNode("Items");

        // 如果xRoot是一个注释节点就结束操作
        if (xRoot.NodeType == XmlNodeType.Comment)
            return;

        XmlElement xEl = (XmlElement)xRoot;
        XmlNodeList xNl = xEl.ChildNodes;

        for (int i = 0; i < xNl.Count; i++) {
            if (xNl[i].NodeType == XmlNodeType.Comment)
                continue; // 如果是注释节点就跳过
															 
			XmlElement xmlBg = (XmlElement)xNl[i];

			ItemData newItemData = new ItemData();
			// GetAttribute returns an empty string for a missing attribute. A missing itemid, sex,
			// can_remove or uselevel therefore makes the Parse call throw, which stops the load
			// with earlier items already stored.
			newItemData.itemID = uint.Parse(xmlBg.GetAttribute("itemid"));
			newItemData.itemName = xmlBg.GetAttribute("itemname");
			newItemData.iconName = xmlBg.GetAttribute("itemicon");
			newItemData.itemType = xmlBg.GetAttribute("type");
			newItemData.isex = int.Parse(xmlBg.GetAttribute("sex"));
            newItemData.iRemove = byte.Parse(xmlBg.GetAttribute("can_remove"));
            newItemData.describe = xmlBg.GetAttribute("itemdes");
			newItemData.useLevel = int.Parse(xmlBg.GetAttribute("uselevel"));

			// Indexer assignment keeps the last element when two share an itemid, where Add would
			// throw.
			itemArrayList[newItemData.itemID] = newItemData;
		}
	}

	/// <summary>
	/// Convert.ToUInt32 throws OverflowException for a negative id.
	/// </summary>
	public static ItemData GetItemDataByID(int id)
	{
		return GetItemData(System.Convert.ToUInt32(id));
	}

	public static string GetItemIconName(uint itemID) {
        ItemData itemData = GetItemData(itemID);
        if (itemData != null)
        {
            return itemData.iconName;
        }

        return string.Empty;
	}

	public static string GetItemName(uint itemID) {
        ItemData itemData = GetItemData(itemID);
        if (itemData != null)
        {
            return itemData.itemName;
        }

        return string.Empty;
	}

	public static string GetItemDes(uint itemID) {
        string des = ItemDescription.GetItemDescription(itemID);
        return des;
	}

	public static int GetItemUesdLevel(uint itemID) {
        ItemData itemData = GetItemData(itemID);
        if (itemData != null)
        {
            return itemData.useLevel;
        }

        return 0;
	}

	public static int GetItemQuality(uint itemID) {
        ItemData itemData = GetItemData(itemID);
        if (itemData != null)
        {
            return itemData.itemQuality;
        }

        return 0;
	}

	/// <summary>
	/// Unknown IDs give 3. MallConfig accepts an item only when this value is 2 or the account's
	/// gender, so unknown items are dropped unless that gender byte is 3.
	/// </summary>
	public static int GetItemSex(uint itemID) {
        ItemData itemData = GetItemData(itemID);
        if (itemData != null)
        {
            return itemData.isex;
        }

        return 3;
	}

	public static byte GetItemIsRomove(uint itemID) {
        ItemData itemData = GetItemData(itemID);
        if (itemData != null)
        {
            return itemData.iRemove;
        }

        return 2;
	}

	public static string GetItemType(uint itemID) {
        ItemData itemData = GetItemData(itemID);
        if (itemData != null)
        {
            return itemData.itemType;
        }

        return string.Empty;
	}

	/// <summary>
	/// Returns null for unknown IDs, which the field getters turn into their own defaults (empty
	/// string, 0, 3 or 2); GetItemDataByID passes the null on.
	/// </summary>
	private static ItemData GetItemData(uint itemID)
	{
		if (itemArrayList.ContainsKey(itemID))
		{
			return itemArrayList[itemID];
		}

		return null;
	}
}
