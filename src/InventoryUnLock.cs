using UnityEngine;

/// <summary>
/// 未解锁物品提示
/// </summary>
public class InventoryUnLock : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Shows a fixed tip panel for items that are still locked.
	/// </summary>
	void OnClick()
	{
		//开发中等提示文字接口
		PanelManager.instance.ShowTipsPanel("TipsUI");
	}
}
