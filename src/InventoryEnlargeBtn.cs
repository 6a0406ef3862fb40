using UnityEngine;

/// <summary>
/// A click handler that does nothing yet.
/// </summary>
public class InventoryEnlargeBtn : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnClick()
	{
	}
}
