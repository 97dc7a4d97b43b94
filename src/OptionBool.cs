// A game option that is on or off: the value of the highest option layer that holds it, else its
// default.
using UnityEngine;

public class OptionBool : ScriptableObject
{
	public bool m_default;

	public bool Value
	{
		get { return OptionManager.GetValue(this, m_default); }
	}
}
