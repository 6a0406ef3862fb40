/*
 * Drives the render camera for one camera point. SetMoveData or PassBy places the camera at a
 * start position and switches updates on. LateUpdate then eases the camera onto this object's
 * position and holds it there with a start-stop follow rule, while Update keeps it aimed at the
 * local player's bone or at the couple's midpoint. The look-at mode picks both the aiming rule and
 * which thresholds and near clip plane apply. A pass-by ends by handing the camera to the next
 * point through the manager found at CameraPoints.
 */
using UnityEngine;

public class dgCameraEffectPoint : MonoBehaviour
{

	/// <summary>
	/// kMove eases onto the point, kStance holds there, KPassBy flies through toward another point,
	/// and kNone stops all state work.
	/// </summary>
	public enum CameraEffectState : int
	{
		kNone = 0,
		kStart,
		kMove,
		kStance,
		KPassBy,
		kCount
	}
	
	public int m_pointID;

	CameraEffectState m_curState;

	public ICameraLookAtPoint m_lookatPoint;

	public ICameraEffect m_cameraEffect;

	public ICameraType m_cameraType;

	public Camera m_randerCamera;

	Vector3 m_starPosition;

	bool m_startUpdate;

	private gsStanceMananger  m_stancePoints;

	Vector3 cameraLooatPoint;

	int m_nextPointID;

	/// <summary>
	/// Smooth time in seconds for SmoothDamp in the move and pass-by states, set to speed × 60/BPM.
	/// </summary>
	float m_moveSpeed;

	/// <summary>
	/// Gates both Update and LateUpdate; SetMoveData and PassBy set it, and CloseUpdate and the
	/// manager's clearUpdateState clear it.
	/// </summary>
	public bool m_isUpdate;

	private StancePointInfo m_stanceInfo;

	private string characterModelName;

	private float m_nearCameraSize;

	public float cameraToPointDis = 0.01f;

	private float m_otherCameraClip;

	private int m_farthestCameraMul;
	
	private int m_farthestCameraRang;
	
	private int m_farthestCameraRangMin;
	
	private float m_farthestCameraTime;
	
	private float m_farthestSpeed;
	
	private int m_farCamerMul;
	
	private int m_farCamerRang;
	
	private int m_farCameraMinRang;
	
	private float m_farCamerTime;
	
	private float m_farSpeed;
	
	private int m_nearCameraMul;
	
	private int m_nearRang;

	public string lookatPointSkeleton = string.Empty;
	
	private int m_nearRangMin;
	
	private float m_nearCameraTime;
	
	private float m_nearSpeed;

	/// <summary>
	/// SmoothDamp velocity shared by the start, move and three hold updates, so speed carries over
	/// when the state changes.
	/// </summary>
	Vector3 velocity = Vector3.zero;

	Vector3 lookVelocity = Vector3.zero;

	/// <summary>
	/// Smoothed look target; Vector3.zero means there is none yet, so the next CameraLookAt snaps
	/// instead of easing.
	/// </summary>
	Vector3 remember = Vector3.zero;

	Vector3 rangeNum = Vector3.zero;

	/// <summary>
	/// Separate velocity for the pass-by flight, cleared at the start of each PassBy.
	/// </summary>
	Vector3 tmpVector3 = Vector3.zero;

	int index;

	/// <summary>
	/// Follow flag shared by the near, far and farthest updates and kept between frames, so the
	/// camera follows between two thresholds.
	/// </summary>
	bool move;

	public bool OpenUpdate {
		set { 
			m_startUpdate = value;
		}
		get { 
			return m_startUpdate; 
		}
	}

