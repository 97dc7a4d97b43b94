/*
 * Moves a sprite around a rectangular area along chained three-point curve segments, and brings it
 * back in from a random edge after it leaves. EnterFromOffScreen waits, places the object on one
 * edge of m_boundary, aims m_seekAngle at the world origin and builds the first segment. Update
 * advances m_pathProgress along the current segment, animates frames and scale, and asks
 * GeneratePath for a new segment whenever progress reaches 1. GeneratePath mirrors the previous
 * middle point through the new start point, which keeps the direction continuous at the joint for
 * a Bezier curve. While m_waiting is set, Update does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class Butterfly : MonoBehaviour {
	public SpriteSequence m_animation;
	/// <summary>
	/// Number of segments after each entry whose end points are aimed near m_seekAngle. After these
	/// are used, the wider fleeing arc applies and leaving the boundary triggers a re-entry.
	/// </summary>
	public int m_centerSeekingPoints = 9;
	/// <summary>
	/// Full arc width in degrees, split evenly around m_seekAngle, so 140 allows ±70 degrees.
	/// </summary>
	public float m_centerSeekingArc = 140;
	public float m_centerFleeingArc = 220;
	public float m_minTimeBetweenCues = 4;
	public float m_maxTimeBetweenCues = 20;
	public float m_initialDelayRandomTime = 5;
	/// <summary>
	/// The default is centred on the origin and spans x from -440 to 440 and y from -336 to 336.
	/// </summary>
	public Rect m_boundary = new Rect(-440, -336, 880, 672);
	public float m_minScale = 0.16f;
	public float m_maxScale = 0.5f;
	public float m_pathLength = 32;
	public float m_frameRate = 24;
	/// <summary>
	/// Progress per second at maximum scale: at 0.08 a segment takes 12.5 s, and at scale 0.16 it
	/// takes about 39 s.
	/// </summary>
	public float m_baseSpeed = 0.08f;

	protected int m_seekPointsRemaining;
	protected float m_seekAngle;
	protected float m_sizeT;
	protected bool m_hasOldPath;
	protected bool m_waiting;
	
	protected float m_pathProgress;
	protected Vector2 m_pathPoint1;
	protected Vector2 m_pathPoint2;
	protected Vector2 m_pathPoint3;

	protected void Start() {
		// The random start delay of 0 to m_initialDelayRandomTime seconds staggers several
		// butterflies.
		StartCoroutine (EnterFromOffScreen (UnityEngine.Random.Range (0, m_initialDelayRandomTime)));
	}

	protected IEnumerator EnterFromOffScreen(float waitTime) {
		m_waiting = true;
		yield return new WaitForSeconds (waitTime);
		m_waiting = false;

		float random = UnityEngine.Random.value;
		// Each of the four edges has a 25% chance: top (yMax), bottom, left or right.
		if (random < 0.25f) {
			transform.position = new Vector3(m_boundary.x + UnityEngine.Random.value * m_boundary.width, m_boundary.yMax, transform.position.z);
		} else if (random < 0.5f) {
			transform.position = new Vector3(m_boundary.x + UnityEngine.Random.value * m_boundary.width, m_boundary.y, transform.position.z);
		} else if (random < 0.75f) {
			transform.position = new Vector3(m_boundary.x, m_boundary.y + UnityEngine.Random.value * m_boundary.height, transform.position.z);
		} else {
			transform.position = new Vector3(m_boundary.xMax, m_boundary.y + UnityEngine.Random.value * m_boundary.height, transform.position.z);
		}

		m_seekPointsRemaining = m_centerSeekingPoints;
		// 57.29578 converts radians to degrees, and the angle points from the entry point toward
		// the origin. Entering at (440, 100) gives about -167 degrees, which is left and slightly
		// down.
		m_seekAngle = 57.29578f * Mathf.Atan2 (-transform.position.y, -transform.position.x);
		m_sizeT = UnityEngine.Random.value;
		// Cleared so that the first segment gets a random control direction instead of mirroring
		// points from the previous flight.
		m_hasOldPath = false;
		GeneratePath ();
		m_pathProgress = 0f;
	}
	
	protected void Update() {
		if (m_waiting) return;

		int frame = Mathf.FloorToInt (Time.time * m_frameRate) % m_animation.sprites.Length;
		GetComponent<Sprite>().SetSpriteUV(m_animation.sprites[frame]);

		// Size does a random walk of at most 0.05 per second and is clamped to [0, 1] before it
		// picks a scale between the min and the max.
		m_sizeT += UnityEngine.Random.Range (-0.05f, 0.05f) * Time.deltaTime;
		if (m_sizeT > 1) m_sizeT = 1;
		if (m_sizeT < 0) m_sizeT = 0;
		var scale = Mathf.Lerp (m_minScale, m_maxScale, m_sizeT);
		transform.localScale = new Vector3 (scale, scale, 1);
		m_pathProgress += m_baseSpeed * scale / m_maxScale * Time.deltaTime;

		// This runs before the position update, so the new segment starts from the position set on
		// the previous frame.
		if (m_pathProgress >= 1) {
			GeneratePath ();
			m_pathProgress = 0f;
		}

		Vector2 p = Mathfx.Bezier(m_pathPoint1, m_pathPoint2, m_pathPoint3, m_pathProgress);
		transform.position = new Vector3 (p.x, p.y, transform.position.z);

		// Seek points are reset to m_centerSeekingPoints on entry, so a butterfly placed on the
		// edge is not sent back at once. StartCoroutine runs up to the first yield immediately,
		// which sets m_waiting before the next Update.
		if (m_seekPointsRemaining <= 0 && IsOutOfBounds ()) {
			StartCoroutine(EnterFromOffScreen(UnityEngine.Random.Range(m_minTimeBetweenCues, m_maxTimeBetweenCues)));
		}
	}

	protected void GeneratePath() {
		m_pathPoint1 = new Vector2 (transform.position.x, transform.position.y);
		if (!m_hasOldPath) {
			var angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);
			m_pathPoint2 = m_pathPoint1 + new Vector2 (Mathf.Cos (angle), Mathf.Sin (angle)) * m_pathLength;
			m_hasOldPath = true;
		} else {
			// P2' = P1 + (P3 − P2), which reflects the old control point through the shared end
			// point.
			m_pathPoint2 = m_pathPoint1 + m_pathPoint3 - m_pathPoint2;
		}

		float direction;
		if (m_seekPointsRemaining > 0) {
			m_seekPointsRemaining--;

			direction = (m_seekAngle + UnityEngine.Random.Range(-m_centerSeekingArc / 2.0f, m_centerSeekingArc / 2.0f)) * Mathf.Deg2Rad;
			// When the last seeking segment is used, the heading is rerolled anywhere in 0–360, so
			// the fleeing phase leaves in a random direction.
			if( m_seekPointsRemaining == 0 ) {
				m_seekAngle = UnityEngine.Random.Range(0, 360f);
			}
		} else {
			direction = (m_seekAngle + UnityEngine.Random.Range(-m_centerFleeingArc / 2.0f, m_centerFleeingArc / 2.0f)) * Mathf.Deg2Rad;
		}

		m_pathPoint3 = m_pathPoint2 + new Vector2 (Mathf.Cos (direction), Mathf.Sin (direction)) * m_pathLength;
	}

	protected bool IsOutOfBounds() {
		return !m_boundary.Contains (new Vector2 (transform.position.x, transform.position.y));
	}
}
