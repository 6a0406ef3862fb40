using UnityEngine;

/// <summary>
/// The clickable face ("ShowItemBtn") of one mall tile or bag cell; MallManage and BagManage fill
/// it in. The first click selects the tile (its manager shows the description and the buy or
/// use/drop button) and tries the item on; a click on the selected tile shows the item's tips: in
/// the mall the wish tips ("MallWishTips"), in the bag the cell's delete button.
/// </summary>
public class ShowMallWishTips : MonoBehaviour
{
    public bool bClick;      // the tile is the selected one; its manager sets this
    public uint itemID;
    public ushort m_slotID;  // bag slot, or the mall index in the mall
    public bool isBag;
    public string itemName;
    public string itemdes;
    public string itemprice;

    void OnClick()
    {
        if (!bClick)
        {
            if (isBag)
            {
                BagManage.sInstance.UpdateItemInfo(m_slotID, 1);
            }
            else
            {
                MallManage.sInstance.UpdateItemInfo(m_slotID, 1);
            }
            // Consumable items are not worn.
            if (AssetData.GetRealItemType(itemID) != InventoryClothesType.Item)
            {
                GameMain.instance.ChangeRoleAvatar(m_slotID);
            }
        }
        else if (isBag)
        {
            ShowBagDeleteButton();
        }
        else
        {
            ShowWishTips();
        }
    }

    /// <summary>
    /// Hides the delete button of this bag cell.
    /// </summary>
    public void HideBagDeleteButton()
    {
        BagItemManage cell = transform.parent.GetComponent<BagItemManage>();
        if (null != cell && null != cell.itemDeleteObject)
        {
            cell.itemDeleteObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Shows this cell's delete button and hides the other cells'. Locked items (can_remove 1,
    /// the default clothes PlayerItemManage falls back to) get none.
    /// </summary>
    void ShowBagDeleteButton()
    {
        BagItemManage cell = transform.parent.GetComponent<BagItemManage>();
        if (null == cell || null == cell.itemDeleteObject)
        {
            return;
        }
        BagManage.sInstance.HideDeleteButton(cell.gameObject);
        cell.itemDeleteObject.SetActiveRecursively(cell.iIsDeleteItem != 1);
    }

    /// <summary>
    /// Opens the wish tips for this item, once; its buttons (wish, send, ask) act on itemID.
    /// </summary>
    void ShowWishTips()
    {
        GameObject tips = GameObject.Find("MallWishTips");
        if (null == tips)
        {
            PanelManager.instance.ShowTipsPanel("MallWishTips");
            tips = GameObject.Find("MallWishTips");
        }
        foreach (MallWishItem item in tips.GetComponentsInChildren<MallWishItem>())
        {
            item.itemID = itemID;
        }
    }
}
