// Holds the option values set on each layer; an option takes its value from the highest layer
// that holds it.
using System.Collections.Generic;

public static class OptionManager
{
	private static Dictionary<OptionBool, bool>[] s_layers = new Dictionary<OptionBool, bool>[System.Enum.GetValues(typeof(OptionLayer)).Length];
	// The profile layer's values that a profile put back, by the option's name; the sets added
	// since go over them.
	private static Dictionary<string, bool> s_profileByName = new Dictionary<string, bool>();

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
		if (replace && layer == OptionLayer.Profile)
			s_profileByName.Clear();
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
			if (i == (int)OptionLayer.Profile && s_profileByName.TryGetValue(option.name, out value))
				return value;
		}
		return defaultValue;
	}

	/// <summary>
	/// The profile layer's values by option name, for the profile to save.
	/// </summary>
	internal static Dictionary<string, bool> ProfileValuesByName()
	{
		Dictionary<string, bool> byName = new Dictionary<string, bool>(s_profileByName);
		Dictionary<OptionBool, bool> values = s_layers[(int)OptionLayer.Profile];
		if (values != null)
		{
			foreach (KeyValuePair<OptionBool, bool> pair in values)
			{
				if (!string.IsNullOrEmpty(pair.Key.name))
					byName[pair.Key.name] = pair.Value;
			}
		}
		return byName;
	}

	/// <summary>
	/// Puts a profile's saved values on the profile layer, in place of what it held.
	/// </summary>
	internal static void SetProfileValues(Dictionary<string, bool> byName)
	{
		s_layers[(int)OptionLayer.Profile] = null;
		s_profileByName = byName;
	}
}
