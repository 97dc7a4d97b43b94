// Settings of the Sideloader: whether the game's data bundles are downloaded, from where, and which.
public static class SideloadSettings
{
	public static bool EnableSideloading = false;

	/// <summary>
	/// The folder the bundles are fetched from (a URL or path ending in a separator); each bundle's
	/// name is added to it.
	/// </summary>
	public static string RootURL = string.Empty;

	public static string GameInitBundleName = string.Empty;

	public static string[] SceneBundleNames = new string[0];
}
