/*
 * Each frame moves this object to the followed mesh's x and z at a fixed height of 0.02, so it
 * tracks the mesh horizontally only.
 */
using UnityEngine;

public class UpdateShadowPos : MonoBehaviour {

    public GameObject m_followMesh = null;

	// Update is called once per frame
	void Update () {
        UpdatePosition();
	}

    void UpdatePosition()
    {
        float newPosX =  m_followMesh.gameObject.transform.position.x;
        float newPosY = 0.02f;
        float newPosZ = m_followMesh.gameObject.transform.position.z;

        gameObject.transform.position = new Vector3(newPosX, newPosY, newPosZ);
    }
}
