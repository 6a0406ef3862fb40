/*
 * Close button for buy-related popups, with an effect set by curType. DeleteItem hides the popup's
 * panel through PanelManager. DeleteImage removes one entry from the mall batch and refreshes the
 * mall list and total price before destroying the entry's object. DeleteOther zeroes the
 * TotalPrice label and destroys the object.
 */
using UnityEngine;

public class BuyItemClose : MonoBehaviour
{
    public enum DeleteType
    {
        DeleteItem,
        DeleteImage,
        DeleteOther,
    }
    public GameObject BuyItemObject;
    public DeleteType curType = DeleteType.DeleteItem;
    // Use this for initialization
    void Start()
    {
    }

    void OnClick()
    {
        if (curType == DeleteType.DeleteItem)
        {
            // When no object is assigned, it is looked up by the name from GameDefine's text
            // table.
            if (!BuyItemObject)
            {
                BuyItemObject = GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0017));
            }
            PanelManager.instance.HidePanel(BuyItemObject.GetComponent<UIPanel>());
        }
        else if (curType == DeleteType.DeleteImage)
        {
            if (BuyItemObject)
            {
                BuyItemInfo itemInfo = BuyItemObject.GetComponent<BuyItemInfo>();
                if (itemInfo)
                {
                    // Batch entries are keyed by the item ID as a string, so itemID 2051 removes
                    // key "2051".
                    GameMain.instance.m_localGameData.GetMallBatchInfo().Remove(itemInfo.itemID.ToString());
                    
                    GameObject itemMallScrollList = GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0016));
                    if (itemMallScrollList)
                    {
                        if (GameObject.Find("ImageItem").GetComponent<InvertoryTable>())
                        {
                            // Flags the ImageItem table to lay itself out again after the removal.
                            GameObject.Find("ImageItem").GetComponent<InvertoryTable>().bRepositionNow = true;
                        }
                    }
                    
                    GameObject mall = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
                    if (mall)
                    {
                        GameObject SavePanelObj = GameObject.Find("SaveImage");
                        MallPlayerImage playerImage = SavePanelObj.GetComponent<MallPlayerImage>();
                        // The total price is recalculated only while the mall panel exists.
                        playerImage.UpdateGoodsTotalPrice();
                    }
                }
            }
            // Destroyed whether or not it carried a BuyItemInfo.
            DestroyImmediate(BuyItemObject);
        }
        else if (curType == DeleteType.DeleteOther)
        {
            if (BuyItemObject != null)
            {
                if (GameObject.Find("TotalPrice") != null)
                {
                    GameObject.Find("TotalPrice").GetComponent<UILabel>().text = "0";
                }
                DestroyImmediate(BuyItemObject);
            }
        }
    }
}
