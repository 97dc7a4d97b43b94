// Shown in the state that QuitWithConfirmButton pushes: asks the player to confirm, then quits or
// goes back to the menu.
using UnityEngine;

[AddComponentMenu("GUI/Confirm Quit Screen")]
public class ConfirmQuitScreen : SystemGUIModule
{
	[Localizable]
	public const string kConfirmQuitKey = "Are you sure you want to quit?";

	[Localizable]
	public const string kQuitKey = "Quit";

	[Localizable]
	public const string kCancelKey = "Cancel";

	/// <summary>
	/// The state this screen is drawn in: the button's m_confirmQuitState.
	/// </summary>
	[SerializeField]
	protected string m_mode;

	[SerializeField]
	protected float m_width;

	public override string[] ActiveModes
	{
		get { return new string[] { m_mode }; }
	}

	public override void DrawGUI()
	{
		SystemGUI.StartFlexibleCenteredBox(m_width);
		GUILayout.Label(LocalText.Get(kConfirmQuitKey));
		if (GUILayout.Button(LocalText.Get(kQuitKey)))
			Application.Quit();
		if (GUILayout.Button(LocalText.Get(kCancelKey)))
			SystemGUI.PopState();
		SystemGUI.EndFlexibleCenteredBox();
	}
}
