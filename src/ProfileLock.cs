// The profile lock: while any is held, the profile is mid-sequence and must not be saved or acted on.

/// <summary>
/// Taken by constructing one; Clear() releases it without saving.
/// </summary>
public class ProfileLock
{
	private static int s_held;

	public ProfileLock()
	{
		++s_held;
	}

	/// <summary>
	/// True while any lock is held.
	/// </summary>
	public static bool Locked
	{
		get { return s_held > 0; }
	}

	public void Clear()
	{
		--s_held;
	}
}
