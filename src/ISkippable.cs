// Something SkipManager can skip when the skip button is pressed.

public interface ISkippable
{
	void Skip();
}
