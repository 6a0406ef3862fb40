/*
 * Handles the buy popup's pay button. Start reads the popup kind from the BuyItemInfo on PayObject
 * and picks the clothes or the item BuyItemPopList, finding it by scene name when it is not
 * assigned. OnClick first checks the stored total price against the local role's gold. It then
 * either sends a present request for another player's wish item, or sends a mall buy request with
 * the list's count or time limit and hides the parent panel. Last, it removes a bought wish item
 * from the wish list and raises WishUpdated.
 */
using UnityEngine;

/// <summary>
/// 购买物品售出按钮
/// </summary>

public class BuyItemPay : MonoBehaviour {
	public GameObject PopupClothes;
	public GameObject PopupItem;
	BuyItemPopList PopupList;
	public GameObject PayObject;
	
	//物品类型
	PopupType curPopType;
	//物品信息
	BuyItemInfo info;
	
	void Start()
	{
		// PayObject must carry a BuyItemInfo. A popup type other than clothes or item sets neither
		// list, so PopupList stays null and OnClick later stops before buying.
		info = PayObject.GetComponent<BuyItemInfo>();
		curPopType = info.curPopType;
		if(curPopType == PopupType.ClothesPop)
		{
			if(!PopupClothes)
			{
				PopupClothes = GameObject.Find("PopupClothes");
			}
			PopupList = PopupClothes.GetComponent<BuyItemPopList>();
		}
		else
		if(curPopType == PopupType.ItemPop)
		{
			if(!PopupItem)
			{
				PopupItem = GameObject.Find("PopupItem");
			}
			PopupList = PopupItem.GetComponent<BuyItemPopList>();
		}
	}
	
	/// <summary>
	/// 点击购买按钮触发购买
	/// </summary>
	void OnClick () 
	{
		long CurHaveGold = GameMain.instance.GetLocalRoleData().Gold;
		// iGoodsTotalPrice is written by BuyItemPopList whenever a count or time limit is chosen.
		// For example, a total of 600 with 500 gold shows the failure message and sends nothing.
		if(GameMain.instance.m_localGameData.iGoodsTotalPrice > CurHaveGold)
		{
			GameMain.instance.MessageBox(LanguageUtil.getText("diamond_afford_fail1"));
			return;
		}
		
		//看上个人心愿单物品
		if(info.isWish == true && pMananger.instance.isSelf == false)
		{
			// Item presents carry time 0, while clothes presents carry the list's itemTime (1
			// seven days, 2 thirty days, 0 forever).
			if(curPopType == PopupType.ItemPop)
			{
				ProNetWorkMsg.ReqPresentItem( pMananger.instance.personalInfo.name,info.itemID, 0 );
			}
			else
			{
				ProNetWorkMsg.ReqPresentItem( pMananger.instance.personalInfo.name,info.itemID, PopupList.itemTime );
			}
			
			// Only the first cached wish entry with a matching item_id is removed.
			AssetData wishData = pMananger.instance.personalInfo.wishList.Find( (AssetData wishItem) => { return wishItem.item_id == info.itemID; } );
			if( wishData != null )
			{
				pMananger.instance.personalInfo.wishList.Remove( wishData );
			}
			
			// The button's parent must carry a UIPanel, which is hidden before the camera moves
			// back and WishUpdated is raised.
			UIPanel panel = this.gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
			PanelManager.instance.HidePanel(panel.name);
			GameMain.instance.MoveInventoryCamera(false);

			
			EventCenter.Instance.DispatchEvent("WishUpdated", null, null);
			return;
		}
		
		if(PopupList == null)
			return;
		
		if(curPopType == PopupType.ItemPop)
		{
			// An item popup buys only items of the real Item type. For any other type nothing is
			// sent, yet the wish cleanup below still runs.
			InventoryClothesType curType = AssetData.GetRealItemType(PopupList.itemID);
			if(curType == InventoryClothesType.Item)
			{
				string itemInfo = "avatar_item_id=" + info.itemID;
				PluginUtil.LogEvent("mall_buy_one", itemInfo);
				
				GameMain.instance.m_localGameData.SetPayTable(PopupList.itemID,false);
				PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"));
				ProNetWorkMsg.ReqBuyMallItem(PopupList.itemMallID, (uint)PopupList.itemNum, 0);
				
				UIPanel panel = this.gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
				PanelManager.instance.HidePanel(panel.name);
			}
		}
		else
		if(curPopType == PopupType.ClothesPop)
		{
			// Clothes already owned forever are refused with a message naming the item, and the
			// wish entry is kept.
			if(GameMain.instance.GetItemManage().GetPalyerIsOwnForeverProduct(PopupList.itemID) == true)
			{
				string strText = LanguageUtil.getText("buy_fail") + ": " +ItemDataConfig.GetItemName(PopupList.itemID);
				GameMain.instance.MessageBox(strText);
				return;
			}
			InventoryClothesType curType = AssetData.GetRealItemType(PopupList.itemID);
			if(curType != InventoryClothesType.Item)
			{
				string itemInfo = "avatar_item_id=" + info.itemID;
				PluginUtil.LogEvent("mall_buy_one", itemInfo);
				
				GameMain.instance.m_localGameData.SetPayTable(PopupList.itemID,false);
				PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"));
				// Clothes are always bought one at a time with the chosen time limit, whereas
				// items send the chosen count with time 0.
				ProNetWorkMsg.ReqBuyMallItem(PopupList.itemMallID, 1, PopupList.itemTime);
				
				UIPanel panel = this.gameObject.transform.parent.gameObject.GetComponent<UIPanel>();
				PanelManager.instance.HidePanel(panel);
			}
		}
		
		//购买完成心愿单物品移除心愿单
		if(info.isWish == true)
		{
			// This is reached for wish items only when the wish is the local player's own, since
			// other players' wishes returned above. The entry is deleted on the server, then from
			// the role's wish table and the cached list.
			ProNetWorkMsg.ReqDeleteWishItem(info.itemID);
			
			AssetData wishData = pMananger.instance.personalInfo.wishList.Find( (AssetData wishItem) => { return wishItem.item_id == info.itemID; } );
			if( wishData != null )
			{
				if(pMananger.instance.isSelf == true)
				{
					GameMain.instance.GetLocalRoleData().GetAllWishInfo().Remove(wishData.item_id);
				}
				pMananger.instance.personalInfo.wishList.Remove( wishData );
				
				EventCenter.Instance.DispatchEvent( "WishUpdated", null, null );
			}
		}
	}
}
