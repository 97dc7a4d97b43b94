// An inventory item: how many are held and sought, counted from the state variables that give, take and seek it.
using UnityEngine;

public class InventoryItem : ScriptableObject
{
	public SpriteUV m_icon;
	public StateBool[] m_enablers = new StateBool[0];
	public StateBool[] m_disablers = new StateBool[0];
	public StateBool[] m_seekers = new StateBool[0];
	public StateInt[] m_intEnablers = new StateInt[0];
	public StateInt[] m_intDisablers = new StateInt[0];
	public StateInt[] m_intSeekers = new StateInt[0];

	/// <summary>
	/// True enablers plus int enablers, less true disablers and int disablers.
	/// </summary>
	public int Quantity
	{
		get { return Count(m_enablers) + Sum(m_intEnablers) - Count(m_disablers) - Sum(m_intDisablers); }
	}

	public int Seeking
	{
		get { return Count(m_seekers) + Sum(m_intSeekers); }
	}

	/// <summary>
	/// What the variable adds to Quantity: 1 for a bool enabler, -1 for a bool disabler, plus or
	/// minus the value of an int one, 0 for any other.
	/// </summary>
	public int VarQuantityEffect(StateVariable stateVar)
	{
		int effect = 0;
		for (int i = 0; i < m_enablers.Length; i++)
			if (m_enablers[i] == stateVar)
				effect++;
		for (int i = 0; i < m_disablers.Length; i++)
			if (m_disablers[i] == stateVar)
				effect--;
		for (int i = 0; i < m_intEnablers.Length; i++)
			if (m_intEnablers[i] == stateVar)
				effect += m_intEnablers[i].Value;
		for (int i = 0; i < m_intDisablers.Length; i++)
			if (m_intDisablers[i] == stateVar)
				effect -= m_intDisablers[i].Value;
		return effect;
	}

	static int Count(StateBool[] vars)
	{
		int count = 0;
		for (int i = 0; i < vars.Length; i++)
			if (vars[i].Value)
				count++;
		return count;
	}

	static int Sum(StateInt[] vars)
	{
		int sum = 0;
		for (int i = 0; i < vars.Length; i++)
			sum += vars[i].Value;
		return sum;
	}
}
