/*
 * Drives one cell in the mall or wish-list grid, with iSelected choosing how the cell looks.
 * SetButtonInfo and UpdateUsingItem show the matching background. UpdateUsingItem also updates
 * MallManage's description and, through ShowSelectedItem, the buy button and selection marker. A
 * wish cell can open the gift panel filled from wishData, or delete the wish on the server and in
 * the local lists.
 */
using UnityEngine;

public class MallItemManage : MonoBehaviour
{
	#region UI对象变量
	public GameObject SelectedBackgroundObject;
	public GameObject NoSelectedBackgroundObject;
	public uint itemID;　　//后台数据库表MallTable.txt中itemID对应的
	/*0---未被选中
	 *1---已经被选项
	 *2---被提交为选中
	 */
	public byte iSelected;
	public bool ShowDelete;
	#endregion
	
	public GameObject SendGiftObject;
	public GameObject boughtObject;
    private MallManage pMallMange;
	public GameObject selected;
	
	#region 常量
	#endregion
	
	public bool isWish = false;
	public AssetData wishData;
	public string giftingFriendName;
	
	/// <summary>
	/// All three start hidden, and the methods below reveal them according to the selection state.
	/// </summary>
	void Start ()
	{
		selected.SetActive(false);
		SendGiftObject.SetActive(false);
		m_secondButton.SetActiveRecursively(false);
	}
	