	void Start ()
	{
		InitCharacterName ();

		InitCameraData ();

		if (m_randerCamera == null) {
			m_randerCamera = GameObject.Find ("Def_Camera").camera;
		}
		gameObject.name = m_cameraType.ToString () + m_pointID;
		m_stancePoints = GameObject.Find ("Game/Dancers").GetComponent<gsStanceMananger> ();

		// Entry 31 holds two ';'-separated floats: the near clip plane for the KPlayer mode, then
		// the near clip plane for the other modes.
		string nearCameraSize = GameDefine.GetGameDefine (31);
		string[] nearCameraSizes = nearCameraSize.Split (';');
		m_nearCameraSize = float.Parse (nearCameraSizes[0]);
		m_otherCameraClip = float.Parse (nearCameraSizes[1]);
	}
	/// <summary>
	/// Aim is set in Update and position in LateUpdate, so within a frame LookAt works from where
	/// the previous frame's move left the camera.
	/// </summary>
	void Update ()
	{
		if (m_isUpdate) {
			CameraLookAt ();
		}
	}

	void LateUpdate ()
	{
		if (m_isUpdate) {
			UpdateEffectState ();
		}
	}

	/// <summary>
	/// Entries 28, 29 and 30 feed the KPlayer, KPlayerBody and KTeamCenter hold modes. Each splits
	/// on ';' into a multiplier, a stop threshold, a start threshold, a SmoothDamp smooth time and
	/// a max speed, in that order. Fewer than five fields, or text that does not parse, throws.
	/// </summary>
	void InitCameraData ()
	{
		string near = GameDefine.GetGameDefine (28);
		string[] nears = near.Split (';');
		m_nearCameraMul = int.Parse (nears [0]);
		m_nearRangMin = int.Parse (nears [1]);
		m_nearRang = int.Parse (nears [2]);
		m_nearCameraTime = float.Parse (nears [3]);
		m_nearSpeed = float.Parse (nears [4]);

		string far = GameDefine.GetGameDefine (29);
		string[] fars = far.Split (';');
		m_farCamerMul = int.Parse (fars [0]);
		m_farCameraMinRang = int.Parse (fars [1]);
		m_farCamerRang = int.Parse (fars [2]);
		m_farCamerTime = float.Parse (fars [3]);
		m_farSpeed = float.Parse (fars [4]);
	

		string farthest = GameDefine.GetGameDefine (30);
		string[] farthests = farthest.Split (';');
		m_farthestCameraMul = int.Parse (farthests [0]);
		m_farthestCameraRangMin = int.Parse (farthests [1]);
		m_farthestCameraRang = int.Parse (farthests [2]);
		m_farthestCameraTime = float.Parse (farthests [3]);
		m_farthestSpeed = float.Parse (farthests [4]);
	}

	void InitCharacterName ()
	{
		if (GameMain.instance.GetLocalRoleData ().sex == 0) {
			characterModelName = "ceshi_nan_001_modle";
		} else {
			characterModelName = "ceshi_nv_003_modle";
		}
	}
	void UpdateEffectState ()
	{
		switch (m_curState) {
		case CameraEffectState.kStart:
			UpdateStart ();
			break;
		case CameraEffectState.kMove:
			UpdateMove ();
			break;
		case CameraEffectState.kStance:
			SetCameraRotation ();
			break;
		case CameraEffectState.KPassBy:
			UpdatePassBy ();
			break;
		}
	}

	/// <summary>
	/// KPlayer uses the near settings, KPlayerBody the far ones and KTeamCenter the farthest.
	/// </summary>
	void SetCameraRotation ()
	{
		switch (m_lookatPoint) {
				
		case ICameraLookAtPoint.KPlayer:
			UpdateNear ();
			break;
		case ICameraLookAtPoint.KPlayerBody:
			UpdateFar ();
			break;
		case ICameraLookAtPoint.KTeamCenter:
			UpdateFarthest ();
			break;
		}
	}

