/*
 * Moves the scene camera to a close-up pose for a clothes type, holds it there, then eases it back
 * to its home pose. LoadItemCamera fills the static itemCameraDic from a comma-separated config,
 * with one row per type holding a position and a rotation. Start records the home pose of the
 * Def_Camera object. SetCameraMove(type) looks up the row and starts the state machine at GO;
 * Update then runs GO, STAY and BACK and settles in NOMOVE. OnDisable also puts the camera back at
 * home.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class MallCameraController : MonoBehaviour
{
	/// <summary>
	/// Values are in seconds. goTime and backTime serve as both the SmoothDamp smooth time and the
	/// span over which rotation is slerped, and stayTime is how long the close-up is held.
	/// </summary>
	private const float goTime = 0.5f;
	private const float stayTime = 2f;
	private const float backTime = 0.5f;

	public class ItemCamera
	{
		public InventoryClothesType type;
		public Vector3 postion;
		public Vector3 rotation;
	}
	
	private enum CMR_STATE
	{
		NOMOVE,
		GO,
		STAY,
		BACK
	}

	private Camera def_camera = null;
	private Vector3 orgCmrPos = new Vector3(0, 0, 0);
	private Vector3 orgCmrRot = new Vector3(0, 0, 0);

	private Vector3 tarCmrPos = new Vector3(0, 0, 0);
	private Vector3 tarCmrRot = new Vector3(0, 0, 0);

	private CMR_STATE cmr_state;
	private float cmrMoveTime;

	private Vector3 startPos;
	private Vector3 startRot;

	/// <summary>
	/// Finds the first instance in the scene on first access, then caches it in sInstance.
	/// </summary>
	public static MallCameraController instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = FindObjectOfType(typeof(MallCameraController)) as MallCameraController;
			}
			return sInstance;
		}
	}
	
	protected static MallCameraController sInstance = null;
	/// <summary>
	/// The dictionary is static and is filled only by LoadItemCamera, so SetCameraMove(type) does
	/// nothing for any type until that load has run.
	/// </summary>
	public static Dictionary<InventoryClothesType, ItemCamera> itemCameraDic = new Dictionary<InventoryClothesType, ItemCamera>();

	public static void LoadItemCamera()
	{
		itemCameraDic.Clear();
		try
		{
			if (!ResManager.Exists("Configs/ItemCamera"))
				Debug.Log("file not exist:Configs/ItemCamera");

			TextAsset text = ResManager.Load("Configs/ItemCamera") as TextAsset;
			
			// Splitting on both CR and LF with empties removed handles either line ending. Row 0
			// is a header, which the loop skips.
			string[] arrLine = text.text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i = 1; i < arrLine.Length; ++i)
			{
				string strLine = arrLine[i].ToString();
				if (strLine.Trim().Length == 0 || strLine.Trim()[0] == '#')
				{
					continue;
				}
				
				// This split drops empty fields, so only whitespace-only fields reach the empty
				// check below, where they still advance colLine.
				string[] arrCol = strLine.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries); 
				if (arrCol.Length <= 0 || arrCol[0] == string.Empty)
					continue;
				
				ItemCamera camera = new ItemCamera();
				int colLine = 0;
				foreach (string strCol in arrCol)
				{
					
					string texColumn = strCol.Trim();
					if(string.IsNullOrEmpty(texColumn))
					{
						colLine++;
						continue;
					}
					
					switch (colLine)
					{
					case 0:
						camera.type = AssetData.TranslateItemType(texColumn);
						break;
						
					case 1:
						camera.postion = ConvertToVec3(texColumn);
						break;
						
					case 2:
						camera.rotation = ConvertToVec3(texColumn);
						break;
					}
					colLine++;
				}
				
				// Add throws on a repeated type; the catch below logs it and stops loading, and
				// the rows added before are kept.
				itemCameraDic.Add(camera.type, camera);
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
	
	/// <summary>
	/// Parses "x;y;z", so "1.5;2;-3" gives (1.5, 2, -3). Any other field count logs an error and
	/// returns the zero vector.
	/// </summary>
	private static Vector3 ConvertToVec3(string str)
	{
		string[] items = str.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		Vector3 vec3 = new Vector3();
		if (items.Length != 3)
		{
			Debug.LogError("convert failed!");
			return vec3;
		}
		
		vec3.x = float.Parse(items[0]);
		vec3.y = float.Parse(items[1]);
		vec3.z = float.Parse(items[2]);
		return vec3;
	}

	// Use this for initialization
	void Start ()
	{
		def_camera = GameObject.Find("Def_Camera").camera;
		orgCmrPos = def_camera.transform.localPosition;
		orgCmrRot = def_camera.transform.localEulerAngles;
	}

	public void SetCameraMove(InventoryClothesType icType)
	{
		if (itemCameraDic.ContainsKey(icType))
		{
			ItemCamera camera = itemCameraDic[icType];
			SetCameraMove(camera.postion, camera.rotation);
		}
	}

	/// <summary>
	/// Does nothing until Start has found the camera. Each call restarts at GO from the current
	/// pose, even in the middle of a move.
	/// </summary>
	private void SetCameraMove(Vector3 cmrPos, Vector3 cmrRot)
	{
		if (def_camera != null)
		{
			tarCmrPos = cmrPos;
			tarCmrRot = cmrRot;
			cmrMoveTime = 0;
			timeCount = 0;
			startPos = def_camera.transform.position;
			startRot = def_camera.transform.eulerAngles;
			cmr_state = CMR_STATE.GO;
		}
	}

	private Vector3 velocity;			//cmr_pos_change_value
	private float fVelocity;
	private float timeCount;
	private void UpdateCameraMove()
	{
		switch (cmr_state)
		{
		case CMR_STATE.NOMOVE:

			break;

		case CMR_STATE.GO:
			// Rotation progress is timeCount / goTime: 0.25 s in gives t = 0.5, halfway between
			// the start and target angles, and Slerp clamps t at 1 after that.
			timeCount += Time.deltaTime;
				
			//  update cmr_pos
			def_camera.transform.position = Vector3.SmoothDamp(def_camera.transform.position, tarCmrPos, ref velocity, goTime);
		
			//  update cmr_rot
			def_camera.transform.rotation = Quaternion.Slerp(Quaternion.Euler(startRot), Quaternion.Euler(tarCmrRot), timeCount / goTime);

			float dist = Vector3.Distance(def_camera.transform.position, tarCmrPos);
			// The rotation is eased over goTime, so the STAY switch waits for both the distance
			// and the turn to finish.
			bool turned = timeCount >= goTime;
			if ((dist < 0.01f) && turned)
			{
				cmr_state = CMR_STATE.STAY;
				Debug.Log("go~~~" + timeCount);
				timeCount = 0;
			}

			break;
		
		case CMR_STATE.STAY:
			cmrMoveTime += Time.deltaTime;
			
			timeCount += Time.deltaTime;
			// The pose at the moment the hold ends becomes the start angle for the rotation back.
			if (cmrMoveTime > stayTime)
			{
				cmr_state = CMR_STATE.BACK;
				cmrMoveTime = 0;
				timeCount = 0;
				startPos = def_camera.transform.position;
				startRot = def_camera.transform.eulerAngles;
			}

			break;
		
		case CMR_STATE.BACK:
			timeCount += Time.deltaTime;
			//  update cmr_pos
			def_camera.transform.position = Vector3.SmoothDamp(def_camera.transform.position, orgCmrPos, ref velocity, backTime);
		
			//  update cmr_rot
			def_camera.transform.rotation = Quaternion.Slerp(Quaternion.Euler(startRot), Quaternion.Euler(orgCmrRot), timeCount / backTime);

			float distBack = Vector3.Distance(def_camera.transform.position, orgCmrPos);
			bool turnedBack = timeCount >= backTime;
			
			// The stricter 0.001 threshold is followed by a snap to the exact home pose, so no
			// SmoothDamp remainder is left.
			if ((distBack < 0.001f) && turnedBack)
			{
				def_camera.transform.position = orgCmrPos;
				def_camera.transform.eulerAngles = orgCmrRot;
				
				cmr_state = CMR_STATE.NOMOVE;
				Debug.Log("back~~~" + timeCount);
				timeCount = 0;
			}
			break;
		}
	}

	void OnDisable()
	{
		if (def_camera != null)
		{
			def_camera.transform.position = orgCmrPos;
			def_camera.transform.eulerAngles = orgCmrRot;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		UpdateCameraMove();
	}
}
