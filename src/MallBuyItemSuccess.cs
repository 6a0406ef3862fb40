/*
 * Hides the purchase-success tip when it is clicked, or when any key or touch lands outside its
 * button as seen by cameraObject.
 */
using UnityEngine;

public class MallBuyItemSuccess : MonoBehaviour {
	public GameObject	button;
	public GameObject 	cameraObject;
	
	void Start () {
	}
	
	void Update () {
		if (GameInput.anyKeyDown && !GameInput.hitObject(button.transform, 0, cameraObject.camera)) 
		{
			PanelManager.instance.HideTipsPanel("ShowBuySucessTips");
		}
	}
	
	void OnClick()
	{
		PanelManager.instance.HideTipsPanel("ShowBuySucessTips");
	}
}
