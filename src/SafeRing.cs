/*
 * Rotates a ring of lenses one step per press and stores the position in an optional state int.
 * Each move shuts off lights from this ring onward, animates the turn, then asks the puzzle to
 * recheck every light. TryLight lights a sprite when the lens over a light position is open.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Activity/Safe Rings/Ring")]
public class SafeRing : MonoBehaviour
{
	public AudioClip MoveRingSound;
	public float RingMoveTime;
	public bool[] Lenses;
	public Sprite[] LightOn;
	public StateInt PositionVar;
	public StateBool ActiveVar;

	int m_nPosition;
	SpriteUV[] LightOnUVs;
	bool m_moving;

	public int Index { get; set; }

	void Awake()
	{
		LightOnUVs = new SpriteUV[LightOn.Length];
		for (int i = 0; i < LightOn.Length; ++i)
		{
			LightOnUVs[i] = LightOn[i].m_spriteUV;
		}

		// Without a state variable the ring starts at a random lens.
		m_nPosition = (PositionVar == null)
			? UnityEngine.Random.Range(0, Lenses.Length)
			: PositionVar.Value;

		transform.eulerAngles = new Vector3(
			transform.eulerAngles.x, 
			transform.eulerAngles.y, 
			CurrentRotation() );
	}

	public void OnInputDown()
	{
		if (IsActive)
		{
			// Presses during a move are ignored, so position and rotation stay in step.
			if (m_moving)
				return;

			m_moving = true;
			// Wraps after the last lens; with 4 lenses, position 3 advances to 0, and
			// CurrentRotation gives 90 degrees per step.
			m_nPosition = (m_nPosition + 1) % Lenses.Length;

			if (PositionVar != null)
			{
				PositionVar.Value = m_nPosition;
			}

			StartCoroutine(Move());
		}
	}

	float CurrentRotation()
	{
		return (360f / Lenses.Length) * m_nPosition;
	}

	public IEnumerator Move()
	{
		if (MoveRingSound != null)
		{
			AudioManager.PlaySFX(MoveRingSound);
		}
		SafeRingPuzzle.ShutOffRing(Index);
		Vector3 l_vRotation = transform.eulerAngles;
		float l_fStartRotation = l_vRotation.z;
		float l_fGoalRotation = CurrentRotation();
		float t = 0f;
		while (t < RingMoveTime)
		{
			l_vRotation.z = Mathf.LerpAngle(l_fStartRotation, l_fGoalRotation, t / RingMoveTime);
			transform.eulerAngles = l_vRotation;
			yield return 1;
			t += Time.deltaTime;
		}
		l_vRotation.z = l_fGoalRotation;
		transform.eulerAngles = l_vRotation;
		m_moving = false;
		SafeRingPuzzle.CheckComplete();
	}

	public void ShutOff()
	{
		foreach (Sprite light in LightOn)
		{
			light.SetSpriteUV(null);
		}
	}

	bool IsActive
	{
		get
		{
			return ActiveVar == null || ActiveVar.Value;
		}
	}

	public bool TryLight(int a_nIndex, int a_nLightPosition)
	{
		// Offsets the light position by the ring's position; with 4 lenses, light position 1 at
		// ring position 3 tests lens 0.
		if (IsActive && Lenses[(a_nLightPosition + m_nPosition) % Lenses.Length])
		{
			LightOn[a_nIndex].SetSpriteUV(LightOnUVs[a_nIndex]);
			return true;
		}
		return false;
	}
}
