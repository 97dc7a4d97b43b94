/*
 * Asset holding one power's effects, animations, sounds, icon materials, enabled state and
 * unusable subtitles.
 */
using UnityEngine;

public class Power : ScriptableObject {
	public GameObject m_standardEffect;
	public AnimationClip m_onSelectedAnimation, m_onUsedAnimation, m_onUnlockAnimation;
	
	public StateBool m_enabledVar;
	
	public AudioClip m_onSelectedSFX, m_onUsedSFX;
	
	public Material m_usableIconMaterial, m_unusableIconMaterial;
	
	public SubtitledAudio[] m_unusableSubtitles;
}
