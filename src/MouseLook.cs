/*
 * Rotates its object from a single-finger drag, reading the "Mouse X" and "Mouse Y" axes. The axes
 * field selects a mode: MouseXAndY sets yaw and clamped pitch; MouseX yaws only while the touch
 * lies in the horizontal band set by setRange; MouseZ yaws in a fixed band; any other value
 * changes only pitch.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {

	public enum RotationAxes
	{
		MouseXAndY=0,
	    MouseX=1,
		MouseY=2,
		MouseZ=3,
	}
	public RotationAxes axes=RotationAxes.MouseXAndY;
    /// <summary>
    /// Accumulated pitch, kept between minimumY and maximumY.
    /// </summary>
    private float rotationY = 0F;
    /// <summary>
    /// The negative default reverses the direction a horizontal drag turns the object.
    /// </summary>
    public float sensitivityX = -10f;
    public float sensitivityY = 10f;

    public float minimumX = -360F;
    public float maximumX = 360F;

    public float minimumY = -60F;
    public float maximumY = 60F;
    /// <summary>
    /// Fractions of Screen.width. With a 1000-pixel screen and the defaults, a touch must lie
    /// between x 250 and 750.
    /// </summary>
    private float touchRangeMin=0.25f;
    private float touchRangeMax = 0.75f;

    public void setRange(float min, float max)
    {
        touchRangeMin = min;
        touchRangeMax = max;
    }

	#region [Shorten]
	// Update is called once per frame
	void Update ()
    {
        // Rotation happens only while exactly one finger is moving.
        if (Input.touchCount != 1)
            return;

        if (Input.touches[0].phase != TouchPhase.Moved)
            return;


		if (axes == RotationAxes.MouseXAndY)
		{
			float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			
	        rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
	        rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
	        // Pitch is negated so a positive vertical axis tilts upward, and roll is forced to
	        // zero.
	        transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);		
		}
		else if (axes == RotationAxes.MouseX)
		{
            if (Input.touchCount > 0)
            {
                if (Screen.width * touchRangeMin < Input.touches[0].position.x && Input.touches[0].position.x < Screen.width * touchRangeMax)
                {
                    transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
                }
            }            
		}
        else if (axes == RotationAxes.MouseZ)
        {
            if (Input.touchCount > 0)
            {
                // This band is fixed at 15% to 45% of the width and ignores setRange; on a
                // 1000-pixel screen that is x 150 to 450.
                if (Screen.width * 0.15f < Input.touches[0].position.x && Input.touches[0].position.x < Screen.width * 0.45f)
                {
                    transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
                }
            }
        }
		else 
		{
			// Pitch only; the current yaw is kept.
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
	        rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY,transform.localEulerAngles.y, 0);		
		}
    }
	#endregion
	
	#region [Initialise]
	// Use this for initialization
	void Start ()
	{
	    // Make the rigid body not change rotation
        if (rigidbody)
            rigidbody.freezeRotation = true;
	}
	#endregion
}
