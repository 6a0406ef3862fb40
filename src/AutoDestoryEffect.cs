/*
 * Destroys this object immediately, not at the end of the frame, once the first child particle
 * system's duration has passed after Start.
 */
using UnityEngine;




/// <summary>
/// 自动删除特效
/// </summary>
public class AutoDestoryEffect :MonoBehaviour
{
    private ParticleSystem m_curParticleSystem;
	
	private float m_duration;

	void Start()
	{
		m_curParticleSystem = gameObject.GetComponentInChildren<ParticleSystem>();
		Invoke("AudoDestory", m_curParticleSystem.duration);
	}
	
	void AudoDestory()
	{
		DestroyImmediate(gameObject);
	}
}
