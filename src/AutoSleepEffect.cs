/*
 * When delaySleep is called on a non-looping particle system, it deactivates this object and every
 * descendant once the system's duration has passed; looping systems are never scheduled.
 */
using UnityEngine;

public class AutoSleepEffect : MonoBehaviour 
{
	private ParticleSystem m_curParticle;
	
	public void delaySleep()
	{
		m_curParticle = gameObject.GetComponent<ParticleSystem>();
		
		float duration = m_curParticle.duration;
		
		if (m_curParticle.loop)
		{
			return;
		}
		
		Invoke("SleepParticle", duration);		
	}
	
	void SleepParticle()
	{
		Transform[] AllTransform = gameObject.GetComponentsInChildren<Transform>();
		
		foreach (Transform trans in AllTransform)
		{
			trans.gameObject.active = false;
		}
	}
}
