/*
 * Fades two black mask objects from opaque to transparent over a configured time, and plays a
 * camera animation named after the current background scene. Start reads the fade length from a
 * game define and turns it into a count of fixed-update steps. FixedUpdate lowers the masks' alpha
 * one step per call and deactivates both masks after the last step. Update keeps asking for the
 * scene name until the scene manager can supply one.
 */
using UnityEngine;

public class CameraAnimation : MonoBehaviour 
{
	private Animation m_CameraAnim;
	
	private string m_curSceneName;
	
	public GameObject m_DefMask;
	
	public GameObject m_UIMask;
	
	private int mUpdateTimes;
	
	private float mUpdateValue;
	
	private bool mStartUpdate;
	
	private int curTime;
	
	private float mDurationTime = 0.5f;

	void Start () 
	{
		m_CameraAnim = GetComponent<Animation>();
		m_curSceneName = string.Empty;
		
		mDurationTime = float.Parse( GameDefine.GetGameDefine(43) );
		
		// Steps are counted in 0.02 s units, so a 0.5 s fade gives 25 steps, each lowering alpha
		// by 1/25 = 0.04.
		mUpdateTimes = Mathf.RoundToInt(mDurationTime / 0.02f);
		mUpdateValue = 1.0f / mUpdateTimes;
		
		CheckSceneName();
		
		mStartUpdate = true;
	}	
	
	void Update()
	{
		if (m_curSceneName == string.Empty)
		{
			CheckSceneName();
		}
	}
	
	private void FixedUpdate()
	{
		UpdateMashAlpha();
	}
	
	void CheckSceneName()
	{
		if (dgSceneManager.sInstance == null)
		{
			return;
		}

		m_curSceneName = dgSceneManager.sInstance.GetBackGourndPrefabName();
		// Instantiated objects carry a "(Clone)" suffix; stripping it gives the bare prefab name
		// that the clip name is built from.
		m_curSceneName = m_curSceneName.Replace("(Clone)", string.Empty);
		
		PlayCameraAnimation();
	}
	
	
	void PlayCameraAnimation()
	{
		if (m_curSceneName == string.Empty)
		{
			return;
		}
		
		string AnimName = m_curSceneName + "_CameraAnimi";
		
		if (m_CameraAnim[AnimName] != null)
		{
			m_CameraAnim.Play(AnimName);		
		}
	}
	
	public void UpdateMaskAlpha()
	{
		
	}
	
	private void UpdateMashAlpha()
	{
		if (!mStartUpdate)
		{
			return;
		}
		
		curTime++;
		
		// Once the count reaches mUpdateTimes, both masks are switched off and the fade stops for
		// good, because mStartUpdate stays false.
		if (curTime >= mUpdateTimes)
		{
			m_DefMask.SetActiveRecursively(false);
			m_UIMask.SetActiveRecursively(false);
			curTime = 0;
			
			mStartUpdate = false;
		return;
		}	
		
		float value = 1 - curTime * mUpdateValue;
		Color tmpColor = new Color(0, 0, 0, value);
		
		m_DefMask.renderer.material.color = tmpColor;		
		m_UIMask.renderer.material.color = tmpColor;
		
	}
}
