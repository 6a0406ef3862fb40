/*
 * Builds and drives the inventory grid. It pulls the player's items from the item manager, filters
 * them by category and instantiates one prefab per item under the InventoryBG table, keying each
 * cell by slot ID in ItemArray. Start publishes the instance in sInstance, then finds the table
 * and shows all categories; the cells' BagItemManage components call back through sInstance while
 * they are being built. Later calls from tabs, item buttons and the save/recover buttons rebuild
 * the grid, move the single selection kept in uLastSelectSlot, refresh equipped flags or hide
 * delete buttons on other cells. Each rebuild destroys the previous cells first.
 */
using UnityEngine;
using System.Collections.Generic;
using FadeTestNameSpace;

public partial class BagManage : MonoBehaviour
{
    public enum BagItemButtonType
    {
        UsingItem,
        DeleteItem,
        EquipItem,
    }
    /// <summary>
    /// Base for cell names: item i of a build is named soltStartID + i, so the third item (i = 2)
    /// becomes "1002". Names are unique only within one build, and HideDeleteButton compares cells
    /// by them.
    /// </summary>
    protected int soltStartID = 1000;
    private GameObject itemAtlases;
    private UIAtlas itemUIAtlas;
    private GameObject ScroolViewPanel;
    private GameObject ViewCamera;
    private UIViewport viewPort;
    private InvertoryTable viewTable;
    public GameObject ItemDescibleObject;
    public GameObject DeleteItemObject;
    public GameObject RightObject;
    public GameObject RightWholeObejct;
    /// <summary>
    /// Overwritten by CreateInventoryElement for each cell, so after a build it holds the type of
    /// the last item built.
    /// </summary>
    public BagItemButtonType curItemType = BagItemButtonType.DeleteItem;
    public InventoryClothesType curClothesType;
    /// <summary>
    /// Slot of the one highlighted cell. It starts at 0 and is not reset when the grid is rebuilt
    /// or the selection is cleared.
    /// </summary>
    private ushort uLastSelectSlot = 0;
    /// <summary>
    /// Holds the cells of the current build keyed by item slot ID, so lookups by slot ignore items
    /// filtered out of the current category.
    /// </summary>
    private Dictionary<ushort, GameObject> ItemArray = new Dictionary<ushort, GameObject>();
    public static BagManage sInstance;
    public UIImageButton MallButton;
    public UIImageButton BagButton;

    // Use this for initialization
    void Start()
    {
        // Set before the grid is built, because each cell's UpdateUsingItem calls
        // UpdateItemDescribe through sInstance and skips the call while it is null.
        sInstance = this;
        // Must run before ShowInvetoryType, which needs ScroolViewPanel and viewTable.
        StartPanelSet();
     ShowInvetoryType(InventoryClothesType.All);

     // Marks the bag button as the active tab and the mall button as inactive by sprite name.
     BagButton.normalSprite = "yi_chu_end";
     BagButton.target.spriteName = "yi_chu_end_fan";

     MallButton.target.spriteName = "shang_cheng_start";
    }

    void StartPanelSet()
    {
        ScroolViewPanel = GameObject.Find("InventoryBG");
        viewTable = ScroolViewPanel.GetComponent<InvertoryTable>();
    }

    public void CreateInventoryItem(List<AssetData> playerItemList)
    {
        CreateTargetItem(playerItemList);
        // Repositions the table after all cells are parented, so they lay out in list order.
        viewTable.Reposition();
    }

    void SetItemIcon(GameObject iconObj, string iconName)
    {
        UITexture spr = iconObj.GetComponent<UITexture>();
        PictureUtil.Instance.SetMallItemIcon("0", spr, iconName);
        
    }

    void SetItemName(GameObject nameObj, string name)
    {
        UILabel label = nameObj.GetComponent<UILabel>();
        label.text = name;
    }

    void SetWishData(GameObject wishBtn, string itemName, string itemPrice, string itemDes,uint itemID,ushort iSlot)
    {
        // Activates the tip button and resets it to an unclicked bag entry carrying this item's
        // name, price, description, ID and slot.
        wishBtn.active = true;
        ShowMallWishTips showTip = wishBtn.GetComponent<ShowMallWishTips>();
        showTip.itemName = itemName;
        showTip.itemdes = itemDes;
        showTip.itemprice = itemPrice;
        showTip.itemID = itemID;
        showTip.m_slotID = iSlot;
        showTip.isBag = true;
        showTip.bClick = false;
    }

