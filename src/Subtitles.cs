using UnityEngine;

/// <summary>
/// Plays voice lines and shows their subtitle until their duration has passed. One instance does
/// the drawing: the scene's own, or one made when first needed.
/// </summary>
[AddComponentMenu("GUI/Subtitles")]
public class Subtitles : MonoBehaviour {
	const float kHeight = 80f;

	protected static Subtitles s_instance;

	protected SubtitledAudio m_subtitle;
	protected float m_endTime;

	public static bool IsPlaying {
		get {
			return s_instance != null && Time.time < s_instance.m_endTime;
		}
	}

	/// <summary>
	/// Plays the line's clip at the voice volume and shows its text; null plays nothing.
	/// </summary>
	public static void PlaySubtitle(SubtitledAudio subtitle) {
		if (subtitle == null) {
			return;
		}
		if (s_instance == null) {
			s_instance = new GameObject("Subtitles").AddComponent<Subtitles>();
		}
		s_instance.m_subtitle = subtitle;
		s_instance.m_endTime = Time.time + subtitle.Duration();
		AudioSource source = AudioManager.PlaySFX(subtitle.clip);
		if (source != null) {
			source.volume = AudioManager.VoiceVolume;
		}
	}

	protected void Awake() {
		if (s_instance == null) {
			s_instance = this;
		}
	}

	protected void OnGUI() {
		if (this == s_instance && IsPlaying) {
			GUI.Label(new Rect(0f, Screen.height - kHeight, Screen.width, kHeight), LocalText.Get(m_subtitle.text));
		}
	}
}
