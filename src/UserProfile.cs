// A player's saved game: a folder holding the state variables and the options of the profile layer
// (a file each, a "name=value" line each) and one file for each registered IProfileData.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UserProfile
{
	private const string kStateFileName = "states";
	private const string kOptionFileName = "options";

	private static List<IProfileData> s_data = new List<IProfileData>();

	protected string m_folder;
	protected bool m_corrupted;
	// The saved value of every variable by name, live now or not, so that a save loses none.
	protected Dictionary<string, string> m_states = new Dictionary<string, string>();

	public UserProfile(string folder)
	{
		m_folder = folder;
	}

	public string Folder
	{
		get { return m_folder; }
	}

	/// <summary>
	/// A file of this profile failed to load.
	/// </summary>
	public bool Corrupted
	{
		get { return m_corrupted; }
	}

	/// <summary>
	/// Data that registers after the profile was read is loaded from its file then.
	/// </summary>
	public static void RegisterData(IProfileData data)
	{
		if (s_data.Contains(data))
			return;
		UserProfile profile = ProfileManager.CurrentProfile;
		s_data.Add(data);
		profile.LoadData(data);
	}

	public void Save()
	{
		Directory.CreateDirectory(m_folder);

		foreach (StateVariable variable in StateManager.VariablesByName().Values)
			m_states[variable.name] = variable.ValueString;
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> state in m_states)
			lines.Add(state.Key + "=" + state.Value);
		File.WriteAllLines(Path.Combine(m_folder, kStateFileName), lines.ToArray());

		lines.Clear();
		foreach (KeyValuePair<string, bool> option in OptionManager.ProfileValuesByName())
			lines.Add(option.Key + "=" + option.Value);
		File.WriteAllLines(Path.Combine(m_folder, kOptionFileName), lines.ToArray());

		foreach (IProfileData data in s_data)
		{
			if (!IsGone(data))
				File.WriteAllLines(Path.Combine(m_folder, data.FileName), data.SaveToStrings());
		}
	}

	/// <summary>
	/// Reads back the files that exist: the state variables first, then the options of the profile
	/// layer, then the data. A line that does not parse or data that throws marks the profile
	/// corrupted.
	/// </summary>
	public void Load()
	{
		string statePath = Path.Combine(m_folder, kStateFileName);
		if (File.Exists(statePath))
		{
			foreach (string line in File.ReadAllLines(statePath))
			{
				int split = line.IndexOf('=');
				if (split < 0)
					m_corrupted = true;
				else
					m_states[line.Substring(0, split)] = line.Substring(split + 1);
			}
		}
		foreach (StateVariable variable in StateManager.VariablesByName().Values)
			LoadVariable(variable);

		string optionPath = Path.Combine(m_folder, kOptionFileName);
		if (File.Exists(optionPath))
		{
			Dictionary<string, bool> options = new Dictionary<string, bool>();
			foreach (string line in File.ReadAllLines(optionPath))
			{
				int split = line.IndexOf('=');
				bool value;
				if (split < 0 || !bool.TryParse(line.Substring(split + 1), out value))
					m_corrupted = true;
				else
					options[line.Substring(0, split)] = value;
			}
			OptionManager.SetProfileValues(options);
		}

		foreach (IProfileData data in s_data.ToArray())
			LoadData(data);
	}

	/// <summary>
	/// Gives the variable its saved value, if it has one.
	/// </summary>
	internal void LoadVariable(StateVariable variable)
	{
		string value;
		if (!string.IsNullOrEmpty(variable.name) && m_states.TryGetValue(variable.name, out value) && !variable.ParseValue(value))
			m_corrupted = true;
	}

	internal void LoadData(IProfileData data)
	{
		string path = Path.Combine(m_folder, data.FileName);
		if (IsGone(data) || !File.Exists(path))
			return;
		try
		{
			data.LoadFromStrings(File.ReadAllLines(path));
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("Profile file " + path + " failed to load: " + e.Message);
			m_corrupted = true;
		}
	}

	/// <summary>
	/// Deletes the profile's folder and files.
	/// </summary>
	public void Delete()
	{
		if (Directory.Exists(m_folder))
			Directory.Delete(m_folder, true);
	}

	/// <summary>
	/// Data registered by a component whose object has been destroyed.
	/// </summary>
	private static bool IsGone(IProfileData data)
	{
		return data is Object && !(Object)data;
	}
}