	#region 公共函数
	public void SetButtonInfo()
	{
		// For the player's own wish list with delete shown, both action buttons are hidden and the
		// selection backgrounds are left as they are.
		if(isWish && pMananger.instance.isSelf && ShowDelete)
		{
			m_secondButton.SetActive(false);
			SendGiftObject.SetActive(false);
			return;
		}
		
		/*
		 * 物品没有被选中
		*/
		if(iSelected == 0)
		{
			if(SelectedBackgroundObject)
			{
				SelectedBackgroundObject.SetActive(false);
			}
			if(NoSelectedBackgroundObject)
			{
				NoSelectedBackgroundObject.SetActive(true);
			}
			if(m_secondButton)
			{
				m_secondButton.SetActive(false);
			}
			SendGiftObject.SetActive(false);
		}
		/*
		 * 物品已经被选中
		 */
		else if(iSelected == 1)
		{
			if(SelectedBackgroundObject)
			{
				SelectedBackgroundObject.SetActive(true);
			}
			if(NoSelectedBackgroundObject)
			{
				NoSelectedBackgroundObject.SetActive(false);
			}
			// The gift button appears only for a selected wish that belongs to another player.
			if(isWish && !pMananger.instance.isSelf)
			{
				SendGiftObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// iSelected is read here, not changed: 0 shows the cell as unselected and hides the buy
	/// button, and 1 shows it as selected with the buy controls.
	/// </summary>
	public void UpdateUsingItem()
	{
		if (iSelected == 0)
		{
			if(SelectedBackgroundObject)
			{
				SelectedBackgroundObject.SetActive(false);
			}
			
			if(NoSelectedBackgroundObject)
			{
				NoSelectedBackgroundObject.SetActive(true);
			}
			
			//显示description
			GameObject imageButton = transform.FindChild("ShowItemBtn").gameObject;
			ShowMallWishTips itemInfo = imageButton.GetComponent<ShowMallWishTips>();
			itemInfo.bClick = false;
			if (MallManage.sInstance != null)
			{
				MallManage.sInstance.UpdateItemDescribe(itemInfo.itemID, true);
			}
			ShowSelectedItem(1);
		}
		else if(iSelected == 1)
		{
			if(SelectedBackgroundObject)
			{
				SelectedBackgroundObject.SetActive(true);
			}
			
			if(NoSelectedBackgroundObject)
			{
				NoSelectedBackgroundObject.SetActive(false);
			}
			
			//显示description
			GameObject imageButton = transform.FindChild("ShowItemBtn").gameObject;
			ShowMallWishTips itemInfo = imageButton.GetComponent<ShowMallWishTips>();
			itemInfo.bClick = true;
			if (MallManage.sInstance != null)
			{
				MallManage.sInstance.UpdateItemDescribe(itemInfo.itemID, false);
			}
			ShowSelectedItem(2);
		}
	}

	private void ShowSelectedItem(int show_hide)
	{
		switch (show_hide)
		{
		case 1:
			if (GameMain.sIsLogin)
			{
				m_secondButton.SetActiveRecursively(false);
			}
			selected.SetActive(false);
			break;
		case 2:
			if (GameMain.sIsLogin)
			{
				// Item-type entries always get the buy button; other types get it only when they
				// are not already in the bag. When logged out, the button is left as it is.
				if (AssetData.GetRealItemType(itemID) == InventoryClothesType.Item)
				{
					ShowBuyButton(true);
				}
				else
				{
					ShowBuyButton(!GameData.instance.IsItemInBag(itemID));
				}
			}
			selected.SetActive(true);
			break;
		}
	}

	public void OnClickSendGift(GameObject control)
	{
		if(!PanelManager.instance.IsPanelShowing(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0017)))
		{
			PanelManager.instance.ShowPanel(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0017), new Vector3(0, 0, -100));
		}
		// The gift panel's buy button is found by its object name and filled from this cell's
		// wishData, with pMananger's personalInfo name as the recipient.
		GameObject btn = GameObject.Find("mallitem__");
		if(btn)
		{
			SetItemInfo(btn);
		}
	}

	private void SetItemInfo(GameObject BuyItemBtn)
	{
		BuyItemInfo item = BuyItemBtn.GetComponent<BuyItemInfo>();
		item.itemID = wishData.item_id;
		item.item_mall_id = wishData.mall_item_idx;
		// The cast truncates the price to an int.
		item.itemUnitPrice = (int)wishData.itemPrice;
		item.itemName = wishData.assetName;
		if(AssetData.GetRealItemType(wishData.item_id) == InventoryClothesType.Item)
		{
			item.curPopType = PopupType.ItemPop;
		}
		else    
		{
			item.curPopType = PopupType.ClothesPop;
		}
		item.isWish = true;
		item.giftingFriendName = pMananger.instance.personalInfo.name;
	}

	public void OnClickBuy(GameObject control)
	{
	}

	public void OnClickRemove(GameObject go)
	{
		// The confirm panel receives this GameObject and the handler's name, so removal happens
		// only after confirmation.
		ConfirmPanelController.ShowConfirmPanel(LanguageUtil.getText("notice_wish_delete"), gameObject, "OnConfirmedRemovingWish", string.Empty);
	}

	private void OnConfirmedRemovingWish()
	{
		// The delete request goes out first, and the local lists are updated at once without
		// waiting for a reply. The role's own wish table is changed only when the list is the
		// player's own.
		ProNetWorkMsg.ReqDeleteWishItem(itemID);
		AssetData wish = pMananger.instance.personalInfo.wishList.Find(delegate(AssetData wishItem) {
			return wishItem.item_id == itemID;
		});
		if (wish != null)
		{
			if (pMananger.instance.isSelf)
			{
				GameMain.instance.GetLocalRoleData().GetAllWishInfo().Remove(wish.item_id);
			}
			pMananger.instance.personalInfo.wishList.Remove(wish);
			// The event fires only when the wish was found locally.
			EventCenter.Instance.DispatchEvent("WishUpdated", null, null);
		}
	}

	public void ShowBought(bool isShow)
	{
		boughtObject.SetActive(isShow);
	}

	public GameObject m_secondButton;
	private void ShowBuyButton(bool isShow)
	{
		// Any existing TweenScale is replaced, so the 0.2 s pop from 0.2 to full scale replays on
		// every call.
		m_secondButton.SetActiveRecursively(isShow);
		TweenScale ts = m_secondButton.GetComponent<TweenScale>();
		if (ts != null)
		{
			Destroy(ts);
		}
		ts = m_secondButton.AddComponent<TweenScale>();
		ts.from = Vector3.one * 0.2f;
		ts.to = Vector3.one;
		ts.duration = 0.2f;
	}
	#endregion
	
	#region 私有函数
	#endregion
	
	#region 自定义次级函数
	#endregion	
}
