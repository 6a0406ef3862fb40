/*
 * Drives one character's animation and movement through a per-frame state machine keyed on
 * m_PlayerState. The public entry points (LocalPlayerMove, ServerPlayerMove, UpdateImageAnimation,
 * SetPlaySocialGame, ChangePlayerState) only set the state and targets. Update then plays the
 * matching clip through dgAniLib each frame and, in MOVE, steps a CharacterController toward
 * targetPosition. Idle relax clips run on an Invoke loop that starts one second after Start and is
 * re-armed after each clip or while the character is busy. A local move that ends reports its
 * final position to the server in hundredths of a unit, while a server-driven move only walks and
 * stops.
 */
using System;
using UnityEngine;

public class PlayerController: MonoBehaviour {
	/// <summary>
	/// Seconds since the last periodic check in LocalMove. It starts equal to UPDATE_TIEM, so the
	/// first check is reached after one more frame, and it is reset to 0 each time it passes that
	/// value.
	/// </summary>
	private float updateTime = UPDATE_TIEM;
	const float MOVE_SPEED = 1.6f;
	const float MAX_STEP = 1.0f;
	const float MIN_SPEED = 0.2f;
	const float MAX_TRY_TIME = 1.0f;
	const float GRAVITY = 9.8f;
	const float UPDATE_TIEM = 0.1f;
	public PLAYERSTATE m_PlayerState;
	public Animation    m_playerAnimation;

    /// <summary>
    /// Destination of the current move; RecoverDefaultAction resets it to the current position.
    /// </summary>
    Vector3 targetPosition;
    Vector3 curPosition;
    /// <summary>
    /// Position at the previous CanMove call, used to measure how far the character moved in one
    /// frame.
    /// </summary>
    Vector3 prePosition;

    /// <summary>
    /// Used as an index into semicolon-separated per-sex config lists and to choose between _M and
    /// _F clip names (0 selects the male walk clip).
    /// </summary>
    byte m_selfSex;
    /// <summary>
    /// GUID of the character this move belongs to. It is set by the local moves and the
    /// four-argument server move, and compared against each dancer's char_guid in UpdatePlayerMove.
    /// </summary>
    uint m_IntPlayerGuid;

    /// <summary>
    /// Seconds accumulated while CanMove sees a speed below 0.2 units per second; it is reset when
    /// movement resumes or once it passes MAX_TRY_TIME.
    /// </summary>
    float tryTime;

    private CharacterController moveController;
    private GameObject dancerObj;
    /// <summary>
    /// True for moves requested by the local player, which LocalMove reports to the server when
    /// they end; false for server-pushed moves, which OtherMove handles.
    /// </summary>
    private bool isLoaclMove = true;

	/// <summary>
	/// Clip state the UpdateImage case watches to detect when the outfit clip is nearly finished.
	/// </summary>
	private AnimationState curAnimState;

    /// <summary>
    /// Semicolon-separated standing clip names read from config, one per sex.
    /// </summary>
    private string m_defAnim;
    private string m_defStandAnim;

	private string relaxAnimName = string.Empty;
	private string curSocialName = string.Empty;

	/// <summary>
	/// Delay in seconds before the next ShowRelaxAnim, drawn from config by GetRelaxTime.
	/// </summary>
	private int relaxAinmTime = 0;
	
	void Start () {
        // m_selfSex must be set before RecoverDefaultAction, which uses it to index the idle clip
        // list.
        m_selfSex = GetComponent<CharacterData>().RoleData.sex;
		// 恢复角色原始动作
        RecoverDefaultAction();

        // Reuses an existing CharacterController or adds one, then sizes it as a capsule 1.8 tall
        // with radius 0.2, centred at 0.9, so its base sits at the object's origin.
        CharacterController netCtrl = gameObject.GetComponent<CharacterController>();
        if (netCtrl == null) {
            netCtrl = gameObject.AddComponent("CharacterController") as CharacterController;
        }
        moveController = netCtrl;
        moveController.center = new Vector3(0, 0.9f, 0);
        moveController.height = 1.8f;
        // With detectCollisions off, other bodies pass through this controller, but its own Move
        // calls are still stopped by colliders; that stalling is what CanMove measures.
        moveController.detectCollisions = false;
        moveController.stepOffset = 0.2f;
        moveController.radius = 0.2f;
        moveController.slopeLimit = 45;

		// First run of the relax loop; ShowRelaxAnim and the RelaxAnim case below schedule every
		// later run.
		Invoke("ShowRelaxAnim", 1.0f);
	}

