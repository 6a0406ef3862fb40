/*
 * Keeps a client-side model of the player's bag, equipped slots and in-progress try-ons, and works
 * out which item ids the avatar should show. AddItemInformation and UpdateItemInformation(slot,
 * item) fill the slot-keyed bag map and keep the per-type equip, permanent-item, lock and
 * ownership maps in step with it. UpdateTryonData records a try-on, and GetNewLocalClothes then
 * merges equipped and tried-on items into one id list. As a side effect GetNewLocalClothes also
 * fills the slot sets read through GetEquipItem and GetUnEquipItem. IsBag switches every try-on
 * lookup between bag slots and mall slots.
 */
using System;
using System.Collections.Generic;

public class PlayerItemManage
{
	public PlayerItemManage()
	{
	}

	//通过ItemID获取Item
	public AssetData GetItemInfo(UInt16 slot_id)
	{
		if(mPlayerItemMng.ContainsKey(slot_id))
		{
			return mPlayerItemMng[slot_id];
		}
		else 
		{
			UnityEngine.Debug.Log("function::GetItemInfo::item information inexistence  Slot_ID:::"+slot_id);
			return null;
		}
	}

	/// <summary>
	/// Resets every per-player map, but leaves IsBag and the two slot sets that GetNewLocalClothes
	/// rebuilds.
	/// </summary>
	public void ClearData()
	{
		mPlayerItemMng.Clear();
		mBagTryOnData.Clear();
		mPlayerForeverProduct.Clear();
		mPlayerItemIsOwn.Clear();
		mPlayerLockItem.Clear();
		mPlayerSelfEquip.Clear();
	}

	//更新两套系统装备数据信息
	public void UpdateItemInformation()
	{
		// Gives each default-suit part a slot number just past the bag's size and records it as
		// equipped, but only for types with nothing equipped yet. For example, with 5 bag entries
		// and three default parts, the slots are 6, 7 and 8, and a later part of an already-mapped
		// type is skipped.
		dLocalAccountList.AccountInfo m_Account = dLocalAccountList.getInstance().getDefaultAccount();
		List<uint> lists = SuitConfig.GetDefaultSuits((byte)m_Account.m_gender);
		UInt16  slotID = (UInt16)m_Account.listBag.Count;
		foreach (uint curItemID in lists)
		{
			slotID++;
			InventoryClothesType curClothesType = AssetData.GetRealItemType(curItemID);
			if (mPlayerSelfEquip.ContainsKey(curClothesType))
			{
				continue;
			}
			else {
				mPlayerSelfEquip[curClothesType] = slotID;
			}
		}
	}

	public void AddDefaultAvatar(ushort number)
	{
	}    

