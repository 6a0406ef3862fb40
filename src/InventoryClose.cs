/*
 * Closes the bag view on click. It clears the avatar-showing flag, restores the player image,
 * hides every panel and shows the lobby, resets the local character's action and rotation, and
 * moves the inventory camera back.
 */
using UnityEngine;

/// <summary>
/// 关闭背包界面
/// </summary>
public class InventoryClose : MonoBehaviour 
{
	void OnClick()
	{
		GameMain.sIsShowingAvatar = false;
		DeleteContent();
		
	}
	
	void DeleteContent()
	{
		GameMain.instance.RecoverPlayerImage();
		
		PanelManager.instance.HideAllPanel();
		PanelManager.instance.ShowPanel("LobbyPanel");
		
		PlayerController controller = GameMain.instance.m_localCharGameObject .GetComponent<PlayerController>();
		controller.RecoverDefaultAction();
		GameMain.instance.ClosePlayerRotation();
		
		MoveBack();
	}
	
	void MoveBack()
	{
		GameMain.instance.MoveInventoryCamera(false);
	}
}
