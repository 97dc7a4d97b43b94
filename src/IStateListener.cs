// Something told by StateManager when a state variable it subscribed to changes value.
public interface IStateListener
{
	void OnStateChange();
}
