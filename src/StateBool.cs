// A true/false state variable.

public class StateBool : StateVariable
{
	protected bool m_value;

	public bool Value
	{
		get { return m_value; }
		set
		{
			// Setting the same value returns here, so listeners are told only of real changes.
			if (m_value == value)
				return;
			m_value = value;
			StateManager.NotifyChange(this);
		}
	}

	internal override string ValueString
	{
		get { return m_value.ToString(); }
	}

	internal override bool ParseValue(string text)
	{
		bool value;
		// Text that does not parse, such as an empty string, leaves the value untouched.
		if (!bool.TryParse(text, out value))
			return false;
		Value = value;
		return true;
	}

	internal override void ResetValue()
	{
		Value = false;
	}
}
