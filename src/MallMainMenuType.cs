/*
 * Tab button of the mall main menu: curType decides which submenu shows and what MallManage lists.
 * Shop tabs set bWishBtn to true and the wish tab sets it to false, and MallImageDelete reads that
 * flag to choose between re-showing the current type and refreshing the wishes. A StartPageMenu
 * tab also shows new goods once on Start.
 */
using UnityEngine;

public class MallMainMenuType : MonoBehaviour
{
	#region UI对象变量
	public GameObject	SubmenuClothesObject;
	public GameObject   SubmenuStartPage;
	public MallMainMenu curType;
	#endregion
	
	private MallManage pMallManage;

	void Start ()
	{
		// pMallManage is set only while the mall panel is showing. Otherwise the StartPageMenu path
		// below dereferences null.
		if(PanelManager.instance.IsPanelShowing(LanguageUtil.getText("mall_NewPanel")))
		{
            GameObject MainPanel = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
			pMallManage = MainPanel.GetComponent<MallManage>();
		}
		if (curType == MallMainMenu.StartPageMenu)
		{
			SubmenuClothesObject.SetActiveRecursively(false);
			SubmenuStartPage.SetActiveRecursively(true);
			pMallManage.ShowInvetoryType(InventoryClothesType.NewGoods);
		}
	}

	#region 公共函数
	public void OnClick()
	{
		if (curType == MallMainMenu.StartPageMenu)
		{
			SubmenuClothesObject.SetActiveRecursively(false);
			SubmenuStartPage.SetActiveRecursively(true);
			// The submenu being shown has its default tab updated through FontTabEvent before the
			// list changes.
			FontTabEvent fte = SubmenuStartPage.GetComponent<FontTabEvent>();
			fte.UpdateDefaultMenu();
			pMallManage.ShowInvetoryType(InventoryClothesType.NewGoods);
			pMallManage.bWishBtn = true;
            DeleteImagePanel();
		}	
		else if (curType == MallMainMenu.ClothesMenu)
		{
			SubmenuClothesObject.SetActiveRecursively(true);
			SubmenuStartPage.SetActiveRecursively(false);
			FontTabEvent fte = SubmenuClothesObject.GetComponent<FontTabEvent>();
			fte.UpdateDefaultMenu();
			pMallManage.ShowInvetoryType(InventoryClothesType.Suit);
			pMallManage.bWishBtn = true;
            DeleteImagePanel();
		}
		else if (curType == MallMainMenu.ItemMenu)
		{
			// The item tab shows neither submenu.
			SubmenuClothesObject.SetActiveRecursively(false);
			SubmenuStartPage.SetActiveRecursively(false);
			pMallManage.ShowInvetoryType(InventoryClothesType.Item);
			pMallManage.bWishBtn = true;
            DeleteImagePanel();
		}
		else if (curType == MallMainMenu.WishMenu)
		{
			SubmenuClothesObject.SetActiveRecursively(false);
			SubmenuStartPage.SetActiveRecursively(false);
			// bWishBtn is cleared before UpdateWish, which marks the wish view for later
			// refreshes.
			pMallManage.bWishBtn = false;
			pMallManage.UpdateWish();
            DeleteImagePanel();
		}
	}
	#endregion
	
	#region 私有函数

    private void DeleteImagePanel()
    {
    }
	#endregion
	
	#region 自定义次级函数
	#endregion	
}