	void Update() {
		UpDatePlayerState ();
	}

	void UpDatePlayerState()
	{
		// Multi-slot social clips are left to the Animation component until InvokeIdle resets the
		// state.
		if (m_PlayerState == PLAYERSTATE.Multi_SOCIALANIM) 
		{
			return;
		}

		switch (m_PlayerState) {
		case PLAYERSTATE.INVALID:
			break;
		case PLAYERSTATE.IDLE:
            // IDLE re-resolves and replays the standing clip every frame, indexing the config list
            // by sex (0 picks the first entry, 1 the second). This also replaces whatever
            // GetAnimationName left in m_defStandAnim.
            string[] idleAnimList = m_defAnim.Split(';');
            m_defStandAnim = idleAnimList[m_selfSex];
            dgAniLib.instance.playAnimation(m_playerAnimation, m_defStandAnim, 0.18f);

			m_playerAnimation.wrapMode = WrapMode.Loop;
			break;
		case PLAYERSTATE.DANCE:
			break;
		case PLAYERSTATE.RelaxAnim:
			// Outside the lobby scene, or while the avatar is being shown, the relax clip is
			// dropped: the state falls back to IDLE and the loop tries again in 10 seconds.
			if (SceManager.sInstance.curScene != _enScene.GameLabby || GameMain.sIsShowingAvatar) {
				m_PlayerState = m_PlayerState == PLAYERSTATE.Multi_SOCIALANIM ? PLAYERSTATE.Multi_SOCIALANIM : PLAYERSTATE.IDLE;
				Invoke("ShowRelaxAnim", 10);
				return;
			}

			dgAniLib.instance.playAnimation(m_playerAnimation, relaxAnimName,0.18f);
			AnimationState animState = m_playerAnimation[relaxAnimName];
			// If the clip is not on the Animation component, the relax is abandoned and
			// rescheduled after relaxAinmTime.
			if (animState == null) {
				m_PlayerState = PLAYERSTATE.IDLE;
				Invoke("ShowRelaxAnim", relaxAinmTime);
				return;
			}

			// Ends the relax 0.3 s before the clip's end. For example, a 4 s clip returns to IDLE
			// once its time passes 3.7 s, and then the next relax is scheduled.
			if ((animState.length - 0.3f) < animState.time) {
				m_PlayerState = PLAYERSTATE.IDLE;
				Invoke("ShowRelaxAnim", relaxAinmTime);
			}
			break;
		case PLAYERSTATE.MOVE:
			if (isLoaclMove) {
				LocalMove();
			} else {
				OtherMove();
			}
			break;
		case PLAYERSTATE.UpdateImage:
			// 当处于唱歌动作播放的时候，需要自己的Idle动作在播放， 比如手变粗了，那么，身体额动作部分需要跟手一起动
			if (m_defStandAnim != string.Empty) {
				dgAniLib.instance.playAnimation (m_playerAnimation, m_defStandAnim,0.18f);
			}

			// 动作快播完的时候，自动恢复自己
			if (curAnimState.length - curAnimState.time < curAnimState.length * 0.08) {
				RecoverDefaultAction ();
			}

			break;
		case PLAYERSTATE.ShowAvatar:
            string animationName = GetShowAvatarAnimation(m_selfSex);
            dgAniLib.instance.playAnimation(m_playerAnimation, animationName, 0.18f);

			// Returns to IDLE 0.3 s before the showcase clip ends.
			if ((m_playerAnimation[animationName].length - 0.3f) < m_playerAnimation[animationName].time)
			{
				m_PlayerState = PLAYERSTATE.IDLE;
			}
			break;
		case PLAYERSTATE.STAGE:
			// STAGE keeps requesting the "win" clip, passing UPDATE_TIEM (0.1) as the third
			// dgAniLib argument where the other cases pass 0.18.
			dgAniLib.instance.playAnimation(m_playerAnimation, "win",UPDATE_TIEM);
			break;
		default:
			break;
		}
	}

