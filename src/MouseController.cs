/*
 * Turns touch and mouse input into camera and character control for the local player's character.
 * On mobile, a one-finger drag held past a time threshold orbits the camera through cameraCtrl. A
 * short tap casts rays that move the character to a Device3D-layer point and pass the hit to any
 * PickEventHandler. Two fingers change camera distance. On other platforms the left mouse button
 * acts as the single finger and the scroll wheel calls AddMoveSpeed. keyDownTime carries across
 * frames to tell taps from drags, and Update handles no input until a character object is found.
 */
using UnityEngine;
using System.Globalization;

public class MouseController : MonoBehaviour {

	private GameObject characterController;
	public GameObject floor;
	public Camera cameraUI;

	public CameraController cameraCtrl;

    private float speed;

	/// <summary>
	/// These defaults are replaced in Start. Rotation begins once the held time passes
	/// MIN_HOLD_TIME, and a release after more than MAX_HOLD_TIME counts as a drag rather than a
	/// click.
	/// </summary>
	float MIN_HOLD_TIME = 0.2f;
	float MAX_HOLD_TIME = 0.2f;

	float keyDownTime = 0;

	bool proUI = false;

    float moveSpeed ;

	/// <summary>
	/// Cleared on any two-finger frame and set again only when a single touch begins, so lifting
	/// the fingers after a pinch does not count as a tap.
	/// </summary>
	bool isTouchMove = true;

	private float dt;

