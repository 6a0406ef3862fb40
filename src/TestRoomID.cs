/*
 * Shows a room number in the UILabel on its own object, using a static reference that Awake sets.
 */
using UnityEngine;

public class TestRoomID : MonoBehaviour {
	
    public static TestRoomID sInstance = null;

    void Awake()
    {
        sInstance = this;
    }

	void Start () {
		
	}
	
	void Update () {
	
	}

    public void SetRoomID(int roomID)
    {
        transform.GetComponent<UILabel>().text = roomID.ToString();
    }
}
