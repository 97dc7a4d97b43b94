// The Play button of the main menu: continues the saved scene, or starts the first one.
using UnityEngine;

[AddComponentMenu("GUI/Play Button")]
public class PlayButton : MonoBehaviour
{
	[Localizable]
	public const string kPlayButtonKey = "Play";

	[SerializeField]
	protected SystemGUIMenuSignup m_menu;

	/// <summary>
	/// The scene saved in the profile; empty before a game has started.
	/// </summary>
	[SerializeField]
	protected StateString m_profileLocationVar;

	/// <summary>
	/// The scene a new game starts in.
	/// </summary>
	[SerializeField]
	protected string m_startScene;

	/// <summary>
	/// Called by the SystemGUIMenu in its OnGUI.
	/// </summary>
	protected virtual void Button()
	{
		if (GUILayout.Button(LocalText.Get(kPlayButtonKey)))
		{
			string sceneName = m_profileLocationVar.Value;
			if (sceneName == string.Empty)
				sceneName = m_startScene;
			SystemGUI.SetStateStack();
			SceneLoader.LoadSceneThroughBlack(sceneName);
		}
	}

	protected void Awake()
	{
		m_menu.menu.AddButton(this.Button, m_menu.drawOrder);
	}
}
