/*
 * Pulses the object's scale once per music beat, up to m_scaleRate times m_originScale over 0.05 s
 * and then back.
 */
using UnityEngine;

public class mpHeartBeat : MonoBehaviour
{
	private int m_curBeat;
	public Vector3 m_originScale = Vector3.one;
	public float m_scaleRate = 1.1f;
	
	// Use this for initialization
	void Start ()
	{
		// Starts from the beat already in progress, so the first pulse waits for the next beat.
		m_curBeat = (int)(uTimer.instance.timer / rsDataLib.sInstance.beatTime);
	}
	
	// Update is called once per frame
	void Update ()
	{
		int beat = (int)(uTimer.instance.timer / rsDataLib.sInstance.beatTime);
		// If several beats pass in one frame, only one pulse plays.
		if (beat > m_curBeat)
		{
			m_curBeat = beat;

			TweenScale tween = TweenScale.Begin(gameObject, 0.05f, m_originScale * m_scaleRate);
			tween.callWhenFinished = "backToOrigin";
			tween.eventReceiver = gameObject;
		}
	}
	
	void backToOrigin()
	{
		TweenScale.Begin(gameObject, 0.05f, m_originScale);
	}
}
