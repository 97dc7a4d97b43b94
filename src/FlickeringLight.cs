/*
 * Flickers a renderer's material alpha around the base colour's alpha using looping smoothed
 * noise, and can fade that base colour over time. Start fills a 256-entry table with random values
 * in [-1, 1]. Each Update advances the noise parameter by m_flickerSpeed per second, samples the
 * table, and writes the base RGB with the noisy alpha. FadeToColor changes the same base colour
 * that Update reads, so flicker continues during a fade.
 */
using System;
using System.Collections;
using UnityEngine;

public class FlickeringLight : MonoBehaviour {

	[SerializeField]
	protected float m_cutOff;
	[SerializeField]
	protected Color m_baseColor = Color.white / 2;
	[SerializeField]
	protected float m_flickerAmplitude = 0.1f;
	[SerializeField]
	protected float m_flickerSpeed = 1;
	
	protected float[] m_noise;
	protected float m_noiseParam;
	
	public Color LightColor {
		get { return m_baseColor; }
		set { m_baseColor = value; }
	}
	
	public void FadeToColor(Color newColor, float time) {
		StartCoroutine(FadeToColorCoroutine(newColor, time));
	}
	
	protected void Start() {
		InitNoise();
	}
	
	protected void Update() {
		m_noiseParam += Time.deltaTime * m_flickerSpeed;
		
		float newAlpha = m_baseColor.a + (GetNoise(m_noiseParam) * m_flickerAmplitude);

		// Alphas below m_cutOff drop to 0, so the light blinks fully off instead of dimming.
		if( newAlpha < m_cutOff ) {
			newAlpha = 0;
		}
		
		renderer.material.color = new Color(m_baseColor.r, m_baseColor.g, 
		                                    m_baseColor.b, newAlpha);
	}
	
	protected void InitNoise() {
		m_noise = new float[256];
		for(int i = 0; i < m_noise.Length; ++i) {
			m_noise[i] = UnityEngine.Random.value * 2 - 1;
		}
	}
	
	protected float GetNoise(float t) {
		// t wraps at 256. For t = 255.4, min is 255 and max is 256, so the sample blends toward
		// index 0 and closes the loop.
		t = t % m_noise.Length;
		int min = Mathf.FloorToInt(t);
		int max = Mathf.CeilToInt(t);
		t = t - min;
		
		if(max == m_noise.Length) {
			return Mathf.SmoothStep( m_noise[min], m_noise[0], t );
		} else {
			return Mathf.SmoothStep( m_noise[min], m_noise[max], t );	
		}
	}
	
	protected IEnumerator FadeToColorCoroutine(Color newColor, float time) {
		Color startColor = LightColor;
		float t = 0;
		while(t < time) {
			LightColor = Color.Lerp(startColor, newColor, Mathf.InverseLerp(0, time, t));

			yield return 0;
			t += Time.deltaTime;
		}
		LightColor = newColor;
	}

}
