/*
 * Lets the player replace the default account's portrait with a picture from the album or camera.
 * Both click handlers and the native photo callback pass a file path to applyNewPhoto. It copies
 * the picture into the persistent Photos folder under the account's photo name, shows it on
 * m_photoTex, closes the panel and, when downloads are allowed and the account has a positive
 * guid, uploads it. m_photoTex is set by PanelManager.showChangePortrait when it opens this panel.
 */
using UnityEngine;
using System.IO;

public class ChangePortraitController : MonoBehaviour
{
    public UITexture m_photoTex;

    /// <summary>
    /// Static completion callback shared by every upload; it only logs the server's reply.
    /// </summary>
    private static ASyncWWWLoader.LoadFinishDelegate dm = (WWW w, object param) =>
    {
        Debug.Log(w.text);
        Debug.Log("User head picture has updated to server");
    };

    private void OnClickSelectFromAlbum(GameObject go)
    {
        PictureUtil.Instance.GetPictureFromDevice(applyNewPhoto, true, true);
    }

    private void OnClickSelectFromCamera(GameObject go)
    {
        PictureUtil.Instance.GetPictureFromDevice(applyNewPhoto, false, true);
    }

    private void OnClickClose(GameObject go)
    {
        PanelManager.instance.HidePanel(GetComponent<UIPanel>());
    }
    private void NativeMessage_TakePhotoCallback(string path)
    {
        Debug.Log("NativeMessage_TakePhotoCallback");
        applyNewPhoto(path);
    }
    private void applyNewPhoto(string path)
    {
        //限制拍照过程中不要继续点选头像
        var cols = GetComponentsInChildren<Collider>();
        foreach (var col in cols)
        {
            col.enabled = false;
        }

        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        // The local copy always uses the same name, so a new photo replaces the old one; the
        // existing file is deleted first because File.Copy without overwrite fails when the target
        // exists.
        string filePath = Application.persistentDataPath + "/Photos/" + account.m_photoName;
        string folder = Path.GetDirectoryName(filePath);
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        else if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        File.Copy(path, filePath);

        Texture2D tex = PictureUtil.Instance.LoadPictureFromLocal(filePath);
        if (null != tex)
            m_photoTex.mainTexture = tex;

        foreach (var col in cols)
        {
            col.enabled = true;
        }

        // Falls back to deactivating the object when no UIPanel is attached, since HidePanel only
        // acts on panels it tracks.
        if (null != GetComponent<UIPanel>())
        {
            PanelManager.instance.HidePanel(GetComponent<UIPanel>());
        }
        else
        {
            this.gameObject.SetActive(false);
        }

        if (AppInfo.CanDownload)
        {
            if (account.m_guid > 0)
            {
                //Uploading picture
                File.Copy(filePath, Application.persistentDataPath + "/Photos/" + account.m_guid.ToString() + ".jpg", true);
                PictureUtil.Instance.UploadPictureToServer(path, account.m_guid.ToString(), true, dm);
            }
        }
    }
}
