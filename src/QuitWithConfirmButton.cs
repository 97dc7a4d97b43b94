using UnityEngine;

/// <summary>
/// Draws a Quit button in the main menu.
/// Normal quit button doesn't confirm. This changes things.
/// </summary>
public class QuitWithConfirmButton : MonoBehaviour 
{
	/// <summary>
	/// Menu this SystemGUI will push into.
	/// </summary>
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;

	/// <summary>
	/// Name of the state that will ask the player to confirm they want to quit.
	/// </summary>
	[SerializeField]
	protected string m_confirmQuitState;

	/// <summary>
	/// LocalText for the Quit with Confirm button.
	/// </summary>
	[Localizable]
	public const string kExitKey = "Exit";

	/// <summary>
	/// Called by the systemGUIMenu on Update.
	/// </summary>
	protected void Button()
	{
		if (GUILayout.Button(LocalText.Get(kExitKey)))
		{
			// Quitting is deferred to a confirmation state, not done here.
			SystemGUI.PushState(m_confirmQuitState);
		}
	}

	protected void Awake()
	{
		// Registered in Awake, so the button is in the menu before any Start runs, unlike
		// ExtraContentButton.
		this.m_menu.menu.AddButton(this.Button, this.m_menu.drawOrder);
	}
}