    void SetSlotID(GameObject useBtnObj, ushort slotID)
    {
        // Configures a use button with the slot and with the curItemType left by the latest
        // CreateInventoryElement call, then refreshes its background.
        InventoryUseBtn useBtn = useBtnObj.GetComponent<InventoryUseBtn>();
        useBtn.m_slotID = slotID;
        useBtn.isMall = false;
        useBtn.curType = curItemType;
        useBtn.UpdateBG();
    }

    void CreateTargetItem(List<AssetData> playerItemList)
    {
        // Previous cells are destroyed before new ones are made, so a build never mixes
        // categories.
        ClearItemArray();

        for (int i = 0; i < playerItemList.Count; ++i)
        {
            AssetData mAssetItem = playerItemList[i];
            GameObject TempInventoryItem = (GameObject)Instantiate(ResManager.Load(GetItemPrefab(i)));
            TempInventoryItem.name = (soltStartID + i).ToString();
            // Position and scale are reset after parenting, so they are local to the table: its
            // origin at unit scale, ready for Reposition.
            TempInventoryItem.transform.parent = ScroolViewPanel.transform;
            TempInventoryItem.transform.localPosition = new Vector3(0, 0, 0);
            TempInventoryItem.transform.localScale = new Vector3(1, 1, 1);
            TempInventoryItem.layer = ScroolViewPanel.layer;
            // Gives the whole cell hierarchy the table's layer.
            ChangeLayer(TempInventoryItem.transform, ScroolViewPanel.layer);
            CreateInventoryElement(i, ref TempInventoryItem, playerItemList);
            // Dictionary.Add throws if two items in the list share a slot_id.
            ItemArray.Add(mAssetItem.slot_id, TempInventoryItem);
        }
    }

