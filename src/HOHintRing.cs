/*
 * Draws a diamond outline in particles around the object's position, two sides at a time, and
 * plays a sound at the start. Start computes the four corners, launches two DrawSegment
 * coroutines, waits m_slashTime plus m_interSlashTime, launches the other two, and schedules the
 * object's destruction 20 seconds later. Concurrent segments share one emitter, which each moves
 * before emitting single particles.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Effects/HO Hint")]
public class HOHintRing : MonoBehaviour {
	
	public float m_sideLength;
	public float m_overlap;
	public float m_slashTime;
	public float m_interSlashTime;
	public float m_particleSpacing;
	public float m_upperCornerAngle = 90;
	
	public AudioClip m_sound;
	
	protected ParticleEmitter m_emitter;
	
	protected IEnumerator Start() {
		AudioManager.PlaySFX(m_sound);
		m_emitter = GetComponent<ParticleEmitter>();
		
		Vector3 origin = transform.position;
		
		// Half the top angle sets the corner offsets. At 90 degrees and side 10, x and y are both
		// about 7.07, which gives a square diamond.
		float x = Mathf.Sin(Mathf.Deg2Rad * m_upperCornerAngle / 2) * m_sideLength;
		float y = Mathf.Cos(Mathf.Deg2Rad * m_upperCornerAngle / 2) * m_sideLength;
		
		Vector3 topCorner = new Vector3(origin.x, origin.y + y, origin.z);
		Vector3 bottomCorner = new Vector3(origin.x, origin.y - y, origin.z);
		Vector3 leftCorner = new Vector3(origin.x - x, origin.y, origin.z);
		Vector3 rightCorner = new Vector3(origin.x + x, origin.y, origin.z);
		
		StartCoroutine(DrawSegment(topCorner, rightCorner));
		StartCoroutine(DrawSegment(leftCorner, bottomCorner));
		
		yield return new WaitForSeconds(m_slashTime + m_interSlashTime);
		
		StartCoroutine(DrawSegment(topCorner, leftCorner));
		StartCoroutine(DrawSegment(rightCorner, bottomCorner));
		
		Destroy(gameObject, 20);
	}
	
	protected IEnumerator DrawSegment(Vector3 start, Vector3 end) {
		Vector3 startToEndNormalized = (end - start).normalized;
		// Each side is extended by m_overlap at both ends so that neighbouring sides cross at the
		// corners.
		start -= startToEndNormalized * m_overlap;
		end += startToEndNormalized * m_overlap;
		
		float startToEndMagnitude = (end - start).magnitude;
		float distance = 0;
		float t = 0;
		while(true) {
			float lerp = Mathf.InverseLerp(0, m_slashTime, t);
			
			// Emits one particle every m_particleSpacing units until the covered distance matches
			// the elapsed fraction of m_slashTime, so spacing stays even at any frame rate.
			while(distance < lerp * startToEndMagnitude) {
				m_emitter.transform.position = start + startToEndNormalized * distance;
				m_emitter.Emit(1);
				distance += m_particleSpacing;
			}
			if(lerp >= 1) break;
			
			yield return 0;
			t += Time.deltaTime;
		}
	}
}
