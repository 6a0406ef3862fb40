/*
 * Offers album or camera as the source of a new photo, uploads the chosen picture for the default
 * local account and adds the returned file id to the album. When it opens, the popup places itself
 * next to the album's add-picture item. A choice hides the popup at once, and the rest runs
 * through callbacks: picture picked, waiting panel shown, upload, waiting panel hidden, then album
 * update or error panel.
 */
using UnityEngine;
using LitJson;

public class pUploadController : MonoBehaviour {

	void OnEnable() {
		// Adding the item, table and table-parent local positions gives the item's position in
		// this popup's parent space; the popup sits 220 units to its left and keeps its own depth.
		Vector3 picBtnPosition = pMainController.sInstance.m_albumController.m_addPicItem.transform.localPosition;
		picBtnPosition += pMainController.sInstance.m_albumController.m_picTableTrans.localPosition;
		picBtnPosition += pMainController.sInstance.m_albumController.m_picTableTrans.parent.localPosition;
		
		picBtnPosition.x -= 220f;

		picBtnPosition.z = transform.localPosition.z;
		transform.localPosition = picBtnPosition;
	}
	
	void OnClickClose(GameObject go) {
		gameObject.SetActive(false);
	}
	
	void OnClickSelectFromAlbum(GameObject go) {
		
		// true picks the album and false the camera.
		PictureUtil.Instance.GetPictureFromDevice(onPictureLoaded,true);
		gameObject.SetActive(false);
	}
	
	void OnClickSelectFromCamera(GameObject go) {

		PictureUtil.Instance.GetPictureFromDevice(onPictureLoaded,false);
		gameObject.SetActive(false);
	}

	void onPictureLoaded(string path) {
		PanelManager.instance.showWaitingPanel(LanguageUtil.getText("loading"));
		dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
		
		// The upload is stored under the default account's guid.
		PictureUtil.Instance.UploadPictureToServer(path,account.m_guid.ToString(),false,onPictureUploaded);
	}
	
	void onPictureUploaded(WWW www,object param) {
		PanelManager.instance.HidePanel("WaitingPanel");
		
		if (www.error == null) {
			Debug.LogWarning(www.text.Trim());
			
			JsonData uploadResult = JsonMapper.ToObject(www.text.Trim());
			// A successful reply is JSON with a "fileId" string, which is added to the album.
			string fileId = (string)uploadResult["fileId"];
			pMainController.sInstance.m_albumController.AddPicture(fileId);
		}
		else {
			Debug.LogWarning(www.error);
			
			PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_photo_upload_fail"));
		}
	}
}
