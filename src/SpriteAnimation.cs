using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a SpriteSequence on its Sprite at a frame rate, ending on the last frame.
/// </summary>
[AddComponentMenu("Sprite/Sprite Animation")]
[RequireComponent(typeof(Sprite))]
public class SpriteAnimation : MonoBehaviour {
	public SpriteSequence m_sequence;
	public float m_frameRate = 12f;

	/// <summary>
	/// Bumped by each Play, so an older run stops.
	/// </summary>
	protected int m_playId;

	public float Duration {
		get {
			return m_sequence.sprites.Length / m_frameRate;
		}
	}

	public void Play() {
		StartCoroutine(Animate(++m_playId));
	}

	protected IEnumerator Animate(int id) {
		Sprite sprite = GetComponent<Sprite>();
		SpriteUV[] frames = m_sequence.sprites;
		float duration = Duration;
		for (float t = 0f; ; t += Time.deltaTime) {
			sprite.SetSpriteUV(frames[Mathf.Min(Mathf.FloorToInt(t * m_frameRate), frames.Length - 1)]);
			if (t >= duration) {
				yield break;
			}
			yield return null;
			if (m_playId != id) {
				yield break;
			}
		}
	}
}
