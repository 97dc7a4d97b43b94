using UnityEngine;
using System.Collections;

/// <summary>
/// The sound and effect that mark a finished puzzle. Go() plays them on the scene's fanfare, or
/// on one made when first needed, and finishes when its time is up.
/// </summary>
[AddComponentMenu("Effects/Completion Fanfare")]
public class CompletionFanfare : MonoBehaviour {
	public AudioClip m_sound;
	public ParticleEmitter m_effect;
	public float m_duration = 1.5f;

	protected static CompletionFanfare s_instance;

	public static Coroutine Go() {
		if (s_instance == null) {
			s_instance = new GameObject("Completion Fanfare").AddComponent<CompletionFanfare>();
		}
		return s_instance.StartCoroutine(s_instance.Play());
	}

	protected void Awake() {
		if (s_instance == null) {
			s_instance = this;
		}
	}

	protected IEnumerator Play() {
		AudioManager.PlaySFX(m_sound);
		if (m_effect) {
			m_effect.Emit();
		}
		yield return new WaitForSeconds(m_duration);
	}
}
