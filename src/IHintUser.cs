// What the hint button's meter asks of the active puzzle: how long it has been active, and its skip.
public interface IHintUser
{
	float ActiveTime { get; }
	void Skip();
}
