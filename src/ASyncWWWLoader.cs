/*
 * Lets callers that ask for the same key share one WWW download and passes the finished object to
 * each of them. Load starts a coroutine that waits one frame. It then returns a cached versioned
 * hit directly, or registers a WWWRequest in mWWWMap under the URL, or under URL plus version.
 * Update polls every registered request each frame and, once it is done, calls its queued
 * callbacks in order with their matching params before dropping the entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// Include the namespaces
using Zentanex.Unity.Communication.Client;
using Zentanex.Unity.Communication.Client.Models;

public class ASyncWWWLoader : MonoBehaviour {

	private Dictionary<string, WWWRequest> mWWWMap = new Dictionary<string, WWWRequest>();

	public delegate void LoadFinishDelegate(WWW wwwObj, object param);

	private static ASyncWWWLoader sInstance = null;
	
	private void Awake()
	{
		sInstance = this;
	}
	
	/// <summary>
	/// 取得單例
	/// </summary>
	/// <value>The instance.</value>
	public static ASyncWWWLoader Instance
	{
		get{
			if(sInstance == null)
			{
				GameObject gameObject = new GameObject();
				gameObject.SetActive(true);
				sInstance = gameObject.AddComponent<ASyncWWWLoader>();
			}
			return sInstance;
		}
	}
	

	// Use this for initialization
	private void Start () {
	}

	public void Load(string url, LoadFinishDelegate callback, object param, int version = -1)
	{
		// Only a positive version takes the cache path; 0 and the default -1 both load from the
		// network without caching.
		if (version > 0)
		{
			StartCoroutine(loadFromCache(url, callback, version, param));
		}
		else
		{
			StartCoroutine(loadFromRemote(url, callback, param));
		}
	}

	public void Load(string url, LoadFinishDelegate callback)
	{
		Load(url, callback, null);
	}

	public void Load(string url, WWWForm form, LoadFinishDelegate callback)
	{
		StartCoroutine(loadFromRemote(url, callback, null, form));
	}

	#region Load apis
	private System.Collections.IEnumerator loadFromCache(string url, LoadFinishDelegate callback, int version, object param = null)
	{
		yield return 1;
		if (Caching.IsVersionCached(url, version))
		{
			// A cached hit waits for its WWW object to finish and then calls back. It is
			// not tracked in mWWWMap.
			WWW www=  WWW.LoadFromCacheOrDownload(url, version);
			yield return www;
			callback(www, param);
		}
		else
		{
			// The key joins URL and version as text, so "a.bundle" at version 3 is stored as
			// "a.bundle3", apart from a remote load of the same URL.
			if (mWWWMap.ContainsKey(url+version))
			{
				// A joining caller appends its callback to the multicast delegate and its param to
				// the list in the same order, which is how Update pairs them by position.
				mWWWMap[url+version].callbacks += callback;
				mWWWMap[url+version].callbackParmas.Add(param);
			}
			else
			{
				mWWWMap.Add(url+version, new WWWRequest(url, callback, version, param));
			}
		}
	}
	
	private System.Collections.IEnumerator loadFromRemote(string url, LoadFinishDelegate callback, object param = null, WWWForm form = null)
	{
		yield return 1;
		// A second remote load of a URL already in flight joins the first request, so its form, if
		// any, is not sent.
		if (mWWWMap.ContainsKey(url))
		{
			mWWWMap[url].callbacks += callback;
			mWWWMap[url].callbackParmas.Add(param);
		}
		else
		{
			mWWWMap.Add(url, new WWWRequest(url, callback, -1, param, form));
		}
	}
	#endregion

	// Update is called once per frame
	void Update () {
		List<string> removeKeys = null;

		foreach(KeyValuePair<string, WWWRequest> kp in mWWWMap)
		{
			var request = kp.Value;
			if (request.wwwObject.isDone)
			{
				LoadFinishDelegate callbacks = request.callbacks;
				// Each pass takes the first delegate of the local copy and pairs it with
				// callbackParmas[0]. It is removed before invoking, so a throwing callback cannot
				// be picked again. With callers A(p1) then B(p2), A gets p1, p1 is dropped, then B
				// gets p2.
				while (callbacks != null && callbacks.GetInvocationList().GetLength(0) > 0)
				{
					LoadFinishDelegate curDelegate = (LoadFinishDelegate)(callbacks.GetInvocationList()[0]);

					if (request.wwwObject.error != null)
					{
						Debug.LogWarning(request.wwwObject.error);
					}

					try
					{
						callbacks -= curDelegate;
						curDelegate(request.wwwObject, request.callbackParmas[0]);
					}
					catch (Exception exception)
					{
						Debug.LogError(exception);
					}
					
					if (request.callbackParmas.Count > 0)
					{
						request.callbackParmas.RemoveAt(0);
					}
				}

				// Finished keys are collected and removed after the loop, since removing from a
				// Dictionary while enumerating it throws.
				if (removeKeys == null)
				{
					removeKeys = new List<string>();
				}
				removeKeys.Add(kp.Key);
			}
		}

		if (removeKeys != null)
		{
			for (int i = 0; i < removeKeys.Count; i++)
			{
				mWWWMap.Remove(removeKeys[i]);
			}
			removeKeys.Clear();
			removeKeys = null;
		}
	}	

	public class WWWRequest
	{
		public string requestURl;
		public LoadFinishDelegate callbacks;
		public WWW wwwObject;
		public WWWForm form;
		public List<object> callbackParmas = new List<object>();
		
		public WWWRequest(string url, LoadFinishDelegate callback, int version = -1, object param = null, WWWForm form = null)
		{
			this.requestURl = url;
			this.callbacks = new LoadFinishDelegate(callback);
			
			if (version > 0)
			{
				wwwObject = WWW.LoadFromCacheOrDownload(url, version);
			}
			else
			{
				if (form != null)
				{
					wwwObject = new WWW(url, form);
				}
				else
				{
					wwwObject = new WWW(url);
				}
			}
			this.callbackParmas.Add(param);
		}
	}
}