    /// <summary>
    /// Every tiem call, every the role Animation is idle animation
    /// </summary>
    public void RecoverDefaultAction()
    {
        // Forces IDLE and collapses prePosition, targetPosition and curPosition onto the current
        // position, so no move is pending and CanMove measures from here.
        m_PlayerState = PLAYERSTATE.IDLE;
        prePosition = targetPosition = curPosition = gameObject.transform.position;
        // Reloads the per-sex standing clip list from config entry TXT_0030.
        m_defAnim = GameDefine.GetGameDefine((int)(GameDefine.GDTxt.TXT_0030));

        string[] idleAnimList = m_defAnim.Split(';');
        m_defStandAnim = idleAnimList[m_selfSex];
        // When the clip exists, it becomes curAnimState and loops. A missing name is only logged,
        // and it is still passed to playAnimation.
        if (m_playerAnimation[m_defStandAnim] != null)
        {
            curAnimState = m_playerAnimation[m_defStandAnim];
            curAnimState.wrapMode = WrapMode.Loop;
        }
        else
        {
            Debug.Log(m_defStandAnim);
        }

        dgAniLib.instance.playAnimation(m_playerAnimation, m_defStandAnim, 0.18f);
    }

	public void UpdateImageAnimation (uint itemID)
	{
		// Maps the item to a body-part clip through GetPlayerBodyPart and GetAnimationName; the
		// UpdateImage case then plays that clip until it is nearly done.
		InventoryClothesType cloType = AssetData.GetRealItemType(itemID);
		GetAnimationName(GetPlayerBodyPart(cloType));
		m_PlayerState = PLAYERSTATE.UpdateImage;
	}

    /// <summary>
    /// 处理不穿的情况
    /// </summary>
    /// <param name="curImageState"></param>
	private void GetAnimationName(PlayerImageState curImageState)
    {
        // Each body part has its own config list, indexed by the local role's sex from GameMain
        // rather than by m_selfSex. The chosen clip plays once (WrapMode.Once), so its time can
        // reach its length and end the UpdateImage state.
        if (curImageState == PlayerImageState.HeadAction)
        {
            string animList = GameDefine.GetGameText(GameDefine.GDTxt.TXT_0022);
            string[] tempList = animList.Split(';');
			m_defStandAnim = tempList[(int)(GameMain.instance.GetLocalRoleData().sex)];
			if (m_playerAnimation[m_defStandAnim] != null) {
				curAnimState = m_playerAnimation[m_defStandAnim];
				curAnimState.wrapMode = WrapMode.Once;
			}
        }
        else if (curImageState == PlayerImageState.BodyUpAction)
        {
            string animList = GameDefine.GetGameText(GameDefine.GDTxt.TXT_0023);
            string[] tempList = animList.Split(';');
			m_defStandAnim = tempList[(int)(GameMain.instance.GetLocalRoleData().sex)];
			if (m_playerAnimation[m_defStandAnim] != null) {
				curAnimState = m_playerAnimation[m_defStandAnim];
				curAnimState.wrapMode = WrapMode.Once;
			}
        }
		else if (curImageState == PlayerImageState.BodyDownAction)
		{
			string animList = GameDefine.GetGameText(GameDefine.GDTxt.TXT_0024);
			string[] tempList = animList.Split(';');
			m_defStandAnim = tempList[(int)(GameMain.instance.GetLocalRoleData().sex)];
			if (m_playerAnimation[m_defStandAnim] != null) {
				curAnimState = m_playerAnimation[m_defStandAnim];
				curAnimState.wrapMode = WrapMode.Once;
			}
		}
		else if (curImageState == PlayerImageState.NoneAction)
		{
			// NoneAction empties m_defStandAnim, so the UpdateImage case requests no clip, and
			// curAnimState keeps the state it last referred to.
			m_defStandAnim = string.Empty;
		}
    }

