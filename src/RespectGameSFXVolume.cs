using UnityEngine;

/// <summary>
/// Keeps its AudioSource at the game's effects volume times a multiplier.
/// </summary>
[AddComponentMenu("Audio/Respect Game SFX Volume")]
[RequireComponent(typeof(AudioSource))]
public class RespectGameSFXVolume : MonoBehaviour {
	public float m_volumeMultiplier = 1f;

	// LateUpdate, so a multiplier set in another script's Update counts in the same frame.
	protected void LateUpdate() {
		audio.volume = AudioManager.SFXVolume * m_volumeMultiplier;
	}
}
