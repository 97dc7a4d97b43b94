// Holds the option values set on each layer; an option takes its value from the highest layer
// that holds it.
using System.Collections.Generic;

public static class OptionManager
{
	private static Dictionary<OptionBool, bool>[] s_layers = new Dictionary<OptionBool, bool>[System.Enum.GetValues(typeof(OptionLayer)).Length];

	/// <summary>
	/// replace: the set replaces what the layer held; otherwise its values go over it.
	/// </summary>
	public static void Add(OptionSet set, OptionLayer layer, bool replace)
	{
		Dictionary<OptionBool, bool> values = s_layers[(int)layer];
		if (values == null || replace)
		{
			values = new Dictionary<OptionBool, bool>();
			s_layers[(int)layer] = values;
		}
		for (int i = 0; i < set.m_options.Length; i++)
			values[set.m_options[i]] = set.m_values[i];
	}

	internal static bool GetValue(OptionBool option, bool defaultValue)
	{
		bool value;
		for (int i = s_layers.Length - 1; i >= 0; i--)
		{
			if (s_layers[i] != null && s_layers[i].TryGetValue(option, out value))
				return value;
		}
		return defaultValue;
	}
}
