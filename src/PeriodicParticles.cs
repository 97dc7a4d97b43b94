/*
 * Plays a sound and emits a particle burst at random intervals between m_minDelay and m_maxDelay.
 * Each burst is held while SkippableLockout is active or while the current meta-state's entry in
 * m_info is false, and the condition is rechecked every m_missedDelay seconds. SyncToMetaState
 * passes m_info and s_enableByDefault to the controller's StandardSync.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Effects/Periodic Particles")]
public class PeriodicParticles : MonoBehaviour, IMetaStateControlled {
	
	public AudioClip[] m_sfx;
	public float m_minDelay = 2;
	public float m_maxDelay = 8;
	public float m_missedDelay = 1;
	
	[HideInInspector]
	public LinkedBool[] m_info;
	
	private static MetaState.StandardSyncMod<LinkedBool> s_enableByDefault = (info) => { info.val = true; };
	
	protected ParticleEmitter m_emitter;
	protected MetaState m_controller;
	
	public MetaState Controller {
		get {
			// In the editor while not playing, the controller is searched on every access;
			// otherwise it is searched only while none is held.
			if((Application.isEditor && !Application.isPlaying) || !m_controller)
				m_controller = MetaState.FindController(transform);
			return m_controller;
		}
		set {
			m_controller = value;
		}
	}
	
	public void SyncToMetaState() {
		if(Controller != null)
			Controller.StandardSync(this, ref m_info, s_enableByDefault);
	}
	
	public void OnMetaStateChange() {
		
	}
	
	protected IEnumerator Start() {
		m_emitter = GetComponent<ParticleEmitter>();
		while(true) {
			yield return new WaitForSeconds(
				UnityEngine.Random.Range(m_minDelay, m_maxDelay));
			
			// m_info is indexed by the controller's current state, so it must have an entry for
			// every state.
			while( SkippableLockout.Active || (Controller && !m_info[Controller.State].val)) {
				yield return new WaitForSeconds(m_missedDelay);
			}
			AudioManager.PlaySFX(m_sfx);
			m_emitter.Emit();
		}
	}
}
