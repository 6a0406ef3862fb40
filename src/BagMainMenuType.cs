/*
 * Tab button for the inventory's top menu. A click shows the matching submenu, resets that
 * submenu's default tab and asks the panel's BagManage to rebuild the grid for one item category.
 * The BagManage reference is looked up once in Start, by the localized panel name, and only while
 * that panel is showing. Every later call through pBagMange relies on that lookup having
 * succeeded.
 */
using UnityEngine;

public class BagMainMenuType : MonoBehaviour
{
    public BagMainMenu curType;

    public GameObject SubmenuClothesObject;
    public GameObject SubmenuAccessory;
    BagManage pBagMange;
	// Use this for initialization
	void Start () {
        if(PanelManager.instance.IsPanelShowing(LanguageUtil.getText("NewInventoryPanel")))
        {
            GameObject Panel = GameObject.Find(LanguageUtil.getText("NewInventoryPanel"));
            pBagMange = Panel.GetComponent<BagManage>();
        }
        // Only the clothes tab does startup work, so the clothes submenu is the one visible when
        // the panel opens.
        if (curType == BagMainMenu.ClothesMenu)
        {
            SubmenuClothesObject.SetActiveRecursively(true);
            SubmenuAccessory.SetActiveRecursively(false);
            pBagMange.UpdateBackground(true);
            BagManage.sInstance.UpdateItemDescribe(0, true);
        }
	}

    public void OnClick()
    {
        // Runs first for every tab and asks for the description of slot 0 with text clearing;
        // UpdateItemDescribe returns early if no item holds that slot.
        BagManage.sInstance.UpdateItemDescribe(0, true);
        if (curType == BagMainMenu.ClothesMenu)
        {
            SubmenuClothesObject.SetActiveRecursively(true);
            SubmenuAccessory.SetActiveRecursively(false);
            FontTabEvent tab1 = SubmenuClothesObject.GetComponent<FontTabEvent>();
            tab1.UpdateDefaultMenu();
            pBagMange.ShowInvetoryType(InventoryClothesType.All);
            pBagMange.UpdateBackground(true);
        }
        else if (curType == BagMainMenu.AccessoryMenu)
        {
            SubmenuClothesObject.SetActiveRecursively(false);
            SubmenuAccessory.SetActiveRecursively(true);
            FontTabEvent tab2 = SubmenuAccessory.GetComponent<FontTabEvent>();
            tab2.UpdateDefaultMenu();
            // The accessory tab opens on the Hand category rather than a combined view. The item
            // and other tabs below pass false to UpdateBackground, unlike the two clothing tabs.
            pBagMange.ShowInvetoryType(InventoryClothesType.Hand);
            pBagMange.UpdateBackground(true);
        }
        else if (curType == BagMainMenu.ItemMenu)
        {
            SubmenuClothesObject.SetActiveRecursively(false);
            SubmenuAccessory.SetActiveRecursively(false);
            pBagMange.ShowInvetoryType(InventoryClothesType.Item);
            pBagMange.UpdateBackground(false);
        }
        else if (curType == BagMainMenu.OtherMenu)
        {
            SubmenuClothesObject.SetActiveRecursively(false);
            SubmenuAccessory.SetActiveRecursively(false);
            pBagMange.ShowInvetoryType(InventoryClothesType.INVILAD);
            pBagMange.UpdateBackground(false);
        }
    }
}
