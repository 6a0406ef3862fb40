/*
 * Holds the view state of one inventory cell, which BagManage sets when it builds or refreshes the
 * grid. The byte flags and slot ID are written first, and UpdateUsingItem then turns them into
 * visuals: the equipped backdrop, the selection backdrop and the click flag of the ShowItemBtn
 * child. It also reports each selection change back to the shared BagManage instance.
 * Delete-button requests go the same way, fanning out through BagManage to the other cells.
 */
using UnityEngine;

public class BagItemManage : MonoBehaviour
{
    public byte iIsUsingItem;
    public byte iIsDeleteItem = 2;
    public GameObject itemUsingObject;
    public GameObject itemDeleteObject;
    public GameObject itemLockObject;
    public GameObject itemUsingBGObject;
    public GameObject itemBackgroundObject;
    public byte iSelected;
    public uint itemID;
    public BagManage.BagItemButtonType curType;

    public ushort m_slotID;

    /// <summary>
    /// Only the values 0 and 1 are acted on for iIsUsingItem and iSelected; any other byte leaves
    /// the matching backdrop as it was.
    /// </summary>
    public void UpdateUsingItem()
    {
        AssetData Item = GameMain.instance.GetItemManage().GetItemInfo(m_slotID);
        if (iIsUsingItem == (byte)0)
        {
            itemUsingBGObject.SetActiveRecursively(false);
        }
        else if (iIsUsingItem == (byte)1)
        {
            itemUsingBGObject.SetActiveRecursively(true);
        }

        if (iSelected == (byte)0)
        {
            itemBackgroundObject.SetActiveRecursively(false);
            GameObject showItemObject = transform.FindChild("ShowItemBtn").gameObject;
            ShowMallWishTips showItem = showItemObject.GetComponent<ShowMallWishTips>();
            showItem.bClick = false;
            // Skipped while no BagManage has run Start; otherwise the describe call gets
            // bTextClear true for a deselected cell and false for a selected one.
            if (BagManage.sInstance != null)
            {
                BagManage.sInstance.UpdateItemDescribe(showItem.m_slotID, true);
            }
        }
        else if (iSelected == (byte)1)
        {
            itemBackgroundObject.SetActiveRecursively(true);
            GameObject showItemObject = transform.FindChild("ShowItemBtn").gameObject;
            ShowMallWishTips showItem = showItemObject.GetComponent<ShowMallWishTips>();
            showItem.bClick = true;
            if (BagManage.sInstance != null)
            {
                BagManage.sInstance.UpdateItemDescribe(showItem.m_slotID, false);
            }
        }
    }

    public void HideDeleteButton()
    {
        // Uses the first active ShowMallWishTips found on this object or its children.
        ShowMallWishTips deleteButton = GetComponentInChildren<ShowMallWishTips>();
        deleteButton.HideBagDeleteButton();
    }

    public void DeleteButtonState(GameObject control)
    {
        // The control argument is not read. This cell's own GameObject is passed instead, so
        // BagManage skips it by name and hides the delete button on every other cell.
        BagManage.sInstance.HideDeleteButton(gameObject);
    }
}
