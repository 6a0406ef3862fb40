/*
 * Lets the local player pick a partner of the other sex by clicking. InitBox attaches a box prefab
 * to each candidate. While m_isSelectingPart is true, Update raycasts each click from the scene
 * camera. A hit on an AppointmentSelectedBox stores its guid, stops listening and opens the
 * confirmation panel. Server results come back through GetChooseResult into AppointmentDrawArrows.
 * Boxes and titles are tracked in lists so ClearSelecteRes can destroy them.
 */
using UnityEngine;
using System.Collections;

public class AppointmentSelectedPartner : MonoBehaviour
{
    public Camera m_randerCamera;
    public bool m_isSelectingPart = false;
    private uint m_seletedGuid;

    public static AppointmentSelectedPartner sInstance = null;

    public uint SelectedGuid
    {
        get
        {
            return m_seletedGuid;
        }
        set
        {
            m_seletedGuid = value;
        }
    }
    private ArrayList playerBoxsList = new ArrayList();
    private ArrayList playerTileList = new ArrayList();

    void Awake()
    {
        sInstance = this;
    }
    // Use this for initialization
    void Start()
    {
        // The ray camera is looked up by scene path once, so ListenSelectedPart depends on that
        // object existing at Start.
        m_randerCamera = GameObject.Find("Game/Cameras/Def_Camera").camera;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isSelectingPart)
        {
            ListenSelectedPart();
        }
    }

    /// <summary>
    /// Candidates exclude the local player and every player whose sex equals the local role's. Each
    /// box is parented to the player 1.5 units up, so it follows the player.
    /// </summary>
    public void InitBox()
    {
        ClearBox();

        foreach (StancePointInfo spi in gsStanceMananger.sInstance.dicStancePointInfo.Values)
        {
            if (spi.guid == GameMain.instance.m_localCharGUID)
                continue;
            int i = GameMain.instance.GetLocalRoleData().sex;
            if ( i == spi.sex)
            {
                // 同性别
                continue;
            }
            GameObject pBox = (GameObject)Instantiate(ResManager.Load("Dance Game/box"));
            pBox.GetComponent<AppointmentSelectedBox>().m_playerGuid = spi.guid;
            pBox.name = "box" + spi.guid;
            pBox.transform.parent = spi.player.transform;
            pBox.transform.localPosition = new Vector3(0, 1.5f, 0);
            playerBoxsList.Add(pBox);
        }

    }
    public void ClearSelecteRes()
    {
        ClearBox();
        ClearTitle();

    }

    private void ClearBox()
    {
        for (int i = 0; i < playerBoxsList.Count; i++)
        {
            GameObject box = (GameObject)playerBoxsList[i];
            Destroy(box);
        }
        playerBoxsList.Clear();
    }

    private void ClearTitle()
    {
        for (int i = 0; i < playerTileList.Count; i++)
        {
            GameObject box = (GameObject)playerTileList[i];
            Destroy(box);
        }
        playerTileList.Clear();
    }

    private void ShowSelectedPartnerTile()
    {
        PanelManager.instance.ShowPanel("AppointmentChoosePartner");
    }

    /// <summary>
    /// Titles go 2.3 units above each candidate's scene position. Assigning the parent after
    /// setting the world position keeps that world position. Each label shows the object's own
    /// name, such as "Title" followed by the guid.
    /// </summary>
    public void ShowPartnerButton()
    {
        ShowSelectedPartnerTile();

        ClearTitle();

        foreach (StancePointInfo spi in gsStanceMananger.sInstance.dicStancePointInfo.Values)
        {
            if (spi.guid == GameMain.instance.m_localCharGUID)
                continue;

            int i = GameMain.instance.GetLocalRoleData().sex;
            if ( i == spi.sex)
            {
                // 同性别
                continue;
            }

            Vector3 targetPosition = gsStanceMananger.sInstance.GetPlayerScenePositionByGUID(spi.guid);
            Vector3 titlePos = new Vector3(targetPosition.x, targetPosition.y + 2.3f, targetPosition.z);
            GameObject title = (GameObject)Instantiate(ResManager.Load("Prefabs/Prefab_UIs/AppointmentTile"));
            title.name = "Title" + spi.guid;
            title.transform.position = titlePos;
            title.transform.parent = spi.player.transform;
            title.GetComponent<AppointmentSelectedTile>().SetTileData(spi.guid, title.name);
            playerTileList.Add(title);
        }
    }

    public void UpdateSelfPartner(uint partnerGuid)
    {
        uint selfGuid = GameMain.instance.m_localCharGUID;
        if (gsStanceMananger.sInstance.dicStancePointInfo.ContainsKey(selfGuid))
        {
            gsStanceMananger.sInstance.dicStancePointInfo[selfGuid].partnerGuid = partnerGuid;
        }
    }


    /// <summary>
    /// A click that hits nothing, or hits an object without AppointmentSelectedBox, leaves
    /// selection mode on so the player can click again.
    /// </summary>
    private void ListenSelectedPart()
    {
        // 监听选中
        if (GameInput.GetMouseButtonDown(0))
        {
                Ray ray = m_randerCamera.ScreenPointToRay(Input.mousePosition);
                // 侧线检测碰撞体
                RaycastHit hitResult;
                if (Physics.Raycast(ray, out hitResult))
                {
                    GameObject hitObj = hitResult.collider.gameObject;

                    AppointmentSelectedBox box = hitObj.GetComponent<AppointmentSelectedBox>();
                    if(box == null)
                    {
                        return;
                    }
                    m_seletedGuid = box.m_playerGuid;
                    m_isSelectingPart = false;
                    ShowTips();
                }
        }
    }

    private void ShowTips()
    {
        PanelManager.instance.ShowPanel("AppointChoosePanel");
    }
    public void TellServerChoosePartner()
    {
        ProNetWorkMsg.ReqChoosePartner(m_seletedGuid);
    }

    /// <summary>
    /// Every result is appended to the team list, but stance info is rewritten only while
    /// vpEventController's m_appSelectedIndex is above 1.
    /// </summary>
    public void GetChooseResult(uint guid, uint choseGuid)
    {
        AppointmentDrawArrows.sInstance.UpdateTeamList(guid, choseGuid);
        if(vpEventController.sInstance.m_appSelectedIndex > 1)
        {
        AppointmentDrawArrows.sInstance.UpdateStanceInfo();
        }
    }
}
