/*
 * Shows the object's renderer as a brief half-alpha flash with a thunder sound, then fades it out
 * and hides it. Flashes happen on demand through Flash or automatically at random intervals. Awake
 * hides the renderer and starts a self-restarting DelayedFlash loop. Each Flash takes a new ID,
 * and an older FadeOut whose ID no longer matches stops, so a fresh flash restarts the fade
 * cleanly.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Effects/Lightning")]
public class Lightning : MonoBehaviour {
	
	public float m_minDelay = 2;
	public float m_maxDelay = 8;
	public float m_fadeTime = 0.5f;
	
	public bool m_autoFlash = true;
	
	public AudioClip[] m_thunderSFX;
	
	protected Sprite m_sprite;
	protected int m_currentID;
	protected float m_lastFlashTime;
	
	public void Flash() {
		m_lastFlashTime = Time.time;
		AudioManager.PlaySFX(m_thunderSFX, true);
		Color flashColor = renderer.material.color;
		flashColor.a = 0.5f;
		renderer.material.color = flashColor;
		renderer.enabled = true;
		StartCoroutine(FadeOut(GetNewCoroutineID()));
	}
	
	protected void Awake() {
		m_sprite = GetComponent<Sprite>();
		StartCoroutine(DelayedFlash(UnityEngine.Random.Range(m_minDelay, m_maxDelay)));
		renderer.enabled = false;
	}
	
	protected IEnumerator DelayedFlash(float seconds) {
		yield return new WaitForSeconds(seconds);
		// Skipped when autoflash is off or when any flash, including a manual one, happened within
		// the last m_minDelay seconds.
		if( m_autoFlash && Time.time - m_lastFlashTime > m_minDelay ) {
			Flash();
		}
		// Waiting the fade time before scheduling the next delay keeps automatic flashes at least
		// m_fadeTime apart.
		yield return new WaitForSeconds(m_fadeTime);
		StartCoroutine(DelayedFlash(UnityEngine.Random.Range(m_minDelay, m_maxDelay)));
	}
	
	protected IEnumerator FadeOut(int id) {
		float t = 0f;

		while(t < m_fadeTime) {
			Color c = renderer.material.color;
			c.a = 0.5f * (1 - ( t / m_fadeTime));
			renderer.material.color = c;
			
			yield return 1;
			
			if(m_currentID != id) yield break;
			
			t += Time.deltaTime;
		}
		
		renderer.enabled = false;
	}
	
	protected int GetNewCoroutineID() {
		return ++m_currentID;
	}
}
