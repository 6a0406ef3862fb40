/*
 * Spawns a test dancer next to the local player. AddTestPlayer derives a guid one above the local
 * character's and builds the character under /Game/Dancers with CreateLocalPlayer. It then places
 * the character at the stance slot SceManager reports for that guid. CreateLocalPlayer wraps the
 * loaded model in a "Character" parent and makes sure a dgDancerController and a TestDoubleDance
 * are attached. It marks the dancer as partner, so TestDoubleDance drives its animation each
 * frame.
 */
using UnityEngine;

public class TestRomantic : MonoBehaviour {
    public static TestRomantic sInstance = null;
    void Awake()
    {
        sInstance = this;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
    public void AddTestPlayer()
    {
        // uint addition wraps, so a local guid of 4294967295 plus 1 gives 0.
        uint count = 1;
        uint playerGuid = GameMain.instance.m_localCharGUID;
        playerGuid += count;
        GameObject player = CreateLocalPlayer();
        CharacterData localData = player.GetComponent<CharacterData>();
        SetPlayerStance(player, playerGuid, localData);
        string name = GameMain.instance.GetLocalRoleData().char_name + count.ToString();

    }
    GameObject CreateLocalPlayer()
    {
        // A path starting with "/" only matches a root object named Game that has a child named
        // Dancers.
        GameObject dancers = GameObject.Find("/Game/Dancers");
        GameObject playerParent = new GameObject("Character");
        GameObject player = CreatePlayer();// load prefab asset;
        player.name = "ceshi_nan_001_modle";
        player.transform.parent = playerParent.transform;
        player.transform.localPosition = Vector3.zero;
        playerParent.transform.parent = dancers.transform;
        // The wrapper is turned 180 degrees around Y, and SetPlayerStance later sets the same
        // rotation again together with the position.
        playerParent.transform.localEulerAngles = new Vector3(0, 180, 0);

        dgDancerController playerContr = null;
        if (playerParent.GetComponent<dgDancerController>() == null)
            playerContr = playerParent.AddComponent<dgDancerController>();
        else
            playerContr = playerParent.GetComponent<dgDancerController>();

        TestDoubleDance doubleDance = null;
        if(playerParent.GetComponent<TestDoubleDance>() == null)
        {
            doubleDance = playerParent.AddComponent<TestDoubleDance>();
        }
        else
        {
            doubleDance = playerParent.GetComponent<TestDoubleDance>();
        }
        // The same Animation component is handed to both TestDoubleDance and the dancer
        // controller, so both act on one model.
        doubleDance.m_partnerAnim = player.GetComponentInChildren<Animation>();
        doubleDance.isPartner = true;

        playerContr.m_modelAni = player.GetComponentInChildren<Animation>();
        // CharacterData is added here because AddTestPlayer reads it from the returned object
        // right away.
        playerParent.AddComponent<CharacterData>();

        return playerParent;
    }
    void SetPlayerStance(GameObject player, uint guid, CharacterData localData)
    {
        Vector3 pos = Vector3.zero;
        pos = SetNormalStance(player, guid, localData);

        player.transform.localPosition = pos;
        player.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
    }
    Vector3 SetNormalStanceLeader(GameObject palyer, uint guid, CharacterData localData)
    {
        SceManager.sInstance.SetPlayerStanceInfor(1, IStanceEnum.NORMAL_SCENE, localData, guid);
        return gStaticFun.getPos(0);
    }
    /// <summary>
    /// The stance slot is one above the index SceManager returns for the guid, so index 0 uses slot
    /// 1 and gStaticFun.getPos(1).
    /// </summary>
    Vector3 SetNormalStance(GameObject player, uint guid, CharacterData localData)
    {
        int index = SceManager.sInstance.ComparePlayerGUID(guid);
        SceManager.sInstance.SetPlayerStanceInfor(index + 1, IStanceEnum.NORMAL_SCENE, localData, guid);
        return gStaticFun.getPos((int)index + 1);
    }
    void SetRomanticStance(uint guid, GameObject player, CharacterData palyerData)
    {
        Vector3 pos = Vector3.zero;
        pos = SetNormalStance(player, guid, palyerData);

        player.transform.localPosition = pos;
        player.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
    }
    GameObject CreatePlayer()
    {
        GameObject player = (GameObject)Instantiate(ResManager.Load("Characters/ceshi_nan_001_modle"));
        return player;
    }
}
