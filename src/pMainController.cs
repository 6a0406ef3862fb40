/*
 * Root of the personal center panel. Awake publishes the instance used by pDataLib and the child
 * controllers. Unless the profile was opened from the lobby, Start hides the main camera and other
 * active panels, and OnDestroy restores those and destroys the viewed avatar. SetAvatar builds the
 * other player's character from an item id list, gives it its own camera on layer 28 and plays a
 * looping animation. OnClickBack either returns to the lobby or just hides this panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class pMainController : MonoBehaviour
{
    public static pMainController sInstance = null;
    public pLeftButtons m_leftButtons;
    public pInfoController m_infoController;
    public pAlbumController m_albumController;

    /// <summary>
    /// Set only when Start disables the main camera, so OnDestroy restores the camera and panels
    /// only in that case.
    /// </summary>
    private Camera m_mainCamera;
    /// <summary>
    /// Panels that were active when Start hid them. Inactive ones are hidden too but not recorded,
    /// so they stay hidden on restore.
    /// </summary>
    private List<GameObject> m_hiddenPanels = new List<GameObject>();

    private void Awake()
    {
        sInstance = this;
    }

    private void OnDestroy()
    {
        if (null != m_mainCamera)
        {
            m_mainCamera.enabled = true;
            foreach (GameObject panel in m_hiddenPanels)
            {
                if (null != panel)
                {
                    panel.SetActive(true);
                }
            }
        }

        if (null != GameMain.instance 
            && null != GameMain.instance.m_otherCharGameObject)
        {
            Destroy(GameMain.instance.m_otherCharGameObject);
        }
    }

    private void Start()
    {
        Vector3 vPos = transform.localPosition;
        // Places the panel at the fixed z depth reserved for the personal panel.
        vPos.z = DepthDef.PERSONAL_PANEL;
        transform.localPosition = vPos;

        if (!pDataLib.getInstance().m_openFromLobby)
        {
            m_mainCamera = Camera.mainCamera;
            m_mainCamera.enabled = false;
            foreach (Transform child in PanelManager.instance.transform)
            {
                // The panel itself and the waiting panel stay visible, so the loading indicator
                // from load can still show.
                if (!child.name.Equals("PersonalCenterPanelNew") && !child.name.Equals("WaitingPanel"))
                {
                    if (child.gameObject.activeSelf)
                    {
                        m_hiddenPanels.Add(child.gameObject);
                    }
                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// From the lobby, returns to the lobby panel, removes the viewed avatar and resets the person
    /// camera; otherwise it only hides this panel.
    /// </summary>
    public void OnClickBack(GameObject go)
    {
        if (pDataLib.getInstance().m_openFromLobby)
        {
            PanelManager.instance.HideAllPanel();
            PanelManager.instance.ShowPanel("LobbyPanel");
            if (null != GameMain.instance.m_otherCharGameObject)
            {
                Destroy(GameMain.instance.m_otherCharGameObject);
                GameMain.instance.m_otherCharGameObject = null;
            }
            GameMain.instance.MovePersonCamera(false);
        }
        else
        {
            PanelManager.instance.HidePanel(GetComponent<UIPanel>());
        }
    }

    /// <summary>
    /// Builds the avatar from a ';'-separated id list. Suit ids expand to their pieces, and body
    /// parts the list leaves out take the default suit's items, so an empty list builds the default
    /// suit.
    /// </summary>
    public static void SetAvatar(string equipItems, byte gender)
    {
        // Destroys any earlier viewed avatar immediately, so the rebuild replaces it in the same
        // frame.
        if (null != GameMain.instance.m_otherCharGameObject)
        {
            DestroyImmediate(GameMain.instance.m_otherCharGameObject);
        }

        CharacterData characterData = null;
        Role role = new Role();
        role.sex = gender; //性別
        List<uint> defaultSuit = SuitConfig.GetDefaultSuits(gender);
        // With a null list, only the Role is filled from the default suit; no character, camera or
        // animation is created.
        if (null != equipItems)
        {
            // Splitting keeps empty entries, so "101;;205;" gives four entries, two of them empty.
            // The empty ones are skipped here but still count in the length test below.
            string[] items = equipItems.Split(new string[] { ";" }, System.StringSplitOptions.None);
            foreach (string str in items)
            {
                if (str != string.Empty)
                {
                    if (AssetData.GetRealItemType(uint.Parse(str)) == InventoryClothesType.Suit)
                    {
                        List<uint> suitList = SuitConfig.GetSuitData(uint.Parse(str));
                        foreach (uint item in suitList)
                        {
                            SetAvatarItem(AssetData.GetRealItemType(item), item, ref role);
                        }
                    }
                    else
                    {
                        SetAvatarItem(AssetData.GetRealItemType(uint.Parse(str)), uint.Parse(str), ref role);
                    }
                }
            }

            // Missing parts are searched only when the entry count differs from the default suit
            // size. With a default suit of 6 and a 4-entry list, the default parts no entry covers
            // are added. A list of exactly 6 entries skips the search.
            if (items.Length != defaultSuit.Count)
            {
                List<uint> haveNoAvatar = new List<uint>();
                FindEmptyAvatarPart(items, defaultSuit, ref haveNoAvatar);
                foreach (uint id in haveNoAvatar)
                {
                    SetAvatarItem(AssetData.GetRealItemType(id), id, ref role);
                }
            }

            // UpdateCharacterData creates or replaces the other character object from the Role,
            // and the character's name label is then hidden.
            GameMain.instance.UpdateCharacterData(ref GameMain.instance.m_otherCharGameObject, ref role, ref characterData);
            GameMain.instance.m_otherCharGameObject.transform.localPosition = Vector3.zero;
            GameMain.instance.m_otherCharGameObject.GetComponentInChildren<UILabel>().enabled = false;

            MouseLook mouseLook = GameMain.instance.m_otherCharGameObject.GetComponent<CharacterData>().GetPlayerModel().AddComponent<MouseLook>();
            mouseLook.axes = MouseLook.RotationAxes.MouseX;
            mouseLook.setRange(0, 0.5f);

            // Layer 28 matches the culling mask of the camera that CreateCamera makes, so that
            // camera draws the avatar.
            NGUITools.SetLayer(GameMain.instance.m_otherCharGameObject, 28);
            DynamicLoadingAnimation dyAnim = GameMain.instance.m_otherCharGameObject.GetComponentInChildren<DynamicLoadingAnimation>();
            dyAnim.ChangeAnimClip(DynamincLoadAnimType.GamePersonalSpace, gender);
            CreateCamera();

            Animation anim = GameMain.instance.m_otherCharGameObject.GetComponentInChildren<Animation>();
            if (null != anim)
            {
                // Game define 1 holds ';'-separated animation names indexed by gender, so gender 1
                // plays the second name.
                string str = GameDefine.GetGameDefine(1);
                string[] str2 = str.Split(new char[] { ';' });
                anim.Play(str2[gender], PlayMode.StopAll);
                anim.wrapMode = WrapMode.Loop;
            }
        }
        else
        {
            foreach (uint item in defaultSuit)
            {
                SetAvatarItem(AssetData.GetRealItemType(item), item, ref role);
            }
        }
    }

    /// <summary>
    /// Adds a depth-only camera with depth 2 as a child of the avatar, drawing layer 28 over the
    /// existing view. Its position goes through pAdjustPosition first.
    /// </summary>
    private static void CreateCamera()
    {
        GameObject cameraObject = new GameObject();
        cameraObject.name = "Camera";
        cameraObject.SetActive(true);
        cameraObject.transform.localPosition = pAdjustPosition.response(new Vector3(-0.96f, 1.38f, 4.6794f), true, false, false);
        cameraObject.transform.localEulerAngles = new Vector3(4.6f, 180, 0.0f);
        cameraObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.clearFlags = CameraClearFlags.Depth;
        camera.cullingMask = 1 << 28;
        camera.fieldOfView = 30f;
        camera.depth = 2;
        cameraObject.transform.parent = GameMain.instance.m_otherCharGameObject.transform;
    }

    /// <summary>
    /// Maps each clothes type to its Role slot. A later item of the same type overwrites an earlier
    /// one, and types without a case, such as Suit, leave the Role unchanged.
    /// </summary>
    private static void SetAvatarItem(InventoryClothesType curType, uint itemID, ref Role newRole)
    {
        switch (curType)
        {
            case InventoryClothesType.Hair:
                newRole.hair_item_id = itemID;
                break;
            case InventoryClothesType.Face:
                newRole.face_item_id = itemID;
                break;
            case InventoryClothesType.Clothes:
                newRole.cloth_item_id = itemID;
                break;
            case InventoryClothesType.Trousers:
                newRole.trouses_item_id = itemID;
                break;
            case InventoryClothesType.Shose:
                newRole.shoes_item_id = itemID;
                break;
            case InventoryClothesType.Wing:
                newRole.wing_item_id = itemID;
                break;
            case InventoryClothesType.LeftInHand:
                newRole.leftstaff_item_id = itemID;
                break;
            case InventoryClothesType.Mask:
                newRole.mask_item_id = itemID;
                break;
            case InventoryClothesType.Stockings:
                newRole.stockings_item_id = itemID;
                break;
            case InventoryClothesType.BodyEffect:
                newRole.bodyEffect_item_id = itemID;
                break;
            case InventoryClothesType.FootEffect:
                newRole.footEffect_item_id = itemID;
                break;
            case InventoryClothesType.WristEffect:
                newRole.wristEffect_item_id = itemID;
                break;
            case InventoryClothesType.RightInHand:
                newRole.rightstaff_item_id = itemID;
                break;
            case InventoryClothesType.UpHead:
                newRole.uphead_item_id = itemID;
                break;
            case InventoryClothesType.Shoulder:
                newRole.shoulder_item_id = itemID;
                break;
            case InventoryClothesType.Hand:
                newRole.hand_item_id = itemID;
                break;
        }
    }

    /// <summary>
    /// Collects the default suit items whose part type is covered neither by a listed item nor by a
    /// piece of a listed suit.
    /// </summary>
    private static void FindEmptyAvatarPart(string[] items, List<uint> defaultAvatar, ref List<uint> emptyAvatars)
    {
        foreach (uint id in defaultAvatar)
        {
            if (HasThisAvatar(id, items))
            {
                continue;
            }

            emptyAvatars.Add(id);
        }
    }

    /// <summary>
    /// Checks the entries in order and returns at the first type match. A suit entry counts for
    /// every piece type it contains, and empty entries are skipped.
    /// </summary>
    private static bool HasThisAvatar(uint id, string[] items)
    {
        InventoryClothesType curType = AssetData.GetRealItemType(id);
        for (int iIndex = 0; iIndex < items.Length; iIndex++)
        {
            if (string.IsNullOrEmpty(items[iIndex])) continue;

            uint currItemId = uint.Parse(items[iIndex]);
            InventoryClothesType currItemType = AssetData.GetRealItemType(currItemId);
            if (curType == currItemType)
            {
                return true;
            }
            if (currItemType == InventoryClothesType.Suit)
            {
                foreach (uint piece in SuitConfig.GetSuitData(currItemId))
                {
                    if (AssetData.GetRealItemType(piece) == curType)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
