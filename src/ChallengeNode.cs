// One challenge of the story: its task line and hint (text keys), done once its variable is true.
using UnityEngine;

public class ChallengeNode : ScriptableObject
{
	public string m_taskKey = string.Empty;
	public string m_hintKey = string.Empty;
	public StateBool m_doneVar;

	public string Task
	{
		get { return LocalText.Get(m_taskKey); }
	}

	public string Hint
	{
		get { return LocalText.Get(m_hintKey); }
	}

	public bool Done
	{
		get { return m_doneVar.Value; }
	}
}
