// Knows the current user profile (the one in the folder under Application.persistentDataPath) and
// what must start over when that profile is started afresh.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ProfileManager
{
	private const string kProfileFolder = "Profile";

	private static UserProfile s_currentProfile;
	private static List<IProfileDependent> s_dependents = new List<IProfileDependent>();

	/// <summary>
	/// The profile in the data folder now in use; it is loaded from its files when first asked for,
	/// which the first state variable or profile data to register does as the game starts.
	/// </summary>
	public static UserProfile CurrentProfile
	{
		get
		{
			string folder = Path.Combine(Application.persistentDataPath, kProfileFolder);
			if (s_currentProfile == null || s_currentProfile.Folder != folder)
			{
				s_currentProfile = new UserProfile(folder);
				s_currentProfile.Load();
			}
			return s_currentProfile;
		}
	}

	public static void RegisterDependent(IProfileDependent dependent)
	{
		if (!s_dependents.Contains(dependent))
			s_dependents.Add(dependent);
	}

	/// <summary>
	/// A corrupted current profile has its files deleted and starts afresh: every state variable
	/// goes back to its new-profile value, the profile layer's options go and every dependent is
	/// reset.
	/// </summary>
	public static void EnsureProfilesValid()
	{
		if (!CurrentProfile.Corrupted)
			return;

		s_currentProfile.Delete();
		s_currentProfile = new UserProfile(s_currentProfile.Folder);
		StateManager.ResetAll();
		OptionManager.SetProfileValues(new Dictionary<string, bool>());

		foreach (IProfileDependent dependent in s_dependents.ToArray())
		{
			if (dependent is Object && !(Object)dependent)
				continue;
			dependent.ProfileReset();
		}
	}
}
