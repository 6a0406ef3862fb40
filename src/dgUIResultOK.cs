/*
 * Handles the OK button on the result screen: it marks the end panel finished and hands control
 * back to PlayerController. It then goes to the lobby in local mode; in any other mode it reports
 * the finish and goes to the waiting room.
 */
using UnityEngine;

public class dgUIResultOK : MonoBehaviour
{

	void OnClick()
	{
		dgUIPanelEndController.sInstance.m_isFinished = true;
		Destroy( GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>() );
		GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().enabled = true;
		
		if( dgDefine.IdanceModel == IsDanceModel.Local_Dance )
		{
			GameMain.instance.ChangeScene( _enScene.GameLabby );
		}
		else
		{
			GameData.instance.sNeedChangeMusicList = true;
			ProNetWorkMsg.ReqFinishMulDance();
			if(SceManager.sInstance != null)
			{
				SceManager.sInstance.CheckPlayerOnlineState();
			}
			GameMain.instance.ChangeScene(_enScene.WaitingRoom);
		}
	}

}
