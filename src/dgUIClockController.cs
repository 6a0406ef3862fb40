using UnityEngine;

/// <summary>
/// Only a placeholder with empty Start and Update.
/// </summary>
public class dgUIClockController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
