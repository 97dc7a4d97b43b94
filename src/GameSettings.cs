// The game's settings (the volumes AudioManager keeps in PlayerPrefs).
using UnityEngine;

public static class GameSettings
{
	public static void SaveSettings()
	{
		PlayerPrefs.Save();
	}
}
