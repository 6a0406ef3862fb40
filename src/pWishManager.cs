using UnityEngine;

/// <summary>
/// One wish of the profile's wish list (prefab "pWishItem", built by CreateWishList). On one's own
/// profile a tap offers to remove it; on another player's it opens the buy panel to give it to him.
/// </summary>
public class pWishManager : MonoBehaviour
{
	public AssetData wish;

	void OnClick()
	{
		if (pMananger.instance.isSelf)
		{
			ConfirmPanelController.ShowConfirmPanel(LanguageUtil.getText("notice_wish_delete"), gameObject, "OnConfirmedRemovingWish", string.Empty);
			return;
		}
		if (!PanelManager.instance.IsPanelShowing(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0017)))
		{
			PanelManager.instance.ShowPanel(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0017), new Vector3(0, 0, -100));
		}
		GameObject btn = GameObject.Find("mallitem__");
		if (btn)
		{
			BuyItemInfo item = btn.GetComponent<BuyItemInfo>();
			item.itemID = wish.item_id;
			item.item_mall_id = wish.mall_item_idx;
			item.itemUnitPrice = (int)wish.itemPrice;
			item.itemName = wish.assetName;
			if (AssetData.GetRealItemType(wish.item_id) == InventoryClothesType.Item)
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
	}

	/// <summary>
	/// Sends the delete, then removes the wish from the role and from the list shown.
	/// </summary>
	void OnConfirmedRemovingWish()
	{
		ProNetWorkMsg.ReqDeleteWishItem(wish.item_id);
		GameMain.instance.GetLocalRoleData().GetAllWishInfo().Remove(wish.item_id);
		pMananger.instance.personalInfo.wishList.Remove(wish);
		pMananger.instance.UpdateWishlist();
	}
}
