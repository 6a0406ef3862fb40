/*
 * Hides the game object this component sits on when its OK handler runs.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnOkClick()
	{		
		if( gameObject != null)
			gameObject.SetActive(false);
		else
			Debug.LogWarning("OnOkClick.gameObject is null....");
	}
}
