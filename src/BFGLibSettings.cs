// Settings of the publisher's library.
public static class BFGLibSettings
{
	/// <summary>
	/// Is the publisher's library in the build (its copyright is then shown)?
	/// </summary>
	public static bool EnableBFGLib = false;
}
