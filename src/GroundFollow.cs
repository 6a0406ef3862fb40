using UnityEngine;

public class GroundFollow : MonoBehaviour {
	
	public GameObject target;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(target != null)
		{
			// Copies only x and z from the target and keeps its own height. Both objects are in
			// local space, so this assumes a shared parent.
			gameObject.transform.localPosition = 
				new Vector3(target.transform.localPosition.x, gameObject.transform.localPosition.y, target.transform.localPosition.z);
		}
	}
}
