// The base of the options screen of the system GUI: its mode, layout values, version and texts.
using UnityEngine;

public abstract class SettingsMenu : SystemGUIModule
{
	[Localizable]
	public const string kOptionsKey = "Options";
	[Localizable]
	public const string kMusicVolumeKey = "Music Volume";
	[Localizable]
	public const string kVoiceVolumeKey = "Voice Volume";
	[Localizable]
	public const string kEffectsVolumeKey = "Effects Volume";
	[Localizable]
	public const string kFullscreenKey = "Fullscreen";
	[Localizable]
	public const string kOkKey = "OK";
	[Localizable]
	public const string kCopyrightKey = "All rights reserved.";
	[Localizable]
	public const string kPellaRaCopyrightKey = "Portions copyright their owners.";

	/// <summary>
	/// Width of the centred box.
	/// </summary>
	[SerializeField]
	protected float m_width;

	/// <summary>
	/// Where the version is drawn: x is its offset from the box's right edge, y from its top.
	/// </summary>
	[SerializeField]
	protected Rect m_versionRect;

	[SerializeField]
	protected string m_version;

	public override string[] ActiveModes
	{
		get { return new string[] { "options" }; }
	}

	public string VersionString
	{
		get { return m_version; }
	}
}