    /// <summary>
    /// 根据物品实际类型，返回真正的部位类型
    /// </summary>
    /// <param name="strType"></param>
	PlayerImageState GetPlayerBodyPart(InventoryClothesType strType)
	{
		// Head parts are Hair, Face, Mask and UpHead; lower-body parts are Trousers, Shose and
		// Stockings. The other listed types map to BodyUpAction, and any unlisted type maps to
		// NoneAction.
		if ( strType == InventoryClothesType.Hair) {
			return PlayerImageState.HeadAction;
		}
		else if ( strType == InventoryClothesType.Face ) {
			return PlayerImageState.HeadAction;
		}
		else if ( strType == InventoryClothesType.Clothes ) {
			return PlayerImageState.BodyUpAction;
		}
		else if ( strType == InventoryClothesType.Trousers ) {
			return PlayerImageState.BodyDownAction;
		}
		else if ( strType == InventoryClothesType.Shose ) {
			return PlayerImageState.BodyDownAction;
		}
		else if ( strType == InventoryClothesType.LeftInHand ) {
			return PlayerImageState.BodyUpAction;
		}
		else if ( strType == InventoryClothesType.Wing ) {
			return PlayerImageState.BodyUpAction;
		}
		else if ( strType == InventoryClothesType.Accessory ) {
			return PlayerImageState.BodyUpAction;
		}
		else if ( strType == InventoryClothesType.Mask ) {
			return PlayerImageState.HeadAction;
		}
		else if ( strType == InventoryClothesType.Stockings ) {
			return PlayerImageState.BodyDownAction;
		}
		else if ( strType == InventoryClothesType.RightInHand ) {
			return PlayerImageState.BodyUpAction;
		}
		else if ( strType == InventoryClothesType.UpHead ) {
			return PlayerImageState.HeadAction;
		}
		else if ( strType == InventoryClothesType.Shoulder ) {
			return PlayerImageState.BodyUpAction;
		}
		else if ( strType == InventoryClothesType.Hand ) {
			return PlayerImageState.BodyUpAction;
		}
		else if ( strType == InventoryClothesType.Suit ) {
			return PlayerImageState.BodyUpAction;
		}
		else {
			return PlayerImageState.NoneAction;
		}
	}

    /// <summary>
    /// 将角色朝向转换为方向
    /// </summary>
    /// <param name="eulerAngles"></param>
    /// <returns></returns>
    byte GetDir(Vector3 eulerAngles)
    {
        // Packs the yaw into tens of degrees by truncation: 95° gives 9 and 359° gives 35.
        byte ret = (byte)(eulerAngles.y / 10.0f);
        return ret;
    }

    /// <summary>
    /// 将方向转换为角色朝向
    /// </summary>
    /// <param name="dir"></param>
    void GetRotation(byte dir)
    {
        float dot360 = (float)((dir - 180) / 256 * 360);
    }

    /// <summary>
    /// 改变玩家状态
    /// 根据不同的状态设定不同的动作
    /// </summary>
    /// <param name="tarState"></param>
    public void ChangePlayerState(PLAYERSTATE tarState)
    {
        // Only records the state; the clip and movement for it come from the next
        // UpDatePlayerState.
        m_PlayerState = tarState;
    }

    public void LocalPlayerMove(Vector3 point)
    {
        // The request is ignored while a multi-slot social clip runs; the short overload below has
        // no such check.
        if (m_PlayerState == PLAYERSTATE.Multi_SOCIALANIM) 
        {
			return;
        }
        
        isLoaclMove = true;
        targetPosition = point;

        m_IntPlayerGuid = GameMain.instance.m_localCharGUID;
        ChangePlayerState(PLAYERSTATE.MOVE);
    }

    public void LocalPlayerMove(short x, short y, short z)
    {
        isLoaclMove = true;
        // The shorts are used as world coordinates directly, without the /100 scaling the server
        // overload applies.
        targetPosition = new Vector3(x, y, z);

        m_IntPlayerGuid = GameMain.instance.m_localCharGUID;
        ChangePlayerState(PLAYERSTATE.MOVE);
    }


    public void ServerPlayerMove(Vector3 point)
    {
        // Server-driven: OtherMove walks there and stops without sending a move request.
        isLoaclMove = false;
        targetPosition = point;
        ChangePlayerState(PLAYERSTATE.MOVE);
    }

    /// <summary>
    /// 位置单位：(x,y,z) / 100.0f即可得到正常坐标
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    /// <param name="guid"></param>
    public void ServerPlayerMove(short x, short y, short z, uint guid)
    {
        isLoaclMove = false;
        m_IntPlayerGuid = guid;
        // Server units are hundredths, so (150, 0, -275) becomes (1.5, 0, -2.75).
        targetPosition = new Vector3(x / 100.0f, y / 100.0f, z / 100.0f);
        ChangePlayerState(PLAYERSTATE.MOVE);
    }

    private bool IsArrived__()
    {
        // Snaps the full position onto the target once it is within 0.5 units.
        float dis = Vector3.Distance(transform.position, targetPosition);
        if (dis < 0.5f){

            transform.position = targetPosition;
            return true;
        }

        return false;
    }

