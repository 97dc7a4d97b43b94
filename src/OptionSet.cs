// A set of option values (m_values[i] for m_options[i]) that OptionManager puts on a layer.
using UnityEngine;

public class OptionSet : ScriptableObject
{
	public OptionBool[] m_options = new OptionBool[0];
	public bool[] m_values = new bool[0];
}
