// Keeps every enabled state variable (for the profile to save and load by name) and the listeners
// subscribed to each one.
using System.Collections.Generic;
using UnityEngine;

public static class StateManager
{
	private static List<StateVariable> s_variables = new List<StateVariable>();
	private static Dictionary<StateVariable, List<IStateListener>> s_listeners = new Dictionary<StateVariable, List<IStateListener>>();

	/// <summary>
	/// The live, named state variables by name; of two with one name, the later enabled one.
	/// </summary>
	internal static Dictionary<string, StateVariable> VariablesByName()
	{
		Dictionary<string, StateVariable> byName = new Dictionary<string, StateVariable>();
		foreach (StateVariable variable in s_variables)
		{
			if (variable && !string.IsNullOrEmpty(variable.name))
				byName[variable.name] = variable;
		}
		return byName;
	}

	/// <summary>
	/// A listener subscribed twice is still told once.
	/// </summary>
	public static void Subscribe(StateVariable variable, IStateListener listener)
	{
		List<IStateListener> listeners;
		if (!s_listeners.TryGetValue(variable, out listeners))
		{
			listeners = new List<IStateListener>();
			s_listeners[variable] = listeners;
		}
		if (!listeners.Contains(listener))
			listeners.Add(listener);
	}

	public static void Unsubscribe(StateVariable variable, IStateListener listener)
	{
		List<IStateListener> listeners;
		if (s_listeners.TryGetValue(variable, out listeners))
			listeners.Remove(listener);
	}

	/// <summary>
	/// The first variable to register reads the profile, as the game starts; each one takes its
	/// saved value as it registers.
	/// </summary>
	internal static void Register(StateVariable variable)
	{
		if (s_variables.Contains(variable))
			return;
		UserProfile profile = ProfileManager.CurrentProfile;
		s_variables.Add(variable);
		profile.LoadVariable(variable);
	}

	/// <summary>
	/// Tells the variable's listeners; listeners whose object was destroyed are left out.
	/// </summary>
	internal static void NotifyChange(StateVariable variable)
	{
		List<IStateListener> listeners;
		if (!s_listeners.TryGetValue(variable, out listeners))
			return;
		// A copy, since a listener may subscribe or unsubscribe while it is told.
		foreach (IStateListener listener in listeners.ToArray())
		{
			if (listener is Object && !(Object)listener)
				continue;
			listener.OnStateChange();
		}
	}

	/// <summary>
	/// Puts every live variable back to its new-profile value.
	/// </summary>
	internal static void ResetAll()
	{
		foreach (StateVariable variable in s_variables.ToArray())
		{
			if (variable)
				variable.ResetValue();
		}
	}
}