    private bool IsArrived()
    {
        // The arrival radius is 0.2. It snaps only x and z onto the target, leaving y where the
        // controller settled it.
        float dis = Vector3.Distance(transform.position, targetPosition);
        if (dis < 0.2f)
        {
			transform.position = new Vector3 (targetPosition.x, transform.position.y, targetPosition.z);
            return true;
        }

        return false;
    }

    /// <summary>
    /// 角色是否处于可移动的状态
    /// 因为身体碰撞后会停止移动
    /// 环境原因：动画碰撞体发生变化
    /// 指令问题：因为指令问题，导致一直给出指令，但是动画因为碰撞无法位移
    /// </summary>
    /// <returns></returns>
    bool CanMove()
    {
        // Speed is the distance moved divided by Time.deltaTime since the last call, so
        // prePosition must be updated on every call for the next frame's measurement.
        float distance= Vector3.Distance(transform.position, prePosition);
        prePosition = transform.position;

        // For example, at 60 fps, 61 consecutive slow frames push tryTime past 1 s; the call then
        // returns false once and clears the counter.
        if (distance / Time.deltaTime < 0.2f)
        {
            tryTime += Time.deltaTime;
        } else
        {
            tryTime = 0;
        }

        if (tryTime > MAX_TRY_TIME)
        {
            Debug.Log("can't move");
            tryTime = 0;
            return false;
        }

        return true;
    }

    void UpdatePlayerAnimation()
    {
        // Caches the dancers root found by path and returns when it does not exist.
        if (dancerObj == null)
        {
            dancerObj = GameObject.Find("/Game/Dancers");
        }

        if (dancerObj == null)
        {
            return;
        }

        // Plays each dancer's standing clip, chosen by that dancer's sex, on the dancer's own
        // Animation. This instance's m_defStandAnim ends up holding the last dancer's choice.
        CharacterData[] dancersData = dancerObj.GetComponentsInChildren<CharacterData>();
        foreach (CharacterData item in dancersData)
        {
            byte sex = item.RoleData.sex;
            string[] idleAnimList = m_defAnim.Split(';');
            m_defStandAnim = idleAnimList[sex];

            dgAniLib.instance.playAnimation(item.GetComponent<PlayerController>().m_playerAnimation,
				m_defStandAnim, 0.18f);
        }
    }

    /// <summary>
    /// 根据玩家动作，切换动作
    /// </summary>
    void UpdatePlayerMove()
    {
        if (dancerObj == null)
        {
            dancerObj = GameObject.Find("/Game/Dancers");
        }

        if (dancerObj == null)
        {
            return;
        }

        CharacterData[] dancersData = dancerObj.GetComponentsInChildren<CharacterData>();
        foreach (CharacterData item in dancersData)
        {
            // Only the dancer whose char_guid equals m_IntPlayerGuid gets the walk clip.
            if (item.RoleData.char_guid != m_IntPlayerGuid)
            {
                continue;
            }

            byte sex = item.RoleData.sex;
            string forwardAniName = string.Empty;
            if (sex == 0)
            {
                forwardAniName = "_M_S_walk";
            }
            else
            {
                forwardAniName = "_F_S_walk";
            }

            // The wrap mode is set on this controller's clip state, while the clip is played on
            // the matching dancer's Animation.
            AnimationState aniStat = m_playerAnimation[forwardAniName];
            aniStat.wrapMode = WrapMode.Loop;

            dgAniLib.instance.playAnimation(item.GetComponent<PlayerController>().m_playerAnimation, forwardAniName, 0.18f);
        }
    }

