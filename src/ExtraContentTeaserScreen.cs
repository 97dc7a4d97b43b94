using UnityEngine;

/// <summary>
/// Shown while the "ce_tease" state is active. The description depends on whether the CE upgrade is
/// enabled.
/// </summary>
public class ExtraContentTeaserScreen : SystemGUIModule 
{
	/// <summary>
	/// Localized text of the description when you've bought CE.
	/// </summary>
	[Localizable]
	public const string kTeaserHaveCEKey = "Complete the main game to unlock the exclusive bonus content!\n\n- Explore the Atrium of Souls\n- Solve Corvus' Grand Decanter\n- Discover his Dark Secret, and the true nature\nof your visit to the castle...\n- Restore the Hapsburg cube!\n- Complete the full story to unlock the Ageless Gallery";

	/// <summary>
	/// Localized text of the description when you can't or haven't bought CE.
	/// </summary>
	[Localizable]
	public const string kTeaserBuyCEKey = "Upgrade to the Collector's Edition and complete the main game to unlock the exclusive bonus content!\n\n- Explore the Atrium of Souls\n- Solve Corvus' Grand Decanter\n- Discover his Dark Secret, and the true nature of your visit to the castle...\n- Restore the Hapsburg cube!\n- Complete the full story to unlock the Ageless Gallery";

	/// <summary>
	/// Width of the center alignment of this GUI's content.
	/// </summary>
	[SerializeField]
	protected float m_drawWidth;

	/// <summary>
	/// Is the CE upgrade enabled?
	/// </summary>
	[SerializeField]
	protected OptionBool m_collectorsUnlockedOption;

	/// <summary>
	/// Reference to a localized text component that contains the text of the back button.
	/// </summary>
	[SerializeField]
	protected TaggedText m_backButtonText;

	public override string[] ActiveModes
	{
		get { return new string[] { "ce_tease" }; }
	}

	public override void DrawGUI()
	{
		// Must be paired with EndFlexibleCenteredBox below on every path.
		SystemGUI.StartFlexibleCenteredBox(m_drawWidth);

		if (m_collectorsUnlockedOption.Value)
		{
			GUILayout.Label(LocalText.Get(kTeaserHaveCEKey));
		}
		else
		{
			GUILayout.Label(LocalText.Get(kTeaserBuyCEKey));
		}

		// The back button's text is itself a localization key, taken from the tagged text.
		if (GUILayout.Button(LocalText.Get(m_backButtonText.text)))
		{
			// Returns to whichever state pushed the teaser.
			SystemGUI.PopState();
		}

		SystemGUI.EndFlexibleCenteredBox();
	}
}
