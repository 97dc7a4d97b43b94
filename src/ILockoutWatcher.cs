// Told when the SkippableLockout starts (count 0 to 1) and ends (1 to 0).

public interface ILockoutWatcher
{
	void OnLockoutEnable();
	void OnLockoutDisable();
}
