// A component that follows the state of the MetaState controlling it.
public interface IMetaStateControlled
{
	MetaState Controller { get; set; }

	/// <summary>
	/// Called at the controller's Start and whenever its state changes.
	/// </summary>
	void OnMetaStateChange();

	/// <summary>
	/// Fits the component's per-state data to the controller's states.
	/// </summary>
	void SyncToMetaState();
}
