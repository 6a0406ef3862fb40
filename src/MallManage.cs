/*
 * Builds and refreshes the mall panel's grid of item tiles. Start records the drag panel's
 * starting position and clip, finds the MallInventory UIGrid and lists the Suit category.
 * ShowInvetoryType filters and sorts the shared shop item table through GetTypeArray, and
 * CreateInventoryItem hands the result to CreateTargetItem, which destroys the old tiles and makes
 * new ones keyed by mall item index in ItemArray. UpdateItemInfo and MallUnUsingState move the
 * selection highlight between those tiles through uLastSelectSlot. MallPlayerImage calls
 * CreateImageItem to fill its confirmation list and ImageSave to equip the chosen look and return
 * to the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MallManage : MonoBehaviour
{
    private GameObject itemAtlases;
    private UIAtlas itemUIAtlas;
    private GameObject MallInventoryObject;
    private UIGrid viewTable;
    public GameObject ItemDescibleObject;
    public UILabel LabelOffonlineMall;
    /// <summary>
    /// Picks which listing UpdateMallPanel rebuilds: true rebuilds the curMallType category, false
    /// rebuilds the wish list through UpdateWish.
    /// </summary>
    public bool bWishBtn = true;
    public int inventoryNum;
    public int unlockNum;
    public int usedItemNum;
    /// <summary>
    /// Stored by ShowInvetoryType so another script can rebuild the same category later.
    /// </summary>
    public InventoryClothesType curMallType;


    /// <summary>
    /// Set in Start, so it points to the most recently started instance; MallPlayerImage reaches
    /// ImageSave and MallUnUsingState through it.
    /// </summary>
    public static MallManage sInstance = null;
    /// <summary>
    /// Mall item index of the tile that is currently highlighted; it stays 0 until UpdateItemInfo
    /// selects a tile.
    /// </summary>
    ushort uLastSelectSlot;
    /// <summary>
    /// Added to a tile's list position to form its GameObject name, e.g. the asset at index 2
    /// becomes "1002".
    /// </summary>
    protected int soltStartID = 1000;

    public UILabel mAllGold;

    /// <summary>
    /// Keyed by mall_item_idx, so UpdateItemInfo can find a tile from the slot id it is given.
    /// </summary>
    Dictionary<ushort, GameObject> ItemArray = new Dictionary<ushort, GameObject>();

    private List<uint> ImageNoUsingStateItems = new List<uint>();
    /// <summary>
    /// Read by MallPlayerImage.UpdateGoodsTotalPrice as a per-item price override, keyed by the
    /// item id as a string; its values are cast to int there.
    /// </summary>
    public Hashtable ImagePriceTable = new Hashtable();
    private List<uint> ImageUsingStateItems = new List<uint>();

    public GameObject dragPanel;

    public UIImageButton BagButton;
    public UIImageButton MallButton;

    /// <summary>
    /// Captured in Start and restored by RefrashPos, so every new listing opens at the panel's
    /// starting scroll position.
    /// </summary>
    Vector3 startPanelPos;
    Vector4 startClip;

    /// <summary>
    /// Item ids that EquipForeverGoods looks up with GetPlayerForeverItem when the look is saved.
    /// </summary>
    public List<uint> listForeverGoods = new List<uint>();


    void Start()
    {
        PluginUtil.LogEvent("main_select_mod_mall");
        sInstance = this;

        // Must be recorded before the first listing, because ShowInvetoryType calls RefrashPos,
        // which writes these values back.
        this.startPanelPos = this.dragPanel.transform.localPosition;
        this.startClip = this.dragPanel.GetComponent<UIPanel>().clipRange;

        // The mall button's normalSprite changes too, because UIImageButton sets its target back
        // to normalSprite when hover or press ends; the bag button only has its current sprite
        // changed.
        MallButton.normalSprite = "shang_cheng_end";
        MallButton.target.spriteName = "shang_cheng_end";
        BagButton.target.spriteName = "yi_chu_start_fanti";

        // Must come before ShowInvetoryType, which calls viewTable.Reposition right after building
        // the tiles.
        StartPanelSet();

        ShowInvetoryType(InventoryClothesType.Suit);

    }

    void StartPanelSet()
    {
        // GameObject.Find only returns active objects, so the MallInventory grid must be active
        // when this runs or GetComponent throws.
        MallInventoryObject = GameObject.Find("MallInventory");
        viewTable = MallInventoryObject.GetComponent<UIGrid>();
    }

    #region Set Item Component

    void SetItemIcon(GameObject iconObj, string iconName)
    {
        UITexture icon = iconObj.GetComponent<UITexture>();
        PictureUtil.Instance.SetMallItemIcon("0", icon, iconName);
    }

    void SetItemName(GameObject nameObj, string name)
    {
        UILabel shownName = nameObj.GetComponent<UILabel>();
        shownName.text = name;
    }

    void SetWishData(GameObject wishBtn, string itemName, string itemPrice, string itemDes, uint itemID, ushort MallId)
    {
        // Shows the tile's tips button, then copies the item's name, description, price text and
        // ids into it, marking it as a mall entry (isBag false) with no click recorded.
        wishBtn.active = true;
        ShowMallWishTips ismt = wishBtn.GetComponent<ShowMallWishTips>();
        ismt.itemName = itemName;
        ismt.itemdes = itemDes;
        ismt.itemprice = itemPrice;
        ismt.itemID = itemID;
        ismt.m_slotID = MallId;
        ismt.isBag = false;
        ismt.bClick = false;
    }

    void SetSlotID(GameObject useBtnObj, ushort slotID)
    {
        // Marks the use button as a bag slot, unlike SetMallItemIdx, which marks it as a mall
        // entry.
        InventoryUseBtn uBtn = useBtnObj.GetComponent<InventoryUseBtn>();
        uBtn.m_slotID = slotID;
        uBtn.isMall = false;
    }

    void SetMallItemIdx(GameObject useBtnObj, ushort mallitemIdx, uint itemID, string itemName, string itemPrice)
    {
        // Gives the tile's use button the mall index, item id, and the name and price strings its
        // tips display.
        InventoryUseBtn uBtn = useBtnObj.GetComponent<InventoryUseBtn>();
        uBtn.m_mallItemIdx = mallitemIdx;
        uBtn.m_itemID = itemID;
        uBtn.showTipsItemName = itemName;
        uBtn.showTipsItemPrice = itemPrice;
        uBtn.isMall = true;
    }

    #endregion

    void CreateTargetItem(List<AssetData> playerItemList)
    {
        // Rebuilds the grid from scratch, adding one tile per asset in list order, so the grid
        // keeps the order GetTypeArray sorted into.
        ClearItemArray();

        // Finds the grid again when StartPanelSet has not run yet, e.g. when another script lists
        // items before Start.
        if (MallInventoryObject == null)
        {
            MallInventoryObject = GameObject.Find("MallInventory");
            viewTable = MallInventoryObject.GetComponent<UIGrid>();
        }

        for (int i = 0; i < playerItemList.Count; i++)
        {
            AssetData curAsset = playerItemList[i];

            // GetItemPrefab returns the same prefab path for every index.
            GameObject item = (GameObject)Instantiate(ResManager.Load(GetItemPrefab(i)));
            NewElementInfo(ref item, i, MallInventoryObject);
            CreateShopElement(i, ref item, playerItemList);
            // Dictionary.Add throws ArgumentException if two assets in the list share a
            // mall_item_idx.
            ItemArray.Add(curAsset.mall_item_idx, item);


        }

        // Reposition lays the tiles out now; repositionNow makes UIGrid lay them out once more in
        // its next Update.
        viewTable.Reposition();
        viewTable.repositionNow = true;
    }

    /// <summary>
    ///Create Operation Image Itme
    /// </summary>
    /// <param name="playerItemList"></param>
    /// <param name="MallIamgeObject"></param>
    public void CreateImageItem(List<AssetData> playerItemList, GameObject MallIamgeObject)
    {
        // Both checks only log; an empty list just produces no tiles.
        if (playerItemList.Count == 0)
        {
            print("PlayerItemList is NULL");
        }

        if (!MallInventoryObject)
        {
            Debug.Log("MallImageObject Pararent is NULL");
        }

        // Tiles made here are not stored in ItemArray, so ClearItemArray and UpdateItemInfo do not
        // touch them.
        ClearItemImageArray();

        int count = playerItemList.Count;

        for (int i = 0; i < playerItemList.Count; i++)
        {
            AssetData curAsset = playerItemList[i];
            // An item already in the bag is removed from the batch-purchase table, which is keyed
            // by item id string. It gets no tile and is left out of the total that
            // MallPlayerImage.UpdateGoodsTotalPrice computes afterwards.
            if (GameData.instance.IsItemInBag(curAsset.item_id))
            {
                GameMain.instance.m_localGameData.GetMallBatchInfo().Remove(curAsset.item_id.ToString());
                continue;
            }

            GameObject item = (GameObject)Instantiate(ResManager.Load(GetImagePrefab()));
            // Names come from the original list position, so skipped items leave gaps, e.g. with
            // item 1 in the bag the tiles are "1000" and "1002".
            NewImageItemInfo(ref item, i, MallIamgeObject);
            CreateImageElement(i, ref item, playerItemList);


        }
    }


    /// <summary>
    /// Attaches the tile under the grid with zero local offset and unit scale, then gives it and
    /// its children the grid's layer so the camera that draws the grid also draws and hits the
    /// tile.
    /// </summary>
    void NewElementInfo(ref GameObject item, int Index, GameObject MallObject)
    {
        item.name = (soltStartID + Index).ToString();
        item.transform.parent = MallObject.transform;
        item.transform.localPosition = new Vector3(0, 0, 0);
        item.transform.localScale = new Vector3(1, 1, 1);

        item.layer = MallObject.layer;
        ChangeLayer(item.transform, MallObject.layer);
    }

    void NewImageItemInfo(ref GameObject item, int Index, GameObject MallObject)
    {
        item.name = (soltStartID + Index).ToString();
        item.transform.parent = MallObject.transform;
        // Confirmation-list tiles sit at local z -30, while shop tiles sit at 0.
        item.transform.localPosition = new Vector3(0, 0, -30);
        item.transform.localScale = Vector3.one;

        item.layer = MallObject.layer;
        ChangeLayer(item.transform, MallObject.layer);
    }

    void ChangeLayer(Transform tran, int layer)
    {
        // GetComponentsInChildren<Transform> includes the root itself and, by default, only active
        // children, so inactive children keep their old layer.
        Transform[] trans = tran.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform tr in trans)
        {
            tr.gameObject.layer = layer;
        }
    }

    void CreateShopElement(int index, ref GameObject item, List<AssetData> playerItemList)
    {

        AssetData asset = playerItemList[index];

        MallItemManage itemManage = item.GetComponent<MallItemManage>();
        itemManage.SetButtonInfo();
        if (itemManage)
        {
            itemManage.itemID = asset.item_id;
            itemManage.iSelected = 0;
            // Tiles of type Item never show the bought marker; any other type shows it when the
            // item is already in the bag.
            if (AssetData.GetRealItemType(itemManage.itemID) == InventoryClothesType.Item)
            {
                itemManage.ShowBought(false);
            }
            else
            {
                itemManage.ShowBought(IsInBag(asset.item_id));
            }
        }

        // The icon and name are written onto the AssetData object itself, which comes from the
        // shared shop table, so those entries keep these values afterwards.
        asset.assetIcon = ItemDataConfig.GetItemIconName(asset.item_id);
        asset.assetName = ItemDataConfig.GetItemName(asset.item_id);

        SetWishData(item.transform.FindChild("ShowItemBtn").gameObject, asset.assetName, asset.itemPrice.ToString(), asset.assetDes, asset.item_id, asset.mall_item_idx);

        SetMallItemIdx(item.transform.FindChild("fangru").gameObject, asset.mall_item_idx, asset.item_id, asset.assetName, asset.itemPrice.ToString());

        SetItemIcon(item.transform.FindChild("itemIcon").gameObject, asset.assetIcon);

        uint price = asset.itemPrice;

        // Item-type tiles show the unit price. Other types show six times it while not owned, e.g.
        // 15 becomes "90", and an empty label once owned. The product is uint arithmetic and wraps
        // above about 715 million.
        if (AssetData.GetRealItemType(asset.item_id) == InventoryClothesType.Item)
        {
            SetItemName(item.transform.FindChild("itemPrice").gameObject, price.ToString());
        }
        else
        {
            if (!IsInBag(asset.item_id))
            {
                SetItemName(item.transform.FindChild("itemPrice").gameObject, (price * 6).ToString());
            }
            else
            {
                SetItemName(item.transform.FindChild("itemPrice").gameObject, string.Empty);
            }
        }
    }

    void CreateImageElement(int index, ref GameObject item, List<AssetData> playerItemList)
    {
        AssetData asset = playerItemList[index];

        // A bagged item returns here before its tile is configured, so the tile keeps the prefab's
        // defaults.
        if (GameData.instance.IsItemInBag(asset.item_id))
        {
            return;
        }
        asset.assetIcon = ItemDataConfig.GetItemIconName(asset.item_id);
        asset.assetName = ItemDataConfig.GetItemName(asset.item_id);

        BuyItemInfo buyIemInfo = item.GetComponent<BuyItemInfo>();

        buyIemInfo.itemID = asset.item_id;
        // The unit price is passed as is, without the sixfold factor the shop tiles use.
        buyIemInfo.itemUnitPrice = (int)asset.itemPrice;

        // Item-type entries open the item popup; every other type opens the clothes popup.
        if (AssetData.GetRealItemType(buyIemInfo.itemID) == InventoryClothesType.Item)
        {
            buyIemInfo.curPopType = PopupType.ItemPop;
        }
        else
        {
            buyIemInfo.curPopType = PopupType.ClothesPop;
        }

        SetItemIcon(item.transform.FindChild("BuyItemIcon").gameObject, asset.assetIcon);
    }


    void ClearItemArray()
    {
        // DestroyImmediate removes the old tiles at once, so the Reposition that follows in the
        // same frame does not count them; Destroy would leave them as children until the end of
        // the frame.
        foreach (ushort key in ItemArray.Keys)
        {
            GameObject value = ItemArray[key];
            DestroyImmediate(value);
        }
        ItemArray.Clear();
    }

    void ClearItemImageArray()
    {
    }

    public void UpdateItemInfo(ushort slotID, byte bState)
    {
        // A zero state only clears the named tile and leaves uLastSelectSlot as it was.
        if (bState == (byte)0)
        {
            if (ItemArray.ContainsKey(slotID))
            {
                GameObject item = ItemArray[slotID];
                MallItemManage itemManage = item.GetComponent<MallItemManage>();
                itemManage.iSelected = bState;
                itemManage.UpdateUsingItem();
            }
        }
        else
        {
            // A non-zero state first clears the previous highlight and then sets the new one, e.g.
            // selecting 5 and then 7 clears 5 and leaves uLastSelectSlot at 7. If slotID has no
            // tile, the old highlight is still cleared but uLastSelectSlot is kept.
            if (ItemArray.ContainsKey(uLastSelectSlot))
            {
                GameObject item = ItemArray[uLastSelectSlot];
                MallItemManage itemManage = item.GetComponent<MallItemManage>();
                itemManage.iSelected = (byte)0;
                itemManage.UpdateUsingItem();
            }
            if (ItemArray.ContainsKey(slotID))
            {
                GameObject item = ItemArray[slotID];
                MallItemManage itemManage = item.GetComponent<MallItemManage>();
                itemManage.iSelected = bState;
                itemManage.UpdateUsingItem();
                uLastSelectSlot = slotID;
            }
        }
    }

    string GetItemPrefab(int index)
    {
        // Resource path passed to ResManager.Load; the index has no effect on it.
        return "Prefabs/Prefab_Items/MallNewItem";
    }

    string GetImagePrefab()
    {
        return "Prefabs/Prefab_Items/mallitem__";
    }

    /// <summary>
    /// change mallType InventoryType
    /// </summary>
    /// <param name="curType"></param>
    public void ShowInvetoryType(InventoryClothesType curType)
    {
        // Category filtering, sorting and tile creation all happen inside this one call chain,
        // before the grid is laid out below.
        curMallType = curType;
        CreateInventoryItem(GetTypeArray(curType));
      

        viewTable.Reposition();
        viewTable.repositionNow = true;
    }

    public List<AssetData> GetTypeArray(InventoryClothesType curType)
    {
        List<AssetData> assetArray = new List<AssetData>();

        // Hashtable order is unspecified, so the Sort below is what sets the listing order.
        foreach (DictionaryEntry de in GameMain.instance.m_localGameData.shopItemTable)
        {
            AssetData shopItem = (AssetData)de.Value;
            // All keeps only clothes types as IsClothesType judges them. Any other category keeps
            // items whose own type matches, and the two special categories SellGoods and NewGoods
            // also take items whose iSellWell or iNewGoods flag equals 1.
            if (curType == InventoryClothesType.All)
            {
                if (shopItem.IsClothesType(shopItem.item_id))
                {
                    assetArray.Add(shopItem);
                }
            }
            else
            {
                if (shopItem.GetTypeByID(shopItem.item_id) == curType)
                {
                    assetArray.Add(shopItem);
                }
                else if (curType == InventoryClothesType.SellGoods)
                {
                    if (shopItem.iSellWell == 1)
                        assetArray.Add(shopItem);
                }
                else if (curType == InventoryClothesType.NewGoods)
                {
                    if (shopItem.iNewGoods == 1)
                        assetArray.Add(shopItem);


                }
            }

        }
        // Sorts ascending by itemPrice. List.Sort is not stable, so items with equal prices can
        // appear in any order.
        assetArray.Sort(new Clothes());
        return assetArray;
    }

    public void CreateInventoryItem(List<AssetData> playerItemList)
    {
        // The scroll panel is reset before the new tiles are created, so a new listing never opens
        // at the previous scroll position.
        RefrashPos();
        this.CreateTargetItem(playerItemList);
    }

    public void UpdateWish()
    {
        // In wish mode the grid is rebuilt from the role's wish ids, each looked up through
        // GetMallWishInfo; otherwise only a new layout is requested.
        if (bWishBtn == false)
        {
            List<AssetData> wishArray = new List<AssetData>();

            foreach (uint itemID in GameMain.instance.GetLocalRoleData().GetAllWishInfo().Keys)
            {
                AssetData item = GameMain.instance.m_localGameData.GetMallWishInfo(itemID);
                wishArray.Add(item);
            }
            CreateInventoryItem(wishArray);
        }

        viewTable.repositionNow = true;
    }

    #region about describe

    public void UpdateItemDescribe(uint itemID, bool bTextClear)
    {
        // The label object is found lazily by the name GameDefine gives for TXT_0015, and then
        // kept in the field for later calls.
        if (ItemDescibleObject == null)
            ItemDescibleObject = GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0015));
        if (ItemDescibleObject != null)
        {
            if (!bTextClear)
            {
                UILabel label = ItemDescibleObject.GetComponent<UILabel>();
                // The result reads as the name, two spaces, then the description, e.g. "Hat  A red
                // hat".
                label.text = ItemDataConfig.GetItemName(itemID) + "  ";
                label.text += ItemDataConfig.GetItemDes(itemID);
            }
            else
            {
                UILabel label = ItemDescibleObject.GetComponent<UILabel>();
                label.text = string.Empty;
            }
        }
    }

    #endregion

    #region Save Image
    public void ImageSave()
    {
        // The forever-product notice appears only when its text is not empty, before any equip
        // requests are sent.
        if (GameMain.instance.m_localGameData.strForverProductText != string.Empty)
        {
            GameMain.instance.MessageBox(GameMain.instance.m_localGameData.strForverProductText);
        }

        // The order matters: EquipForeverGoods removes already-equipped forever goods from the
        // pending unequip list, so UnEquipItem then leaves them on.
        EquipForeverGoods();
        UnEquipItem();
    }

    void EquipForeverGoods()
    {
        for (int i = 0; i < listForeverGoods.Count; i++)
        {
            AssetData asset = GameMain.instance.GetItemManage().GetPlayerForeverItem(listForeverGoods[i]);
            // Only an unequipped forever item gets an equip request; an equipped one is taken out
            // of both pending equip and unequip lists instead.
            if (asset.isEquipped != (byte)1)
            {
                ProNetWorkMsg.ReqEquipItem(asset.slot_id);
            }
            else
            {
                GameMain.instance.GetItemManage().GetUnEquipItem().Remove(asset.slot_id);
                GameMain.instance.GetItemManage().GetEquipItem().Remove(asset.slot_id);
            }
        }
    }

    void UnEquipItem()
    {
        Dictionary<ushort, bool> unEquipItems = GameMain.instance.GetItemManage().GetUnEquipItem();

        foreach (KeyValuePair<ushort, bool> item in unEquipItems)
        {
            AssetData asset = GameMain.instance.GetItemManage().GetItemInfo(item.Key);
            if (asset != null)
            {
                // Unequip requests go out only while logged in and only for entries whose
                // isEquipped is 1; entries without item info or already unequipped are skipped.
                if (asset.isEquipped == (byte)0)
                {
                    continue;
                }
                else
                {
                    if ((GameMain.sIsLogin) && (asset.isEquipped == (byte)1))
                    {
                        ProNetWorkMsg.ReqUnEquipItem(asset.slot_id);
                    }
                }
            }
        }

        // Invoke calls by method name, so renaming HideMallPanel would silently stop the panel
        // from closing.
        Invoke("HideMallPanel", 0.5f);
    }
    #endregion


    /// <summary>
    /// Mall Is gone, need reset select state.
    /// </summary>
    public void MallUnUsingState()
    {
        // Only the highlight is cleared; uLastSelectSlot keeps its value.
        if (ItemArray.ContainsKey(uLastSelectSlot))
        {
            GameObject item = ItemArray[uLastSelectSlot];
            MallItemManage itemManage = item.GetComponent<MallItemManage>();
            itemManage.iSelected = (byte)0;
            itemManage.UpdateUsingItem();
        }
    }

    void HideMallPanel()
    {
        // Returns to the lobby: the lobby panel is shown, player rotation is closed, the
        // character's default action is restored and the inventory camera is moved back.
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");
        GameMain.instance.ClosePlayerRotation();
        PlayerController controller = GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>();
        controller.RecoverDefaultAction();
        GameMain.instance.MoveInventoryCamera(false);
    }

    void RefrashPos()
    {
        this.dragPanel.transform.localPosition = this.startPanelPos;
        this.dragPanel.GetComponent<UIPanel>().clipRange = this.startClip;
    }

    bool IsInBag(uint itemID)
    {
        // Both the bought marker and the price label in CreateShopElement rely on this check.
        return GameData.instance.IsItemInBag(itemID);
    }

    public class Clothes : IComparer<AssetData>
    {
        public int Compare(AssetData x, AssetData y)
        {
            // Orders ascending by price, e.g. 20 before 35; a null argument throws.
            return x.itemPrice.CompareTo(y.itemPrice);
        }
    }
}