    void ChangeLayer(Transform tran, int layer)
    {
        // GetComponentsInChildren includes the root. Without includeInactive it skips inactive
        // children, which keep their layer.
        Transform[] bjtc = tran.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform bt in bjtc)
        {
            bt.gameObject.layer = layer;
        }
    }

    BagItemButtonType GetItemInfoType(uint itemID)
    {
        // Consumables (Item) get UsingItem and every other type maps to DeleteItem; EquipItem is
        // never returned here.
        InventoryClothesType clothesType = AssetData.GetRealItemType(itemID);
        if (clothesType == InventoryClothesType.Item)
        {
            return BagItemButtonType.UsingItem;
        }
        else
        {
            return BagItemButtonType.DeleteItem;
        }
    }

    void CreateInventoryElement(int index, ref GameObject item, List<AssetData> playerItemList)
    {
        AssetData mAssetItem = playerItemList[index];
        mAssetItem.assetIcon = ItemDataConfig.GetItemIconName(mAssetItem.item_id);
        mAssetItem.assetName = ItemDataConfig.GetItemName(mAssetItem.item_id);
       // Writes the field rather than a local, and the same value is then copied into the cell
       // below.
       curItemType =  GetItemInfoType(mAssetItem.item_id);
       
        //button
        BagItemManage bagInfo = item.GetComponent<BagItemManage>();
        // Unity's object test skips cells whose prefab has no BagItemManage component.
        if (bagInfo)
        {
            bagInfo.iIsDeleteItem = ItemDataConfig.GetItemIsRomove(mAssetItem.item_id);
            bagInfo.iIsUsingItem = mAssetItem.isEquipped;
            bagInfo.itemID = mAssetItem.item_id;
            bagInfo.m_slotID = mAssetItem.slot_id;
            // Every cell starts unselected; UpdateUsingItem then sets the backdrops and reports
            // the deselection to UpdateItemDescribe.
            bagInfo.iSelected = 0;
            bagInfo.curType = curItemType;
            bagInfo.UpdateUsingItem();
        }
        SetWishData(item.transform.FindChild("ShowItemBtn").gameObject,mAssetItem.assetName,mAssetItem.itemPrice.ToString(),mAssetItem.assetDes,mAssetItem.item_id, mAssetItem.slot_id);       
        SetItemIcon(item.transform.FindChild("itemIcon").gameObject, mAssetItem.assetIcon);

        //使用UI 药瓶
        if (mAssetItem.GetBagMenuType(mAssetItem.item_id) == InventoryClothesType.Item)
        {
            // Consumables show a count in the itemNum label: a number of 5 gives "5" followed by
            // the localized mall_number text.
            string resultNum = mAssetItem.number.ToString();
            resultNum += LanguageUtil.getText("mall_number");
            SetItemName(item.transform.FindChild("itemNum").gameObject, resultNum);
        }
        // 使用UI 使用时间
        else
        {
           
            // A leave time of 0 shows the localized mall_forever text. Any other value, such as 7,
            // shows "7" plus the mall_day text in itemTime.
            if (mAssetItem.item_leave_time == 0)
            {
                SetItemName(item.transform.FindChild("itemTime").gameObject, LanguageUtil.getText("mall_forever"));
            }
            else
            {
                string resultNum = mAssetItem.item_leave_time.ToString();
                resultNum += LanguageUtil.getText("mall_day");
                SetItemName(item.transform.FindChild("itemTime").gameObject, resultNum);
            }
        }
    }

    public void UpdateItemDescribe(ushort slotID, bool bTextClear)
    {
        // Does nothing for a slot with no item info, including slot 0 when no item holds it.
        // Otherwise UpdateDeleteItem gets the inverse of bTextClear, so clearing calls pass false.
        AssetData mAsset = GameMain.instance.GetItemManage().GetItemInfo(slotID);
        if (mAsset == null)
        {
            return;
        }
        UpdateDeleteItem(slotID, !bTextClear);
    }

    public void UpdateBackground(bool bUpdateClothes)
    {
       
    }


    public void ChangeItemState(byte isEquip, GameObject item)
    {
        // FindChild returns null when the path is missing, and .gameObject then throws.
        GameObject itemObj = item.transform.FindChild("usedItem/useItem_btn").gameObject;
        InventoryUseBtn itemUseBtn = itemObj.GetComponent<InventoryUseBtn>();
        itemUseBtn.m_equip = isEquip;
    }

    void ClearItemArray()
    {
        // Keys are only enumerated while cells are destroyed. The dictionary is cleared after the
        // loop because changing it during enumeration would throw.
        foreach (ushort index in ItemArray.Keys)
        {
            GameObject clearTemp = ItemArray[index];
            DestroyImmediate(clearTemp);
        }
        ItemArray.Clear();
    }

    public void UpdateItemInfo(AssetData newAssetData)
    {
        // Only refreshes the equipped backdrop of a cell in the current build; items of other
        // categories are ignored.
        if(ItemArray.ContainsKey(newAssetData.slot_id))
        {
            BagItemManage bagInfo = ItemArray[newAssetData.slot_id].GetComponent<BagItemManage>();
            bagInfo.iIsUsingItem = newAssetData.isEquipped;
            bagInfo.UpdateUsingItem();
        }
    }

    public void UpdateItemInfo(ushort slotID,byte bState)
    {

        // State 0 deselects just the given slot and leaves uLastSelectSlot unchanged.
        if(bState == 0)
        {
            if(ItemArray.ContainsKey(slotID))
            {
                GameObject descGameObject = ItemArray[slotID];
                BagItemManage bagInfo = descGameObject.GetComponent<BagItemManage>();
                bagInfo.iSelected = bState;
                bagInfo.UpdateUsingItem();
            }
        }
        else
        {
            // Any nonzero state first clears the previous selection, then marks the new slot and
            // records it. Selecting slot 5 after slot 3 clears 3 and leaves uLastSelectSlot at 5.
            // Values other than 1 are stored in iSelected, but UpdateUsingItem changes no visuals
            // for them.
            if(ItemArray.ContainsKey(uLastSelectSlot))
            { 
               GameObject LastGameObject = ItemArray[uLastSelectSlot];
               BagItemManage LastbagInfo = LastGameObject.GetComponent<BagItemManage>();
               LastbagInfo.iSelected = 0;
               LastbagInfo.UpdateUsingItem();
            }
            if(ItemArray.ContainsKey(slotID))
            {
                GameObject descGameObject = ItemArray[slotID];
                BagItemManage bagInfo = descGameObject.GetComponent<BagItemManage>();
                bagInfo.iSelected = bState;
                bagInfo.UpdateUsingItem();
                uLastSelectSlot = slotID;
            }
        }
    }
    /// <summary>
    /// The index is not used, so every cell comes from the same prefab.
    /// </summary>
    string GetItemPrefab(int index)
    {
            return "Prefabs/Prefab_Items/InventoryItem";
    }

    public void ShowInvetoryType(InventoryClothesType curType)
    {
            // Builds and repositions through CreateInventoryItem, then repositions once more after
            // recording the category.
            CreateInventoryItem(GetTypeArray(curType));
            curClothesType = curType;
            viewTable.Reposition();
    }

    public List<AssetData> GetTypeArray(InventoryClothesType curType)
    {
        List<AssetData> resultList = new List<AssetData>();
        foreach (ushort key in GameMain.instance.GetItemManage().GetPlayerAllItem().Keys)
        {
            AssetData mAlsset = GameMain.instance.GetItemManage().GetItemInfo(key);
            // Both branches drop items whose GetItemSex value is 3. All takes every other item,
            // while a specific category also requires an exact GetBagMenuType match. Order follows
            // the key enumeration of GetPlayerAllItem.
            if (curType == InventoryClothesType.All)
            {
                if (ItemDataConfig.GetItemSex(mAlsset.item_id) != 3)
                {
                    resultList.Add(mAlsset);
                }
            }
            else
            {
                if (mAlsset.GetBagMenuType(mAlsset.item_id) == curType && ItemDataConfig.GetItemSex(mAlsset.item_id) != 3)
                {
                    resultList.Add(mAlsset);
                }
            }
        }

        return resultList;
    }

    public void UpdatePlayerImage(AssetData itemInfo)
    {
        InventoryClothesType curType = AssetData.GetRealItemType(itemInfo.item_id);
        // Acts only when the try-on data holds an entry for this item's real type, and that entry
        // is removed before any avatar change.
        if (!GameMain.instance.GetItemManage().GetTryonData().ContainsKey(curType))
        {
            return;
        }
        GameMain.instance.GetItemManage().GetTryonData().Remove(curType);
        if (curType == InventoryClothesType.Suit)
        {
            // A suit affects each clothing type it lists, and each type is handled like the
            // single-type branch below.
            Dictionary<InventoryClothesType, uint> dressDic = SuitConfig.GetSuitItemTypes(itemInfo.item_id);
            foreach (InventoryClothesType type in dressDic.Keys)
            {
                AssetData item = GameMain.instance.GetItemManage().GetLockItemInfo(type);
                if (item != null)
                {
                    // The server equip request is sent only when the given item is equipped, while
                    // the avatar change for the locked item happens either way.
                    if (itemInfo.isEquipped == 1)
                    {
                        ProNetWorkMsg.ReqEquipItem(item.slot_id);
                    }
                    GameMain.instance.ChangeRoleAvatar(item.slot_id);
                }
            }
        }
        else
        {
            AssetData item = GameMain.instance.GetItemManage().GetLockItemInfo(curType);
            if (item != null)
            {
                if (itemInfo.isEquipped == 1)
                {
                    ProNetWorkMsg.ReqEquipItem(item.slot_id);                  
                }
                GameMain.instance.ChangeRoleAvatar(item.slot_id);
            }
        }
    }

    public void UnEquipItemState()
    {
        // Clears the highlight of the last selected cell but keeps uLastSelectSlot pointing at it.
        if (ItemArray.ContainsKey(uLastSelectSlot))
        {
            GameObject LastGameObject = ItemArray[uLastSelectSlot];
            BagItemManage LastbagInfo = LastGameObject.GetComponent<BagItemManage>();
            LastbagInfo.iSelected = 0;
            LastbagInfo.UpdateUsingItem();
        }
    }

    public void HideDeleteButton(GameObject control)
    {
        foreach (GameObject item in ItemArray.Values)
        {
            // Cells are matched by name, so the caller's own cell keeps its delete button while
            // every other cell hides it.
            if (item.name == control.name)
            {
                continue;
            }
            BagItemManage itemManage = item.GetComponent<BagItemManage>();
            itemManage.HideDeleteButton();
        }
    }
}
