/*
 * Spins the object clockwise around z at one full turn per DURATION seconds, adding 360 whenever
 * the angle drops to zero or below.
 */
using UnityEngine;

public class WaitingRotating : MonoBehaviour {
    public static float DURATION = 1f;
    
	// Update is called once per frame
	void Update () {
        Vector3 toAngle = transform.localEulerAngles;
        toAngle.z -= 360 / DURATION * Time.deltaTime;
        if (toAngle.z <= 0)
        {
            toAngle.z += 360;
        }
        transform.localEulerAngles = toAngle;
	}
}