	/// <summary>
	/// Moves on to kMove once within 0.07 units, since dis × 100 &lt; 7.
	/// </summary>
	void UpdateStart ()
	{
		m_randerCamera.transform.position = Vector3.SmoothDamp (m_randerCamera.transform.position, m_starPosition, ref velocity, m_moveSpeed);
		float dis = Vector3.Distance (m_starPosition, m_randerCamera.transform.position);
		if (dis * 100 < 7) {
			m_curState = CameraEffectState.kMove;
		}
	}

	void UpdateMove ()
	{
		m_randerCamera.transform.position = Vector3.SmoothDamp (m_randerCamera.transform.position, gameObject.transform.position, ref velocity, m_moveSpeed);
		float dis = Vector3.Distance (gameObject.transform.position, m_randerCamera.transform.position);
		// Within 0.07 units the camera is snapped exactly onto the point and the state becomes the
		// hold state.
		if (dis * 100 < 7) {
			m_randerCamera.transform.position = gameObject.transform.position;
			m_curState = CameraEffectState.kStance;
		}
	}

	/// <summary>
	/// In KPlayer and KPlayerBody the look target eases toward the body bone with a 0.7 second
	/// smooth time. It is left alone while it moves less than 0.003 units, since dis × 1000 &lt; 3.
	/// KTeamCenter looks straight at GetPlayerBodyPos raised one unit, with no smoothing.
	/// </summary>
	void CameraLookAt ()
	{
		switch (m_lookatPoint) {
		case ICameraLookAtPoint.KPlayer:
			cameraLooatPoint = GetPlayerBody ();

			if (remember == Vector3.zero) {
				remember = cameraLooatPoint;
				m_randerCamera.transform.LookAt (remember);
			} else {

				float dis = Vector3.Distance (remember, cameraLooatPoint);
				dis *= 1000;
				if (dis <  3f) {
					return;
				}
				remember = Vector3.SmoothDamp (remember, cameraLooatPoint, ref lookVelocity, 0.7f);
				m_randerCamera.transform.LookAt (remember);
			}
			break;
		case ICameraLookAtPoint.KPlayerBody:
			cameraLooatPoint = GetPlayerBody ();
		
			if (remember == Vector3.zero) {
				remember = cameraLooatPoint;
				m_randerCamera.transform.LookAt (remember);
				// This return and the one below both skip SetOtherClipping, so in this mode the
				// near clip changes only on frames where the look target moves.
				return;
			} else {
				float dis = Vector3.Distance (remember, cameraLooatPoint);
				dis *= 1000;
				if (dis <  3f) {
					return;
				}
				remember = Vector3.SmoothDamp (remember, cameraLooatPoint, ref lookVelocity, 0.7f);
				m_randerCamera.transform.LookAt (remember);
			}
			SetOtherClipping ();
			break;
		case ICameraLookAtPoint.KTeamCenter:
			cameraLooatPoint = GetPlayerBodyPos ();

			cameraLooatPoint = new Vector3(cameraLooatPoint.x , cameraLooatPoint.y + 1.0f, cameraLooatPoint.z);
			m_randerCamera.transform.LookAt (cameraLooatPoint);
			SetOtherClipping ();
			break;
		}
	}

	/// <summary>
	/// Same start-stop rule as UpdateNear, using entry 29 and leaving the clip plane alone.
	/// </summary>
	void UpdateFar ()
	{
		float dis = Vector3.Distance (transform.position, m_randerCamera.transform.position);
		if (dis * m_farCamerMul > m_farCamerRang) {
			move = true;
		}
		if (dis * m_farCamerMul < m_farCameraMinRang) {
			move = false;
		}
		
		if (move) {		
			m_randerCamera.transform.position = Vector3.SmoothDamp (m_randerCamera.transform.position, transform.position, ref velocity, m_farCamerTime, m_farSpeed);
		}
	}

