// Shown in the "difficulty" state before a new game: Casual or Expert, then the game starts.
using UnityEngine;

[AddComponentMenu("GUI/Difficulty Screen")]
public class DifficultyScreen : SystemGUIModule
{
	[SerializeField]
	protected float m_width;

	[SerializeField]
	protected OptionSet m_casualSet;

	[SerializeField]
	protected OptionSet m_expertSet;

	/// <summary>
	/// The scene the new game starts in, set by the Play button.
	/// </summary>
	public static string StartScene
	{
		get;
		set;
	}

	public override string[] ActiveModes
	{
		get { return new string[] { "difficulty" }; }
	}

	public override void DrawGUI()
	{
		SystemGUI.StartFlexibleCenteredBox(m_width);
		GUILayout.Label(LocalText.Get(SettingsDifficultyMenu.kDifficultyKey));
		if (GUILayout.Button(LocalText.Get(SettingsDifficultyMenu.kCasualKey)))
			StartGame(m_casualSet);
		if (GUILayout.Button(LocalText.Get(SettingsDifficultyMenu.kExpertKey)))
			StartGame(m_expertSet);
		SystemGUI.EndFlexibleCenteredBox();
	}

	protected void StartGame(OptionSet difficulty)
	{
		OptionManager.Add(difficulty, OptionLayer.Profile, false);
		SystemGUI.SetStateStack();
		SceneLoader.LoadSceneThroughBlack(StartScene);
	}
}
