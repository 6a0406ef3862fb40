/*
 * Handles the use button of a bag or mall slot. Mall items, and wish items on one's own profile,
 * open the buy popup and fill its BuyItemInfo from this button's fields. Other bag items are
 * either equipped by a server request or dropped after a confirm dialog. UpdateBG shows the delete
 * or the use object to match curType.
 */
using UnityEngine;

/// <summary>
/// 物品使用按钮类型
/// </summary>
public class InventoryUseBtn : MonoBehaviour {

	//物品的索引ID
	public ushort m_slotID;
	public ushort m_equip;
	public ushort m_mallItemIdx = 0;
	public uint m_itemID;
	
	//从tips中获取物品信息的临时物体
	public string showTipsItemName;
	/// <summary>
	/// This must hold a whole number, because SetItemInfo parses it with int.Parse, which throws
	/// otherwise.
	/// </summary>
	public string showTipsItemPrice;
	//是否商城物品
	public bool isMall;
	//是否心愿单
	public bool isWish;
	
	//删除按钮
	public GameObject DeleteObject;
	//使用按钮
	public GameObject UseObject;
	//使用按钮标题
	public UILabel useButtonTile;
	
	//物品按钮类型
	public BagManage.BagItemButtonType curType;
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// 更新按钮类型
	/// </summary>
	public void UpdateBG()
	{
		if(curType == BagManage.BagItemButtonType.DeleteItem)
		{
			if(DeleteObject != null && UseObject != null)
			{
				DeleteObject.SetActiveRecursively(true);
				UseObject.SetActiveRecursively(false);
			}
		}
		else
		if(curType == BagManage.BagItemButtonType.UsingItem)
		{
			if(DeleteObject != null && UseObject != null)
			{
				DeleteObject.SetActiveRecursively(false);
				UseObject.SetActiveRecursively(true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// 按钮被点击已食物处理（购买/装备）
	/// </summary>
	void OnClick()
	{
		if((isMall == true || (isWish && pMananger.instance.isSelf == true)) )
		{
			if(PanelManager.instance.IsPanelShowing(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0017)) == false)
			{
				// The popup is shown only when it is not already open. The BuyItemInfo on
				// mallitem__ is then overwritten, so each click replaces the previous item.
				PanelManager.instance.ShowPanel(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0017), new Vector3(0,0,-100));
			}
			GameObject BuyItemBtn = GameObject.Find("mallitem__") ;
			if(BuyItemBtn)
			{
				SetItemInfo(BuyItemBtn);
			}
		}
		else
		{
			SendEquipItem();
		}
	}
	
	/// <summary>
	/// 设置商品信息（购买参数补齐）
	/// </summary>
	void SetItemInfo(GameObject BuyItemBtn)
	{
		BuyItemInfo ItemInfo = BuyItemBtn.GetComponent<BuyItemInfo>();
		ItemInfo.itemID = m_itemID;
		ItemInfo.item_mall_id = m_mallItemIdx;
		ItemInfo.itemUnitPrice = int.Parse(showTipsItemPrice) ;
		
		ItemInfo.itemName = showTipsItemName;
		// The item's real type picks the item popup (counts) or the clothes popup (time limits)
		// used by BuyItemPay and BuyItemPopList.
		if(AssetData.GetRealItemType(m_itemID) == InventoryClothesType.Item)
		{
			ItemInfo.curPopType = PopupType.ItemPop;
		}
		else
		{
			ItemInfo.curPopType = PopupType.ClothesPop;
		}
		
		ItemInfo.isWish = isWish;
	}
	
	/// <summary>
	/// 服务器装备物品
	/// </summary>
	void SendEquipItem()
	{
		if(curType == BagManage.BagItemButtonType.DeleteItem)
		{
			// The item ID is refreshed from the bag slot before the prompt.
			m_itemID = GameMain.instance.GetItemManage().GetItemInfo(m_slotID).item_id;
			string strPrompt = LanguageUtil.getText("mall_delete_item");
			
			// The drop waits for the confirm panel, which is handed this object and the name of
			// DeleteItemInfo.
			ConfirmPanelController.ShowConfirmPanel(strPrompt, this.gameObject, "DeleteItemInfo" );
		}
		else
		if(curType == BagManage.BagItemButtonType.UsingItem)
		{
			ProNetWorkMsg.ReqEquipItem(m_slotID);
		}
	}
	
	/// <summary>
	/// 确认丢弃物品
	/// </summary>
	void DeleteItemInfo()
	{
		ProNetWorkMsg.ReqDropItem(m_slotID);
		BagManage.sInstance.DeleteItemObject.SetActiveRecursively(false);
	}
}
