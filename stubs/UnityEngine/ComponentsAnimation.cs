// Stand-in for the Unity engine (not rebuilt here): Animation, AnimationState and AnimationClip.
// Nothing is posed; the states keep their time, weight and enabled flag as Unity's would, and
// an enabled state's time runs on each frame until it reaches its clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		private float m_length;

		// Set by the host or a test: the stand-in has no curves to measure.
		public float length {
			get { return m_length; }
			set { m_length = value; }
		}
	}

	public class AnimationState
	{
		private string m_name;
		private AnimationClip m_clip;
		private bool m_enabled;
		private float m_weight;
		private float m_time;
		// A Blend in progress: the weight moves to m_fadeTarget at m_fadeRate a second.
		private float m_fadeTarget;
		private float m_fadeRate;

		internal AnimationState(AnimationClip clip, string name) {
			m_clip = clip;
			m_name = name;
		}

		internal AnimationState(AnimationState original) {
			m_name = original.m_name;
			m_clip = original.m_clip;
			m_enabled = original.m_enabled;
			m_weight = original.m_weight;
			m_time = original.m_time;
			m_fadeTarget = original.m_fadeTarget;
			m_fadeRate = original.m_fadeRate;
		}

		public string name {
			get { return m_name; }
		}

		public bool enabled {
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public float weight {
			get { return m_weight; }
			set {
				m_weight = value;
				m_fadeRate = 0f;
			}
		}

		public float time {
			get { return m_time; }
			set { m_time = value; }
		}

		public float length {
			get { return m_clip.length; }
		}

		public float normalizedTime {
			get { return (length > 0f) ? m_time / length : 0f; }
			set { m_time = value * length; }
		}

		// Played and not yet at the end of its clip.
		internal bool EngineHasTimeLeft {
			get { return m_enabled && m_time < length; }
		}

		internal void EngineFade(float target, float fadeLength) {
			m_fadeTarget = target;
			if (fadeLength > 0f) {
				m_fadeRate = Mathf.Abs(target - m_weight) / fadeLength;
			} else {
				m_weight = target;
				m_fadeRate = 0f;
			}
		}

		internal void EngineAdvance(float deltaTime) {
			if (m_fadeRate > 0f) {
				m_weight = Mathf.MoveTowards(m_weight, m_fadeTarget, m_fadeRate * deltaTime);
				if (m_weight == m_fadeTarget) {
					m_fadeRate = 0f;
				}
			}
			if (m_enabled) {
				m_time = Mathf.Min(m_time + deltaTime, length);
			}
		}
	}

	public class Animation : Behaviour
	{
		private AnimationClip m_clip;
		private List<AnimationState> m_states = new List<AnimationState>();

		// The default clip. Setting it also lists it among the animation's states, as the editor
		// does for the default clip.
		public AnimationClip clip {
			get { return m_clip; }
			set {
				m_clip = value;
				if (value != null && this[value.name] == null) {
					AddClip(value, value.name);
				}
			}
		}

		// The state of that name, null when no clip has it.
		public AnimationState this[string name] {
			get {
				for (int i = 0; i < m_states.Count; i++) {
					if (m_states[i].name == name) {
						return m_states[i];
					}
				}
				return null;
			}
		}

		// True while a played state still has time left.
		public bool isPlaying {
			get {
				for (int i = 0; i < m_states.Count; i++) {
					if (m_states[i].EngineHasTimeLeft) {
						return true;
					}
				}
				return false;
			}
		}

		// For the host: what the editor's list of animations holds. A name already there is replaced.
		public void AddClip(AnimationClip clip, string newName) {
			AnimationState old = this[newName];
			if (old != null) {
				m_states.Remove(old);
			}
			m_states.Add(new AnimationState(clip, newName));
		}

		public bool Play() {
			if (m_clip == null) {
				return false;
			}
			return Play(m_clip.name);
		}

		// Stops every other state and plays this one at full weight; a state that is not playing,
		// or has reached its end, starts again from the beginning.
		public bool Play(string animation) {
			AnimationState state = this[animation];
			if (state == null) {
				return false;
			}
			for (int i = 0; i < m_states.Count; i++) {
				if (m_states[i] != state) {
					m_states[i].enabled = false;
					m_states[i].time = 0f;
				}
			}
			if (!state.EngineHasTimeLeft) {
				state.time = 0f;
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void Stop() {
			for (int i = 0; i < m_states.Count; i++) {
				m_states[i].enabled = false;
				m_states[i].time = 0f;
			}
		}

		public void Stop(string name) {
			AnimationState state = this[name];
			if (state != null) {
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Rewind() {
			for (int i = 0; i < m_states.Count; i++) {
				m_states[i].time = 0f;
			}
		}

		// Poses the object at the states' current times: nothing is posed here.
		public void Sample() {
		}

		// Plays the state without touching the others, its weight moving to the target over
		// fadeLength seconds.
		public void Blend(string animation, float targetWeight, float fadeLength) {
			AnimationState state = this[animation];
			if (state == null) {
				return;
			}
			state.enabled = true;
			state.EngineFade(targetWeight, fadeLength);
		}

		internal override void EngineAdvance(float deltaTime) {
			if (!enabled) {
				return;
			}
			for (int i = 0; i < m_states.Count; i++) {
				m_states[i].EngineAdvance(deltaTime);
			}
		}

		// A copied Animation gets states of its own.
		internal override void EngineCopyFrom(Component original) {
			List<AnimationState> originalStates = ((Animation)original).m_states;
			List<AnimationState> states = new List<AnimationState>();
			for (int i = 0; i < originalStates.Count; i++) {
				states.Add(new AnimationState(originalStates[i]));
			}
			m_states = states;
		}
	}
}
