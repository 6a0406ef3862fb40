/*
 * Holds the data for one item and turns item type codes into inventory categories.
 * ItemDataConfig.GetItemType supplies the type code as a string, and each mapping compares it by
 * exact string equality against fixed codes. GetTypeByID, GetBagMenuType and TranslateItemType
 * each map the same codes into a different set of InventoryClothesType values, and any code they
 * do not know gives INVILAD. UpdateTime turns an absolute expiry in Unix seconds into the whole
 * days left before that moment, rounded up. The selected property keeps the previous selection in
 * oldSelected.
 */
using System;

public class AssetData
{
    public uint			item_id;
    public string		itemType		= "Character Clothes";
    public ushort		slot_id;
    public byte			isEquipped;
    public uint			item_leave_time;
    public DateTime		upgradeTime;
    public ushort		number;
    public ushort		mall_item_idx;              //全类型ID，取itemtype.xml
    public uint			itemPrice			= 0;
    public byte			iSellWell           = 0;    //热销属性
    public byte			iNewGoods           = 0;    //新品属性
    public string		assetName;						//由GameText.xml 去撈資料  FindText("itemtype", item_id);
    public string		assetIcon;                  	//由GameText.xml 去撈資料  FindText("itemtype", item_id);           
    public int			useLevel			= 0;
    public int			assetQuality		= 0;
    public string		assetDes;

    /// <summary>
    /// Backing field for selected. Subclasses can write it directly, which skips the oldSelected
    /// bookkeeping.
    /// </summary>
    protected bool		_selected;							/*选中属性*/
    /// <summary>
    /// Holds the value selected had before the most recent assignment through the setter.
    /// </summary>
    public bool		oldSelected;

  

    #region 属性合集
    public bool selected
    {
        get { return _selected; }
        set
        {
            // Recorded on every assignment, even when the value does not change, so setting true
            // twice leaves oldSelected true as well.
            oldSelected = _selected;
            _selected = value;
        }
    }
    #endregion

    /// <summary>
    /// Takes an absolute time in seconds since the Unix epoch and overwrites it with the number of
    /// days left until then, rounded up to a whole day. A zero input is returned untouched.
    /// </summary>
    public void UpdateTime(ref uint iTime)
    {
        if (iTime == 0) return;

        DateTime iStartTime = new DateTime(1970, 1, 1, 0, 0, 0);

        iStartTime = iStartTime.AddSeconds(iTime);

        // The difference is measured against GameMain's server time, not DateTime.Now.
        DateTime iCurServerTime = GameMain.instance.GetServerTime();

        double iDiffSecond = (iStartTime - iCurServerTime).TotalSeconds;

        // The seconds are cast to int and split into days, hours and minutes. A remainder made
        // only of seconds does not count toward rounding up.
        TimeSpan iDiffTime = new TimeSpan(0, 0, (int)iDiffSecond);
        iTime = (uint)iDiffTime.Days;
        if (iDiffTime.Hours != 0 || iDiffTime.Minutes != 0)
        {
            // Less than a full day, but with at least one minute left, counts as one day.
            if (iDiffTime.Days == 0)
            {
                iTime = 1;
                return;
            }
        }

        // Example: 90000 seconds ahead is 1 day and 1 hour, so iTime starts at 1 and is
        // incremented to 2. Exactly 172800 seconds is 2 days with no remainder and stays 2. 3600
        // seconds gives 0 days and 1 hour and has already returned 1 above.
        if (iDiffTime.Hours == 0 && iDiffTime.Minutes == 0)
        {
            iTime = (uint)iDiffTime.Days;
        }
        else
        {
            ++iTime;
        }
		if(iTime == 8)
		{
			UnityEngine.Debug.Log("ERROR::Time::" + iStartTime);
		}
    }

    /// <summary>
    /// Returns true for type codes 1, 3, 4 and 5 and for the code equal to game text TXT_0004. Code
    /// 2 and all other codes return false.
    /// </summary>
    public bool IsClothesType(uint id)
    {
        string iType = ItemDataConfig.GetItemType(id);
        if ("1" == iType) return true;

        if ("3" == iType) return true;

        if ("4" == iType) return true;

        if ("5" == iType) return true;

        if (GameDefine.GetGameText(GameDefine.GDTxt.TXT_0004) == iType) return true;

        return false;
    }

