/*
 * Sends NGUI clicks to the end panel's pause handler.
 */
using UnityEngine;

public class dgUIPauseButton : MonoBehaviour {

	void OnClick(){
		dgUIPanelEndController.sInstance.OnClickPause();
	}
}
