using System;
using System.IO;
using UnityEngine;
using Native;

/// <summary>
/// Pictures: picking one from the device's album or camera, uploading it, and filling UI textures
/// with head pictures and item icons.
/// </summary>
public class PictureUtil : MonoBehaviour
{
	// Resources folder of the item icon textures, named by the items' icon names.
	public static string ITEM_ICON_PATH = "ItemIcons/";

	private static PictureUtil sInstance = null;

	private Action<string> m_onPicturePicked;

	public static PictureUtil Instance
	{
		get
		{
			if (sInstance == null)
			{
				GameObject gameObject = new GameObject("PictureUtil");
				DontDestroyOnLoad(gameObject);
				sInstance = gameObject.AddComponent<PictureUtil>();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// Opens the device's photo picker (album or camera; a head picture is cropped square). When the
	/// user picks a picture the callback gets its file path; when nothing is picked it is not called.
	/// </summary>
	public void GetPictureFromDevice(Action<string> onPicturePicked, bool fromAlbum, bool isHeadPicture = false)
	{
		m_onPicturePicked = onPicturePicked;
		NativePlugins.PickPhoto(gameObject, "OnPicturePicked", fromAlbum, isHeadPicture);
	}

	// The native picker's answer.
	private void OnPicturePicked(string path)
	{
		Action<string> callback = m_onPicturePicked;
		m_onPicturePicked = null;
		if (callback != null && !string.IsNullOrEmpty(path))
		{
			callback(path);
		}
	}

	/// <summary>
	/// Shows a user's head picture in the texture, the way the player's own portrait is shown: the
	/// saved photo or the built-in portrait at once, then the picture from the server.
	/// </summary>
	public void SetUserHeadPicture(string uid, UITexture texture, byte sex, int iconId)
	{
		PortraitController portrait = texture.GetComponent<PortraitController>();
		if (null == portrait)
		{
			portrait = texture.gameObject.AddComponent<PortraitController>();
		}
		portrait.m_photoTex = texture;
		portrait.loadPortraitWithId(uint.Parse(uid), sex, iconId);
	}

	/// <summary>
	/// Shows an item's icon in the texture. The first argument is not used; callers pass "0".
	/// </summary>
	public void SetMallItemIcon(string uid, UITexture texture, string iconName)
	{
		Texture2D icon = ResManager.Load(ITEM_ICON_PATH + iconName) as Texture2D;
		if (null == icon)
		{
			Debug.LogWarning("PictureUtil: no icon " + iconName);
			return;
		}
		texture.mainTexture = icon;
	}

	/// <summary>
	/// Uploads a picture file for the user, as a head picture (isIcon) or an album photo. The
	/// callback gets the finished request; an album upload answers JSON {"fileId": ...}.
	/// </summary>
	public void UploadPictureToServer(string path, string uid, bool isIcon, ASyncWWWLoader.LoadFinishDelegate callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("uid", uid);
		form.AddBinaryData("file", File.ReadAllBytes(path), uid + ".jpg", "image/jpeg");

		string url = AppInfo.ExtAppServer + "app/index.php?c=res&a=uploadImage&isIcon=" + (isIcon ? "true" : "false");
		ASyncWWWLoader.Instance.Load(url, form, callback);
	}

	/// <summary>
	/// The picture in a local file as a texture, or null when the file is missing or no picture.
	/// </summary>
	public Texture2D LoadPictureFromLocal(string filePath)
	{
		if (!File.Exists(filePath))
		{
			return null;
		}
		Texture2D texture = new Texture2D(1, 1);
		if (!texture.LoadImage(File.ReadAllBytes(filePath)))
		{
			return null;
		}
		return texture;
	}
}