	/// <summary>
	/// Example with multiplier 10, stop 5 and start 20: the camera starts following once more than
	/// 2 units from the point and stops once under 0.5 units. In between, the previous move value
	/// stands.
	/// </summary>
	void UpdateNear ()
	{
		float dis = Vector3.Distance (transform.position, m_randerCamera.transform.position);

		if (dis * m_nearCameraMul > m_nearRang) {
			move = true;
		}
		if (dis * m_nearCameraMul < m_nearRangMin) {
			move = false;
		}
		
		SetNearClipping ();
		if (move) {		
			m_randerCamera.transform.position = Vector3.SmoothDamp (m_randerCamera.transform.position, transform.position, ref velocity, m_nearCameraTime, m_nearSpeed);
		} 
	}
	
	/// <summary>
	/// Same start-stop rule, using entry 30.
	/// </summary>
	void UpdateFarthest ()
	{
		float dis = Vector3.Distance (transform.position, m_randerCamera.transform.position);
		if (dis * m_farthestCameraMul > m_farthestCameraRang) {
			move = true;
		}
		if (dis * m_farthestCameraMul < m_farthestCameraRangMin) {
			move = false;
		}
		if (move) {		
			m_randerCamera.transform.position = Vector3.SmoothDamp (m_randerCamera.transform.position, transform.position, ref velocity, m_farthestCameraTime, m_farthestSpeed);
		}
	}

	/// <summary>
	/// Midpoint of the local and partner body bones. It is Vector3.zero when there is no partner
	/// GUID, when the partner or local player is not registered, or when the partner has no object.
	/// The partner's model path is chosen from the partner's own sex field.
	/// </summary>
	Vector3 GetTeamCenterPoint ()
	{
		StancePointInfo m_partnerInfo = null;

		uint partnerGuid = gsStanceMananger.sInstance.GetPartnerGUIDByGUID (GameMain.instance.m_localCharGUID);
		
		if (partnerGuid != 0) {
			m_partnerInfo = m_stancePoints.GetPlayerByGUID (partnerGuid);
		}
		
		if (m_partnerInfo == null) {
			return Vector3.zero;
		}
		m_stanceInfo = m_stancePoints.GetPlayerByGUID (GameMain.instance.m_localCharGUID);
		if (m_stanceInfo == null) {
			return Vector3.zero;
		}

		if (m_partnerInfo.player == null) {
			return Vector3.zero;
		}

		string PartnercharacterModelName;
		if (m_partnerInfo.sex == 0) {
			PartnercharacterModelName = "ceshi_nan_001_modle";
		} else {
			PartnercharacterModelName =  "ceshi_nv_003_modle";
		}
		
		Vector3 otherPlayerBodyPos = m_partnerInfo.player.transform.Find (PartnercharacterModelName + "/" + lookatPointSkeleton).position;
		
		Vector3 localPlayerBodyPos = GetPlayerBody ();
		
		return (localPlayerBodyPos + otherPlayerBodyPos) / 2;
	}

	/// <summary>
	/// Dance mode 0 aims at the local body bone, romantic mode at the couple's midpoint, and any
	/// other mode at the origin.
	/// </summary>
	Vector3 GetPlayerBodyPos()
	{
		if (gStaticVarNew.instance.sDanceMode == 0) {
			return GetPlayerBody ();
		} else if (gStaticVarNew.instance.sDanceMode == DanceMode.kRomantic) {
			return GetTeamCenterPoint ();
		}
		return Vector3.zero;
	}
	/// <summary>
	/// Example: speed 2 at BPM 120 gives a smooth time of 2 × 0.5 = 1 second. The camera jumps to
	/// starPosition and eases to this point in kMove.
	/// </summary>
	public void SetMoveData (Vector3 starPosition, float speed)
	{
		remember = Vector3.zero;
		m_isUpdate = true;
		float BPM = gStaticVarNew.instance.sMusicBPM;
		m_moveSpeed = speed * (60 / BPM);
		m_randerCamera.transform.position = starPosition;
		m_curState = CameraEffectState.kMove;
	}

