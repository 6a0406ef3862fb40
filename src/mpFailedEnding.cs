/*
 * Handles the two buttons of the failed-stage screen: replay the same push-map stage if its
 * stamina cost can be paid, or go back to the lobby.
 */
using System;
using UnityEngine;

public class mpFailedEnding : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		transform.localPosition = Vector3.back * 10.0f;
	}
	
	void OnClickReplay(GameObject go)
	{
		// When expend returns false nothing happens, so the player stays on this screen.
		if (PhysicalPowerController.expend(dgDefine.PushMapStage.m_physicalPowerCost) == true)
		{
			// Removes the dance controller before the stand-alone scene loads again with the
			// current music id.
			Destroy(GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>());
			Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
			GameData.instance.sGameMode = GameData.DanceMode.kRewu;
			gStaticVarNew.instance.sDanceMode = DanceMode.kVisualPad;
			dgDefine.IdanceModel = IsDanceModel.Local_Dance;
			gStaticVarNew.instance.sMusicName = music.Name;
			gStaticVarNew.instance.sMusicBPM = music.BPM;
			GameMain.instance.ChangeScene(_enScene.Stand_alone);
			gStaticVarNew.instance.sDanceStartTimer = System.DateTime.Now;
		}
	}
	
	void OnClickBack(GameObject go)
	{
		// Gives control back to the player controller before the lobby scene loads.
		Destroy(GameMain.instance.m_localCharGameObject.GetComponent<dgDancerController>());
		GameMain.instance.m_localCharGameObject.GetComponent<PlayerController>().enabled = true;
		GameMain.instance.ChangeScene(_enScene.GameLabby);
	}
}
