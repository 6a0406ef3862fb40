using UnityEngine;

public class Ping : MonoBehaviour {

	UILabel ping;

	int index =0;
	// Use this for initialization
	void Start () {
		ping = gameObject.GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshes the label about every 30 frames instead of each frame.
		index++;
		if(index <30)
			return;
		index =0;
		ping.text ="PING: " + gStaticVarNew.instance.sDiffServerTime.ToString();
	}
}
