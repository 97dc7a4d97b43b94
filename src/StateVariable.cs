// A saved fact of the game (an asset): registers itself with StateManager while enabled, so that the
// profile can save and load it by name, and tells its listeners when its value changes.
using UnityEngine;

public abstract class StateVariable : ScriptableObject
{
	/// <summary>
	/// The value as one line of the profile's state file.
	/// </summary>
	internal abstract string ValueString { get; }

	/// <summary>
	/// Sets the value from a line of the profile's state file; false when it does not parse.
	/// </summary>
	internal abstract bool ParseValue(string text);

	/// <summary>
	/// Puts the value back to that of a new profile.
	/// </summary>
	internal abstract void ResetValue();

	protected void OnEnable()
	{
		StateManager.Register(this);
	}
}
