/*
 * Sets up one entry of a purchase popup. On Start it raises Def_Camera's depth to 1, fills the
 * unit price label and icon, and shows the item or clothes popup list according to curPopType. It
 * then hides the highlight and routes the entry's UIButtonMessage to its parent. sInstance is
 * assigned in Awake, so it points to the most recently awakened entry.
 */
using UnityEngine;

public class BuyItemInfo : MonoBehaviour
{
    public uint itemID;                 //ID and Name
    public ushort item_mall_id;
    public int itemNum;
    public string itemName;
    public int itemUnitPrice;
    public GameObject PopListItemObject;
    public GameObject PopListClotheObject;
    public PopupType curPopType = PopupType.ItemPop;
    private int itemTotalPrice = 0;
    private GameObject itemAtlases;
    private UIAtlas itemUIAtlas;
    public static BuyItemInfo sInstance;
    public UISlicedSprite m_hight;
    public bool isWish;
    public string giftingFriendName;

    void Awake()
    {
        sInstance = this;
    }

    // Use this for initialization
    void Start()
    {
        GameObject.Find("Def_Camera").GetComponent<Camera>().depth = 1;

        if (transform.Find("UnitPrice") != null)
        {
            // Requires a UnitPrice child with a UILabel, which shows the unit price as plain
            // digits, e.g. 120 as "120".
            if (transform.Find("UnitPrice").gameObject)
            {
                GameObject pUnitB = transform.Find("UnitPrice").gameObject;
                pUnitB.GetComponent<UILabel>().text = itemUnitPrice.ToString();
            }
        }
        // A fresh AssetData only carries the icon and name looked up for itemID, and only the icon
        // is applied.
        AssetData mAssetItem = new AssetData();
        mAssetItem.assetIcon = ItemDataConfig.GetItemIconName(itemID);
        mAssetItem.assetName = ItemDataConfig.GetItemName(itemID);
        SetItemIcon(transform.Find("BuyItemIcon").gameObject, mAssetItem.assetIcon);
        // Any other curPopType leaves both lists as they were.
        if (curPopType == PopupType.ClothesPop)
        {
            PopListClotheObject.SetActiveRecursively(true);
            PopListItemObject.SetActiveRecursively(false);
        }
        else if (curPopType == PopupType.ItemPop)
        {
            PopListClotheObject.SetActiveRecursively(false);
            PopListItemObject.SetActiveRecursively(true);
        }
        m_hight.gameObject.SetActiveRecursively(false);
        SetMessage();
    }

    void SetItemIcon(GameObject iconObj, string iconName)
    {
        UITexture spr = iconObj.GetComponent<UITexture>();
        PictureUtil.Instance.SetMallItemIcon("0", spr, iconName);
    }

    /// <summary>
    /// Toggles the highlight sprite that Start hides.
    /// </summary>
    public void SetHight(bool isOpen)
    {
        m_hight.gameObject.SetActiveRecursively(isOpen);
    }

    void SetMessage()
    {

        UIButtonMessage buttonMessenger = gameObject.GetComponent<UIButtonMessage>();
        if (buttonMessenger == null)
        {
            return;
        }
        // Clicks on this entry then send OnUpdateSelected to the parent object; entries without a
        // UIButtonMessage are left alone.
        buttonMessenger.target = gameObject.transform.parent.gameObject;
        buttonMessenger.functionName = "OnUpdateSelected";
    }

}
