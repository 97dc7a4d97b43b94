// A text state variable; empty by default, never null.

public class StateString : StateVariable
{
	protected string m_value = string.Empty;

	public string Value
	{
		get { return m_value; }
		set
		{
			// Null is stored as empty, so the value is never null and ValueString always gives
			// text.
			if (value == null)
				value = string.Empty;
			if (m_value == value)
				return;
			m_value = value;
			StateManager.NotifyChange(this);
		}
	}

	internal override string ValueString
	{
		get { return m_value; }
	}

	internal override bool ParseValue(string text)
	{
		// Any text is accepted, so a line loaded here never marks the profile corrupted.
		Value = text;
		return true;
	}

	internal override void ResetValue()
	{
		Value = string.Empty;
	}
}
