/*
 * Sets itself as the static instance on Awake and forwards named camera and mouth events to the
 * dgGameEffect instance.
 */
using UnityEngine;

public class dgSceneEffect : MonoBehaviour
{
	public static dgSceneEffect sInstance = null;
	

	void Awake()
	{
		sInstance = this;
	}

	public void addCameraEvent(string eventName)
	{
		dgGameEffect.sInstance.MoveCamera (eventName);
	}

	public void addMouthEvent(string eventName)
	{
		eventName = "mouth_eyes";
		dgGameEffect.sInstance.PlayerMouseAnimation (eventName);
	}
}
