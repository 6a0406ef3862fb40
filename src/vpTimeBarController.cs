/*
 * Moves a circle along a time bar so that its offset from a fixed line shows timing against the
 * current section group. Each frame the circle's x is the line's x plus the bar's free span times
 * the time since the group's first section, divided by the length of one sweep. Once it passes
 * half the span it wraps back by one span. getDisFromTarget exposes that offset for grading.
 */
using UnityEngine;

public class vpTimeBarController : MonoBehaviour
{
	public static vpTimeBarController sInstance = null;
	public UISprite m_time_bar;
	public UISprite m_time_circle;
	public UISprite m_time_line;
	private float bites = 4; 
	private float bitetime = 60;

	void Awake()
	{
		sInstance = this;
	}

	void Update()
	{
		UpdatekVisualPadModel();
	}

	public void setEnable( bool isEnabled )
	{
		gameObject.SetActiveRecursively( isEnabled );
	}
	
	public float getDisFromTarget()
	{
		return m_time_circle.transform.localPosition.x - m_time_line.transform.localPosition.x;
	}
	
	//---------------------视觉化版本-------------------------------
	public void UpdatekVisualPadModel()
	{
		vpGestureLibrary lib = vpGestureLibrary.getInstance();
		
		// Rounds the current section index down to a multiple of sMusicSpRoud, so index 7 with 4
		// gives 4. sMusicSpRoud must be nonzero.
		int index = lib.m_curIndex / gStaticVarNew.instance.sMusicSpRoud * gStaticVarNew.instance.sMusicSpRoud;
		
		if (lib.m_secList.Count == 0) return;
		
		float startTime =  ((vpSection)lib.m_secList[index]).m_time;
		// Sweep length in seconds: for example 4 * 60 / 120 BPM = 2 s.
		float cost = gStaticVarNew.instance.sMusicBite * gStaticVarNew.instance.sMusicBiteTime / gStaticVarNew.instance.sMusicBPM;
		float delta_x = ( m_time_bar.transform.localScale.x - m_time_circle.transform.localScale.x ) * ( uTimer.instance.timer - startTime ) / cost;
		float targetPosx = m_time_line.transform.localPosition.x + delta_x;

		// Past the right half of the span, the position wraps back left by one full span.
		if( targetPosx > ( m_time_bar.transform.localScale.x - m_time_circle.transform.localScale.x ) / 2 )
		{
			targetPosx -= m_time_bar.transform.localScale.x - m_time_circle.transform.localScale.x;
		}
		
		Vector3 pos = m_time_circle.transform.localPosition;
		pos.x = targetPosx;
		m_time_circle.transform.localPosition = pos;
	}

	//---------------------视觉化版本结束-------------------------------
}
