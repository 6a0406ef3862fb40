/*
 * Shows a portrait on m_photoTex and keeps it in step with the server. Loading first tries the
 * Photos folder under persistent data, then falls back to a built-in default chosen by gender and
 * index. A coroutine then downloads the server copy, saves it to the same file and swaps the
 * texture. Uploads send a texture for the default account and record success on it. Each public
 * request method clears m_isDone, and the coroutines set it again when they finish, whether or not
 * they succeed; isDonwloadOrUploadDone exposes it for polling.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Util;

public class PortraitController : MonoBehaviour
{
    /// <summary>
    /// Number of built-in portraits per gender used by the arrow handlers; LoadDefaultPhoto checks
    /// its own literal range of 1 to 4.
    /// </summary>
    public static int DEFAULT_PHOTO_COUNT = 4;
    public static float TIME_OUT = 10f;

    public UITexture m_photoTex;

    private bool m_isDone;
    private float m_downloadTimer;

    /// <summary>
    /// 加载用户指定的头像
    /// 如果本地保存有则直接加载.
    /// 如果本地没有保存则加载默认头像.同时开启下载,待下载成功后更新显示.
    /// </summary>
    public void loadPortraitWithId(uint guid, int gender, int defaultPortraitId)
    {
        string localSavedPhotoName = guid.ToString() + ".jpg";
        // The local or default picture is shown at once, and the download below replaces it if it
        // succeeds.
        changeIcon(gender, defaultPortraitId, localSavedPhotoName);

        m_isDone = false;
        StartCoroutine(downloadPhoto(guid, localSavedPhotoName));
    }

    /// <summary>
    /// 显示门牌头像
    /// </summary>
    public void changeIcon(int gender, int defaultPortraitId, string localSavedPhotoName)
    {
        Texture2D photo = LoadPhotoFromLocal(localSavedPhotoName);
        if (null == photo)
        {
            LoadDefaultPhoto(gender, defaultPortraitId);
        }
        else
        {
            m_photoTex.mainTexture = photo;
        }
    }

    /// <summary>
    /// 加载本地保存的照片
    /// </summary>
    /// <param name="photoName"></param>
    /// <returns></returns>
    public static Texture2D LoadPhotoFromLocal(string photoName)
    {
        string filePath = Application.persistentDataPath + "/Photos/" + photoName;
        if (File.Exists(filePath))
        {
            // The whole file is read in one call; LoadImage resizes the 1 by 1 placeholder texture
            // to the decoded image.
            FileStream fs = new FileStream(filePath, FileMode.Open);
            byte[] data = new byte[fs.Length];
            fs.Read(data, 0, data.Length);
            fs.Close();

            Texture2D localPhotoTex = new Texture2D(1, 1, (TextureFormat)37, false);
            localPhotoTex.LoadImage(data);
            return localPhotoTex;
        }

        // Null signals that no local photo is saved, and callers then use a default or keep
        // checking.
        return null;
    }

    /// <summary>
    /// 获取本地存储的玩家自定义照片
    /// 如果本地没有保存则加载默认头像. 
    /// </summary>
    /// <returns></returns>
    public bool loadPhotoFromServer()
    {
        m_isDone = false;

        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        // Without a positive guid no download starts, and m_isDone has already been cleared and
        // stays false.
        if (account.m_guid > 0)
        {
            StartCoroutine(downloadPhoto(account.m_guid, account.m_photoName));
            return true;
        }
        return false;
    }

    /// <summary>
    /// 从服务器下载玩家的照片,保存到本地,同时更新照片显示
    /// </summary>
    private IEnumerator downloadPhoto(uint guid, string localSavedPhotoName)
    {
        m_downloadTimer = Time.time;
        WWW down = new WWW(AppInfo.ExtAppServer + "app/index.php?c=res&a=getUserIconURL&uid=" + guid.ToString());
        yield return down;

        // A failed request, a missing texture, or bytes that are neither PNG nor JPEG leave the
        // shown texture and the local file untouched but still mark the request done.
        if ((null != down.error) || (null == down.texture) || !uUtils.IsPngOrJpgFormat(down.bytes))
        {
            m_isDone = true;
            yield break;
        }

        string filePath = Application.persistentDataPath + "/Photos/" + localSavedPhotoName;
        string folder = Path.GetDirectoryName(filePath);
        // Creates the folder or deletes the old file, because FileMode.CreateNew fails if the file
        // already exists.
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        else if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        FileStream fs = new FileStream(filePath, FileMode.CreateNew);
        fs.Write(down.bytes, 0, down.bytes.Length);
        fs.Close();

        m_isDone = true;

        // When m_photoTex is unset, the file is still saved for later local loads.
        if (null != m_photoTex)
        {
            m_photoTex.mainTexture = down.texture;
        }
    }

    /// <summary>
    /// 上传玩家头像到服务器
    /// </summary>
    public bool uploadPhotoToServer(Texture2D photoTex, bool isForce = false)
    {
        m_isDone = false;

        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        // Uploads only a non-null texture for an account with a positive guid and, unless forced,
        // only while m_isUpdatedPhoto is still false.
        if (null != photoTex && (account.m_guid > 0))
        {
            if (isForce || !account.m_isUpdatedPhoto)
            {
                StartCoroutine(uploadPhoto(photoTex));
                return true;
            }
        }
        return false;
    }

	private IEnumerator uploadPhoto(Texture2D photoTex)
	{
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();

		WWWForm form = new WWWForm();
		form.AddField("uid",account.m_guid.ToString());
		form.AddBinaryData("file", photoTex.EncodeToPNG(), account.m_guid.ToString() + ".jpg", "image/jpeg");

        WWW w = new WWW(AppInfo.ExtAppServer + "app/index.php?c=res&a=uploadImage&isIcon=true", form);

		yield return w;

        if (null != w.error)
		{
			Debug.LogWarning(w.error);
			// On failure the account flag stays false, so a later unforced call tries again.
			PanelManager.instance.ShowErrorPanel(LanguageUtil.getText("notice_photo_upload_fail"));
		}
		else
		{
            account.m_isUpdatedPhoto = true;
            // Success is written through the account list's save, so later unforced calls skip the
            // upload.
            dLocalAccountList.getInstance().save();
		}

        m_isDone = true;
    }

    /// <summary>
    /// 是否下载或者上传服务器请求完成(无论成功或者失败)
    /// </summary>
    public bool isDonwloadOrUploadDone
    {
        get { return m_isDone; }
    }

    /// <summary>
    /// 默认头像文件名 ///ic_my_head_girl_1.png
    /// 头像的选择范围 1-4
    /// </summary>
    /// <param name="index"></param>
    private void LoadDefaultPhoto(int gender, int index)
    {
        // Indices outside 1 to 4, including 0, use the generic default; a gender other than 0 or 1
        // leaves the texture unchanged.
        if (index < 1 || 4 < index)
        {
            m_photoTex.mainTexture = ResManager.Load("userhead/default") as Texture2D;
        }
        else if (gender == 0)
        {
            m_photoTex.mainTexture = ResManager.Load("userhead/nan" + index) as Texture2D;
        }
        else if (gender == 1)
        {
            m_photoTex.mainTexture = ResManager.Load("userhead/nv" + index) as Texture2D;
        }
    }

    /// <summary>
    /// 切换至上一个头像
    /// </summary>
    private void OnClickLeft(GameObject go)
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        account.m_portraitId--;
        // After the decrement, 1 to 3 show a default, 0 shows the saved custom photo, and anything
        // below 0 wraps to 4. For example, from 1 the index becomes 0, and with no local photo it
        // jumps to 4.
        if (0 < account.m_portraitId && account.m_portraitId < DEFAULT_PHOTO_COUNT)
        {
            LoadDefaultPhoto(account.m_gender, account.m_portraitId);
        }
        else if (account.m_portraitId == 0)
        {
            m_photoTex.mainTexture = LoadPhotoFromLocal(account.m_photoName);
            if (null == m_photoTex.mainTexture)
            {
                account.m_portraitId = 4;
                LoadDefaultPhoto(account.m_gender, account.m_portraitId);
            }
        }
        else
        {
            account.m_portraitId = 4;
            LoadDefaultPhoto(account.m_gender, account.m_portraitId);
        }


    }

    /// <summary>
    /// 切换至下一个头像
    /// </summary>
    private void OnClickRight(GameObject go)
    {
        dLocalAccountList.AccountInfo account = dLocalAccountList.getInstance().getDefaultAccount();
        account.m_portraitId++;
        // After the increment, 1 to 4 show a default and 5 wraps to 0 for the custom photo, or on
        // to 1 if none is saved; any other value restarts at 1. For example, 4 becomes 5, then 0
        // when a photo exists.
        if (0 < account.m_portraitId && account.m_portraitId <= DEFAULT_PHOTO_COUNT)
        {
            LoadDefaultPhoto(account.m_gender, account.m_portraitId);
        }
        else if (account.m_portraitId == 5)
        {
            account.m_portraitId = 0;
            m_photoTex.mainTexture = LoadPhotoFromLocal(account.m_photoName);
            if (null == m_photoTex.mainTexture)
            {
                account.m_portraitId = 1;
                LoadDefaultPhoto(account.m_gender, account.m_portraitId);
            }
        }
        else
        {
            account.m_portraitId = 1;
            LoadDefaultPhoto(account.m_gender, account.m_portraitId);
        }
    }
}
