/*
 * Handles the recover and save buttons of the character preview, reached either as a UI click or
 * by raycasting from a camera onto 3D objects named EnterSpace_Recover and EnterSpace_Save.
 * Recover restores the player image and clears the bag selection. Save turns the item manager's
 * pending equip and unequip maps into local updates when offline, or into server requests when
 * logged in; offline, it then returns to the lobby. Each instance serves one curTpye and ignores
 * hits on the other object, and the camera falls back to Def_Camera on Start and OnEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LostPlanetNameSpace;

public class BagPlayerImage : MonoBehaviour
{
    /// <summary>
    /// Selects which action this instance performs; both click paths check it.
    /// </summary>
    public PlayerImageType curTpye;
    public Camera camera;
    /// <summary>
    /// Holds the fixed scale a pressed 3D button is restored to.
    /// </summary>
    private Vector3 curPanelScele = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        if (camera == null)
        {
            // GameObject.Find returns null when Def_Camera is absent, and the .camera access then
            // throws.
            camera = GameObject.Find("Def_Camera").camera;
        }
    }

    void OnEnable()
    {
        if (camera == null)
        {
            camera = GameObject.Find("Def_Camera").camera;
        }
    }

    void OnClick()
    {
        if (curTpye == PlayerImageType.RecoverImage)
        {
            GameMain.instance.RecoverPlayerImage();
            if (BagManage.sInstance != null)
            {
                BagManage.sInstance.UnEquipItemState();
            }
        }
        else if (curTpye == PlayerImageType.SaveImage)
        {
            SaveImage();
        }
    }

    void SaveImage()
    {
        // Pending try-on data means there is something to save, and unequips are sent before
        // equips. With none, the save_image_fail message is shown instead.
        if (GameMain.instance.GetItemManage().GetTryonData().Count != 0)
        {
            HandleUnEquipItem();
            HandleEquipItem();
            RecoverDefCamera();
        }
        else if (GameMain.instance.GetItemManage().GetTryonData().Count == 0 || GameMain.instance.GetItemManage().GetEquipItem().Count == 0)
        {
            GameMain.instance.MessageBox(LanguageUtil.getText("save_image_fail"));
        }
        // Offline, the panel closes and the lobby opens whether or not anything was saved.
        if (!GameMain.sIsLogin)
        {
            HidePanel();
        }
    }

    void RecoverDefCamera()
    {
    }

    void HidePanel()
    {
        // Hides every panel before showing the lobby, then resets the local character's action and
        // moves the inventory camera back.
        PanelManager.instance.HideAllPanel();
        PanelManager.instance.ShowPanel("LobbyPanel");
        PlayerController playerCtrl = GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>();
        playerCtrl.RecoverDefaultAction();
        GameMain.instance.MoveInventoryCamera(false);
    }

    void HandleEquipItem()
    {
        Dictionary<ushort, bool> equipItemInfo = GameMain.instance.GetItemManage().GetEquipItem();
        int sendCount = 0;
        foreach (KeyValuePair<ushort, bool> keyV in equipItemInfo)
        {
            AssetData itemInfo = GameMain.instance.GetItemManage().GetItemInfo(keyV.Key);
            if (itemInfo == null)
            {
                continue;
            }
            // Default avatar pieces are never equipped as items. They only overwrite the slot for
            // their type in the body info, and only when that type is already present.
            if (SuitConfig.IsDefaultAvatarID(itemInfo.item_id))
            {
                InventoryClothesType type = AssetData.GetRealItemType(itemInfo.item_id);
                Dictionary<InventoryClothesType, ushort> equipBody = GameMain.instance.GetItemManage().GetPlayerBodyInfo();
                if (equipBody.ContainsKey(type))
                {
                    equipBody[type] = itemInfo.slot_id;
                }

                continue;
            }
            // Items already equipped and consumables are skipped.
            if (itemInfo.isEquipped == 1)
            {
                continue;
            }
            if (AssetData.GetRealItemType(itemInfo.item_id) == InventoryClothesType.Item)
            {
                continue;
            }
            // Offline, the change is applied at once to the item manager, the role's clothes and
            // the local account's bag.
            if (!GameMain.sIsLogin)
            {
                itemInfo.isEquipped = 1;
                GameMain.instance.GetItemManage().UpdateItemInformation(itemInfo.slot_id, itemInfo);
                GameMain.instance.GetLocalRoleData().UpdateAllClothes(itemInfo);
                dLocalAccountList.getInstance().UpdateBag();
            }

            if (GameMain.sIsLogin)// 金丝雀测试需求 20131101
            {
                // sendCount makes the waiting panel appear once per save, however many equip
                // requests follow.
                if (sendCount == 0)
                {
                    sendCount++;

                   PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"), 30,null,string.Empty);
                }
                GameMain.instance.m_localGameData.SetBagSaveImageTable(itemInfo.item_id, false);
                ProNetWorkMsg.ReqEquipItem(itemInfo.slot_id);
            }
        }
    }

    void HandleUnEquipItem()
    {
        Dictionary<ushort, bool> unEquipItemInfo = GameMain.instance.GetItemManage().GetUnEquipItem();
        foreach (KeyValuePair<ushort, bool> keyV in unEquipItemInfo)
        {
            AssetData itemInfo = GameMain.instance.GetItemManage().GetItemInfo(keyV.Key);
            if (itemInfo == null)
            {
                continue;
            }
            // Unequipping a default avatar piece removes its type from the body info instead of
            // sending a request.
            if (SuitConfig.IsDefaultAvatarID(itemInfo.item_id))
            {
                InventoryClothesType type = AssetData.GetRealItemType(itemInfo.item_id);
                Dictionary<InventoryClothesType, ushort> equipBody = GameMain.instance.GetItemManage().GetPlayerBodyInfo();
                if (equipBody.ContainsKey(type))
                {
                    equipBody.Remove(type);
                }

                continue;
            }
            // Items already unequipped and consumables are skipped, mirroring the equip pass.
            if (itemInfo.isEquipped == 0)
            {
                continue;
            }
            if (AssetData.GetRealItemType(itemInfo.item_id) == InventoryClothesType.Item)
            {
                continue;
            }
            if (!GameMain.sIsLogin)
            {
                itemInfo.isEquipped = 0;
                GameMain.instance.GetItemManage().UpdateItemInformation(itemInfo.slot_id, itemInfo);
                GameMain.instance.GetLocalRoleData().UpdateAllClothes(itemInfo);
                dLocalAccountList.getInstance().UpdateBag();
            }

            if (GameMain.sIsLogin)
            {
                // Logged-in unequips send one request per item without the waiting panel.
                ProNetWorkMsg.ReqUnEquipItem(itemInfo.slot_id);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Each instance raycasts on its own every frame, and only a hit whose name matches its
        // curTpye acts.
        OnClick3DButton();
    }

    void OnClick3DButton()
    {
        if (camera == null)
        {
            return;
        }
        // On iPhone and Android the ray starts at the first touch and is cast against all layers.
        // Elsewhere it follows the mouse and is limited to the Default layer.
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

        //PC开放调试
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                // Shifts 1 by the layer index to build a mask; Default is layer 0, giving a mask
                // of 1.
                int playerCanClickLayer = 1 << LayerMask.NameToLayer("Default");
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, playerCanClickLayer))
                {
                    OnClick(hit.transform.gameObject);
                }
            }
        }
    }

    void OnClick(GameObject panel)
    {
        // Both the object name and this instance's type must match, so one hit triggers only the
        // instance set up for that button.
        if (panel.name == "EnterSpace_Recover"&&curTpye == PlayerImageType.RecoverImage)
        {
            GameMain.instance.RecoverPlayerImage();
            if (BagManage.sInstance != null)
            {
                BagManage.sInstance.UnEquipItemState();
            }
            StartCoroutine(StartUpdateScale(panel));
        }
        else if (panel.name == "EnterSpace_Save" && curTpye == PlayerImageType.SaveImage)
        {
            SaveImage();
            StartCoroutine(StartUpdateScale(panel));
        }
    }
    IEnumerator StartUpdateScale(GameObject panel)
    {

        // Gives press feedback: the object shrinks to 90% of its current scale for 0.1 seconds,
        // then is set to a fixed 0.006. From 0.006 it dips to 0.0054 and returns, while any other
        // starting scale ends at 0.006.
        curPanelScele = new Vector3(0.006f, 0.006f, 0.006f);
        panel.transform.localScale = panel.transform.localScale * 0.9f;
        yield return new WaitForSeconds(0.1f);
        panel.transform.localScale = curPanelScele;

    }
}
