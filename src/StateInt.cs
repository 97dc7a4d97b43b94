// A whole-number state variable (counts, positions, MetaState states).

public class StateInt : StateVariable
{
	protected int m_value;

	public int Value
	{
		get { return m_value; }
		set
		{
			// An equal value returns before NotifyChange, so writing 5 over 5 tells no listener.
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
		int value;
		// A failed parse, such as "3.5" or a number beyond int range, keeps the old value and
		// returns false.
		if (!int.TryParse(text, out value))
			return false;
		Value = value;
		return true;
	}

	internal override void ResetValue()
	{
		Value = 0;
	}
}
