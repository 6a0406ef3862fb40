/*
 * Spawns a particle effect as a child on Awake, then destroys this object once the particle system
 * is no longer alive.
 */
using UnityEngine;

public class rsBoomController : MonoBehaviour {

	public GameObject m_prefab_particleSystem;

	ParticleSystem m_particleSystem;
	// Use this for initialization
	void Awake () {
		GameObject go = (GameObject)Instantiate(m_prefab_particleSystem);
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		m_particleSystem = go.GetComponentInChildren<ParticleSystem>();
	}

	void Update () {
		if(!m_particleSystem.IsAlive())
		{
			enabled = false;
			Destroy(gameObject);
		}
	}
}
