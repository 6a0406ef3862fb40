using UnityEngine;

/// <summary>
/// The selected bag item's description and its use or drop button (DeleteItemObject, an
/// InventoryUseBtn).
/// </summary>
public partial class BagManage
{
    /// <summary>
    /// bShow true shows the slot's name and description and sets the button for it: use for
    /// consumables, drop for the rest, none for locked items (can_remove 1, the default clothes
    /// PlayerItemManage falls back to). false clears the description and hides the button.
    /// </summary>
    void UpdateDeleteItem(ushort slotID, bool bShow)
    {
        AssetData asset = GameMain.instance.GetItemManage().GetItemInfo(slotID);

        if (ItemDescibleObject == null)
            ItemDescibleObject = GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0015));
        if (ItemDescibleObject != null)
        {
            UILabel label = ItemDescibleObject.GetComponent<UILabel>();
            if (bShow)
            {
                label.text = ItemDataConfig.GetItemName(asset.item_id) + "  ";
                label.text += ItemDataConfig.GetItemDes(asset.item_id);
            }
            else
            {
                label.text = string.Empty;
            }
        }

        if (DeleteItemObject != null)
        {
            BagItemButtonType type = GetItemInfoType(asset.item_id);
            if (bShow && (type == BagItemButtonType.UsingItem || ItemDataConfig.GetItemIsRomove(asset.item_id) != 1))
            {
                // Shown before SetSlotID, whose UpdateBG then hides the use or the drop part.
                DeleteItemObject.SetActiveRecursively(true);
                curItemType = type;
                SetSlotID(DeleteItemObject, slotID);
            }
            else
            {
                DeleteItemObject.SetActiveRecursively(false);
            }
        }
    }
}