    void LocalMove()
    {
		// Faces the target horizontally, keeping the current height so LookAt does not tilt the
		// character.
		Vector3 target = new Vector3 (targetPosition.x,transform.position.y,targetPosition.z);
		gameObject.transform.LookAt (target);

		// The step is MOVE_SPEED × deltaTime, capped at MAX_STEP: 1.6 × 0.016 ≈ 0.026 units a
		// frame at 60 fps. The cap only applies to frames longer than 0.625 s.
		float step = Time.deltaTime * MOVE_SPEED;
		step = step > MAX_STEP ? MAX_STEP : step;
		Vector3 nextStepDis = transform.forward * step;

		// A fixed downward push of 9.8 × deltaTime each frame keeps the controller on the ground;
		// it does not build up like a falling velocity.
		nextStepDis.y -= GRAVITY * Time.deltaTime;
		moveController.Move(nextStepDis);

        // 每次调用走路动画
        string forwardAniName = string.Empty;
        if (m_selfSex == 0)
        {
            forwardAniName = "_M_S_walk";
        }
        else
        {
            forwardAniName = "_F_S_walk";
        }

		// The walk clip is set to loop and requested again on every moving frame.
		AnimationState aniStat = m_playerAnimation[forwardAniName];
		aniStat.wrapMode = WrapMode.Loop;

		dgAniLib.instance.playAnimation(m_playerAnimation, forwardAniName, 0.18f);
		// Stops on arrival, or when CanMove reports the character stuck. A local move then sends
		// its final position as shorts in hundredths (x = 3.456 sends 345) with the GetDir facing,
		// and either kind falls back to IDLE.
		if (IsArrived() || !CanMove())
        {
			if(isLoaclMove){
				
            short locX = (short)(transform.position.x * 100);
            short locY = (short)(transform.position.y * 100);
            short locZ = (short)(transform.position.z * 100);

			ProNetWorkMsg.ReqPlayerMove(locX, locY, locZ, GetDir(gameObject.transform.eulerAngles));
			}
			ChangePlayerState(PLAYERSTATE.IDLE);
		}

		if (updateTime > UPDATE_TIEM) {
			
			Vector3 targetDir = Vector3.Normalize (targetPosition - transform.position);
			Vector3 newPos = transform.position+targetDir*MOVE_SPEED;
			updateTime = 0;
		}
		updateTime += Time.deltaTime;
    }

	void OtherMove()
    {
		// Steps the same way as LocalMove, but stops only on arrival, never consults CanMove and
		// sends nothing to the server.
		Vector3 target = new Vector3 (targetPosition.x,transform.position.y,targetPosition.z);
		gameObject.transform.LookAt (target);

        float step = Time.deltaTime * MOVE_SPEED;
        step = step > MAX_STEP ? MAX_STEP : step;
        Vector3 nextStepDis = transform.forward * step;

        nextStepDis.y -= GRAVITY * Time.deltaTime;
        moveController.Move(nextStepDis);

        // 每次调用走路动画
        string forwardAniName = string.Empty;
        if (m_selfSex == 0)
        {
            forwardAniName = "_M_S_walk";
        }
        else
        {
            forwardAniName = "_F_S_walk";
        }

        AnimationState aniStat = m_playerAnimation[forwardAniName];
        aniStat.wrapMode = WrapMode.Loop;

		dgAniLib.instance.playAnimation(m_playerAnimation, forwardAniName, 0.18f);
        if (IsArrived())
        {
			ChangePlayerState(PLAYERSTATE.IDLE);
        }
    }

    /// <summary>
    /// 获取展示装备的动作名
    /// </summary>
    /// <param name="sex"></param>
    /// <returns></returns>
    string GetShowAvatarAnimation(byte sex)
    {
        // Sex 1 selects the female showcase clip; any other value selects the male one.
        if (sex == 1)
        {
            return "_F_stand_body";
        }
        else
        {
            return "_M_stand_body";
        }
	}


	void ShowRelaxAnim()
	{
		// Outside the lobby, unless a multi-slot social clip is running, the state becomes
		// RelaxAnim without picking a clip. The RelaxAnim case then drops it to IDLE and schedules
		// the next try in 10 s.
		if (SceManager.sInstance.curScene != _enScene.GameLabby) {
			if(m_PlayerState == PLAYERSTATE.Multi_SOCIALANIM){
				m_PlayerState = PLAYERSTATE.Multi_SOCIALANIM;
			}else{
				m_PlayerState = PLAYERSTATE.RelaxAnim;
			}
			return;
		}
		// A new delay is drawn on every run. While the character is moving, changing outfit or in
		// a multi-slot social clip, the relax is postponed by that delay.
		relaxAinmTime = GetRelaxTime ();
		if (m_PlayerState == PLAYERSTATE.MOVE || m_PlayerState == PLAYERSTATE.UpdateImage || m_PlayerState == PLAYERSTATE.Multi_SOCIALANIM) {
			Invoke("ShowRelaxAnim", relaxAinmTime);
			return;
		}
		// Otherwise a clip is chosen, and the RelaxAnim case plays it on the next frame.
		relaxAnimName = GetRelaxAnim();
		m_PlayerState = PLAYERSTATE.RelaxAnim;
	}

