using UnityEngine;

/// <summary>
/// A handle for one request to play music or ambience on an AudioManager channel.
/// </summary>
public class AudioRequest {
	public readonly AudioClip m_clip;
	public readonly int m_priority;

	public AudioRequest(AudioClip clip, int priority) {
		m_clip = clip;
		m_priority = priority;
	}
}
