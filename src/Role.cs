/*
 * Holds one player's profile fields, wish set and social lists, and writes equipped clothing into
 * the default local account's per-part ids. UpdateAllClothes expands suits into their parts and
 * calls GetUpdateClothesType once per part, and each of those calls saves the account.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Role
{
	public Role()
	{
	}

	//清除本地缓存数据
	public void  ClearData()
	{
		wishItemList.Clear();
		introduceFriendDic.Clear();
		nearFriendList.Clear();
		SocialityDic.Clear();
		PlayerSelfWishMap.Clear();
	}
	//更新所有的服装信息
	public void UpdateAllClothes(AssetData info)
	{
		// Equipping writes the item id into its part, or every part id of a suit. Unequipping only
		// acts on suits and sets each part's slot to 0; unequipping a single part writes nothing.
		if (info.isEquipped == 1)
		{
			if (GameMain.sIsLogin)
			{
			}
			InventoryClothesType realType = AssetData.GetRealItemType(info.item_id);
			if (realType != InventoryClothesType.Suit)
			{
				GetUpdateClothesType(realType, info.item_id);
			}
			else if (realType == InventoryClothesType.Suit)
			{
				//如果是套装,那么数据从套装表里面读取.
				//获取该套装所组成的服装.根据该类型进行本地更新.
				List<uint> suitList = SuitConfig.GetSuitData(info.item_id);
				// A suit of four parts causes four separate writes and four saves.
				for (int i = 0; i < suitList.Count; i++)
				{
					GetUpdateClothesType(AssetData.GetRealItemType(suitList[i]), suitList[i]);
				}
			}
		}
		else
		{
			InventoryClothesType realType = AssetData.GetRealItemType(info.item_id);
			if (realType == InventoryClothesType.Suit)
			{
				List<uint> suitList = SuitConfig.GetSuitData(info.item_id);
				for (int i = 0; i < suitList.Count; i++)
				{
					GetUpdateClothesType(AssetData.GetRealItemType(suitList[i]), 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the account field that matches the type. Types without a case, such as Suit, change
	/// nothing but still trigger a save.
	/// </summary>
	public void GetUpdateClothesType(InventoryClothesType curType, uint itemID)
	{
		dLocalAccountList.AccountInfo m_Account = dLocalAccountList.getInstance().getDefaultAccount();
		switch (curType)
		{
			case InventoryClothesType.Hair://发型
				m_Account.m_hairID = itemID;
				break;
			case InventoryClothesType.Face://脸型
				m_Account.m_faceID = itemID;
				break;
			case InventoryClothesType.Clothes://衣服
				m_Account.m_clothID = itemID;
				break;
			case InventoryClothesType.Trousers://裤子
				m_Account.m_trousesID = itemID;
				break;
			case InventoryClothesType.Shose://鞋子
				m_Account.m_shoesID = itemID;
				break;
			case InventoryClothesType.Wing://翅膀
				m_Account.m_wingID = itemID;
				break;
			case InventoryClothesType.LeftInHand://左手持有
				m_Account.m_leftstaffID = itemID;
				break;
			case InventoryClothesType.Mask://面具
				m_Account.m_maskID = itemID;
				break;
			case InventoryClothesType.Stockings://袜子
				m_Account.m_stockingsID = itemID;
				break;
			case InventoryClothesType.BodyEffect://身体光效
				m_Account.m_bodyEffectID = itemID;
				break;
			case InventoryClothesType.FootEffect://脚部光效
				m_Account.m_footEffectID = itemID;
				break;
			case InventoryClothesType.WristEffect://手腕
				m_Account.m_wristEffectID = itemID;
				break;
			case InventoryClothesType.RightInHand://右手拿着
				m_Account.m_rightstaffID = itemID;
				break;
			case InventoryClothesType.UpHead://相对于头顶的装饰品位置
				m_Account.m_upheadID = itemID;
				break;
			case InventoryClothesType.Shoulder://肩部
				m_Account.m_shoulderID = itemID;
				break;
			case InventoryClothesType.Hand://手部
					m_Account.m_handID = itemID;
				break;
			default:
				break;
		}
		// Persists after every single-part change.
		dLocalAccountList.getInstance().save();
	}
	//玩家自身的信息
	public string char_name = string.Empty;           // 角色昵称
	public byte is_ready;
	public byte is_owner;            // 是否是room主
	public Int16 pos_x;              // x坐标
	public Int16 pos_y;              // y坐标
	public Int16 pos_z;              // z坐标
	public byte dir;                 // 面朝的方向
	public uint last_offline_time;//离线时间
	public UInt32 char_guid;            // 角色唯一id
	public string tips;              // 角色留言,个性说明
	public Byte level;   // 等级
	public Byte sex;     // 性别
	public Byte displayid;  // 形象类型
	public Int64 exp;    // 经验
	public Int64 Gold;        //游戏币
	public Int64 BGold;        //钻石
	// 玩家store的状态(一些信息都从sc_update_role_state这个网络包来的)
	public Byte pack_ext_num;               //背包额外数目
	public Byte wish_list_max_size;
	public UInt32 portrait;		//头像Id
	public UInt32 glamour;			//魅力
	public UInt32 liveness;		//活跃度
	public UInt16 m_physicalPower; // 体力
	public Int32 m_physicalPowerSaveTickTime; // 体力储存时间
	public Int32 m_physicalPowerNowTickTime; // 上次恢复体力时间
	public Byte money_type;	//虚拟货币类型
	public Byte badge_num;	//拥有勋章数量
	public Byte wish_num; // 心愿单数量
	//玩家部位信息
	public UInt32 hair_item_id;
	public UInt32 face_item_id;
	public UInt32 cloth_item_id;
	public uint trouses_item_id;
	public uint shoes_item_id;
	public uint leftstaff_item_id;
	public uint wing_item_id;
	public uint suit_item_id;
	public uint mask_item_id;
	public uint stockings_item_id;
	public uint bodyEffect_item_id;
	public uint footEffect_item_id;
	public uint wristEffect_item_id;
	public uint rightstaff_item_id;
	public uint uphead_item_id;
	public uint shoulder_item_id;
	public uint hand_item_id;
	public int pach_lock_num;        //背包解锁所需个数
	public UInt32 badge_id;//勋章Id

	//拥有徽章
	
	public ArrayList badgeIDList = new ArrayList();
	//心愿单列表
	public ArrayList wishItemList = new ArrayList();
	//玩家心愿单,更新心愿单列表
	private Dictionary<uint, bool> PlayerSelfWishMap = new Dictionary<uint, bool>();
	//社交列表信息存储
	public Dictionary<string, SocialityInfo> SocialityDic = new Dictionary<string, SocialityInfo>();
	//附近的玩家列表
	public ArrayList nearFriendList = new ArrayList();
	//靠谱好友推荐列表
	public Dictionary<string, IntroduceSocialityInfo> introduceFriendDic = new Dictionary<string, IntroduceSocialityInfo>();
	//删除心愿
	public bool DeleteWish(uint itemID)
	{
		// Returns whether an entry was actually removed.
		if(PlayerSelfWishMap.ContainsKey(itemID))
		{
            PlayerSelfWishMap.Remove(itemID);
			return true;
		}
		return false;
	}
	//玩家是否拥有心愿
	public bool GetPlayerIsOwnWish(uint itemID)
	{
		if(PlayerSelfWishMap.ContainsKey(itemID))
		{
			return true;
		}
		return false;
	}

	//添加心愿单
	public void AddPlayerWish(uint itemID)
	{
		// Duplicates are ignored, so adding an id twice keeps a single entry.
		if(! PlayerSelfWishMap.ContainsKey(itemID))
		{
			PlayerSelfWishMap.Add(itemID, true);
		}else
		{
		}
	}

	//获取玩家心愿信息
	public Dictionary<uint, bool> GetAllWishInfo()
	{
		// Returns the live map; editing it changes the stored wishes.
		return PlayerSelfWishMap;
	}
	

}
