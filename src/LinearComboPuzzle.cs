/*
 * Completes when every dial shows its goal symbol as the activator is pressed; otherwise all dials
 * spin to random symbols. Active only on the input layer while its bool is set.
 */
using System;
using UnityEngine;

[AddComponentMenu("Activity/Linear Combo Lock/Puzzle")]
public class LinearComboPuzzle : Puzzle
{
	public LinearComboDial[] m_dials;
	public StateBool m_activationBool;

	public override bool CanBeActive
	{
		get
		{
			return Layer.IsInputLayer(gameObject) && m_activationBool.Value;
		}
	}

	public void CheckCompleted()
	{
		if (Array.TrueForAll(m_dials, lcd => lcd.m_symbol == lcd.m_goalSymbol))
			StartCoroutine(OnCompleted());
		else
			foreach (LinearComboDial lcd in m_dials)
				lcd.Randomize();
	}

	protected override void Update()
	{
		if (CanBeActive)
		{
			if (!Active)
				Active = true;
		}
		else
			Active = false;
		base.Update();
	}
}
