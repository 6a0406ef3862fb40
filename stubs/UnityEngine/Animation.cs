// Stand-in for the Unity engine: legacy Animation, AnimationState and AnimationClip. Nothing is sampled; a playing state's time runs on the game clock.
using System.Collections.Generic;

namespace UnityEngine
{
	public class TrackedReference
	{
		protected TrackedReference()
		{
		}
	}

	public class Motion : Object
	{
	}

	public class AnimationClip : Motion
	{
		[SerializeField] float m_length;
		[SerializeField] WrapMode m_wrapMode = WrapMode.Default;

		public float length { get { return m_length; } internal set { m_length = value; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }
	}

	// One clip of an Animation. While enabled (playing) its time runs at speed on the game clock;
	// a Once (or Clamp) state stops at its end and rewinds, the other modes run on.
	public class AnimationState : TrackedReference
	{
		internal Animation m_animation;
		string m_name;
		AnimationClip m_clip;
		WrapMode m_wrapMode = WrapMode.Default;
		int m_layer;
		float m_speed = 1f;
		float m_weight;
		bool m_enabled;
		float m_time;       // the state's time at game time m_clock
		float m_clock;
		readonly List<Transform> m_mixingTransforms = new List<Transform>();

		internal AnimationState(Animation animation, string name, AnimationClip clip)
		{
			m_animation = animation;
			m_name = name;
			m_clip = clip;
		}

		// A state of another Animation with the same clip and settings, not playing.
		internal AnimationState(Animation animation, AnimationState source) : this(animation, source.m_name, source.m_clip)
		{
			m_wrapMode = source.m_wrapMode;
			m_layer = source.m_layer;
			m_speed = source.m_speed;
		}

		public string name { get { return m_name; } set { m_name = value; } }
		public AnimationClip clip { get { return m_clip; } }

		// The clip's length, or one second for a clip of unknown length.
		public float length { get { return m_clip != null && m_clip.length > 0f ? m_clip.length : 1f; } }

		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }
		public int layer { get { return m_layer; } set { m_layer = value; } }
		public float weight { get { return m_weight; } set { m_weight = value; } }

		public float speed
		{
			get { return m_speed; }
			set { Stamp(time); m_speed = value; }
		}

		public float time
		{
			get
			{
				Advance();
				return m_enabled ? m_time + (Time.time - m_clock) * m_speed : m_time;
			}
			set { Stamp(value); }
		}

		public float normalizedTime
		{
			get { return time / length; }
			set { time = value * length; }
		}

		public bool enabled
		{
			get { Advance(); return m_enabled; }
			set
			{
				float t = time;
				m_enabled = value;
				Stamp(t);
			}
		}

		public void AddMixingTransform(Transform mix) { AddMixingTransform(mix, true); }

		public void AddMixingTransform(Transform mix, bool recursive)
		{
			if (!m_mixingTransforms.Contains(mix))
				m_mixingTransforms.Add(mix);
		}

		internal void Rewind() { Stamp(0f); }

		internal WrapMode EffectiveWrapMode
		{
			get
			{
				if (m_wrapMode != WrapMode.Default) return m_wrapMode;
				if (m_animation != null && m_animation.wrapMode != WrapMode.Default) return m_animation.wrapMode;
				if (m_clip != null && m_clip.wrapMode != WrapMode.Default) return m_clip.wrapMode;
				return WrapMode.Once;
			}
		}

		void Stamp(float t)
		{
			m_time = t;
			m_clock = Time.time;
		}

		// A Once state that has run past its end stops and rewinds.
		void Advance()
		{
			if (!m_enabled || EffectiveWrapMode != WrapMode.Once)
				return;
			float t = m_time + (Time.time - m_clock) * m_speed;
			if (t >= length || t < 0f)
			{
				m_enabled = false;
				Stamp(0f);
			}
		}
	}

	// States are made on demand: this[name] of an unknown name adds a state for a clip of that
	// name (one second long), so a clip the game names always exists.
	public class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_clip;
		[SerializeField] WrapMode m_wrapMode = WrapMode.Default;
		List<AnimationState> m_states;

		public AnimationClip clip { get { return m_clip; } set { m_clip = value; } }
		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }

		// The state list of this component; a copy made by Instantiate gets its own.
		List<AnimationState> States
		{
			get
			{
				if (m_states == null)
				{
					m_states = new List<AnimationState>();
				}
				else if (m_states.Count > 0 && m_states[0].m_animation != this)
				{
					List<AnimationState> own = new List<AnimationState>();
					foreach (AnimationState s in m_states)
						own.Add(new AnimationState(this, s));
					m_states = own;
				}
				return m_states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				if (name == null)
					return null;
				AnimationState state = Find(name);
				if (state == null)
				{
					AnimationClip clip = m_clip != null && m_clip.name == name ? m_clip : NewClip(name);
					state = new AnimationState(this, name, clip);
					States.Add(state);
				}
				return state;
			}
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in States)
				if (s.name == name)
					return s;
			return null;
		}

		static AnimationClip NewClip(string name)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			return clip;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = name == null ? null : Find(name);
			return state != null && state.enabled;
		}

		// Plays the default clip; false when there is none.
		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			if (m_clip == null)
				return false;
			return Play(m_clip.name, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		// A state already playing goes on without rewinding.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState s in States)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer) && s.enabled)
				{
					s.enabled = false;
					s.Rewind();
				}
			if (!state.enabled)
			{
				state.Rewind();
				state.enabled = true;
			}
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.Rewind();
			}
		}

		public void Stop(string name)
		{
			AnimationState state = name == null ? null : Find(name);
			if (state != null)
			{
				state.enabled = false;
				state.Rewind();
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = Find(newName);
			if (old != null)
				States.Remove(old);
			States.Add(new AnimationState(this, newName, clip != null ? clip : NewClip(newName)));
		}

		public void RemoveClip(AnimationClip clip)
		{
			States.RemoveAll(s => s.clip == clip);
		}

		public void RemoveClip(string clipName)
		{
			States.RemoveAll(s => s.name == clipName);
		}

		// The clip of an existing state, else null.
		public AnimationClip GetClip(string name)
		{
			AnimationState state = name == null ? null : Find(name);
			return state != null ? state.clip : null;
		}

		public int GetClipCount()
		{
			return States.Count;
		}
	}
}
