/*
 * Collects the dgCameraEffectPoint components under this object into a table keyed by point ID. It
 * answers lookups on that table: a point's position, look-at mode, effect, the point itself, or a
 * start-to-end path. Start builds the table and loads the camera route config. Two seconds later
 * it moves this object one unit above the local player, if the stance manager knows that player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class dgCameraEffectManager : MonoBehaviour
{
	private gsStanceMananger m_stancePoints;
	
	private StancePointInfo m_stanceInfo;
	
	/// <summary>
	/// Filled once in Start; when two child points share an ID, the first one found keeps the slot.
	/// </summary>
	public Dictionary<int ,dgCameraEffectPoint> dicCameraPoints = new Dictionary<int ,dgCameraEffectPoint>();
	
	// Use this for initialization
	void Start ()
	{
		FillCameraPointsDic ();
		CameraRouteConfig.LoadCameraRouteConfig ();
		// If the local player is not registered with the stance manager when this fires,
		// SetCameraPointsStartPosition returns and is not invoked again.
		Invoke ("SetCameraPointsStartPosition", 2f);
	}

	// Update is called once per frame
	void Update ()
	{

	}

	void FillCameraPointsDic ()
	{
		dgCameraEffectPoint[] cameraEffectPoints = GetComponentsInChildren<dgCameraEffectPoint> ();
		foreach (dgCameraEffectPoint effectPoint in cameraEffectPoints) {
			if (!dicCameraPoints.ContainsKey (effectPoint.m_pointID)) {
				dicCameraPoints.Add (effectPoint.m_pointID, effectPoint);
			}
		}
	}

	/// <summary>
	/// Returns the position relative to the parent, or Vector3.zero for an unknown ID.
	/// </summary>
	public Vector3 GetPointPosition (int pointID)
	{
		foreach (int key in dicCameraPoints.Keys) {
			if (pointID == key) {
				return dicCameraPoints [key].gameObject.transform.localPosition;
			}
		}
		return Vector3.zero;
	}

	public ICameraLookAtPoint GetPointLookAt (int pointID)
	{
		foreach (int key in dicCameraPoints.Keys) {
			if (pointID == key) {
				return dicCameraPoints [key].m_lookatPoint;
			}
		}
		return ICameraLookAtPoint.KNone;
	}
	public ICameraEffect GetCameraEffect (int pointID)
	{
		foreach (int key in dicCameraPoints.Keys) {
			if (pointID == key) {
				return dicCameraPoints [key].m_cameraEffect;
			}
		}
		return ICameraEffect.KNone;
	}


	public void clearUpdateState ()
	{
		foreach (int key in dicCameraPoints.Keys) {
			dicCameraPoints [key].m_isUpdate = false;
		}
	}

	public dgCameraEffectPoint GetCameraEffectPointByID (int pointID)
	{
		foreach (int key in dicCameraPoints.Keys) {
			if (pointID == key) {
				return dicCameraPoints [key];
			}
		}
		return null;
	}	

	/// <summary>
	/// An unknown ID puts a Vector3.zero entry in the two-element list.
	/// </summary>
	public ArrayList GetPointPath (int startPoint, int endPoint)
	{
		ArrayList list = new ArrayList ();
		Vector3 startPosition = GetPointPosition (startPoint);
		Vector3 endPosition = GetPointPosition (endPoint);
		list.Add (startPosition);
		list.Add (endPosition);
		return list;
	}
	public void SetCameraPointsStartPosition ()
	{

		m_stancePoints = GameObject.Find ("Game/Dancers").GetComponent<gsStanceMananger> ();
		m_stanceInfo = m_stancePoints.GetPlayerByGUID (GameMain.instance.m_localCharGUID);
		
		if (m_stanceInfo == null) {
			return;
		}
		
		GameObject player = m_stanceInfo.player;
		gameObject.transform.position = new Vector3 (player.transform.position.x, player.transform.position.y + 1.0f, player.transform.position.z);
	}
}
