/*
 * Keeps the client's cached room, mall and payment state, plus flags for item confirmations that
 * are still pending. Mall items are copied from allShopItemList into MallWishItemMap and
 * shopItemTable. Three Hashtables are keyed by item id strings and hold true/false flags:
 * BagSaveImageTable, PayTable and PayImageTable. When an item arrives, UpdatePlayerBag or
 * UpdateItemPay sets its flag to true. Once no flag is false, they close waiting windows or
 * restore the player's default action. UpdateForverProduct removes items the player already owns
 * permanently from MallBatchInfo and builds a message listing them.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoTypeBuffer;
using UnityEngine;

public class LocalGameData
{
	public string strForverProductText;
	public string playerPassWord = "0";
	public string playerAccount = "0";
	public byte playerBinding = 3;
	public string drivePhoneID = string.Empty;
	public ushort room_num = 0;
	public int type_id = 0;
	public ushort res_room_num = 0;
	public ArrayList roomList = new ArrayList();
	public Dictionary<uint, AssetData> allShopItemList = new Dictionary<uint, AssetData>();
	public Hashtable shopItemTable = new Hashtable();
	private Dictionary<uint, AssetData> MallWishItemMap = new Dictionary<uint, AssetData>();
	private Hashtable MallBatchInfo = new Hashtable();
	private Hashtable PayTable = new Hashtable();
	private Hashtable PayImageTable = new Hashtable();
    public GestureData curGestureData;
	private Hashtable BagSaveImageTable = new Hashtable();

	//用于sending生成字典。
	public Dictionary<int, Dictionary<int, RoomData>> mDicRoomList = new Dictionary<int, Dictionary<int, RoomData>>();
    public uint roomMaster = 0;
	public int iGoodsTotalPrice = 0;
	
	/// <summary>
	/// The table is keyed by the string form of mall_item_idx, so the id is converted to a string
	/// before lookup. Returns null if the key is missing or the stored value is not an AssetData.
	/// </summary>
	public AssetData GetMallItemInfo(ushort mallId)
	{
		if(shopItemTable.ContainsKey(mallId.ToString()))
		{
			AssetData data = shopItemTable[mallId.ToString()] as AssetData;
			return data;
		}
		return null;
	}
	
	/// <summary>
	/// A missing id logs an error and returns null instead of throwing.
	/// </summary>
	public AssetData GetMallWishInfo(uint itemID)
	{
		if(MallWishItemMap.ContainsKey(itemID))
		{
			return MallWishItemMap[itemID];
		}
		else
		{
			Debug.LogError("ERROR::wish no exist ::ID::" + itemID);
			return null;
		}
	}
	
	/// <summary>
	/// Indexer assignment overwrites, so a repeated item_id keeps the latest data.
	/// </summary>
	public void AddMallItemInfo(AssetData info)
	{
		MallWishItemMap[info.item_id] = info;
	}

	/// <summary>
	/// Every item goes into the wish map, but shopItemTable only gets items whose sex value is 2 or
	/// matches the local role. For example, with a local sex of 1, an item of sex 0 reaches only
	/// the wish map, while sex 2 reaches both. A repeated mall index keeps the first entry and logs
	/// an error.
	/// </summary>
	public void AddMallAllItemInfo(AssetData info)
	{
		AddMallItemInfo (info);
		//所有的商周信息
		int localRoleSex = GameMain.instance.GetLocalRoleData().sex;
		if(ItemDataConfig.GetItemSex(info.item_id) != 2 &&
		   ItemDataConfig.GetItemSex(info.item_id) != localRoleSex)
		{
			return;
		}
		if(!shopItemTable.ContainsKey(info.mall_item_idx.ToString()))
		{
			shopItemTable.Add(info.mall_item_idx.ToString(),info);
		}
		else
		{
			Debug.LogError("ERROR::Mall repeat  ::MallID::" + info.mall_item_idx);
		}
	}
	
	/// <summary>
	/// shopItemTable is not cleared first, so calling this twice logs a repeat error for each item
	/// kept the first time.
	/// </summary>
	public void FillMallInfo()
	{
		foreach(AssetData info in allShopItemList.Values)
		{
			AddMallAllItemInfo(info);
		}
	}

	public Hashtable GetBagSaveImageTable()
	{
		return BagSaveImageTable;
	}
	
	/// <summary>
	/// A false flag is added only when no entry exists, so an id already marked true is not reset.
	/// A true flag only updates an existing key, so ids never registered as pending leave the table
	/// unchanged.
	/// </summary>
	public void SetBagSaveImageTable(uint itemID, bool bSuccess)
	{
		Debug.Log(" bSuccess:::" + bSuccess);
		if(!bSuccess)
		{
			if(!BagSaveImageTable.ContainsKey(itemID.ToString()))
			{
				BagSaveImageTable[itemID.ToString()] = bSuccess;
			}
			
		}
		else if(bSuccess)
		{
			if(BagSaveImageTable.ContainsKey(itemID.ToString()))
			{
				BagSaveImageTable[itemID.ToString()] = bSuccess;
			}
		}
	}
	
	/// <summary>
	/// Returns while any flag is still false. Otherwise it restores the player's default action and
	/// empties the table. An empty table passes the check, so the action is restored then too.
	/// </summary>
	public void BagSaveImageWaitingWindow(uint itemID, bool bSuccess)
	{
		//第一步，更新表的数据
		SetBagSaveImageTable(itemID, bSuccess);
		//第二步，循环判断可否开启等待窗口
		foreach(DictionaryEntry value in BagSaveImageTable)
		{
			bool bResult = (bool)value.Value;
			if(!bResult)
			{
				return;
			}
		}
		PlayerController _player = GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>();
		_player.RecoverDefaultAction();
		BagSaveImageTable.Clear();
	}
	
	/// <summary>
	/// Same sequence as BagSaveImageWaitingWindow, but it also shows the reward message before
	/// clearing.
	/// </summary>
	public void UnlockBagSaveImageWaitingWindow(uint itemID, bool bSuccess)
	{
		//第一步，更新表的数据
		SetBagSaveImageTable(itemID, bSuccess);
		//第二步，循环判断可否开启等待窗口
		foreach(DictionaryEntry value in BagSaveImageTable)
		{
			bool bResult = (bool)value.Value;
			if(!bResult)
			{
				return;
			}
		}
		PlayerController _player = GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>();
		_player.RecoverDefaultAction();
		GameMain.instance.MessageBox(LanguageUtil.getText(new string[] { "reward_receive1" }));
		BagSaveImageTable.Clear();
	}
	
	public Hashtable GetPayTable()
	{
		return PayTable;
	}
	
	/// <summary>
	/// Clearing PayImageTable here, and PayTable in SetImagePayTable, means at most one of the two
	/// tables holds entries at a time.
	/// </summary>
	public void SetPayTable(uint itemID, bool bSuccess)
	{
		PayImageTable.Clear();
		PayTable[itemID.ToString()] = bSuccess;
	}
	
	public Hashtable GetImageTable()
	{
		return PayImageTable;
	}
	
	/// <summary>
	/// On success, an unequipped item (0) sends an equip request, and an equipped item (1) is
	/// removed from both slot lists. On failure, only the flag is recorded.
	/// </summary>
	public void SetImagePayTable(uint itemID, bool bSuccess, AssetData info)
	{
		PayTable.Clear();
		PayImageTable[itemID.ToString()] = bSuccess;
		//保存图片成功后，再穿戴商品
		if(bSuccess)
		{
			if((info != null) && (info.isEquipped == /*ItemEquipOff*/0))
			{
				ProNetWorkMsg.ReqEquipItem(info.slot_id);
				return;
			}
			else if((info != null) && (info.isEquipped == /*ItemEquipOn*/1))
			{
				GameMain.instance.GetItemManage().GetEquipItem().Remove(info.slot_id);
				GameMain.instance.GetItemManage().GetUnEquipItem().Remove(info.slot_id);
				return;
			}
		}
	}
	
	/// <summary>
	/// Acts only when the table is non-empty and every flag is true. It then hides WaitingPanel,
	/// calls ImageSave if the mall manager exists, and empties the table.
	/// </summary>
	public void UnlockMallImagePayWindow()
	{
		foreach(DictionaryEntry value in PayImageTable)
		{
			bool bResult = (bool)value.Value;
			if(!bResult)
			{
				return;
			}
		}
		if(PayImageTable.Count != 0)
		{
			if(PanelManager.instance.IsPanelShowing("WaitingPanel"))
			{
				PanelManager.instance.HidePanel("WaitingPanel");
			}
			if(MallManage.sInstance != null)
			{
				MallManage.sInstance.ImageSave();
			}
			PayImageTable.Clear();
		}
	}

	public Hashtable GetMallBatchInfo()
	{
		return MallBatchInfo;
	}
	
	/// <summary>
	/// Keys are item id strings parsed with uint.Parse. The first owned item sets the text to the
	/// buy_fail text, ": " and its name; later ones append "," and a name, giving for example
	/// "&lt;buy_fail&gt;: A,B". Returns true if any item was owned.
	/// </summary>
	public bool UpdateForverProduct()
	{
		bool bIsOwn = false;
		List<uint> listID = new List<uint>();
		MallManage.sInstance.listForeverGoods.Clear();
		foreach (DictionaryEntry de in MallBatchInfo)
		{
			bool bCheckForever = GameMain.instance.GetItemManage().GetPalyerIsOwnForeverProduct(uint.Parse(de.Key as string));
			if( bCheckForever )
			{
				listID.Add(uint.Parse(de.Key as string));
				
				if(listID.Count == 1)
				{
					strForverProductText = LanguageUtil.getText(new string[] { "buy_fail" });
					strForverProductText += ": ";
					strForverProductText += ItemDataConfig.GetItemName(uint.Parse(de.Key as string));
				}
				else
				{
					strForverProductText += ",";
					strForverProductText += ItemDataConfig.GetItemName(uint.Parse(de.Key as string));
				}
				bIsOwn = true;
				continue;
				
			}
			
		}
		// Removal happens after the loop because changing a Hashtable while enumerating it throws.
		for(int i=0;i<listID.Count;i++)
		{
			MallBatchInfo.Remove( listID[i].ToString() );
			if(MallManage.sInstance != null)
			{
				MallManage.sInstance.listForeverGoods.Add( listID[i] );
			}
		}
		// If every batch item was already owned, the message is replaced by the success text.
		if( MallBatchInfo.Count == 0 )
		{
			strForverProductText = LanguageUtil.getText(new string[] { "save_image_success1" });
		}
		
		return bIsOwn;
	}
	
	public void UpdatePlayerBag(AssetData ad)
	{
		//判断拉取衣柜要数据
		Hashtable bagTable;
		bagTable = GetBagSaveImageTable();
		// A pending false entry for this item clears the whole table, shows the SaveImage message
		// and hides the waiting panel.
		if((bagTable != null) && bagTable.ContainsKey(ad.item_id.ToString()))
		{
			if(!(bool)bagTable[ad.item_id.ToString()])
			{
				bagTable.Clear();
				GameMain.instance.MessageBox(LanguageUtil.getText(new string[] { "SaveImage" }));
				if(PanelManager.instance.IsPanelShowing("WaitingPanel"))
				{
					PanelManager.instance.HidePanel("WaitingPanel");
				}
			}
		}
		//只有道具才可以直接收起窗口   服装等切换需要服务器返回数据
		if(AssetData.GetRealItemType(ad.item_id) == InventoryClothesType.Item)
		{
			if(PanelManager.instance.IsPanelShowing("WaitingPanel"))
			{
				PanelManager.instance.HidePanel("WaitingPanel");
			}
		}
		//商城图片支付返回出来
		Hashtable imageTable =  GetImageTable();
		if(imageTable.ContainsKey(ad.item_id.ToString()))
		{
			//商城图片支付
			GameMain.instance.m_localGameData.SetImagePayTable(ad.item_id, true, ad);
		}
		//解锁商城图片支付等待窗口
		GameMain.instance.m_localGameData.UnlockMallImagePayWindow();
		//判断拉取衣柜要数据
		BagSaveImageWaitingWindow(ad.item_id, true);
		GameMain.instance.GetLocalRoleData().UpdateAllClothes(ad);
		// When the local role had this item wished, the server is asked to delete the wish too.
		bool bSuccess = GameMain.instance.GetLocalRoleData().DeleteWish(ad.item_id);
		if(bSuccess)
		{
			ProNetWorkMsg.ReqDeleteWishItem(ad.item_id);
		}
		dLocalAccountList.getInstance().UpdateBag();
	}
	
	/// <summary>
	/// Mirrors UpdatePlayerBag, but checks PayTable with the buy_success message and ends through
	/// UnlockBagSaveImageWaitingWindow. Unlike UpdatePlayerBag, it has no Item-type panel hide.
	/// </summary>
	public void UpdateItemPay(AssetData ad)
	{
		//判断购买道具超限
		Hashtable payTable;
		payTable = GetPayTable();
		if((payTable != null) && payTable.ContainsKey(ad.item_id.ToString()))
		{
			if(!(bool)payTable[ad.item_id.ToString()])
			{
				payTable.Clear();
				GameMain.instance.MessageBox(LanguageUtil.getText(new string[] { "buy_success" }));
				if(PanelManager.instance.IsPanelShowing("WaitingPanel"))
				{
					PanelManager.instance.HidePanel("WaitingPanel");
				}
			}
		}
		//商城图片支付返回出来
		Hashtable imageTable =  GetImageTable();
		if(imageTable.ContainsKey(ad.item_id.ToString()))
		{
			//商城图片支付
			GameMain.instance.m_localGameData.SetImagePayTable(ad.item_id, true, ad);
		}
		//解锁商城图片支付等待窗口
		GameMain.instance.m_localGameData.UnlockMallImagePayWindow();
		//判断拉取衣柜要数据
		UnlockBagSaveImageWaitingWindow(ad.item_id, true);
		GameMain.instance.GetLocalRoleData().UpdateAllClothes(ad);
		bool bSuccess = GameMain.instance.GetLocalRoleData().DeleteWish(ad.item_id);
		if(bSuccess)
		{
			ProNetWorkMsg.ReqDeleteWishItem(ad.item_id);
		}
		dLocalAccountList.getInstance().UpdateBag();
	}

	/// <summary>
	/// Pay and image tables, mDicRoomList and scalar fields are left untouched.
	/// </summary>
	public void ClearDatax()
	{
		shopItemTable.Clear();
		allShopItemList.Clear();
		MallWishItemMap.Clear();
		roomList.Clear();
		MallBatchInfo.Clear();
	}
}
