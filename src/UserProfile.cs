// A player's saved game: a folder holding the state variables (one file, a "name=value" line each)
// and one file for each registered IProfileData.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UserProfile
{
	private const string kStateFileName = "states";

	private static List<IProfileData> s_data = new List<IProfileData>();

	protected string m_folder;
	protected bool m_corrupted;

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

	public static void RegisterData(IProfileData data)
	{
		if (!s_data.Contains(data))
			s_data.Add(data);
	}

	public void Save()
	{
		Directory.CreateDirectory(m_folder);

		List<string> lines = new List<string>();
		foreach (StateVariable variable in StateManager.VariablesByName().Values)
			lines.Add(variable.name + "=" + variable.ValueString);
		File.WriteAllLines(Path.Combine(m_folder, kStateFileName), lines.ToArray());

		foreach (IProfileData data in s_data)
		{
			if (!IsGone(data))
				File.WriteAllLines(Path.Combine(m_folder, data.FileName), data.SaveToStrings());
		}
	}

	/// <summary>
	/// Reads back the files that exist: the state variables first, then the data. A line that does
	/// not parse or data that throws marks the profile corrupted.
	/// </summary>
	public void Load()
	{
		string statePath = Path.Combine(m_folder, kStateFileName);
		if (File.Exists(statePath))
		{
			Dictionary<string, StateVariable> variables = StateManager.VariablesByName();
			foreach (string line in File.ReadAllLines(statePath))
			{
				int split = line.IndexOf('=');
				StateVariable variable;
				if (split < 0)
					m_corrupted = true;
				else if (variables.TryGetValue(line.Substring(0, split), out variable) && !variable.ParseValue(line.Substring(split + 1)))
					m_corrupted = true;
			}
		}

		foreach (IProfileData data in s_data.ToArray())
		{
			string path = Path.Combine(m_folder, data.FileName);
			if (IsGone(data) || !File.Exists(path))
				continue;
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
