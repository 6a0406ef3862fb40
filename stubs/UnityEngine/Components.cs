// Stand-in for the Unity engine: colliders, character controller, rigidbody, audio source and particle system (placeholders that keep their settings; no physics, sound or particles).
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_enabled = true;
		[SerializeField] bool m_isTrigger;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_center;
		[SerializeField] Vector3 m_size = Vector3.one;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }
	}

	// Moves its transform by the motion asked for: there is nothing to collide with but the ground,
	// the plane y = 0, which it does not sink below (so it stays grounded).
	public class CharacterController : Collider
	{
		[SerializeField] Vector3 m_center;
		[SerializeField] float m_height = 2f;
		[SerializeField] float m_radius = 0.5f;
		[SerializeField] float m_slopeLimit = 45f;
		[SerializeField] float m_stepOffset = 0.3f;
		[SerializeField] bool m_detectCollisions = true;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float slopeLimit { get { return m_slopeLimit; } set { m_slopeLimit = value; } }
		public float stepOffset { get { return m_stepOffset; } set { m_stepOffset = value; } }
		public bool detectCollisions { get { return m_detectCollisions; } set { m_detectCollisions = value; } }
		public bool isGrounded { get { return true; } }

		public void Move(Vector3 motion)
		{
			Vector3 position = transform.position + motion;
			if (position.y < 0f && motion.y < 0f)
				position.y = Mathf.Min(0f, transform.position.y);
			transform.position = position;
		}
	}

	public class Rigidbody : Component
	{
		[SerializeField] bool m_freezeRotation;
		[SerializeField] bool m_isKinematic;

		public bool freezeRotation { get { return m_freezeRotation; } set { m_freezeRotation = value; } }
		public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
	}

	// Play marks the source playing (when it has a clip) until Stop or Pause; time is plain data.
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_clip;
		[SerializeField] bool m_loop;
		[SerializeField] float m_volume = 1f;
		[SerializeField] float m_pitch = 1f;
		[SerializeField] bool m_mute;
		[System.NonSerialized] float m_time;
		[System.NonSerialized] bool m_isPlaying;

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_pitch; } set { m_pitch = value; } }
		public bool mute { get { return m_mute; } set { m_mute = value; } }
		public float time { get { return m_time; } set { m_time = value; } }
		public bool isPlaying { get { return m_isPlaying; } }

		public void Play()
		{
			m_isPlaying = m_clip != null;
		}

		public void Stop()
		{
			m_isPlaying = false;
			m_time = 0f;
		}

		public void Pause()
		{
			m_isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	// Plays from the time it is first looked at (play on awake) or from Play; a system that does
	// not loop is alive for duration seconds of game time.
	public class ParticleSystem : Component
	{
		[SerializeField] float m_duration = 1f;
		[SerializeField] bool m_loop = true;
		[SerializeField] float m_startSize = 1f;
		[SerializeField] bool m_playOnAwake = true;
		// Play state is not copied by Instantiate: a copy starts afresh.
		[System.NonSerialized] bool m_started;
		[System.NonSerialized] bool m_playing;
		[System.NonSerialized] bool m_paused;
		[System.NonSerialized] float m_clock;      // game time the system (re)started
		[System.NonSerialized] float m_elapsed;    // play time when paused

		public float duration { get { return m_duration; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public float startSize { get { return m_startSize; } set { m_startSize = value; } }
		public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }

		void Wake()
		{
			if (m_started)
				return;
			m_started = true;
			if (m_playOnAwake)
				Begin();
		}

		void Begin()
		{
			m_started = true;
			m_playing = true;
			m_paused = false;
			m_clock = Time.time;
		}

		bool Finished { get { return !m_loop && Time.time - m_clock >= m_duration; } }

		public bool isPlaying { get { Wake(); return m_playing && !m_paused && !Finished; } }
		public bool isPaused { get { Wake(); return m_paused; } }
		public bool isStopped { get { Wake(); return !m_playing || (!m_paused && Finished); } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			Wake();
			if (m_paused)
			{
				m_paused = false;
				m_clock = Time.time - m_elapsed;
			}
			else if (!isPlaying)
				Begin();
			if (withChildren)
				foreach (ParticleSystem child in Children())
					child.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_started = true;
			m_playing = false;
			m_paused = false;
			if (withChildren)
				foreach (ParticleSystem child in Children())
					child.Stop(false);
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			Wake();
			if (m_playing && !m_paused)
			{
				m_paused = true;
				m_elapsed = Time.time - m_clock;
			}
			if (withChildren)
				foreach (ParticleSystem child in Children())
					child.Pause(false);
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
		}

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			Wake();
			if (m_playing && (m_paused || !Finished))
				return true;
			if (withChildren)
				foreach (ParticleSystem child in Children())
					if (child.IsAlive(false))
						return true;
			return false;
		}

		System.Collections.Generic.IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
				if (ps != this)
					yield return ps;
		}
	}
}