	/// <summary>
	/// Stops this point's state updates and parks the camera at the given position.
	/// </summary>
	public void CloseUpdate (Vector3 poistion)
	{
		remember = Vector3.zero;
		m_isUpdate = false;
		m_randerCamera.transform.position = poistion;
		m_curState = CameraEffectState.kNone;
	}

	/// <summary>
	/// Unlike SetMoveData, this keeps remember, so the look target goes on easing instead of
	/// snapping.
	/// </summary>
	public void PassBy (Vector3 starPosition, int nextPointID, float speed)
	{
		float BPM = gStaticVarNew.instance.sMusicBPM;
		m_moveSpeed = speed * (60 / BPM);
		m_randerCamera.transform.position = starPosition;
		m_nextPointID = nextPointID;
		m_curState = CameraEffectState.KPassBy;
		m_isUpdate = true;
		tmpVector3 = Vector3.zero;
	}

	//camera passBy
	void UpdatePassBy ()
	{
		m_randerCamera.transform.position = Vector3.SmoothDamp (m_randerCamera.transform.position, gameObject.transform.position, ref tmpVector3, m_moveSpeed);
		float dis = Vector3.Distance (m_randerCamera.transform.position, gameObject.transform.position);
		// Hands off once within 0.7 units, since dis × 10 < 7, which is wider than the other
		// states. The next point receives the already scaled smooth time, and its SetMoveData
		// multiplies that by 60/BPM again.
		if (dis * 10 < 7) {
			dgCameraEffectPoint nextPoint = GameObject.Find ("CameraPoints").GetComponent<dgCameraEffectManager> ().GetCameraEffectPointByID (m_nextPointID);
			nextPoint.SetMoveData (transform.position, m_moveSpeed);
			m_curState = CameraEffectState.kNone;
		}
	}

	//寻找本人游戏物体
	GameObject GetLocalPlayer ()
	{
		// Fallback when the stance manager has no entry: scans CharacterData components under
		// /Game/Dancers for the local GUID, and returns null when none matches.
		GameObject stance = GameObject.Find ("/Game/Dancers");
		CharacterData[] players = stance.GetComponentsInChildren<CharacterData> ();		
		foreach (CharacterData data in players) {
			if (data.RoleData.char_guid == GameMain.instance.m_localCharGUID) {
				return data.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the local player through the stance manager first, or through GetLocalPlayer
	/// otherwise. It returns the world position of the child at model name + "/" +
	/// lookatPointSkeleton.
	/// </summary>
	Vector3 GetPlayerBody ()
	{
		m_stanceInfo = m_stancePoints.GetPlayerByGUID (GameMain.instance.m_localCharGUID);
		if (m_stanceInfo == null) {

			GameObject player = GetLocalPlayer ();
			if(dgDefine.IdanceModel == IsDanceModel.Local_Dance)
			{
				return player.transform.Find (characterModelName + "/" + lookatPointSkeleton).position;	
			}	
			return player.transform.Find (characterModelName + "/" + lookatPointSkeleton).position;	
		}
		
		GameObject player_0 = m_stanceInfo.player;
		if(dgDefine.IdanceModel == IsDanceModel.Local_Dance)
		{
			return player_0.transform.Find (characterModelName + "/" + lookatPointSkeleton).position;	
		}	
		return player_0.transform.Find (characterModelName + "/" + lookatPointSkeleton).position;
	}
	
	Vector3 GetPlayerBodyCloseup ()
	{
		m_stanceInfo = m_stancePoints.GetPlayerByGUID (GameMain.instance.m_localCharGUID);
		GameObject player = m_stanceInfo.player;
		return player.transform.Find (characterModelName + "/" + lookatPointSkeleton).position;	
	}

	void SetNearClipping ()
	{
		m_randerCamera.nearClipPlane = m_nearCameraSize;
	}
	void SetOtherClipping ()
	{
		m_randerCamera.nearClipPlane = m_otherCameraClip;
	}
}
