/*
 * Emits a burst from the assigned emitter each time Fire is called, logging the call.
 */
using UnityEngine;

public class FireParticleEmitter : MonoBehaviour {
	
	public ParticleEmitter m_emitter;
	
	void Fire() {
		Debug.Log("pow");
		
		m_emitter.Emit();
	}
}