	/// <summary>
	/// Gets the relax time.
	/// </summary>
	/// <returns>The relax time.</returns>
	int GetRelaxTime()
	{
		// Config DEF_0056 holds semicolon-separated whole seconds, one of which is picked
		// uniformly (the int Random.Range excludes its upper bound). int.Parse throws on a
		// non-integer entry.
		string timeStr = GameDefine.GetGameDefine((int)GameDefine.GDDef.DEF_0056);
		string[] timeDistribute = timeStr.Split(';');
		int index = UnityEngine.Random.Range(0,timeDistribute.Length);
		return int.Parse (timeDistribute[index]);
	}

	/// <summary>
	/// Gets the relax anim.
	/// </summary>
	/// <returns>The relax anim.</returns>
	string GetRelaxAnim()
	{
		string animName = string.Empty;
		// Sex 1 reads list DEF_0055, otherwise DEF_0054. A random entry is used if dgAniLib
		// reports it present; otherwise dgAniLib's getDefaultName result for it is used.
		if (m_selfSex == 1) 
		{
			animName = GameDefine.GetGameDefine((int)GameDefine.GDDef.DEF_0055);
		} 
		else 
		{
			animName = GameDefine.GetGameDefine((int)GameDefine.GDDef.DEF_0054);
		}
		string[] animNameList = animName.Split(';');
		int index = UnityEngine.Random.Range(0,animNameList.Length);
		if(dgAniLib.instance.isExist(m_playerAnimation, animNameList[index]))
			return animNameList[index];
		return dgAniLib.instance.getDefaultName (m_playerAnimation, animNameList [index]);
	}

	public void SetPlaySocialGame(string name,int type){
		// Type 1 means single-slot; any other value means multi-slot.
		m_PlayerState = type == 1 ? PLAYERSTATE.Single_SOCIALANIM : PLAYERSTATE.Multi_SOCIALANIM;
		// Without the clip, the state is reset at once through InvokeSingle or InvokeIdle and a
		// download notice is shown.
		if (m_playerAnimation[name] == null) {
			if (type == 1) {
				InvokeSingle();
			} else {
				InvokeIdle();
			}

			string str_info = LanguageUtil.getText ("notice_download");
			PanelManager.instance.ShowBottomTips (str_info);
			return;
		}
        m_playerAnimation.Play(name);
		// Cancels any reset pending from an earlier social clip so it cannot cut this one short,
		// then schedules the reset for when this clip's length has elapsed.
		CancelInvoke("InvokeSingle");
		CancelInvoke("InvokeIdle");
		if (type == 1) {
			Invoke ("InvokeSingle", m_playerAnimation [name].length);
		} else {
			Invoke ("InvokeIdle", m_playerAnimation [name].length);
		}
	}

    private void InvokeIdle()
    {
		// For multi-slot clips, SocialAnimControl restores the character's position before the
		// return to IDLE.
		if(m_PlayerState == PLAYERSTATE.Multi_SOCIALANIM){
			//恢复位置
			SocialAnimControl.sInstance.RevertPlayerPos (gameObject);
		}
		m_PlayerState = PLAYERSTATE.IDLE;
		curSocialName = string.Empty;
    }

	private void InvokeSingle()
	{
		m_PlayerState = PLAYERSTATE.IDLE;
		curSocialName = string.Empty;
	}

	/// <summary>
	/// In UpDatePlayerState, INVALID, DANCE and SIT play nothing, and Single_SOCIALANIM falls to
	/// the default case, leaving the clip started by SetPlaySocialGame running.
	/// </summary>
	public enum PLAYERSTATE
	{
		INVALID,
		IDLE,
		MOVE,
		DANCE,
		UpdateImage,
		ShowAvatar,
		STAGE,
		SIT,
		RelaxAnim,          // 点击摸摸增加的动画
		Multi_SOCIALANIM,   // 多插槽社交动作
		Single_SOCIALANIM   // 单插槽社交动作
    }

    /// <summary>
    /// 角色每次换装时，会展示不同的部位动画
    /// </summary>
    public enum PlayerImageState
    {
        /// <summary>
        /// Result of GetPlayerBodyPart; it decides which config clip list GetAnimationName reads.
        /// </summary>
        NoneAction,
        HeadAction,
        BodyUpAction,
        BodyDownAction,
    }
}
