/*
 * Prepares the current scene once it loads. On Start it activates every object in sceneObjs, then,
 * depending on curScene, builds the lobby character, places waiting-room players, or sets up
 * dancers for single-player or networked dance games. Dance setup runs in a fixed order:
 * CompareGUID and TempPlayerList fill two sorted GUID lists, CreatePlayerPoint builds the stance
 * group, and SetPlayerOrder gives males odd slots and females even slots in dicCharacterList. Most
 * steps read and write the shared singletons GameMain.instance, gStaticVarNew.instance and
 * PanelManager.instance, and they find the dancer parent by the path "/Game/Dancers". Other
 * scripts reach this component through sInstance, which Awake sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SceManager : MonoBehaviour 
{
    /// <summary>
    /// Static handle to the component; each Awake overwrites it, so the most recently awakened
    /// instance wins.
    /// </summary>
    public static SceManager sInstance = null;
    /// <summary>
    /// Selects the branch that ShowSceneRes runs, and is read again by CreateServerPlayerArray,
    /// CreateLocalPlayer and showOrHideNameLabel.
    /// </summary>
    public _enScene curScene;
    public GameObject[] sceneObjs;

    /// <summary>
    /// Sorted GUIDs of the dancers other than the room master, or only the local GUID in local
    /// dance; ComparePlayerGUID reports positions in this list.
    /// </summary>
    private ArrayList compareList = new ArrayList();
    /// <summary>
    /// Local GUID plus every remote GUID, sorted ascending; SetPlayerOrder assigns slots in this
    /// order.
    /// </summary>
    private ArrayList indexList = new ArrayList();
    /// <summary>
    /// Maps a slot number to a GUID: males get odd slots 1, 3, 5 and females get even slots 2, 4,
    /// 6, so slots 1 and 2, or 3 and 4, form a pair.
    /// </summary>
    private Dictionary<int, uint> dicCharacterList = new Dictionary<int, uint>();
    /// <summary>
    /// Next free male slot, stepped by 2; ShowSceneRes resets it to 1 before each SetPlayerOrder.
    /// </summary>
    private int curIndexMale = 1;
    /// <summary>
    /// Next free female slot, stepped by 2; ShowSceneRes resets it to 2 before each SetPlayerOrder.
    /// </summary>
    private int curIndexFamale = 2;
    /// <summary>
    /// Scratch list shared by both online checks; each one clears it first, gathers offline GUIDs,
    /// and removes them only after the scan.
    /// </summary>
    private ArrayList outlinePlayerList = new ArrayList();
    /// <summary>
    /// Counts the scene objects that LoadObject has activated.
    /// </summary>
    public int load_index = 0;
    
    void Awake()
    {
        sInstance = this;
    }
    
    void Start()
    {
        // StartCoroutine runs LoadObject synchronously up to its first yield, so sceneObjs are
        // already active when ShowSceneRes runs on the next line.
        StartCoroutine("LoadObject");
        ShowSceneRes();
    }

    void Update()
    {
    }

    public void ShowSceneRes()
    {
        switch(curScene)
        {
            case _enScene.LoginScene:
                break;
            case _enScene.GameLabby:
                // Game define entry 25 holds four ';'-separated numbers, each divided by 256; for
                // example "128;128;128;255" gives 0.5, 0.5, 0.5 and about 0.996. Fewer than four
                // parts throws IndexOutOfRangeException, and float.Parse follows the current
                // culture.
                string rgb = GameDefine.GetGameDefine(25);
                string[] ambientColor = rgb.Split(new char[] { ';' });
                float r = float.Parse(ambientColor[0]) / 256.0F;
                float g = float.Parse(ambientColor[1]) / 256.0F;
                float b = float.Parse(ambientColor[2]) / 256.0F;
                float a = float.Parse(ambientColor[3]) / 256.0F;
                RenderSettings.ambientLight = new Color(r, g, b, a);
                CreateLobby();
                ExpConfig.ShowDiamondPanel();
                // The kick flag is cleared before the tip is shown, so the message appears once
                // per kick.
                if (GameMain.sIsKickedPlayer)
                {
                    GameMain.sIsKickedPlayer = false;
                    ShowKickTips();
                }
                break;
            case _enScene.WaitingRoom:
                GameMain.instance.SetAnimationState(true);
                GameMain.sIsHindLeftTime = false;

                ExpConfig.ShowDiamondPanel();
                UpdateGameModel();
                CreateServerPlayerArray();
                SetRoomMasterTitle();
                CheckRoomState();
                PanelManager.instance.ShowPanel("ChatSystemPanel");
                break;
            case _enScene.Stand_alone:
                GameMain.instance.SetAnimationState(true);
                // The GUID lists must be filled before SetPlayerOrder reads indexList; the slot
                // counters are reset so numbering starts again at the first pair.
                CompareGUID();
                CreatePlayerPoint();
                TempPlayerList();

                curIndexMale = 1;
                curIndexFamale = 2;
                SetPlayerOrder();
                break;
            case _enScene.DanceGame:
                CompareGUID();
                CreatePlayerPoint();
                TempPlayerList();

                curIndexMale = 1;
                curIndexFamale = 2;

                SetPlayerOrder();
                // In networked mode CreateServerPlayerArray registers the local and remote players
                // through gStaticFun.addNewPlayer before FillTeamPlayer runs for romantic mode.
                if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
                {
                    CreateServerPlayerArray();
                }
                if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
                {
                    gStaticFun.FillTeamPlayer();
                }
                break;
        }

        // Type.GetType with a bare name searches only the calling assembly and mscorlib and
        // returns null when nothing is found, so the test tools run only when that type exists;
        // ShowTestTools is invoked as a static method with no arguments.
        Type testToolMgr = System.Type.GetType("TestToolsManager");

        if (testToolMgr != null)
        {
            System.Reflection.MethodInfo showTestTools = testToolMgr.GetMethod("ShowTestTools");
            showTestTools.Invoke(null, null);
        }
    }

    //show or hide the name label of the 3D character
    private void showOrHideNameLabel()
    {
        if (null != GameMain.instance.m_localCharGameObject)
        {
            // Only the first UILabel found under the local character is toggled; the label is
            // hidden in the lobby and shown in every other scene.
            UILabel name = GameMain.instance.m_localCharGameObject.GetComponentInChildren<UILabel>();
            if (null != name)
            {
                if (curScene == _enScene.GameLabby)
                {
                    name.enabled = false;
                }
                else
                {
                    name.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Activates each entry of sceneObjs through the legacy active property and counts it in
    /// load_index; a null entry throws before the remaining objects are activated.
    /// </summary>
    public IEnumerator LoadObject()
    {
        foreach (GameObject obj in sceneObjs)
        {
            obj.active = true;
            load_index++;
        }

        // Yielding 0 waits one frame, and then the coroutine ends.
        yield return 0;
    }
    private string GetPlayerStandAnimation(byte sex)
    {
        // Game define entry 1 is a ';'-separated list indexed by sex, so sex 0 takes the first
        // name and sex 1 the second; a sex past the list end throws.
        string animation = GameDefine.GetGameDefine(1);
        string[] tempStr = animation.Split(new char[] { ';' });
        return tempStr[sex];
    }

    /// <summary>
    /// 创建大厅角色
    /// </summary>
    public void CreateLobby()
    {
        // The method returns without doing anything while GameMain.instance does not exist.
        if (GameMain.instance == null)
        {
            return;
        }
        // Assign localData
        dLocalAccountList.AccountInfo localAccountInfo = dLocalAccountList.getInstance().getDefaultAccount();

        ///if there is no account information in local,create an new account
        if (localAccountInfo == null)
        {
            // With no default account stored, a new default account is made with the device id as
            // the account name and marked unbound; the account returned by addAccount is used from
            // here on.
            dLocalAccountList.AccountInfo nullAccountInfo = new dLocalAccountList.AccountInfo();
            nullAccountInfo.m_isDefault = true;
            nullAccountInfo.m_account = UI_Cryptonym.GetDriveID();
            nullAccountInfo.m_password = "1234567";
            nullAccountInfo.m_isBinding = false;
            localAccountInfo = dLocalAccountList.getInstance().addAccount(nullAccountInfo);
        }

        // The Role is copied field by field from the stored account; level and sex are narrowed to
        // byte in an unchecked cast, so a level of 300 would become 44.
        Role localRole = new Role();
        localRole.is_owner = 1;
        localRole.char_guid = localAccountInfo.m_guid;
        localRole.char_name = localAccountInfo.m_nickName;
        localRole.tips = localAccountInfo.m_tips;
        localRole.level = (byte)localAccountInfo.m_level;
        localRole.exp = localAccountInfo.m_exp;
        localRole.sex = (byte)localAccountInfo.m_gender;
        localRole.hair_item_id = localAccountInfo.m_hairID;
        localRole.face_item_id = localAccountInfo.m_faceID;
        localRole.cloth_item_id = localAccountInfo.m_clothID;
        localRole.trouses_item_id = localAccountInfo.m_trousesID;
        localRole.shoes_item_id = localAccountInfo.m_shoesID;
        localRole.leftstaff_item_id = localAccountInfo.m_leftstaffID;
        localRole.wing_item_id = localAccountInfo.m_wingID;
        localRole.suit_item_id = localAccountInfo.m_suitID;
        localRole.mask_item_id = localAccountInfo.m_maskID;
        localRole.stockings_item_id = localAccountInfo.m_stockingsID;
        localRole.bodyEffect_item_id = localAccountInfo.m_bodyEffectID;
        localRole.footEffect_item_id = localAccountInfo.m_footEffectID;
        localRole.wristEffect_item_id = localAccountInfo.m_wristEffectID;
        localRole.rightstaff_item_id = localAccountInfo.m_rightstaffID;
        localRole.uphead_item_id = localAccountInfo.m_upheadID;
        localRole.shoulder_item_id = localAccountInfo.m_shoulderID;
        localRole.hand_item_id = localAccountInfo.m_handID;
        
        // The local GUID is stored on GameMain before AddNewCharacter runs.
        GameMain.instance.m_localCharGUID = (uint)localRole.char_guid;
        GameMain.instance.AddNewCharacter(localRole, true);

        // clear remote characters
        GameMain.instance.m_InterCharDataList.Clear();

        CharacterData localPlayer = GameMain.instance.m_localCharGameObject.GetComponent<CharacterData> ();

        localPlayer.isRoomMaster = false;
        
        PanelManager.instance.HideAllPanel();

        // When m_isCreate is false, the character is hidden and role creation is shown instead.
        // Otherwise the first matching case picks the panels: the push-map flag (cleared once
        // used), the room list (which also requests room list page 0), the practice panel, and
        // otherwise the lobby.
        if (localAccountInfo.m_isCreate)
        {
            if (dgDefine.IsPushMap )
            {
                dgDefine.IsPushMap = false;
                PanelManager.instance.HideAllPanel();
                PanelManager.instance.ShowPanel("Challenge/ChallengePanel");
            }
            else if (GameMain.sIsShowRoomList)
            {
                PanelManager.instance.HideAllPanel();
                PanelManager.instance.ShowPanel("RoomListPanel");
                PanelManager.instance.ShowPanel("ChatSystemPanel");
                ProNetWorkMsg.ReqRoomInstList(0);
            }
            else if (GameData.instance.sOpenPracticePanel)
            {
                PanelManager.instance.HideAllPanel();
                PanelManager.instance.ShowPanel("LocalMusicPanel");
            }
            else
            {
                PanelManager.instance.ShowPanel("LobbyPanel");
            }

            // The character is reset to the parent origin with no rotation, and the stand
            // animation is looped.
            GameMain.instance.m_localCharGameObject.transform.localPosition = Vector3.zero;
            GameMain.instance.m_localCharGameObject.transform.localEulerAngles = new Vector3(0, 0, 0);

            Animation animation = GameMain.instance.m_localCharGameObject.GetComponentInChildren<Animation>();
            if (null != animation)
            {
                string animationName = GetPlayerStandAnimation(localPlayer.RoleData.sex);
                animation.Play(animationName, PlayMode.StopAll);
                animation.wrapMode = WrapMode.Loop;
            }
        }
        else
        {
            GameMain.instance.m_localCharGameObject.SetActiveRecursively(false);
            PanelManager.instance.ShowPanel("CreateRolePanel");
        }

        // Music skills are initialised on both the creation path and the normal path.
        GameData.instance.InitMusicSkill();
    }

    public void CreateWaitingRommObj()
    {
    }

    public void CreateDanceObj()
    {
    }

    public void CreateDevice3D()
    {
    }

    private void CreatePlayerPoint()
    {
        // Networked romantic and visual-pad modes size the stance group as the remote count plus
        // one for the local player, appointment mode always uses 6, and any other mode creates no
        // group. Local dance uses one "normal" slot, places the local player in slot 1 and
        // registers only that player.
        GameObject dancerObj = GameObject.Find("/Game/Dancers");

        if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
        {
            if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
            {
                dancerObj.GetComponent<gsStanceMananger>().CreateStanceGroup("romantic", GameMain.instance.m_InterCharDataList.Count + 1);
            }
            else if (gStaticVarNew.instance.sDanceMode == DanceMode.kAppointment)
            {
                dancerObj.GetComponent<gsStanceMananger>().CreateStanceGroup("appointment", 6);
            }
            else if (gStaticVarNew.instance.sDanceMode == DanceMode.kVisualPad)
            {
                dancerObj.GetComponent<gsStanceMananger>().CreateStanceGroup("normal", GameMain.instance.m_InterCharDataList.Count + 1);
            }
        }
        else
        {
            uint localGUID = GameMain.instance.m_localCharGUID;
            dancerObj.GetComponent<gsStanceMananger>().CreateStanceGroup("normal", 1);

            GameObject localPlayer = CreateLocalPlayer();
            CharacterData data = localPlayer.GetComponent<CharacterData>();
            // The PlayerController is taken from the same GameObject as CharacterData and is
            // disabled, so input does not move the dancer.
            data.GetComponent<PlayerController>().enabled = false;
            
            SetPlayerStanceInfor(1, IStanceEnum.NORMAL_SCENE, data, localGUID);
            SelectedSong();

            Role roleInfor = GameMain.instance.GetLocalRoleData();

            gStaticVarNew.instance.sLocalPlayer = new PlayerInfo(localGUID, roleInfor.char_name, 0, roleInfor.level, (int)roleInfor.portrait, roleInfor.sex);
            gStaticFun.addNewPlayer(localGUID, roleInfor.char_name, 0, roleInfor.level, (int)roleInfor.portrait, roleInfor.sex);            
        }
    }

    /// <summary>
    /// Fills the stance manager slot for one player. partnerIndex is always 0, and the partner GUID
    /// is looked up only in romantic mode (0 otherwise); sex falls back to 1 when the player has no
    /// RoleData.
    /// </summary>
    public void SetPlayerStanceInfor(int index, IStanceEnum tarEnum, CharacterData player, uint guid)
    {
        GameObject dancerObj = GameObject.Find("/Game/Dancers");
        int partnerIndex = 0;
        uint partnerGUID = 0;
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
        {
            partnerGUID = gStaticFun.GetPlayerParnter(guid);
        }
        byte playerSex = 1;
        if (player.RoleData != null)
        {
            playerSex = player.RoleData.sex;
        }
        dancerObj.GetComponent<gsStanceMananger>().SetPlayerStanceInfor(index, partnerIndex, tarEnum, player, guid, partnerGUID, playerSex);

    }

    /// <summary>
    /// The local player is placed and registered first, then each online remote. In DanceGame each
    /// player gets a stance, a disabled PlayerController and a new dgDancerController; in
    /// WaitingRoom each player is positioned from the stored role coordinates divided by 100, so
    /// 250 becomes 2.5.
    /// </summary>
    private void CreateServerPlayerArray()
    {
        GameObject dancerParentObj = GameObject.Find("/Game/Dancers");

        CharacterData localData = GameMain.instance.m_localCharGameObject.GetComponent<CharacterData>();
        if (curScene == _enScene.DanceGame)
        {
            if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
            {
                NewSetRomanticStance(GameMain.instance.m_localCharGameObject, GameMain.instance.m_localCharGUID, localData);
            }
            else
            {
                SetPlayerStance(GameMain.instance.m_localCharGameObject, GameMain.instance.m_localCharGUID, localData);
            }

            GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().enabled = false;

            GameMain.instance.m_localCharGameObject.transform.parent = dancerParentObj.transform;
            dgDancerController com = GameMain.instance.m_localCharGameObject.AddComponent<dgDancerController>();
            com.m_modelAni = GameMain.instance.m_localCharGameObject.GetComponentInChildren<Animation>();
        }
        else if (curScene == _enScene.WaitingRoom)
        {
            GameMain.instance.m_localCharGameObject.transform.parent = dancerParentObj.transform;

            float posx = 0.0f;
            float posy = 0.0f;
            float posz = 0.0f;
            posx = GameMain.instance.GetLocalRoleData().pos_x / 100.0f;
            posy = GameMain.instance.GetLocalRoleData().pos_y / 100.0f;
            posz = GameMain.instance.GetLocalRoleData().pos_z / 100.0f;

            GameMain.instance.m_localCharGameObject.transform.localPosition = (new Vector3(posx, posy, posz));
        }
        gStaticVarNew.instance.sLocalPlayer = new PlayerInfo(localData.RoleData.char_guid, localData.RoleData.char_name, 0, localData.RoleData.level, (int)localData.RoleData.portrait, localData.RoleData.sex);
        gStaticFun.addNewPlayer(localData.RoleData.char_guid, localData.RoleData.char_name, 0, localData.RoleData.level, (int)localData.RoleData.portrait, localData.RoleData.sex);

        // Offline remotes are skipped completely: they are neither created nor registered with
        // gStaticFun.
        for (int i = 0; i < GameMain.instance.m_InterCharDataList.Count; i++) 
        {
            InterCharacter tempInterChar = (InterCharacter)GameMain.instance.m_InterCharDataList[i];
            if (!tempInterChar.m_isOnline)
            {
                continue;
            }
            Role roleInfor = tempInterChar.InterCharData.RoleData;
            GameObject remoteObj = null;
            CharacterData remoteData = null;

            // remoteObj and remoteData start as null and are filled through the ref arguments; the
            // lines that follow dereference both.
            GameMain.instance.UpdateCharacterData(ref remoteObj, ref roleInfor, ref remoteData);
            GameMain.instance.UpdateInterCharArrayList(tempInterChar.guid, remoteData);
        
            remoteData.gameObject.transform.parent = dancerParentObj.transform;

            if (curScene == _enScene.DanceGame)
            {
                Vector3 localPos = remoteObj.transform.localPosition;
                if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic)
                {
                    NewSetRomanticStance(remoteObj, remoteData.RoleData.char_guid, remoteData);
                }
                else
                {
                    SetPlayerStance(remoteObj, remoteData.RoleData.char_guid, remoteData);
                }
                remoteObj.GetComponent<PlayerController>().enabled = false;
                dgDancerController com = remoteObj.AddComponent<dgDancerController>();
                com.m_modelAni = remoteObj.GetComponentInChildren<Animation>();

                DynamicLoadingAnimation dynamicLoad = remoteObj.GetComponentInChildren<DynamicLoadingAnimation>();
                dynamicLoad.ChangeAnimClip(DynamincLoadAnimType.DanceScene, remoteData.RoleData.sex);
            }
            else if (curScene == _enScene.WaitingRoom)
            {
                // The remote position is set in world space, and dir is scaled by 10 degrees of
                // yaw, so dir 9 faces 90 degrees.
                Vector3 pos = new Vector3(remoteData.RoleData.pos_x / 100f, remoteData.RoleData.pos_y / 100f, remoteData.RoleData.pos_z / 100f);
                remoteData.gameObject.transform.position = pos;
                remoteData.gameObject.transform.localEulerAngles = new Vector3(0, remoteData.RoleData.dir * 10f, 0);
                DynamicLoadingAnimation dynamicLoad = remoteObj.GetComponentInChildren<DynamicLoadingAnimation>();
                dynamicLoad.ChangeAnimClip(DynamincLoadAnimType.WaittingRoom, remoteData.RoleData.sex);
            }

            // The remote is registered as a player and then marked online by its GUID.
            gStaticFun.addNewPlayer(remoteData.RoleData.char_guid, remoteData.RoleData.char_name, 0, remoteData.RoleData.level, (int)remoteData.RoleData.portrait, remoteData.RoleData.sex);
            gStaticFun.SetPlayerOnlineState(true, remoteData.RoleData.char_guid);
        }
    }

    /// <summary>
    /// A roomMaster of 0 means there is no master, so even a guid of 0 returns false.
    /// </summary>
    public bool isRoomMaster(uint guid)
    {
        if (GameMain.instance.m_localGameData.roomMaster == 0)
        {
            return false;
        }
        return guid == GameMain.instance.m_localGameData.roomMaster;
    }

    private bool isAdvancedPlayer(uint guid)
    {
        return false;
    }

    /// <summary>
    /// Returns the index of the guid in the sorted compareList; 0 is returned both for the first
    /// entry and for a GUID that is absent, so the two cases look the same to callers.
    /// </summary>
    public int ComparePlayerGUID(uint guid)
    {
        for (int i = 0; i < compareList.Count; i++)
        {
            if (guid == (uint)compareList[i])
            {
                return i;
            }
        }
        return 0;
    }

    private void CompareGUID()
    {
        // In local dance only the local GUID is added. In networked dance every remote except the
        // room master is added, plus the local GUID unless the local player is master; for
        // example, remotes 40 (master), 30 and 10 with local 20 give [10, 20, 30].
        if (dgDefine.IdanceModel == IsDanceModel.Local_Dance)
        {
            compareList.Add(GameMain.instance.m_localCharGUID);
        }
        else
        {
            for (int i = 0; i < GameMain.instance.m_InterCharDataList.Count; i++)
            {
                InterCharacter interChar = (InterCharacter)GameMain.instance.m_InterCharDataList[i];

                if (interChar.guid == GameMain.instance.m_localGameData.roomMaster)
                {
                    continue;
                }
                compareList.Add(interChar.guid);
            }
            if (!isRoomMaster(GameMain.instance.m_localCharGUID))
            {
                compareList.Add(GameMain.instance.m_localCharGUID);
            }
            // ArrayList.Sort uses the default comparer on the boxed uints, giving ascending
            // numeric order.
            compareList.Sort();
        }
    }

    private void SelectedSong()
    {
        // Only visual-pad mode loads a gesture set, using the current music id.
        if (gStaticVarNew.instance.sDanceMode == DanceMode.kVisualPad)
        {
            vpGestureLibrary.getInstance().load(gStaticVarNew.instance.sMusicId, null, 0);
        }
    }

    /// <summary>
    /// Reuses the scene object named "Character" rather than spawning one: it picks a child model
    /// by local sex (0 selects one name, any other value the other), moves the object under the
    /// dancers, turns it 180 degrees, and in Stand_alone places it at position 0. A
    /// dgDancerController is added only if none exists, so repeated calls do not stack components.
    /// </summary>
    private GameObject CreateLocalPlayer()
    {
        GameObject dancerParentObj = GameObject.Find("/Game/Dancers");

        GameObject characterParent = GameObject.Find("Character");
        GameObject model = null;
        if (GameMain.instance.GetLocalRoleData().sex == 0)
        {
            model = characterParent.transform.Find("ceshi_nan_001_modle").gameObject;
        }
        else
        {
            model = characterParent.transform.Find("ceshi_nv_003_modle").gameObject;
        }

        characterParent.transform.parent = dancerParentObj.transform;
        characterParent.transform.localEulerAngles = new Vector3(0, 180, 0);
        
        if (curScene == _enScene.Stand_alone)
        {
            characterParent.transform.localPosition = gStaticFun.getPos(0);
        }
        dgDancerController controller = null;

        if (characterParent.GetComponent<dgDancerController>() == null)
        {
            controller = characterParent.AddComponent<dgDancerController>();
        }
        else
        {
            controller = characterParent.GetComponent<dgDancerController>();
        }
        controller.m_modelAni = model.GetComponentInChildren<Animation>();

        return characterParent;
    }

    /// <summary>
    /// Ensures exactly one PlayerController and gives it the legacy animation of the model child
    /// chosen by the local role's sex.
    /// </summary>
    private void SetWaitRoomMove(GameObject character)
    {
        PlayerController controller = null;

        if (character.GetComponent<PlayerController>() == null)
        {
            controller = character.AddComponent<PlayerController>();
        }
        else
        {
            controller = character.GetComponent<PlayerController>();
        }

        if (GameMain.instance.GetLocalRoleData().sex == 0)
        {
            controller.m_playerAnimation = character.transform.Find("ceshi_nan_001_modle").animation;
        }
        else
        {
            controller.m_playerAnimation = character.transform.Find("ceshi_nv_003_modle").animation;
        }
    }

    /// <summary>
    /// The room master always takes slot 1 at position 0; everyone else takes the slot from
    /// gStaticFun.GetPlayerSlot. Slots are 1-based while getPos is 0-based.
    /// </summary>
    private void SetPlayerStance(GameObject player, uint guid, CharacterData localData)
    {
        Vector3 pos = Vector3.zero;
        player.transform.localRotation = Quaternion.Euler(0f, 180, 0f);
        if (isRoomMaster(guid))
        {
            pos = SetNormalStanceLeader(player, guid, localData);
        }
        else
        {
            pos = SetNormalStance(player, guid, localData);
        }
        player.transform.localPosition = pos;
    }

    private Vector3 SetNormalStanceLeader(GameObject palyer, uint guid, CharacterData localData)
    {
        SetPlayerStanceInfor(1, IStanceEnum.NORMAL_SCENE, localData, guid);
        return gStaticFun.getPos(0);
    }

    private Vector3 SetNormalStance(GameObject player, uint guid, CharacterData localData)
    {
        int playerSlot = gStaticFun.GetPlayerSlot(guid);
        SetPlayerStanceInfor(playerSlot, IStanceEnum.NORMAL_SCENE, localData, guid);
        
        // The decrement runs before the call, so slot 3 yields getPos(2).
        return gStaticFun.getPos(playerSlot -= 1);
    }

    /// <summary>
    /// Looks up the slot from dicCharacterList and passes slot minus one to getPos. A sex other
    /// than 0 or 1 sets no stance and leaves the position at zero.
    /// </summary>
    private void SetRomanticStance(GameObject player, uint guid, CharacterData localData)
    {
        Vector3 pos = Vector3.zero;
        if (localData.RoleData.sex == 0)
        {
            int index = GetPlayerRomanticIndex(guid);
            SetPlayerStanceInfor(index, IStanceEnum.NORMAL_SCENE, localData, guid);
            index -= 1;
            pos = gStaticFun.getPos(index);
        }
        else if (localData.RoleData.sex == 1)
        {
            int index = GetPlayerRomanticIndex(guid);
            SetPlayerStanceInfor(index, IStanceEnum.NORMAL_SCENE, localData, guid);
            index -= 1;
            pos = gStaticFun.getPos(index);
        }

        player.transform.localRotation = Quaternion.Euler(0, 180, 0);
        player.transform.localPosition = pos;
    }

    /// <summary>
    /// Uses the same slot lookup as non-master players in SetPlayerStance, with no room-master
    /// case, and logs the GUID and slot it uses.
    /// </summary>
    private void NewSetRomanticStance(GameObject player, uint guid, CharacterData localData)
    {
        int playerSlot = gStaticFun.GetPlayerSlot(guid);
        SetPlayerStanceInfor(playerSlot, IStanceEnum.NORMAL_SCENE, localData, guid);
        Debug.Log("Guid is " + guid + " playerSlot " + playerSlot);
        playerSlot -= 1;
        Vector3 pos = gStaticFun.getPos(playerSlot);
        player.transform.localRotation = Quaternion.Euler(0, 180, 0);
        player.transform.localPosition = pos;
    }

    /// <summary>
    /// Unlike CompareGUID, this list includes every remote whether online or master, plus the local
    /// player.
    /// </summary>
    private void TempPlayerList()
    {
        indexList.Add(GameMain.instance.m_localCharGUID);
        for (int i = 0; i < GameMain.instance.m_InterCharDataList.Count; i++)
        {
            InterCharacter interChar = (InterCharacter)GameMain.instance.m_InterCharDataList[i];
            indexList.Add(interChar.guid);
        }

        indexList.Sort();
    }

    /// <summary>
    /// Walks the sorted GUIDs and gives each male the next odd slot and each female the next even
    /// slot. For example, [10 male, 20 female, 30 male] gives {1:10, 2:20, 3:30}. A counter
    /// advances even when its slot is already taken, and sex 3 (unknown GUID) gets no slot.
    /// </summary>
    private void SetPlayerOrder()
    {
        for (int i = 0; i < indexList.Count; i++)
        {
            uint guid = (uint)indexList[i];

            byte sex = GetCharacterDate(guid);
            if (sex == 0)
            {
                if (!dicCharacterList.ContainsKey(curIndexMale))
                {
                    dicCharacterList.Add(curIndexMale, guid);
                }
                curIndexMale += 2;
            }
            else if (sex == 1)
            {
                if (!dicCharacterList.ContainsKey(curIndexFamale))
                {
                    dicCharacterList.Add(curIndexFamale, guid);
                }
                curIndexFamale += 2;
            }
        }

        // The GUID in slot 1, the first male by sorted order, becomes sRomanticFirstGuid; with no
        // male, the value is left unchanged.
        if (dicCharacterList.ContainsKey(1))
        {
            gStaticVarNew.instance.sRomanticFirstGuid = dicCharacterList[1];
        }
    }
    
    /// <summary>
    /// Returns the sex of the local player or of a matching remote, and 3 when the GUID is unknown,
    /// which matches neither branch in SetPlayerOrder.
    /// </summary>
    private byte GetCharacterDate(uint guid)
    {
        if (guid == GameMain.instance.m_localCharGUID)
        {
            return GameMain.instance.GetLocalRoleData().sex;
        }
        for (int i = 0; i < GameMain.instance.m_InterCharDataList.Count; i++)
        {
            InterCharacter interChar = (InterCharacter)GameMain.instance.m_InterCharDataList[i];
            Role tempRole = interChar.InterCharData.RoleData;
            if (tempRole.char_guid == guid)
            {
                return tempRole.sex;
            }
        }
        return 3;
    }

    /// <summary>
    /// Finds the paired slot: an even slot pairs with the slot below and an odd slot with the slot
    /// above, so 2 gives 1 and 3 gives 4. A missing partner logs an error and returns 0, as does a
    /// GUID that has no slot.
    /// </summary>
    private uint GetRomanticParticleGuid(uint guid)
    {
        foreach (int i in dicCharacterList.Keys)
        {
            uint tempGuid = dicCharacterList[i];
            if (tempGuid == guid)
            {
                int index = (int)i;

                if (index % 2 == 0)
                {
                    index -= 1;
                    
                }
                else
                {
                    index += 1;
                }
                if (index < 0 || !dicCharacterList.ContainsKey(index))
                {
                    Debug.LogError("Get Partner Error");
                    return 0;
                }
                return dicCharacterList[index];
            }
        }
        return 0;
    }

    /// <summary>
    /// Maps the waiting-room mode onto the dance mode; any other value leaves sDanceMode as it was.
    /// </summary>
    private void UpdateGameModel()
    {
        switch (GameData.instance.sGameMode)
        {
            case GameData.DanceMode.kLangman:
                gStaticVarNew.instance.sDanceMode = DanceMode.kRomantic;
                break;
            case GameData.DanceMode.kRewu:
                gStaticVarNew.instance.sDanceMode = DanceMode.kVisualPad;
                break;
            case GameData.DanceMode.kYuehui:
                gStaticVarNew.instance.sDanceMode = DanceMode.kAppointment;
                break;
        }
    }

    /// <summary>
    /// Returns the slot holding the guid, or -1 when none does.
    /// </summary>
    private int GetPlayerRomanticIndex(uint guid)
    {
        foreach (int i in dicCharacterList.Keys)
        {
            uint tempGuid = dicCharacterList[i];
            if (tempGuid == guid)
            {
                return (int)i;
            }
        }
        return -1;
    }

    public void CheckPlayerOnlineState()
    {
        // Offline players are dropped from gStaticVarNew's player info first, then from GameMain's
        // character list.
        CheckPlayerListOnline();
        CheckIntCharacter();
    }

    private void CheckPlayerListOnline()
    {
        // The count is cached before the scan, and removals wait until the scan is done, so
        // deletePlayer calls never run while the info list is being indexed.
        outlinePlayerList.Clear();
        int count = gStaticVarNew.instance.sPlayerInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            PlayerInfo localPlayer = (PlayerInfo)gStaticVarNew.instance.sPlayerInfoList[i];
            if (!localPlayer.m_isOnline)
            {
                outlinePlayerList.Add(localPlayer.m_guid);
            }
        }

        for (int i = 0; i < outlinePlayerList.Count; i++)
        {
            uint guid = (uint)outlinePlayerList[i];
            gStaticFun.deletePlayer(guid);
        }
    }

    private void CheckIntCharacter()
    {
        // Same two-pass pattern: gather the offline GUIDs, then call RemoveInterCharacter for each
        // one after the loop.
        outlinePlayerList.Clear();
        int count = GameMain.instance.m_InterCharDataList.Count;
        for (int i = 0; i < count; i++)
        {
            InterCharacter tempInterChar = (InterCharacter)GameMain.instance.m_InterCharDataList[i];
            if (!tempInterChar.m_isOnline)
            {
                outlinePlayerList.Add(tempInterChar.guid);
            }
        }

        for (int i = 0; i < outlinePlayerList.Count; i++)
        {
            uint guid = (uint)outlinePlayerList[i];
            GameMain.instance.RemoveInterCharacter(guid);
        }
    }

    /// <summary>
    /// Gives only the first room master found under the dancer parent the "Master:" name prefix;
    /// the method does nothing when that parent is missing.
    /// </summary>
    public void SetRoomMasterTitle()
    {
        GameObject dancerParentObj = GameObject.Find("/Game/Dancers");
        if (dancerParentObj == null)
        {
            return;
        }

        CharacterData[] characters = dancerParentObj.GetComponentsInChildren<CharacterData>();

        foreach (CharacterData character in characters)
        {
            if (isRoomMaster(character.RoleData.char_guid))
            {
                string title = "Master:" + character.RoleData.char_name;
                character.SetPlayer3DName(title, character.RoleData.level);
                break;
            }
        }
    }

    private void ShowKickTips()
    {
        // The message box has an empty title, localised body text, and an OK button with no
        // callback.
        GameObject panel = PanelManager.instance.ShowPanel("MessageBoxPanel");
        MessageBoxPanelController panelController = panel.GetComponent<MessageBoxPanelController>();

        panelController.setMessage("", LanguageUtil.getText("waitingroom_notice_member_delete"));
        panelController.setYesButton("OK", null, "");
    }
    public void UpdatePlayerPos(short x, short y, short z, byte dir)
    {
        // Delays the move by one second through a coroutine.
        StartCoroutine(UpdatePlayerPos_Coroutine(x, y, z, dir));
    }

    private IEnumerator UpdatePlayerPos_Coroutine(short x, short y, short z, byte dir)
    {
        yield return new WaitForSeconds(1f);

        // Shorts are divided by 100, so x = -150 becomes -1.5; the local character is then moved
        // under the dancers and given that local position.
        float pos_x = (float)x / 100;
        float pos_y = (float)y / 100;
        float pos_z = (float)z / 100;
        Debug.Log(pos_x + "  " + pos_y + "  " + pos_z);
        GameObject dancerObj = GameObject.Find("/Game/Dancers");
        GameMain.instance.m_localCharGameObject.transform.parent = dancerObj.transform;
        GameMain.instance.m_localCharGameObject.transform.localPosition = new Vector3(pos_x, pos_y, pos_z);
        Debug.Log(" xxxxxxxxxxxxxxxxxxxxxxxxxxx");
    }

    public Vector3 GetPlayerEulerAngles(byte dir)
    {
        return new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Any remote whose is_ready is 0, online or not, turns sIsHindLeftTime on; the scan stops at
    /// the first such remote.
    /// </summary>
    private void CheckRoomState()
    {
        for (int i = 0; i < GameMain.instance.m_InterCharDataList.Count; i++)
        {
            InterCharacter tempData = (InterCharacter)GameMain.instance.m_InterCharDataList[i];
            if (tempData.InterCharData.RoleData.is_ready == 0)
            {
                GameMain.sIsHindLeftTime = true;
                break;
            }
        }
    }
}
