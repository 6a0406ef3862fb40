using System;
using UnityEngine;

/// <summary>
/// Hands callbacks from worker threads (the socket threads of the HTTP client) over to the main
/// thread, where the engine and the game objects may be touched.
/// </summary>
public class CallbackUtil
{
	private static CallbackUtil sInstance = null;

	private CallbackUtil()
	{
	}

	public static void init()
	{
		if (sInstance == null)
		{
			sInstance = new CallbackUtil();
		}
	}

	public static CallbackUtil Instance
	{
		get
		{
			init();
			return sInstance;
		}
	}

	/// <summary>
	/// Calls callback(arg). With inMainThread the call is queued and runs on the main thread at the
	/// next frame; without it the callback runs at once on the calling thread.
	/// </summary>
	public void UnityCall<T>(Action<T> callback, bool inMainThread, T arg)
	{
		if (callback == null)
		{
			return;
		}
		if (inMainThread)
		{
			EngineHost.Post(delegate() { callback(arg); });
		}
		else
		{
			callback(arg);
		}
	}
}
