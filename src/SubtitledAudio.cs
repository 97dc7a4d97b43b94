using UnityEngine;

/// <summary>
/// A voice line: its clip and the LocalText key of its subtitle.
/// </summary>
public class SubtitledAudio : ScriptableObject {
	public AudioClip clip;
	public string text;

	public float Duration() {
		return clip.length;
	}
}
