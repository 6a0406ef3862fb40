/*
 * Keeps a name label upright in world space each frame. It pins local height to its starting value
 * and depth to zero.
 */
using UnityEngine;

public class dgDancerNameController : MonoBehaviour {

	private float m_yPos;

	void Start () 
	{
		m_yPos = transform.localPosition.y;
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.rotation = Quaternion.identity;
		Vector3 localPos = transform.localPosition;
		localPos.y = m_yPos;
		localPos.z = 0;
		transform.localPosition = localPos;
	}
}
