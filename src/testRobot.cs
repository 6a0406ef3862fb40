/*
 * Test helper that draws two buttons. One spawns a Role prefab at a random spot, plays a random
 * looped animation from femaleAnims, and applies each asset id from FemaleRobotAvatarIDs to it.
 * The other destroys every robot spawned so far.
 */
using UnityEngine;
using System.Collections;

public class TestRobot : MonoBehaviour {
	
	/// <summary>
	/// Each entry is read with int.Parse, so it must be a whole number.
	/// </summary>
	public string[] FemaleRobotAvatarIDs;
	public string[] femaleAnims;
	private Avatar curAvtar;
	private ArrayList robotList = new ArrayList();
	
	// Use this for initialization
	void Start () {
		curAvtar = new Avatar();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnGUI(){
		if(GUI.Button(new Rect(20, 20, 100, 100), " create female")){
			CreateRobot();
		}
		
		if(GUI.Button(new Rect(120, 20, 100, 100), " Delete female")){
			ClearRobot();
		}
	}
	
	private void ClearRobot(){
		for(int i = 0; i < robotList.Count; i++){
			GameObject player = (GameObject)robotList[i];
			
			DestroyImmediate(player);
		}
		// Emptied after the loop so that a later delete does not revisit objects already
		// destroyed.
		robotList.Clear();
	}
	
	private void CreateRobot(){
		GameObject robot = InitPlayerRole();
				// The integer overload of Random.Range excludes its maximum, so x and z are whole
				// values from -3 to 2.
				float x = Random.Range(-3, 3);
				float y = 0;
				
				float z = Random.Range(-3, 3);
				
				robot.transform.localPosition = new Vector3(x, y, z);
				robot.transform.localEulerAngles = new Vector3(0, 180, 0);
				
				//random anims
				int randomAnim = Random.Range(0, femaleAnims.Length);
				
				string animName = femaleAnims[randomAnim];
				// Looping is set before playback so the clip repeats instead of stopping after one
				// cycle.
				robot.animation[animName].wrapMode = WrapMode.Loop;
				dgAniLib.instance.playAnimation(robot.animation, animName, 0.18f, PlayMode.StopSameLayer);
				
				for(int k = 0; k < FemaleRobotAvatarIDs.Length; k++)
				{
					int assetID = int.Parse(FemaleRobotAvatarIDs[k]);
					// The same curAvtar instance applies every id to this robot, in array order.
					curAvtar.UseAvatar(assetID, robot, robot, true);
				}
				
				robotList.Add(robot);
	}
	
	//create robot
	public GameObject InitPlayerRole(){
		GameObject goPlayerRole = Instantiate(ResManager.Load("Characters/Role")) as GameObject;
		
		return goPlayerRole;
	}
}
