/*
 * Keeps this object at the world position of a named bone on the local player, every frame. Start
 * finds the player through the stance manager. When GameMain has no instance, it uses the Bip01
 * child of the player set in the inspector instead. Update retries the lookup while no bone is
 * found.
 */
using UnityEngine;

public class dgPlayerCameraController : MonoBehaviour
{	
	public GameObject m_followPlayer;
	
	public Camera m_randerCamera;
	
	public string followerSkeleton;

	GameObject m_followSkeleton;
	private gsStanceMananger  m_stancePoints;
	
	private StancePointInfo m_stanceInfo;
	
	private string characterModelName;
	// Use this for initialization
	void Start ()
	{
		InitCharacterName ();
		if (m_randerCamera == null) {
			m_randerCamera = GameObject.Find ("Def_Camera").camera;
		}
		
		m_stancePoints = GameObject.Find ("Game/Dancers").GetComponent<gsStanceMananger> ();

		if(GameMain.instance == null)
		{
			m_followSkeleton = m_followPlayer.transform.Find("Bip01").gameObject;
		}
		else if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance) {
			SetCameraPointsFollowPlayer (GameMain.instance.m_localCharGUID);
		} else {
			SetCameraPointsFollowPlayer (GameMain.instance.m_localCharGUID);

		}
	}

	void InitCharacterName ()
	{
		if (GameMain.instance == null) {
			return;
		}
		if (GameMain.instance.GetLocalRoleData ().sex == 0) {
			characterModelName = "ceshi_nan_001_modle";
		} else {
			characterModelName = "ceshi_nv_003_modle";
		}
	}

	
	// Update is called once per frame
	void Update ()
	{
		UpdateCameraPointsPosition ();
	}

	/// <summary>
	/// An unknown GUID changes nothing and leaves any earlier target in place; otherwise the bone
	/// is found at model name + "/" + followerSkeleton under the player.
	/// </summary>
	public void SetCameraPointsFollowPlayer (uint guid)
	{
		m_stanceInfo = m_stancePoints.GetPlayerByGUID (guid);
		if (m_stanceInfo == null) {
			return;
		}
		
		m_followPlayer = m_stanceInfo.player;
		if(dgDefine.IdanceModel == IsDanceModel.Local_Dance)
		{
			m_followSkeleton = m_followPlayer.transform.Find (characterModelName + "/" + followerSkeleton).gameObject;
		}
		else{
			m_followSkeleton = m_followPlayer.transform.Find (characterModelName + "/" + followerSkeleton).gameObject;
		}

	}
	/// <summary>
	/// The retry runs each frame until the player is registered; until then the object stays where
	/// it was.
	/// </summary>
	void UpdateCameraPointsPosition ()
	{
		if (m_followSkeleton == null) {
			SetCameraPointsFollowPlayer (GameMain.instance.m_localCharGUID);
		}
		
		if (m_followSkeleton == null) {
			return;
		}
		gameObject.transform.position = m_followSkeleton.transform.position;
	}
}
