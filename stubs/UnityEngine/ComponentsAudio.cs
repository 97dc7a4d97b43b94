// Stand-in for the Unity engine (not rebuilt here): audio clips and sources, particle emitters
// and particle systems. Nothing sounds or shows; a source plays for its clip's length and an
// emitter counts the particles it has alive.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float m_length;

		public float length {
			get { return m_length; }
		}

		// A clip of the given number of samples: its length is samples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_length = (float)lengthSamples / frequency;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		private AudioClip m_clip;
		private float m_volume = 1f;
		private float m_pitch = 1f;
		private bool m_loop;
		private bool m_playing;
		private float m_time;

		public AudioClip clip {
			get { return m_clip; }
			set { m_clip = value; }
		}

		public float volume {
			get { return m_volume; }
			set { m_volume = value; }
		}

		public float pitch {
			get { return m_pitch; }
			set { m_pitch = value; }
		}

		public bool loop {
			get { return m_loop; }
			set { m_loop = value; }
		}

		// Playing until the clip's length has passed; a looping source plays on until stopped.
		public bool isPlaying {
			get { return m_playing; }
		}

		// Starts the clip from the beginning; without a clip nothing plays.
		public void Play() {
			m_time = 0f;
			m_playing = m_clip != null;
		}

		public void Stop() {
			m_playing = false;
			m_time = 0f;
		}

		internal override void EngineAdvance(float deltaTime) {
			if (!m_playing) {
				return;
			}
			m_time += deltaTime;
			if (m_time >= m_clip.length) {
				if (m_loop && m_clip.length > 0f) {
					m_time = Mathf.Repeat(m_time, m_clip.length);
				} else if (!m_loop) {
					Stop();
				}
			}
		}
	}

	public class ParticleEmitter : Component
	{
		// Without settings a particle lives a second and an emitting emitter makes ten a second.
		private const float kLife = 1f;
		private const float kEmissionRate = 10f;

		private bool m_emit = true;
		// The time left to each particle alive.
		private List<float> m_particles = new List<float>();
		// The part of a particle owed by the steady emission.
		private float m_emissionDebt;

		public bool emit {
			get { return m_emit; }
			set { m_emit = value; }
		}

		public int particleCount {
			get { return m_particles.Count; }
		}

		// One burst: as many particles as a second of emission makes.
		public void Emit() {
			Emit((int)kEmissionRate);
		}

		public void Emit(int count) {
			for (int i = 0; i < count; i++) {
				m_particles.Add(kLife);
			}
		}

		internal override void EngineAdvance(float deltaTime) {
			for (int i = m_particles.Count - 1; i >= 0; i--) {
				m_particles[i] -= deltaTime;
				if (m_particles[i] <= 0f) {
					m_particles.RemoveAt(i);
				}
			}
			if (m_emit) {
				m_emissionDebt += deltaTime * kEmissionRate;
				int count = Mathf.FloorToInt(m_emissionDebt);
				m_emissionDebt -= count;
				Emit(count);
			} else {
				m_emissionDebt = 0f;
			}
		}
	}

	public class ParticleSystem : Component
	{
		private bool m_enableEmission = true;

		public bool enableEmission {
			get { return m_enableEmission; }
			set { m_enableEmission = value; }
		}
	}
}