    /// <summary>
    /// Maps codes into a coarser grouping: 5 and 13 both give Shose_Stockings, 6 and 17 both give
    /// HandItem, 9 to 12 and 16 give Effect_OtherItem, and 2, 14 and 15 give Accessory. Code 8 has
    /// no case, so it returns INVILAD.
    /// </summary>
    public InventoryClothesType GetTypeByID(uint id)
    {
        string iType = ItemDataConfig.GetItemType(id);
        if ("1" == iType) return InventoryClothesType.Hair;

        if ("2" == iType) return InventoryClothesType.Accessory;

        if ("3" == iType) return InventoryClothesType.Clothes;

        if ("4" == iType) return InventoryClothesType.Trousers;

        if ("5" == iType) return InventoryClothesType.Shose_Stockings;

        if ("6" == iType) return InventoryClothesType.HandItem;

        if ("7" == iType) return InventoryClothesType.Wing;

        if ("9" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("10" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("11" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("12" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("13" == iType) return InventoryClothesType.Shose_Stockings;

        if ("17" == iType) return InventoryClothesType.HandItem;

        if ("14" == iType) return InventoryClothesType.Accessory;

        if ("15" == iType) return InventoryClothesType.Accessory;
        if ("16" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("30" == iType || "33" == iType || "32" == iType) return InventoryClothesType.Item;

        if (GameDefine.GetGameText(GameDefine.GDTxt.TXT_0004) == iType) return InventoryClothesType.Suit;
        return InventoryClothesType.INVILAD;
    }

    /// <summary>
    /// Uses the same table as GetTypeByID, except that code 2 gives Face and codes 14 and 15 give
    /// Other.
    /// </summary>
    public InventoryClothesType GetBagMenuType(uint itemID)
	{
		string iType = ItemDataConfig.GetItemType(itemID);
        if ("1" == iType) return InventoryClothesType.Hair;

        if ("2" == iType) return InventoryClothesType.Face;

        if ("3" == iType) return InventoryClothesType.Clothes;

        if ("4" == iType) return InventoryClothesType.Trousers;

        if ("5" == iType) return InventoryClothesType.Shose_Stockings;

        if ("6" == iType) return InventoryClothesType.HandItem;

        if ("7" == iType) return InventoryClothesType.Wing;

        if ("9" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("10" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("11" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("12" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("13" == iType) return InventoryClothesType.Shose_Stockings;
        if ("17" == iType) return InventoryClothesType.HandItem;

        if ("14" == iType) return InventoryClothesType.Other;

        if ("15" == iType) return InventoryClothesType.Other;
        if ("16" == iType) return InventoryClothesType.Effect_OtherItem;

        if ("30" == iType || "33" == iType || "32" == iType) return InventoryClothesType.Item;

        if (GameDefine.GetGameText(GameDefine.GDTxt.TXT_0004) == iType) return InventoryClothesType.Suit;
        return InventoryClothesType.INVILAD;
	}

    #region 道具类型
    /// <summary>
    /// The finest mapping, giving each slot code its own value: 5 is Shose and 13 is Stockings, 6
    /// is LeftInHand and 17 is RightInHand. Unlike the other two mappings it also handles code 8,
    /// as Accessory. Codes 30, 32 and 33 all give Item.
    /// </summary>
    public static InventoryClothesType TranslateItemType(string strType)
    {
        if ("1" == strType) return InventoryClothesType.Hair;

        if ("2" == strType) return InventoryClothesType.Face;

        if ("3" == strType) return InventoryClothesType.Clothes;

        if ("4" == strType) return InventoryClothesType.Trousers;

        if ("5" == strType) return InventoryClothesType.Shose;
        if ("13" == strType) return InventoryClothesType.Stockings;

        if ("6" == strType) return InventoryClothesType.LeftInHand;

        if ("17" == strType) return InventoryClothesType.RightInHand;

        if ("7" == strType) return InventoryClothesType.Wing;

        if ("8" == strType) return InventoryClothesType.Accessory;

        if ("9" == strType) return InventoryClothesType.Mask;

        if ("10" == strType) return InventoryClothesType.BodyEffect;

        if ("11" == strType) return InventoryClothesType.WristEffect;

        if ("12" == strType) return InventoryClothesType.FootEffect;

        if ("13" == strType) return InventoryClothesType.Stockings;

        if ("14" == strType) return InventoryClothesType.UpHead;

        if ("15" == strType) return InventoryClothesType.Shoulder;

        if ("16" == strType) return InventoryClothesType.Hand;

        if ("30" == strType || "33" == strType || "32" == strType) return InventoryClothesType.Item;

        if (GameDefine.GetGameText(GameDefine.GDTxt.TXT_0004) == strType) return InventoryClothesType.Suit;
        return InventoryClothesType.INVILAD;
    }
    
	
	/// <summary>
	/// 根据ItemDataConfig数据 得到的道具类型
	/// 
	/// </summary>
	/// <param name="itemID">Item I.</param>
	public static InventoryClothesType GetRealItemType(uint itemID)
	{
		string iType = ItemDataConfig.GetItemType(itemID);
							
		// Static counterpart of the instance lookups, so callers need no AssetData object.
		return TranslateItemType(iType);
	}
    #endregion
}
