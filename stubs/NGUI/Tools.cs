// Stand-in for the NGUI plug-in: the UI camera and the helper functions (UICamera, NGUITools).
using System.Collections.Generic;
using UnityEngine;

// Sits on the UI root. It dispatches no input itself (the host sends OnPress/OnClick to objects);
// it answers Raycast for the game through EngineHost.RaycastHook, with a ray from the screen point
// through the camera on its object, while it and that camera are enabled.
public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	static readonly List<UICamera> sList = new List<UICamera>();

	void OnEnable()
	{
		if (!sList.Contains(this))
			sList.Add(this);
	}

	void OnDisable()
	{
		sList.Remove(this);
	}

	void OnDestroy()
	{
		sList.Remove(this);
	}

	// The first hit over the enabled UI cameras; false when nothing is hit or no hook is set.
	public static bool Raycast(Vector3 inPos, ref RaycastHit hit)
	{
		System.Func<Ray, RaycastHit?> hook = EngineHost.RaycastHook;
		if (hook == null)
			return false;
		sList.RemoveAll(c => c == null);
		foreach (UICamera uc in sList.ToArray())
		{
			if (uc == null || !uc.enabled || !NGUITools.GetActive(uc.gameObject))
				continue;
			Camera cam = uc.camera;
			Ray ray;
			if (cam != null)
			{
				if (!cam.enabled)
					continue;
				ray = cam.ScreenPointToRay(inPos);
			}
			else
			{
				ray = new Ray(new Vector3(inPos.x, inPos.y, 0f), Vector3.forward);
			}
			RaycastHit? answer = hook(ray);
			if (answer.HasValue)
			{
				hit = answer.Value;
				return true;
			}
		}
		return false;
	}

	public static bool Raycast(Vector2 inPos, ref RaycastHit hit)
	{
		return Raycast(new Vector3(inPos.x, inPos.y, 0f), ref hit);
	}
}

public static class NGUITools
{
	static GameObject sHolder;
	static AudioSource sAudio;

	// An inactive object kept across scenes that holds what NGUI needs for itself (the sound
	// source, the default font); remade after it is destroyed.
	internal static GameObject HiddenHolder()
	{
		if (sHolder == null)
		{
			sHolder = new GameObject("_NGUI");
			Object.DontDestroyOnLoad(sHolder);
			sHolder.SetActive(false);
		}
		return sHolder;
	}

	public static AudioSource PlaySound(AudioClip clip)
	{
		return PlaySound(clip, 1f, 1f);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		return PlaySound(clip, volume, 1f);
	}

	// No sound is made: the shared placeholder source is given the clip and asked to play it.
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume < 0.01f)
			return null;
		if (sAudio == null)
		{
			GameObject holder = HiddenHolder();
			sAudio = holder.GetComponent<AudioSource>();
			if (sAudio == null)
				sAudio = holder.AddComponent<AudioSource>();
		}
		sAudio.clip = clip;
		sAudio.volume = volume;
		sAudio.pitch = pitch;
		sAudio.Play();
		return sAudio;
	}

	// The first component of that type on the object or one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
			return null;
		Transform t = go.transform;
		while (t != null)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
				return comp;
			t = t.parent;
		}
		return null;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	// The layer of the object and everything below it.
	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null)
			return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			SetLayer(t.GetChild(i).gameObject, layer);
	}
}
