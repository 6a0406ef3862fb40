/*
 * Turns clicks and taps on other dancers into a selected target, and shows the social action panel
 * with a ground effect under that target. It sends a chosen action to the server only after
 * distance and state checks. Update raycasts each frame, and UpdateHitPointEvent sets
 * mCurTargetPlayer, which the checks then read, so a target must be selected before an action is
 * requested. Actions relayed by the server arrive in ReciveSocialAnim, which finds both dancers by
 * guid under /Game/Dancers and plays a single or paired action. A paired action moves both dancers
 * together and records where they stood, which RevertPlayerPos later restores.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialAnimControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one SocialAnimPanel calls.
    /// </summary>
    public static SocialAnimControl sInstance;
    private Camera m_DefCamera;
    public Camera cameraUI;
    private GameObject mCurTargetPlayer;
    private GameObject mSelectedParticle;
    private Vector3 mCurTargetPlayerPos;
    private Vector3 mSelfPlayerPos;
    private Vector3 mCurTargetPlayerEuler;
    private Vector3 mSelfPlayerEuler;
    // Each dancer of a paired action: its partner, and its place and rotation before the action, so
    // that every pair is put back, not only the pair that started last.
    private Dictionary<GameObject, GameObject> mPartners = new Dictionary<GameObject, GameObject>();
    private Dictionary<GameObject, Vector3[]> mPlaces = new Dictionary<GameObject, Vector3[]>();

    // Use this for initialization
    void Awake()
    {
        sInstance = this;
    }

    void Start()
    {
        // The mouse ray uses this cached camera, while the touch ray reads gameObject.camera
        // directly.
        m_DefCamera = gameObject.GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        SelectedTargetPlayer();
    }

    /// <summary>
    /// Selects a dancer by display name through the same path as a click. Only the first match is
    /// taken, and no match leaves the selection unchanged.
    /// </summary>
    public void SelectdTargetPlayer(string name)
    {
        if (dancerObj == null)
        {
            dancerObj = GameObject.Find("/Game/Dancers");
        }
        CharacterData[] characterController = dancerObj.GetComponentsInChildren<CharacterData>();
        foreach (CharacterData mController in characterController)
        {
            if (mController.RoleData.char_name == name)
            {
                UpdateHitPointEvent(mController.gameObject);
                break;
            }

        }
    }

    /// <summary>
    /// Same as the name overload, but matches on char_guid.
    /// </summary>
    public void SelectdTargetPlayer(uint guid)
    {
        if (dancerObj == null)
        {
            dancerObj = GameObject.Find("/Game/Dancers");
        }
        CharacterData[] characterController = dancerObj.GetComponentsInChildren<CharacterData>();
        foreach (CharacterData mController in characterController)
        {
            if (mController.RoleData.char_guid == guid)
            {
                UpdateHitPointEvent(mController.gameObject);
                break;
            }

        }
    }

    /// <summary>
    /// A ray from the UI camera that hits any collider ends the step, so clicks on UI never reach
    /// the scene. Only the Device3D layer is tested in the scene. An object named "Character" is
    /// selected, any other Device3D object clears the selection, and hitting nothing leaves the
    /// selection as it is.
    /// </summary>
    private void SelectedTargetPlayer()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Checked every frame a single finger is down, not only when it first touches, so
            // holding a touch repeats the raycast.
            if (Input.touchCount == 1)
            {
                Ray mUIRay = cameraUI.ScreenPointToRay(Input.GetTouch(0).position);
                if (Physics.Raycast(mUIRay))
                    return;
                Ray mRay = gameObject.camera.ScreenPointToRay(Input.GetTouch(0).position);
                RaycastHit mRayHit;
                if (Physics.Raycast(mRay, out mRayHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Device3D")))
                {
                    if (mRayHit.collider.gameObject.name == "Character")
                    {
                        UpdateHitPointEvent(mRayHit.collider.gameObject);
                    }
                    else
                    {
                        HideSocialControl();
                    }
                }
            }
        }
        else
        {
            // GetMouseButtonDown is true only in the frame the button is pressed, so each click
            // tests once.
            if (Input.GetMouseButtonDown(0))
            {

                Ray mUIRay =cameraUI.ScreenPointToRay(Input.mousePosition);
                RaycastHit mUIRayHit;
                if (Physics.Raycast(mUIRay, out mUIRayHit))
                    return;
                Ray mRay = m_DefCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit mRayHit;
                
                if (Physics.Raycast(mRay, out mRayHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Device3D")))
                {
                    if (mRayHit.collider.gameObject.name == "Character")
                    {
                        UpdateHitPointEvent(mRayHit.collider.gameObject);
                    }
                    else
                    {
                        HideSocialControl();
                    }

                }
            }
        }
    }

    /// <summary>
    /// Does nothing while the local player is in a paired action, so the target stays fixed until
    /// that ends. Picking your own character is also ignored. The guid is read through hit's
    /// collider, so the object passed needs both a Collider and CharacterData.
    /// </summary>
    public void UpdateHitPointEvent(GameObject hit)
    {
        if (GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().m_PlayerState == PlayerController.PLAYERSTATE.Multi_SOCIALANIM)
        {
            return;
        }

        uint guid =hit.collider.gameObject.GetComponent<CharacterData>().RoleData.char_guid ;
        if (guid == GameMain.instance.m_localCharGUID)
        {
            return;
        }

        mCurTargetPlayer = hit;
        SetTargetParticle();
    }

    /// <summary>
    /// Uses the same paired-action guard as selection, so the panel and effect stay up during a
    /// paired action.
    /// </summary>
    private void HideSocialControl()
    {
        if (GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().m_PlayerState == PlayerController.PLAYERSTATE.Multi_SOCIALANIM)
        {
            return;
        }
        if (PanelManager.instance.IsPanelShowing("SocialAnimPanel"))
        {
            PanelManager.instance.HidePanel("SocialAnimPanel");
        }
        //隐藏选中效果
        if (mSelectedParticle != null)
        {
            mSelectedParticle.SetActiveRecursively(false);
        }

        mCurTargetPlayer = null;
    }

    /// <summary>
    /// The ground effect is created once and then only toggled on or off. Each selection
    /// re-attaches it to the current target through FollowSkin.
    /// </summary>
    private void SetTargetParticle()
    {
  

        if (!PanelManager.instance.IsPanelShowing("SocialAnimPanel"))
        {
            PanelManager.instance.ShowPanel("SocialAnimPanel");
        }
        if (mSelectedParticle == null)
        {
            mSelectedParticle = Instantiate(ResManager.Load("Effect/Particles/Role_B_ground_waiting room")) as GameObject;
        }
        else {
            mSelectedParticle.SetActiveRecursively(true);
        }
        mSelectedParticle.GetComponent<FollowSkin>().SetFollowSkin(mCurTargetPlayer, 0.1f);
    }

    /// <summary>
    /// Checks are ordered: a busy local player shows the fail tip and stops first, then distance.
    /// The target's own state is not checked here. Nothing plays locally; the request goes to the
    /// server with the target guid and the type cast to a byte.
    /// </summary>
    public void PlaySingleSocialAnim(string selfAnim, string otherAnim, float minDis, int type, int id)
    {
        if (IsSelfStateAllow())
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("waitingroom_notice_act_fail"));
            return;
        }
        if (!IsInAllowDis(minDis))
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("distance_notice"));
        }
        else
        {
            SendSocialAnim(mCurTargetPlayer.GetComponent<CharacterData>().RoleData.char_guid, id, (byte)type);
        }
        
    }

    /// <summary>
    /// CanPlaySocialAnim checks distance, target state and local state, in that order. The first
    /// check that fails shows its tip and stops the request.
    /// </summary>
    public void PlaySocialAnim(string selfAnim, string otherAnim, float minDis, int type, int id)
    {
        if (!CanPlaySocialAnim(minDis))
        {
            return;
        }
        SendSocialAnim( mCurTargetPlayer.GetComponent<CharacterData>().RoleData.char_guid, id, (byte)type);

    }

    void PlaySingleSocialAnim(string selfAnim)
    {


        if (GameMain.instance.m_localCharGameObject == null)
        {
            Debug.LogError("GameMain.instance.m_localCharGameObject = null");
        }
        if (mCurTargetPlayer == null)
        {
            Debug.LogError("mCurTargetPlayer.transform == null");
        }
        GameMain.instance.m_localCharGameObject.transform.LookAt(mCurTargetPlayer.transform);
        GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().SetPlaySocialGame(selfAnim, 1);
    }

    /// <summary>
    /// Plays a relayed single action on the sender only: it turns toward the receiver and runs
    /// SelfAnim. If either guid is not found among the dancers, nothing happens.
    /// </summary>
    public void OtherPlaySingleAnim(uint guid ,uint toGuid, int id)
    {
        if (dancerObj == null)
        {
            dancerObj = GameObject.Find("/Game/Dancers");
        }
        CharacterData[] characterController = dancerObj.GetComponentsInChildren<CharacterData>();


        string selfAnim = SocialAnimConfig.GetSlefSocialAnim(id);
        string anonDes = SocialAnimConfig.GetSocialAnimDes(id);
                string fromName = string.Empty;
        string toName = string.Empty;

        GameObject fromPlayer = null;
        GameObject toPlayer = null;

        foreach (CharacterData mController in characterController)
        {
            if (mController.RoleData.char_guid == guid)
            {
                fromPlayer = mController.gameObject;
                fromName = mController.RoleData.char_name;
            }
            if(mController.RoleData.char_guid == toGuid)
            {
                toPlayer = mController.gameObject;
                toName = mController.RoleData.char_name;
            }
        }

        if (toPlayer == null || fromPlayer == null)
        {
            return;
        }

        fromPlayer.transform.LookAt(toPlayer.transform);
        fromPlayer.GetComponent<PlayerController>().SetPlaySocialGame(selfAnim, 1);
        // Describe is used as a format string, with {0} as the sender name and {1} as the receiver
        // name. For example, "{0} waves at {1}" with A and B gives "A waves at B". An ID missing
        // from the table gives an empty tip.
        string mMessage = string.Format(anonDes, fromName, toName);
        PanelManager.instance.ShowBottomTips(mMessage);
    }

    /// <summary>
    /// Plays a relayed paired action: both dancers are moved to one shared point and given one
    /// facing, then each runs its own clip in mode 2.
    /// </summary>
    public void OtherPlayMultiAnim(uint guid, uint toGuid, int id)
    {
        if (dancerObj == null)
        {
            dancerObj = GameObject.Find("/Game/Dancers");
        }
        string fromName = string.Empty;
        string toName = string.Empty;
        string selfAnim = SocialAnimConfig.GetSlefSocialAnim(id);
        string otherAnim = SocialAnimConfig.GetTargetSocialAnim(id);
        string anonDes = SocialAnimConfig.GetSocialAnimDes(id);
        CharacterData[] characterController = dancerObj.GetComponentsInChildren<CharacterData>();
        GameObject foundFrom = null;
        GameObject foundTarget = null;
        foreach (CharacterData mController in characterController)
        {
            if (mController.RoleData.char_guid == guid)
            {
                // Found dancers go to locals first; the fields used by RevertPlayerPos are set
                // only when both dancers are present.
                foundFrom = mController.gameObject;
                fromName = mController.RoleData.char_name;
            }
            if (mController.RoleData.char_guid == toGuid )
            {
                foundTarget = mController.gameObject;
                toName = mController.RoleData.char_name;
            }
        }
        if (foundTarget == null || foundFrom == null)
        {
            return;
        }
        fromPlayer = foundFrom;
        targetPlayer = foundTarget;
        // The places are saved before anything moves, so RevertPlayerPos gets the spots the
        // dancers stood on when the action arrived.
        mCurTargetPlayerPos = targetPlayer.transform.localPosition;
        mSelfPlayerPos = fromPlayer.transform.localPosition;

        mCurTargetPlayerEuler = targetPlayer.transform.localEulerAngles;
        mSelfPlayerEuler = fromPlayer.transform.localEulerAngles;
        mPartners[fromPlayer] = targetPlayer;
        mPartners[targetPlayer] = fromPlayer;
        mPlaces[fromPlayer] = new Vector3[] { mSelfPlayerPos, mSelfPlayerEuler };
        mPlaces[targetPlayer] = new Vector3[] { mCurTargetPlayerPos, mCurTargetPlayerEuler };

        Vector3 mMiddlePos = (fromPlayer.transform.localPosition + targetPlayer.transform.localPosition) / 2;
        // The meeting point is the x/z midpoint, but it takes fromPlayer's height rather than the
        // average height.
        Vector3 mPehaps = new Vector3(mMiddlePos.x, fromPlayer.transform.localPosition.y, mMiddlePos.z);
        fromPlayer.transform.localPosition = mPehaps;
        targetPlayer.transform.localPosition = mPehaps;




        Vector3 mFirstVector = mCurTargetPlayerPos - mSelfPlayerPos;
        // Vector3.Angle is unsigned, from 0 to 180 against +Z, so the x comparison below picks the
        // side. Example: from (2,0,0) to (0,0,0) gives a vector of (-2,0,0), an angle of 90, and
        // from.x greater, so yaw is 360-90-180 = 90. From (0,0,0) to (0,0,2) gives angle 0 and yaw
        // -180.
        float mAngle = Vector3.Angle(mFirstVector, new Vector3(0, 0, 1));
        float mLastPlayerPosX = mCurTargetPlayerPos.x;
        float mSelfPlayerPosX = mSelfPlayerPos.x;

        if (mSelfPlayerPosX > mLastPlayerPosX)
        {
            fromPlayer.transform.localEulerAngles = new Vector3(0, 360 - mAngle - 180, 0);
            targetPlayer.transform.localEulerAngles = new Vector3(0, 360 - mAngle - 180, 0);
        }
        else
        {
            fromPlayer.transform.localEulerAngles = new Vector3(0, mAngle - 180, 0);
            targetPlayer.transform.localEulerAngles = new Vector3(0, mAngle - 180, 0);
        }

        fromPlayer.GetComponent<PlayerController>().SetPlaySocialGame(selfAnim, 2);
        targetPlayer.GetComponent<PlayerController>().SetPlaySocialGame(otherAnim, 2);
        string mMessage = string.Format(anonDes, fromName, toName);
        PanelManager.instance.ShowBottomTips(mMessage);
    }
    bool CanPlaySocialAnim(float minDis)
    {
        if (!IsInAllowDis(minDis))
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("distance_notice"));
            return false;
        }
        if (IsStateAllow())
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("notice_target_busy"));
            return false;
        }
        if (IsSelfStateAllow())
        {
            PanelManager.instance.ShowBottomTips(LanguageUtil.getText("waitingroom_notice_act_fail"));
            return false;
        }
        return true;
    }

    void PlaymultiSocialAnim(string selfAnim, string otherAnim, int id)
    {
        
        // Unlike OtherPlayMultiAnim, this averages the height too, keeps the current rotations and
        // saves no places for RevertPlayerPos.
        Vector3 mMiddlePos = GetMiddlePos();
        GameMain.instance.m_localCharGameObject.transform.localPosition = mMiddlePos;
        mCurTargetPlayer.transform.localPosition = mMiddlePos;
        GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().SetPlaySocialGame(selfAnim, 2);
        mCurTargetPlayer.GetComponent<PlayerController>().SetPlaySocialGame(otherAnim, 2);
       

    }

    /// <summary>
    /// Plain average of the two local positions; for example, (0,0,0) and (4,0,2) give (2,0,1).
    /// </summary>
    Vector3 GetMiddlePos()
    {
        Vector3 selfPlayerPos = GameMain.instance.m_localCharGameObject.transform.localPosition;
        Vector3 targetPlayerPos = mCurTargetPlayer.transform.localPosition;
        Vector3 middlePos = (selfPlayerPos + targetPlayerPos) / 2;
        return middlePos;

    }

    /// <summary>
    /// Returns true when the target is moving or in either kind of social action. Callers treat
    /// true as busy.
    /// </summary>
    bool IsStateAllow()
    {
        PlayerController mController = mCurTargetPlayer.GetComponentInChildren<PlayerController>();
        if (mController.m_PlayerState == PlayerController.PLAYERSTATE.MOVE
            || mController.m_PlayerState == PlayerController.PLAYERSTATE.Multi_SOCIALANIM
            || mController.m_PlayerState == PlayerController.PLAYERSTATE.Single_SOCIALANIM)
        {
            return true;
        }
        else
            return false;

    }

    /// <summary>
    /// The same test as IsStateAllow, applied to the local player.
    /// </summary>
    bool IsSelfStateAllow()
    {
        PlayerController mController = GameMain.instance.m_localCharGameObject.GetComponentInChildren<PlayerController>();
        if (mController.m_PlayerState == PlayerController.PLAYERSTATE.MOVE
            || mController.m_PlayerState == PlayerController.PLAYERSTATE.Multi_SOCIALANIM
            || mController.m_PlayerState == PlayerController.PLAYERSTATE.Single_SOCIALANIM)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// A strict comparison on local positions: with dis 3 and a current distance of exactly 3, the
    /// result is false.
    /// </summary>
    bool IsInAllowDis(float dis)
    {
        Vector3 selfPlayerPos = GameMain.instance.m_localCharGameObject.transform.localPosition;
        Vector3 targetPlayerPos = mCurTargetPlayer.transform.localPosition;
        float currDis = Vector3.Distance(selfPlayerPos, targetPlayerPos);

        if (dis > currDis)
        {
            return true;
        }
        else
            return false;
    }

    void SendSocialAnim(uint targuid,int id, byte type)
    {
        ProNetWorkMsg.ReqSendSocialAnim(targuid,id,type);
    }

    /// <summary>
    /// Only type 2 is treated as paired; 1 and any other value play as single.
    /// </summary>
    public void ReciveSocialAnim(uint fromID, uint toID,int  socialID, byte type)
    {
        if (type == 2)
        {
            OtherPlayMultiAnim(fromID, toID, socialID);
        }
        else
            OtherPlaySingleAnim(fromID, toID, socialID);
    }

    /// <summary>
    /// Looked up lazily by the four methods that scan dancers, then cached.
    /// </summary>
    GameObject dancerObj;
    /// <summary>
    /// Hold the pair last handled by OtherPlayMultiAnim or RevertPlayerPos. Each pair's saved
    /// places live in the dictionaries, not here.
    /// </summary>
    GameObject fromPlayer;
    GameObject targetPlayer;

    /// <summary>
    /// Puts back the pair of this dancer, whose paired action must have run first.
    /// </summary>
    public void RevertPlayerPos(GameObject dancer)
    {
        // Both dancers are put back, whichever one is passed. Entries stay in the dictionaries, so
        // a second call restores the same saved places again.
        fromPlayer = dancer;
        targetPlayer = mPartners[dancer];
        mSelfPlayerPos = mPlaces[fromPlayer][0];
        mSelfPlayerEuler = mPlaces[fromPlayer][1];
        mCurTargetPlayerPos = mPlaces[targetPlayer][0];
        mCurTargetPlayerEuler = mPlaces[targetPlayer][1];
        targetPlayer.transform.localPosition = mCurTargetPlayerPos;
        fromPlayer.transform.localPosition = mSelfPlayerPos;

        targetPlayer.transform.localEulerAngles = mCurTargetPlayerEuler;
        fromPlayer.transform.localEulerAngles = mSelfPlayerEuler;

    }
}