	/// <summary>
	/// Linear scan of the account bag by item id.
	/// </summary>
	private bool HasDefaultAvatar(uint avatarID)
	{
		dLocalAccountList.AccountInfo m_Account = dLocalAccountList.getInstance().getDefaultAccount();
		foreach (AssetData curAsset in m_Account.listBag)
		{
			if (curAsset.item_id == avatarID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the id is one of the default suit parts for the account's gender.
	/// </summary>
	public bool IsDefaultAvatar(uint avatarID)
	{
		dLocalAccountList.AccountInfo m_Account = dLocalAccountList.getInstance().getDefaultAccount();
		List<uint> lists = SuitConfig.GetDefaultSuits((byte)m_Account.m_gender);
		foreach (uint x in lists)
		{
			if (x == avatarID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reports the equip flag of the first bag item sharing the given item's type, and 1 when no
	/// bag item has that type.
	/// </summary>
	private byte IsDefaultAvatarEquip(uint avatarID)
	{
		InventoryClothesType curClothesType = AssetData.GetRealItemType(avatarID);
		dLocalAccountList.AccountInfo m_Account = dLocalAccountList.getInstance().getDefaultAccount();
		foreach (AssetData curAsset in m_Account.listBag)
		{
			InventoryClothesType realtype = AssetData.GetRealItemType(curAsset.item_id);
			if (curClothesType == realtype)
			{
				return curAsset.isEquipped;
			}
		}
		return 1;
	}

	//添加服装信息
	public void AddItemInformation(UInt16 slot_id, AssetData newItem)
	{
		//添加信息
		InventoryClothesType curType = AssetData.GetRealItemType(newItem.item_id);
		// Overwrites any entry already in this slot; the other maps below are only added to, never
		// cleared here.
		mPlayerItemMng[slot_id] = newItem;
		//更新相应装备状态
		if (newItem.isEquipped == 1)
		{
			mPlayerSelfEquip[curType] = slot_id;
		}
		// Permanent items are those with no remaining time, and they are keyed by item id, so two
		// slots holding the same id share one entry.
		if ((curType != InventoryClothesType.Item) && (newItem.item_leave_time == 0))
		{
			mPlayerForeverProduct[newItem.item_id] = newItem;
		}
		if (ItemDataConfig.GetItemIsRomove(newItem.item_id) == 1)
		{
			// A lock entry per type; GetSuitLockItem and GetLockItemInfo index this map by type
			// and throw if the type was never locked.
			mPlayerLockItem[curType] = slot_id;
		}
		//如果是道具
		if (curType == InventoryClothesType.Item)
		{
			mPlayerItemIsOwn[newItem.item_id] = true;
		}

	}
	//获取玩家全身装备默认服装背包里的SlotID
	private UInt16 GetDefaultAvatarSlotID(InventoryClothesType curType)
	{
		// Returns 0 when the gender's default part for this type is not in the bag.
		dLocalAccountList.AccountInfo m_Account = dLocalAccountList.getInstance().getDefaultAccount();
		uint defaultSuitID = SuitConfig.GetDefaultSuitPartID(curType, (byte)m_Account.m_gender);
		foreach (AssetData x in m_Account.listBag)
		{
			if (x.item_id == defaultSuitID)
			{
				return x.slot_id;
			}
		}
		return 0;
	}

	/// <summary>
	/// Matches the slot against every locked slot of any type, not only the given type.
	/// </summary>
	private bool IsDefaultEquip(UInt16 defatultSlot)
	{
		foreach(UInt16 curValue in mPlayerLockItem.Values)
		{
			if (curValue == defatultSlot)
			{
				return true;
			}
		}
		return false;
	}

	private void SetDefaultAvatrUnEquip(InventoryClothesType curType)
	{
		// Clears the equip flag on the first bag entry whose id is the default part for this type.
		dLocalAccountList.AccountInfo m_Account = dLocalAccountList.getInstance().getDefaultAccount();
		uint defaultSuitID = SuitConfig.GetDefaultSuitPartID(curType, (byte)m_Account.m_gender);
		foreach (AssetData x in m_Account.listBag)
		{
			if (x.item_id == defaultSuitID)
			{
				x.isEquipped = (byte)0;
				break;
			}
		}
	}
	//更新服装信息
	public void UpdateItemInformation(UInt16 slot_id,AssetData newItem)
	{
		// Unknown slots are only logged; none of the maps change in that case.
		if (mPlayerItemMng.ContainsKey(slot_id))
		{
			//更新信息
			InventoryClothesType curType = AssetData.GetRealItemType(newItem.item_id);
			mPlayerItemMng[slot_id] = newItem;
			//如果需要穿上就需要把初始的衣服给脱下来背包里的数据更新一下
			if (newItem.isEquipped == 1)
			{
				//判断是不是默认服装
				UInt16 defautAvatarID = GetDefaultAvatarSlotID(curType);
				// The default item is only marked unequipped when its slot is recorded as a lock
				// item, so that slot is then expected in mPlayerItemMng; not when it is the one worn.
				if (IsDefaultEquip(defautAvatarID) && defautAvatarID != slot_id)
				{
					mPlayerItemMng[defautAvatarID].isEquipped = 0;
				}
				// Equipping replaces whichever slot this type previously pointed at.
				mPlayerSelfEquip[curType] = slot_id;
			}else
			{
				//如果脱装备以前穿的是这个装备就需要把刚脱下来的装备放在背包里
				if (mPlayerSelfEquip.ContainsValue(slot_id))
				{
					mPlayerSelfEquip.Remove(curType);
				}
			}

			if ((curType != InventoryClothesType.Item) && (newItem.item_leave_time == 0))
			{
				mPlayerForeverProduct[newItem.item_id] = newItem;
			}

			// Pushes the changed item to the inventory panel only while that panel is open.
			if (PanelManager.instance.IsPanelShowing(LanguageUtil.getText("NewInventoryPanel")))
			{
				UIPanel curInventory = PanelManager.instance.GetPanel(LanguageUtil.getText("NewInventoryPanel"));
				if (curInventory != null)
				{
					BagManage cuManage = curInventory.gameObject.GetComponent<BagManage>();
					cuManage.UpdateItemInfo(newItem);
				}
			}

			//如果是道具
			if (curType == InventoryClothesType.Item)
			{
				mPlayerItemIsOwn[newItem.item_id] = true;
			}
		}else
		{
			UnityEngine.Debug.Log("item information inexistence  Slot_ID:::" + slot_id);
		}
	}

	//通过slotID获取itemID
	private uint GetThisItemBySlotID(UInt16 slotID)
	{
		// Returns 0 when no bag entry has this slot.
		dLocalAccountList.AccountInfo m_Account = dLocalAccountList.getInstance().getDefaultAccount();
		foreach(AssetData curAsset in m_Account.listBag)
		{
			if (curAsset.slot_id == slotID)
			{
				return curAsset.item_id;
			}
		}
		return 0;
	}
	public void DeleteItemInformation(UInt16 slot_id)
	{
		// Expects the slot to exist; GetItemInfo returns null otherwise and the member read would
		// throw.
		if(mPlayerForeverProduct.ContainsKey(GetItemInfo(slot_id).item_id))
		{
			mPlayerForeverProduct.Remove(GetItemInfo(slot_id).item_id);
		}
		AssetData curAsset = GetItemInfo(slot_id);
		InventoryClothesType curType = AssetData.GetRealItemType(curAsset.item_id);
		if (mPlayerSelfEquip.ContainsKey(curType) && curAsset.isEquipped == 1)
		{
			mPlayerSelfEquip.Remove(curType);
		}
		// Each call removes one from a stack, so an entry with number 2 drops to 1 and stays, and
		// only the call that reaches 0 removes the slot.
		curAsset.number--;
		if (curAsset.number == 0)
		{
			//删除信息
			mPlayerItemMng.Remove(slot_id);
			//删除本地拥有道具
			mPlayerItemIsOwn.Remove(curAsset.item_id);
			// Clears a bag try-on only if it points at the slot just emptied.
			if (IsBag && mBagTryOnData.ContainsKey(curType) && mBagTryOnData[curType] == slot_id)
			{
				mBagTryOnData.Remove(curType);
			}
		}
	}
	//获取玩家是否拥有该道具
	public bool GetPlayerIsOwnItem(uint itemID)
	{
		if (mPlayerItemIsOwn.ContainsKey(itemID))
		{
			return mPlayerItemIsOwn[itemID];
		}
		return false;
	}

	//更新试穿列表
	private void UpdateTryonData(UInt16 slotID)
	{
		AssetData curItem = new AssetData();
		if (IsBag)
		{
			curItem = GetItemInfo(slotID);
		}
		else
		{
			curItem = GameMain.instance.m_localGameData.GetMallItemInfo(slotID);
		}
		if (curItem == null)
		{
			return;
		}
		InventoryClothesType curType = AssetData.GetRealItemType(curItem.item_id);
		if (curType == InventoryClothesType.Item)
		{
			return;
		}
		mBagTryOnData[curType] = slotID;
		//如果是试换套装就要判断以前套装的部件是不是还需要试穿
		if (curType != InventoryClothesType.Suit)
		{
			if (mBagTryOnData.ContainsKey(InventoryClothesType.Suit))
			{
				UInt16 slotSuitKey = mBagTryOnData[InventoryClothesType.Suit];
				AssetData curSuitItem = new AssetData();
				if (IsBag)
				{
					curSuitItem = GetItemInfo(slotSuitKey);
				}
				else
				{
					curSuitItem = GameMain.instance.m_localGameData.GetMallItemInfo(slotSuitKey);
				}
				Dictionary<InventoryClothesType, uint> curSuit = curSuitItem == null ? null : SuitConfig.GetSuitItemTypes(curSuitItem.item_id);
				if (curSuit == null || curSuit.ContainsKey(curType))
				{
					mBagTryOnData.Remove(InventoryClothesType.Suit);
				}
			}
		}else if (curType == InventoryClothesType.Suit)
		{
			Dictionary<InventoryClothesType, uint> curSuitParts = SuitConfig.GetSuitItemTypes(curItem.item_id);
			foreach (var x in curSuitParts)
			{
				if (mBagTryOnData.ContainsKey(x.Key))
				{
					mBagTryOnData.Remove(x.Key);
				}
			}
		}
	}

	//获取当前背饱里的栏目是不是正在试穿
	private bool GetItemIsTryOn(InventoryClothesType curType)
	{
		if (mBagTryOnData.ContainsKey(curType))
		{
			return true;
		}
		if (mBagTryOnData.ContainsKey(InventoryClothesType.Suit))
		{
			UInt16 slotSuitKey = mBagTryOnData[InventoryClothesType.Suit];
			AssetData curSuitItem = new AssetData();
			if (IsBag)
			{
				curSuitItem = GetItemInfo(slotSuitKey);
			}
			else
			{
				curSuitItem = GameMain.instance.m_localGameData.GetMallItemInfo(slotSuitKey);
			}
			Dictionary<InventoryClothesType, uint> curSuit = curSuitItem == null ? null : SuitConfig.GetSuitItemTypes(curSuitItem.item_id);
			if (curSuit != null && curSuit.ContainsKey(curType))
			{
				return true;
			}
		}
		return false;
	}
	//获取当前玩家试穿的部件
	private void GetSuitLockItem(Dictionary<InventoryClothesType, uint> SuitItems, ref List<uint> list)
	{
		foreach (var x in SuitItems)
		{
			if (!GetItemIsTryOn(x.Key))
			{
				list.Add(GetItemInfo(mPlayerLockItem[x.Key]).item_id);
			}
		}
	}
	//获取正在装备的部件是不是试穿过
	private bool GetEquipSuitIsTryOn(Dictionary<InventoryClothesType, uint> SuitItems, UInt16 slotID)
	{
		// The suit currently being tried on in the bag is treated as not displaced, so the
		// function returns false for it. Otherwise it returns true as soon as any of the suit's
		// part types is being tried on.
		bool flag = false;
		if (mBagTryOnData.ContainsKey(InventoryClothesType.Suit) && slotID == mBagTryOnData[InventoryClothesType.Suit] && IsBag)
		{
			flag  = false;
			return flag;
		}
		foreach (var x in SuitItems)
		{
			if (GetItemIsTryOn(x.Key))
			{
				flag = true;
				break;
			}
		}
		return flag;
	}
	//获取玩家部位装备信息
	public Dictionary<InventoryClothesType, UInt16> GetPlayerBodyInfo()
	{
		// These getters hand out the live dictionaries, so changes made by callers alter this
		// manager's state.
		return mPlayerSelfEquip;
	}
	//获取全部物品信息
	public Dictionary<UInt16, AssetData> GetPlayerAllItem()
	{
		return mPlayerItemMng;
	}

	//获取更新试穿数据
	public Dictionary<InventoryClothesType, UInt16> GetTryonData()
	{
		return mBagTryOnData;
	}
	//获取套装实际穿着的SlotList
	public Dictionary<UInt16, bool> GetEquipItem()
	{
		return EquipSlotList;
	}

	//获取套装将要脱下的的SlotList
	public Dictionary<UInt16, bool> GetUnEquipItem()
	{
		return UnEquipSlotList;
	}
	//获取玩家身上锁住的衣服
	public AssetData GetLockItemInfo(InventoryClothesType curType)
	{
		return GetItemInfo(mPlayerLockItem[curType]);
	}

	/// <summary>
	/// Slots to take off and slots to put on, rebuilt on every GetNewLocalClothes call.
	/// </summary>
	private Dictionary<UInt16, bool> UnEquipSlotList = new Dictionary<ushort, bool>();
	private Dictionary<UInt16, bool> EquipSlotList = new Dictionary<ushort, bool>();
	//获取当前服装类型
	public List<uint> GetNewLocalClothes(UInt16 slotID)
	{
		//初始化参数
		UnEquipSlotList.Clear();
		EquipSlotList.Clear();

		List<uint> lists = new List<uint>();
		//得到更到数据
		UpdateTryonData(slotID);
		//获取自身装备数据
		GetSelfEquipLocalClothes(lists);
		//获取更新数据
		GetTryOnDataClothes(lists);
		return lists;
	}

	//获取玩家永久道具是否已经拥有
	public bool GetPalyerIsOwnForeverProduct(uint itemID)
	{
		if(mPlayerForeverProduct.ContainsKey(itemID))
		{
			return true;
		}
		return false;
	}

	//获取玩家永久道具信息
	public AssetData GetPlayerForeverItem(uint itemID)
	{
		// Throws when the id is absent; GetPalyerIsOwnForeverProduct checks first.
		return mPlayerForeverProduct[itemID];
	}
	//获取栏目背包类型ID数组
	private void GetItemBagIDs(InventoryClothesType cutType,List<uint> itemIDs)
	{
		// A single equipped item adds its own id; an equipped suit adds the ids of all its
		// configured parts.
		if(cutType != InventoryClothesType.Suit)
		{
			itemIDs.Add(GetItemInfo(mPlayerSelfEquip[cutType]).item_id);
		}else
		{
			Dictionary<InventoryClothesType,uint> curSuits = SuitConfig.GetSuitItemTypes(GetItemInfo(mPlayerSelfEquip[cutType]).item_id);
			foreach(var x in curSuits)
			{
				itemIDs.Add(x.Value);
			}
		}
	}

	//获取栏目商城ID数组
	private void GetItemMallIDs(UInt16 slotID,List<uint> itemIDs)
	{
		// Mall items are resolved from the local mall data; a suit expands into its part ids just
		// as in the bag path.
		AssetData curItem = GameMain.instance.m_localGameData.GetMallItemInfo(slotID);
		if (curItem == null) {
			UnityEngine.Debug.Log("ERRO::::GetItemMallIDs:::" + slotID);
			return;
		}
		if ( AssetData.GetRealItemType(curItem.item_id) != InventoryClothesType.Suit)
		{
			itemIDs.Add(curItem.item_id);
		}else
		{
			Dictionary<InventoryClothesType, uint> curSuits = SuitConfig.GetSuitItemTypes(curItem.item_id);
			foreach (var x in curSuits)
			{
				itemIDs.Add(x.Value);
			}
		}
	}
	//获取装备背包数据
	private void GetSelfEquipLocalClothes(List<uint> listID)
	{
		//对装备栏目的数据进行过滤
		foreach (var x in mPlayerSelfEquip)
		{
			if (x.Key != InventoryClothesType.Suit)
			{
				if (GetItemIsTryOn(x.Key))
				{
					//如果该ID在试穿数组中就把该ID对应的物品脱下来。硬性锁住
					//如果该栏目正在试穿就需要判断试穿背包里面该装备是不是相同如果相同就不需要判断
					if (mBagTryOnData.ContainsKey(x.Key) && IsBag)
					{
						UInt16 slotID = (UInt16)mBagTryOnData[x.Key];
						if (slotID == x.Value)
						{
							continue;
						}
					}
					UnEquipSlotList[(UInt16)x.Value] = true;
					continue;
				}
				GetItemBagIDs(x.Key, listID);
			}else if (x.Key == InventoryClothesType.Suit)
			{
				//获取当前套装类型
				Dictionary<InventoryClothesType, uint> curSuitTypes = SuitConfig.GetSuitItemTypes(GetItemInfo(x.Value).item_id);
				// A partly replaced suit is queued for unequip, and the locked items fill the part
				// types not being tried on.
				if (GetEquipSuitIsTryOn(curSuitTypes,x.Value))
				{
					//如果套装里面有部件在试穿
					UnEquipSlotList[(UInt16)x.Value] = true;
					GetSuitLockItem(curSuitTypes, ref listID);
				}else
				{
					GetItemBagIDs(x.Key, listID);
				}
			}
		}
	}

	//获取所有试穿列表里面的ID
	private void GetTryOnDataClothes(List<uint> list)
	{
		foreach (var x in mBagTryOnData)
		{
			// In the bag, only tried-on items not already worn are queued to equip; every mall
			// try-on is queued. Add throws if a slot repeats within one call.
			if (IsBag)
			{
				if (x.Key != InventoryClothesType.Suit)
				{
					list.Add(GetItemInfo(x.Value).item_id);
				}else
				{
					Dictionary<InventoryClothesType, uint> curSuitIDs = SuitConfig.GetSuitItemTypes(GetItemInfo(x.Value).item_id);
					foreach (var curSuitID in curSuitIDs)
					{
						list.Add(curSuitID.Value);
					}
				}
				if (GetItemInfo(x.Value).isEquipped != 1)
				{
					EquipSlotList.Add(x.Value, true);
				}
			}else
			{
				GetItemMallIDs(x.Value, list);
				EquipSlotList.Add(x.Value, true);
			}
		}
	}

	//背包数据
	private Dictionary<UInt16, AssetData> mPlayerItemMng = new Dictionary<UInt16, AssetData>();		//储存玩家背包数据
	private Dictionary<UInt32, AssetData> mPlayerForeverProduct = new Dictionary<UInt32, AssetData>();	   //储存永久道具
	private Dictionary<InventoryClothesType, UInt16> mPlayerLockItem = new Dictionary<InventoryClothesType, UInt16>();	//锁住的衣服记录
	private Dictionary<InventoryClothesType, UInt16> mPlayerSelfEquip = new Dictionary<InventoryClothesType, UInt16>();	//玩家自身装备记录
	/// <summary>
	/// Per clothing type, the slot being tried on: a bag slot when IsBag is true, a mall slot
	/// otherwise.
	/// </summary>
	private Dictionary<InventoryClothesType, UInt16> mBagTryOnData = new Dictionary<InventoryClothesType, UInt16>();
	private Dictionary<UInt32, bool> mPlayerItemIsOwn = new Dictionary<uint, bool>();	//记录玩家道具本地是否拥有
	/// <summary>
	/// Selects bag (true) or mall (false) as the source for try-on slots.
	/// </summary>
	public bool IsBag = true;
}
