using UnityEngine;

/// <summary>
/// Plays the current song in a dance scene, kept on the song clock (uTimer): the song starts as
/// soon as it is loaded, PauseMusic stops it and the clock (pause menu, end of the dance) and
/// PlayMusic goes on from the clock's time. dgUIMusicController is the song's title on the game panel.
/// </summary>
public class dgMusicController : MonoBehaviour
{
	public static dgMusicController sInstance = null;

	private AudioSource m_audio;
	private AudioClip m_clip = null;
	private bool m_isPaused = false;

	void Awake()
	{
		sInstance = this;
		m_audio = GetComponent<AudioSource>();
		if (m_audio == null)
		{
			m_audio = gameObject.AddComponent<AudioSource>();
		}
	}

	void Start()
	{
		Music music = GameData.instance.getMusicData(gStaticVarNew.instance.sMusicId);
		if (music == null)
		{
			Debug.LogWarning("dgMusicController: no music " + gStaticVarNew.instance.sMusicId);
			return;
		}
		music.GetMP3Content(OnMusicLoaded);
	}

	void OnMusicLoaded(AudioClip clip)
	{
		// The load may finish after the scene is gone, or fail.
		if (this == null || clip == null)
		{
			return;
		}
		m_clip = clip;
		m_audio.clip = clip;
		m_audio.loop = false;
		if (!m_isPaused)
		{
			PlayMusic();
		}
	}

	public void PauseMusic()
	{
		m_isPaused = true;
		if (uTimer.instance != null)
		{
			uTimer.instance.enabled = false;
		}
		if (m_clip != null)
		{
			m_audio.Stop();
		}
	}

	public void PlayMusic()
	{
		m_isPaused = false;
		if (uTimer.instance != null)
		{
			uTimer.instance.enabled = true;
		}
		if (m_clip == null)
		{
			return;
		}
		if (uTimer.instance != null)
		{
			m_audio.time = uTimer.instance.timer;
		}
		m_audio.Play();
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}
}
