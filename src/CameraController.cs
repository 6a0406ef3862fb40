/*
 * Orbits the camera around a target object at a fixed height and lets the orbit radius keep moving
 * with inertia. SetNewTarget records the direction and distance from the camera to the target.
 * Each LateUpdate, ResetCamera places the camera at the target minus that direction times the
 * distance. UpdateMoveSpeed then slows the zoom speed and passes it to AdjustDistance, which
 * clamps the radius between limits read from game config in Start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
	public				GameObject						targetObj;
	
	private 			float							speed;
	private 			float 							distance				= 5f;
	private 			Vector3 						target;
	private 			Vector3 						offSet;
	
	private 			float 							dt 						= 0f;
	private const 		float 							MAX_Z_SPEED				= 5;

    private float MAX_DISTANCE = 10;
    private float MIN_DISTANCE = 1;
    void Start()
    {
        SetNewTarget(targetObj);
        MAX_DISTANCE = int.Parse(GameDefine.GetGameDefine(49));
        MIN_DISTANCE = int.Parse(GameDefine.GetGameDefine(50));
    }

    public void SetNewTarget(GameObject obj)
    {
        targetObj = obj;
        if (targetObj != null)
        {
            target = targetObj.transform.position;
            // The look-at point is set to a fixed height of 1.8, whatever the height of the object
            // itself.
            target.y = 1.8f;
            transform.LookAt(target);
            offSet = Vector3.Normalize(target - transform.position);
            distance = Vector3.Distance(target, transform.position);
        }
    }

    public void RotationTargetXY(float x, float y)
    {
        camera.transform.LookAt(target);

        transform.RotateAround(target, Vector3.up, x);
        transform.RotateAround(target, transform.right, -y);
        Vector3 newAngle = transform.eulerAngles;
        // eulerAngles.x is reported from 0 to 360, so any reading above 80 undoes the vertical
        // step just applied.
        if (transform.eulerAngles.x > 80)
        {
            transform.RotateAround(target, transform.right, y);
        }

        offSet = Vector3.Normalize(target - transform.position);
    }

    public void AdjustDistance(float moveStep)
    {
        distance += moveStep;
        distance = distance > MAX_DISTANCE ? MAX_DISTANCE : distance;
        distance = distance < MIN_DISTANCE ? MIN_DISTANCE : distance;
    }

    void ResetCamera()
    {
        target = targetObj.transform.position;
        target.y = 1.8f;
        transform.position = target - offSet * distance;
        transform.LookAt(target);
    }

    public void AddMoveSpeed(float spd)
    {
        // The value is subtracted, so a positive input makes the distance smaller.
        speed -= spd;        
    }

    public void UpdateMoveSpeed()
    {
        if (Mathf.Abs(speed) < 1f)//鏡頭滑動慣性持續時間，越小越長
        {
            speed = 0;
        }
        else if (Mathf.Abs(speed) > MAX_Z_SPEED)
        {
            speed = speed > 0 ? MAX_Z_SPEED : -MAX_Z_SPEED;
        }

        if (Mathf.Abs(speed) != 0)
        {
            // Slows the speed by 2.5 units per second. A speed of 5 takes about 1.6 seconds to
            // fall to 1, where the check above sets it to zero.
            float acce = Time.deltaTime * MAX_Z_SPEED * 0.5f;
            speed = speed > 0 ? speed - acce : speed + acce;
            AdjustDistance(Time.deltaTime * speed);
        }
    }
	
	void LateUpdate()
	{
        ResetCamera();
        UpdateMoveSpeed();
	}

   

}
