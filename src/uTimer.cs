using UnityEngine;

/// <summary>
/// The song clock of a dance scene: seconds since the scene's dance began, which the charts'
/// note, section and event times are compared with. It runs on scaled game time while the song
/// plays: dgMusicController.PauseMusic (the pause menu, the dance's end) stops it, so a timeline
/// does not go on after a game over; instance is null outside a dance scene.
/// </summary>
public class uTimer : MonoBehaviour
{
	public static uTimer instance = null;

	public float timer = 0f;

	void Awake()
	{
		instance = this;
		timer = 0f;
	}

	void Update()
	{
		timer += Time.deltaTime;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
