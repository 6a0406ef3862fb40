/*
 * Watches for clicks on two 3D buttons in the mall scene and, depending on curTpye, either
 * restores the player's previous look or starts buying the look being tried on. Each frame a ray
 * cast from the assigned camera finds the object that was pressed. SaveImage turns the try-on set
 * into entries in the shared mall batch table. It then either saves directly through
 * MallManage.ImageSave or opens the confirmation panel, fills it with CreateImageItem, totals the
 * price and rebuilds the mall grid. InitData runs in both Start and OnEnable, so references are
 * found again each time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MallPlayerImage : MonoBehaviour
{
    /// <summary>
    /// Picks which button name OnClick answers to: RecoverImage answers "EnterSpace_returnBuy",
    /// MallImage answers "EnterSpace_allBuy".
    /// </summary>
    public PlayerImageType curTpye = PlayerImageType.MallImage;
    public GameObject MallManageObject;
    MallManage pMallManage;
    public Camera camera;

    List<uint> ImageNoUsingStateItems = new List<uint>();
    List<uint> ImageUsingStateItems = new List<uint>();
    Vector3 curPanelScele = Vector3.zero;

    void Start()
    {
        InitData();
    }

    void InitData()
    {
        if (!MallManageObject)
        {
            // The mall panel is found by the name LanguageUtil gives for "mall_NewPanel", so it
            // must be active at that moment.
            MallManageObject = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
        }
        if (MallManageObject != null)
        {
            pMallManage = MallManageObject.GetComponent<MallManage>();
        }
        if (camera == null)
        {
            // Falls back to the object named "Def_Camera"; if it is inactive, Find returns null
            // and reading its camera throws.
            camera = GameObject.Find("Def_Camera").camera;
        }
    }

    void OnEnable()
    {
        InitData();
    }

    void Update()
    {
        OnClick3DButton();
    }

    void SaveImage()
    {
        // Offline, the player only sees a message and nothing is bought.
        if (!GameMain.sIsLogin)
        {
            GameMain.instance.MessageBox(LanguageUtil.getText("buy_fail_offline"));
            return;
        }
        List<AssetData> imageAssetItem = new List<AssetData>();
        // The batch table is cleared first so it holds only the current try-on set.
        GameMain.instance.m_localGameData.GetMallBatchInfo().Clear();
     

        Dictionary<InventoryClothesType, ushort> clothes = GameMain.instance.GetItemManage().GetTryonData();
        foreach (InventoryClothesType type in clothes.Keys)
        {
            uint itemID = clothes[type];
            // Each tried-on id is used as a string key into shopItemTable, so every id must have
            // an entry there.
            AssetData curAsset = GameMain.instance.m_localGameData.shopItemTable[itemID.ToString()] as AssetData;
            MallBatchBuyInfo batchInfo = new MallBatchBuyInfo();
            batchInfo.itemMallID = curAsset.mall_item_idx;
            batchInfo.itemNumber = 1;

            // Entries are keyed by item id, so the same item in two slots is added only once.
            if (!GameMain.instance.m_localGameData.GetMallBatchInfo().ContainsKey(curAsset.item_id.ToString()))
            {
                imageAssetItem.Add(curAsset);
                GameMain.instance.m_localGameData.GetMallBatchInfo().Add(curAsset.item_id.ToString(), batchInfo);
            }

        }

        // With nothing tried on, a tips panel shows the "MallListEmpty" text at a fixed position
        // and nothing else happens.
        if (imageAssetItem.Count == 0)
        {
            string panelName = GameDefine.GetGameText(GameDefine.GDTxt.TXT_0003);

            GameObject item = PanelManager.instance.ShowPanel(panelName);
            item.GetComponentInChildren<tipsPanelController>().m_text = LanguageUtil.getText("MallListEmpty");
            item.transform.localPosition = new Vector3(0, -240, -50);
            return;
        }


        GameMain.instance.m_localGameData.UpdateForverProduct();

        // The table is checked again after UpdateForverProduct; if it is empty, nothing is left to
        // buy and the look is saved straight away.
        if (GameMain.instance.m_localGameData.GetMallBatchInfo().Count == 0)
        {
            if (MallManage.sInstance != null)
            {
                MallManage.sInstance.ImageSave();
            }
            return;
        }

        // The confirmation panel is shown only when it is not already present, then found again to
        // place it at z -50.
        if (!GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0016)))
        {
            PanelManager.instance.ShowPanel(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0016));
        }

        GameObject boxPanel = GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0016));
        if (boxPanel)
        {
            boxPanel.transform.localPosition = new Vector3(0, 0, -50);
        }

        if (pMallManage)
        {
            // CreateImageItem drops bagged items from the batch table, so it has to run before
            // UpdateGoodsTotalPrice totals that table.
            pMallManage.CreateImageItem(imageAssetItem, GameObject.Find("ImageItem"));
        }

        if (GameObject.Find("ImageItem").GetComponent<InvertoryTable>())
        {
            GameObject.Find("ImageItem").GetComponent<InvertoryTable>().Reposition();
        }

        UpdateGoodsTotalPrice();
        // The mall grid is rebuilt so its bought markers and prices match the current bag.
        UpdateMallPanel();


    }

    void RecoverImage()
    {
        GameMain.instance.RecoverPlayerImage();
        MallManage.sInstance.MallUnUsingState();
    }

    public void UpdateGoodsTotalPrice()
    {
        int iTotalPrice = 0;
        // Nothing is computed without try-on data or a MallManage reference.
        if (GameMain.instance.GetItemManage().GetTryonData().Count != 0)
        {
            if (pMallManage)
            {
                foreach (DictionaryEntry de in GameMain.instance.m_localGameData.GetMallBatchInfo())
                {
                    uint itemMallID = uint.Parse((string)de.Key);
                    MallBatchBuyInfo batchBuyInfo = (MallBatchBuyInfo)de.Value;
                    int iPrice = 0;

                    if (pMallManage.ImagePriceTable.ContainsKey(itemMallID.ToString()))
                    {
                        // An entry in ImagePriceTable replaces the computed price; otherwise,
                        // e.g., unit prices 10 and 25 add up to 60 + 150 = 210.
                        iPrice = (int)pMallManage.ImagePriceTable[itemMallID.ToString()];
                    }
                    else
                    {
                        AssetData curAsset = GameMain.instance.m_localGameData.shopItemTable[batchBuyInfo.itemMallID.ToString()] as AssetData;
                        // The shop's unit price; forever, as the shop tiles show it, is six times it.
                        iPrice = (int)curAsset.itemPrice * 6;
                    }
                    iTotalPrice += iPrice;

                }

                GameObject panel = GameObject.Find(GameDefine.GetGameText(GameDefine.GDTxt.TXT_0016));
                // The label and iGoodsTotalPrice are updated only when the confirmation panel and
                // its TotalPrice child exist; otherwise the sum is dropped.
                if (panel && panel.transform.FindChild("TotalPrice"))
                {
                    GameObject price = panel.transform.FindChild("TotalPrice").gameObject;
                    price.GetComponent<UILabel>().text = iTotalPrice.ToString();
                    GameMain.instance.m_localGameData.iGoodsTotalPrice = iTotalPrice;
                }
            }
        }
    }

    void UpdateMallPanel()
    {
        // The panel is found by name on each call; this local variable hides the field of the same
        // name.
        GameObject MallManageObject = GameObject.Find(LanguageUtil.getText("mall_NewPanel"));
        if (MallManageObject)
        {
            MallManage pMallManage = MallManageObject.GetComponent<MallManage>();
            if (pMallManage.bWishBtn == true)
            {
                pMallManage.ShowInvetoryType(pMallManage.curMallType);
            }
            else
            {
                pMallManage.UpdateWish();
            }
        }
    }

    void OnClick3DButton()
    {
        if (camera == null)
        {
            return;
        }

        // On mobile, the press comes from GameInput and the position from touch 0, so a touch must
        // be active, and the ray hits every layer. On other platforms the mouse is used and only
        // the Default layer is tested.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {

            if (GameInput.GetMouseButtonDown(0))
            {
                Ray ray = camera.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    OnClick(hit.transform.gameObject);
                }

            }

        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // Shifting 1 by the Default layer's index gives a mask that contains only that
                // layer.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default")))
                {
                    OnClick(hit.transform.gameObject);
                }
            }
        }
    }

    void OnClick(GameObject panel)
    {
        // Clicks on any other object, or on a button that does not match the current mode, are
        // ignored.
        if (panel.name == "EnterSpace_returnBuy" && this.curTpye == PlayerImageType.RecoverImage)
        {
            RecoverImage();
            StartCoroutine(StartUpdateScale(panel));
        }
        else if (panel.name == "EnterSpace_allBuy" && this.curTpye == PlayerImageType.MallImage)
        {
            SaveImage();
            StartCoroutine(StartUpdateScale(panel));
        }
    }

    IEnumerator StartUpdateScale(GameObject panel)
    {
        curPanelScele = new Vector3(0.006f, 0.006f, 0.006f);
        // A press effect: the button shrinks to 90% for 0.1 s and is then set to a fixed 0.006 per
        // axis, whatever its scale was before.
        panel.transform.localScale = panel.transform.localScale * 0.9f;
        yield return new WaitForSeconds(0.1f);
        panel.transform.localScale = curPanelScele;
    }
}
