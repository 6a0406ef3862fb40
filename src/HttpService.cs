using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads one URL after another for the song files: reports the request's progress every frame
/// while it runs, then hands the finished request and the caller's param to the done callback.
/// (ASyncWWWLoader does the same without progress reports.)
/// </summary>
public class HttpService : MonoBehaviour
{
	private static HttpService sInstance = null;

	private void Awake()
	{
		sInstance = this;
	}

	public static HttpService Instance
	{
		get
		{
			if (sInstance == null)
			{
				GameObject gameObject = new GameObject("HttpService");
				gameObject.SetActive(true);
				sInstance = gameObject.AddComponent<HttpService>();
			}
			return sInstance;
		}
	}

	public void Load(string url, Action<WWW, object> onDone, Action<WWW> onProgress, object param)
	{
		StartCoroutine(load(url, onDone, onProgress, param));
	}

	private IEnumerator load(string url, Action<WWW, object> onDone, Action<WWW> onProgress, object param)
	{
		WWW www = new WWW(url);
		while (!www.isDone)
		{
			if (onProgress != null)
			{
				onProgress(www);
			}
			yield return null;
		}

		if (www.error != null)
		{
			Debug.LogWarning("HttpService: " + url + " " + www.error);
		}
		if (onProgress != null)
		{
			onProgress(www);
		}
		if (onDone != null)
		{
			onDone(www, param);
		}
	}
}
