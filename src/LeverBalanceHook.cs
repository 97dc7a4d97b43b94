// A hook on the balance lever: the mass hanging on it and its signed lever arm.
using UnityEngine;

[AddComponentMenu("Activity/Lever Balance/Hook")]
public class LeverBalanceHook : MonoBehaviour
{
	public float m_multiplier;

	LeverBalanceMass m_mass;

	public LeverBalanceMass Mass
	{
		get
		{
			// The mass hanging beneath, until one is hung here: the lever may start before its masses.
			if (m_mass == null)
				m_mass = GetComponentInChildren<LeverBalanceMass>();
			return m_mass;
		}
		set { m_mass = value; }
	}

	public float Multiplier
	{
		get { return m_multiplier; }
	}
}