	void Start () 
	{
		characterController =GameMain.instance.m_localCharGameObject; 
		// The camera on this object must carry a CameraController, which is told to follow the
		// character.
		cameraCtrl = base.camera.GetComponent<CameraController>();
		cameraCtrl.SetNewTarget(characterController);

		// Parsing with the invariant culture reads a decimal point the same way under any device
		// locale. A malformed value throws here.
		moveSpeed = float.Parse(GameDefine.GetGameDefine(46), CultureInfo.InvariantCulture);
		MIN_HOLD_TIME = float.Parse(GameDefine.GetGameDefine(47), CultureInfo.InvariantCulture);
		MAX_HOLD_TIME = float.Parse(GameDefine.GetGameDefine(48), CultureInfo.InvariantCulture);
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (Application.isLoadingLevel)
        {
            return;
        }

		// Until a character exists, each frame only looks for one and skips input handling.
		if(characterController==null)
		{
			if (dgDefine.IdanceModel == IsDanceModel.NetWork_Dance)
            {
                characterController = GameMain.instance.m_localCharGameObject;
            }
			else
			{
				characterController = GameObject.Find("Game/Dancers/Character").gameObject;
			}
			
			return;
			
		}

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{			
			if (Input.touchCount == 1)
			{				
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					// Time adds up only on frames where the finger moved, so a finger held still
					// does not turn a tap into a drag.
					keyDownTime += Time.deltaTime;

					if (keyDownTime > MIN_HOLD_TIME)
					{						
						// Touch movement in pixels is scaled by moveSpeed. For example, a 10-pixel
						// horizontal move with moveSpeed 0.5 rotates by 5 on X.
						cameraCtrl.RotationTargetXY(Input.GetTouch(0).deltaPosition.x * moveSpeed, Input.GetTouch(0).deltaPosition.y * moveSpeed);
					}

				}

				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					isTouchMove = true;
				}

				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{					
					if (keyDownTime > MAX_HOLD_TIME)
					{
						keyDownTime = 0; 
						return;
					}
					
					keyDownTime = 0; 

				   if (isTouchMove)
				   {					
					   Ray uiRay = cameraUI.ScreenPointToRay(Input.GetTouch(0).position);

					   if (Physics.Raycast(uiRay))
					   {
						   return;
					   }
					   
					   Ray ray = gameObject.camera.ScreenPointToRay(Input.GetTouch(0).position);			
					   RaycastHit hit;
					   
					   // Only colliders on the Device3D layer are move targets; 1 << layer builds
					   // a mask for that one layer.
					   if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Device3D")))
					   {	

							// Tapping the character itself does not move it.
							if(hit.collider.gameObject.name!= "Character")
							{
								UpdateHitPoint(hit.point);
							}



					   }
					   
					   //点击事件
					   if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default")))
					   {
						   UpdateHitPointEvent(hit);			
					   }
				   }
				}
			}
			else if (Input.touchCount == 2)
			{
				isTouchMove = false;

				Vector2 oldPos1 = Input.GetTouch(0).position;
				Vector2 speed1 = Input.GetTouch(0).deltaPosition;
				Vector2 oldPos2 = Input.GetTouch(1).position;
				Vector2 speed21 = Input.GetTouch(1).deltaPosition;
				
				Vector2 twoGestureDirection = oldPos2 - oldPos1;
				// twoGestureDirection points from the first finger to the second, so this branch
				// covers both fingers moving toward each other and the next covers both moving
				// apart. Frames where both move the same way change nothing.
				if (Vector2.Dot(twoGestureDirection, speed1) > 0 && Vector2.Dot(twoGestureDirection, speed21) < 0)//张手操作
				{
					// The step is the combined finger movement divided by 20. For example, moves
					// of 30 and 10 pixels give 40 / 20 = 2.
					float spped = speed1.magnitude + speed21.magnitude;
					cameraCtrl.AdjustDistance(spped / 20);
				}
				else if (Vector2.Dot(twoGestureDirection, speed1) < 0 && Vector2.Dot(twoGestureDirection, speed21) > 0)//捏合操作
				{
					float spped = speed1.magnitude + speed21.magnitude;
					cameraCtrl.AdjustDistance(-spped / 20);
				}				
			}
		}
		else
		{
			/* 安卓版或IOS版的平台下电脑测试为默认操作*/
			if(Input.GetMouseButtonUp(0)) {

                // On desktop keyDownTime grows on every frame the button is held, moving or not,
                // so a long press gives no click.
                if (keyDownTime > MAX_HOLD_TIME)
                {
                    keyDownTime = 0;
                    return;
                }

				keyDownTime = 0; 

				Ray uiRay = cameraUI.ScreenPointToRay(Input.mousePosition);

				if (Physics.Raycast(uiRay))
				{
					return;
				}
				
				Ray ray = gameObject.camera.ScreenPointToRay(Input.mousePosition);			
				RaycastHit hit;
				
				if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Device3D")))
				{	
                    if(hit.collider.gameObject.name!= "Character")
                    {
                        UpdateHitPoint(hit.point);
                    }
				}
				
				//点击事件
				if (Physics.Raycast(ray, out hit))
				{
					// This ray has no layer mask, unlike the touch path, so the first collider on
					// any layer receives the pick.
					UpdateHitPointEvent(hit);			
				}
				
			}
			
			if (Input.GetMouseButton(0)) { 
				keyDownTime += Time.deltaTime;

				if (keyDownTime > MIN_HOLD_TIME)
				{
					// Mouse axes are scaled by a fixed 2, not by moveSpeed.
					cameraCtrl.RotationTargetXY(Input.GetAxis("Mouse X") * 2, Input.GetAxis("Mouse Y") * 2);
				}
			}
			
			if (Input.GetAxis("Mouse ScrollWheel") != 0)
			{
				cameraCtrl.AddMoveSpeed(Input.GetAxis("Mouse ScrollWheel") * 10);
			}			
		}		
	}

	public void UpdateHitPoint(Vector3 point) {
		// The character must carry a PlayerController, which is asked to move to the hit point.
		characterController.GetComponent<PlayerController>().LocalPlayerMove(point);
	}

	public void UpdateHitPointEvent(RaycastHit hit) {
		//首先，判断是否有事件处理脚本
		if(hit.collider.gameObject.GetComponent<PickEventHandler>()!=null)
		{
			//调用该脚本的处理方法
			hit.collider.gameObject.GetComponent<PickEventHandler>().HandlerEvent (hit);
			
			// Only the hit collider's own object is checked; without a PickEventHandler the click
			// does nothing.
			return;
		}
	}

	//获得玩家玩家控制器
	public void GetPlayerController()
	{
		uint guid = GameMain.instance.m_localCharGUID;
		// A GUID of 0 means there is no local character yet, so the reference is left unchanged.
		if(guid==0)
			return;
		Debug.Log(guid);
		characterController = GameMain.instance.m_localCharGameObject;
	}
}
