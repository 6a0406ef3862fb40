/*
 * Panel controller that gets a picture from the device album or camera through PictureUtil and
 * hides itself. It then uploads the chosen file under the default account's guid and, on success,
 * adds the returned file id to the album.
 */
using UnityEngine;

public class GetPictureControler : MonoBehaviour
{
    public UISlicedSprite BgSprite;

    private void Start()
    {
        BgSprite.transform.localPosition = new Vector3(0, 0, -2);
        // Stretches the background to the screen resolution in pixels at 10% alpha.
        BgSprite.transform.localScale = new Vector3(Screen.currentResolution.width, Screen.currentResolution.height);
        BgSprite.alpha = 0.1f;
    }

    private void Update()
    {
    }

    void OnClickSelectFromAlbum(GameObject go)
    {
        // Passing true asks for the album, while the camera handler passes false; both hide the
        // panel at once and continue in onPictureLoaded.
        PictureUtil.Instance.GetPictureFromDevice(onPictureLoaded, true, false);
        PanelManager.instance.HidePanel("GetPicturePanel");
    }

    void OnClickSelectFromCamera(GameObject go)
    {
        PictureUtil.Instance.GetPictureFromDevice(onPictureLoaded, false, false);
        PanelManager.instance.HidePanel("GetPicturePanel");
    }

    void onPictureLoaded(string path)
    {
        dLocalAccountList.AccountInfo ai = dLocalAccountList.getInstance().getDefaultAccount();
        PictureUtil.Instance.UploadPictureToServer(path, ai.m_guid.ToString(), false, onPictureUploaded);
    }

    void OnClickClose(GameObject go)
    {
        PanelManager.instance.HidePanel(gameObject.GetComponent<UIPanel>());
    }

    void onPictureUploaded(WWW www, object param)
    {
        // A null error means success: the trimmed body is parsed as JSON and its fileId string
        // goes to AlbumControler; otherwise the error is logged and an upload-failed notice is
        // shown.
        if (null == www.error)
        {
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(www.text.Trim());
            string fileId = (string)json["fileId"];

            AlbumControler.Instance.AddPicture(fileId);
        }
        else
        {
            Debug.LogWarning(www.error);
            PanelManager.instance.ShowErrorPanel(LanguageUtil.getText(LanguageKey.notice_photo_upload_fail));
        }
    }
}
