/*
 * Runs the dialog for gifting a wish-list item to the viewed player. Initialize shows either a
 * quantity or a duration popup based on the item's type and sets both prices. The popup callbacks
 * update the chosen count or duration and the total. PresentItem checks the total against the
 * player's two gold balances, sends the gift request and removes the wish from pMananger's list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class pPresentItemManager : MonoBehaviour {
	
	public UISprite icon;
	public UILabel nameLabel;
	public UIPopupList clothesList;
	public UIPopupList itemList;
	public UILabel totalPrice;
	public UILabel unitPrice;
	private AssetData wish;
	private PopupType popType;
	private uint itemNum;
	/// <summary>
	/// Duration code sent with clothes gifts, the chosen rental period; items are sent with 0.
	/// </summary>
	private byte itemTime; //0:forever,1:seven,2:one month
	
	protected static pPresentItemManager sInstance = null;
	/// <summary>
	/// Looks up an existing component in the scene once and caches it; it is null while none
	/// exists.
	/// </summary>
	public static pPresentItemManager instance
	{
		get
		{
			if(sInstance == null)
			{
				sInstance = (pPresentItemManager)UnityEngine.Object.FindObjectOfType(typeof(pPresentItemManager));
			}
			return sInstance;
		}
	}
	
	/// <summary>
	/// Must run before the popups are used, since ChangeNum, ChangeDeadline and PresentItem read
	/// wish.
	/// </summary>
	public void Initialize(AssetData wish)
	{
		this.wish = wish;
		if(wish.GetTypeByID(wish.item_id) == InventoryClothesType.Item)
		{
			itemList.gameObject.SetActiveRecursively(true);
			clothesList.gameObject.SetActiveRecursively(false);
			popType = PopupType.ItemPop;
		}
		else
		{
			itemList.gameObject.SetActiveRecursively(false);
			clothesList.gameObject.SetActiveRecursively(true);
			popType = PopupType.ClothesPop;
		}
		CreateWishList.instance.SetItemIcon(icon.gameObject, wish.assetIcon);
		nameLabel.text = wish.assetName;
		unitPrice.text = wish.itemPrice.ToString();
		totalPrice.text = wish.itemPrice.ToString();
	}
	
	private void Cancel()
	{
		PanelManager.instance.HidePanel("PresentItem");
	}
	
	/// <summary>
	/// Total is the unit price times the chosen count; a value matching no case leaves both
	/// unchanged.
	/// </summary>
	private void ChangeNum(string val)
	{
		BuyItemPopList.GoodsSelectType type = BuyItemPopList.GetGoodsSelectType(val);
		switch(type)
		{
		case BuyItemPopList.GoodsSelectType.OneNum:
			itemNum = 1;
			totalPrice.text = wish.itemPrice.ToString();
			break;
		case BuyItemPopList.GoodsSelectType.TenNum:
			itemNum = 10;
			totalPrice.text = (wish.itemPrice * 10).ToString();
			break;
		case BuyItemPopList.GoodsSelectType.HundredNum:
			itemNum = 100;
			totalPrice.text = (wish.itemPrice * 100).ToString();
			break;
		}
	}
	
	/// <summary>
	/// Pricing by duration: seven days costs one unit price, thirty days two, forever six. Example:
	/// a unit price of 100 gives a total of 600 for forever.
	/// </summary>
	private void ChangeDeadline(string val)
	{
		BuyItemPopList.GoodsSelectType type = BuyItemPopList.GetGoodsSelectType(val);
		switch(type)
		{
		case BuyItemPopList.GoodsSelectType.SevenDay:
			itemNum = 1;
			itemTime = 1;
			totalPrice.text = wish.itemPrice.ToString();
			break;
		case BuyItemPopList.GoodsSelectType.ThirtyDay:
			itemNum = 1;
			itemTime = 2;
			totalPrice.text = (wish.itemPrice * 2).ToString();
			break;
		case BuyItemPopList.GoodsSelectType.ForverDay:
			itemNum = 1;
			itemTime = 0;
			totalPrice.text = (wish.itemPrice * 6).ToString();
			break;
		}
	}
	
	/// <summary>
	/// The total is parsed from the label text, so it must hold a number. The wish leaves the local
	/// list as soon as the request is sent.
	/// </summary>
	private void PresentItem()
	{
		Debug.Log ("PresentItem");
		PanelManager.instance.HidePanel("PresentItem");
		long lockGold = GameMain.instance.GetLocalRoleData().BGold;
		long gold = GameMain.instance.GetLocalRoleData().Gold;
		if(long.Parse(totalPrice.text) > lockGold + gold)
		{
			GameMain.instance.MessageBox(LanguageUtil.getText("diamond_afford_fail1"));
			return;
		}
		if(popType == PopupType.ClothesPop)
		{
			ProNetWorkMsg.ReqPresentItem(pMananger.instance.personalInfo.name, wish.item_id,itemTime);
		}
		else
		{
			ProNetWorkMsg.ReqPresentItem(pMananger.instance.personalInfo.name, wish.item_id,0);
		}
		pMananger.instance.personalInfo.wishList.Remove(wish);
		pMananger.instance.UpdateWishlist();
	}
}
