using UnityEngine;

public class SettingsDifficultyMenu : SettingsMenu
{
	[Localizable]
	public const string kDifficultyKey = "Difficulty";
	[Localizable]
	public const string kCasualKey = "Casual";
	[Localizable]
	public const string kExpertKey = "Expert";

	/// <summary>
	/// Clips for the voice slider's feedback; an empty array turns off voice feedback.
	/// </summary>
	[SerializeField]
	protected AudioClip[] m_voiceVolumeFeedback;
	[SerializeField]
	protected AudioClip[] m_SFXVolumeFeedback;

	/// <summary>
	/// Is the expert difficulty selected?
	/// </summary>
	[SerializeField]
	protected OptionBool m_isExpertOption;

	/// <summary>
	/// Option set applied when the casual difficulty is chosen.
	/// </summary>
	[SerializeField]
	protected OptionSet m_casualSet;

	/// <summary>
	/// Option set applied when the expert difficulty is chosen.
	/// </summary>
	[SerializeField]
	protected OptionSet m_expertSet;

	/// <summary>
	/// Held between frames so that dragging a slider adjusts one playing source instead of starting
	/// a clip on every changed frame.
	/// </summary>
	protected AudioSource m_voiceFeedbackSource;
	protected AudioSource m_sfxFeedbackSource;
	
	public override void DrawGUI()
	{
		SystemGUI.StartFlexibleCenteredBox( m_width );
		GUILayout.Label( LocalText.Get( kOptionsKey ) );
		GUILayout.Space( 35f );
		
		GUILayout.Label(LocalText.Get( kMusicVolumeKey ) );
		AudioManager.BGMVolume = GUILayout.HorizontalSlider( AudioManager.BGMVolume, 0f, 1f );
		
		GUILayout.Label(LocalText.Get( kVoiceVolumeKey ) );
		float oldVoiceVolume = AudioManager.VoiceVolume;
		AudioManager.VoiceVolume = GUILayout.HorizontalSlider( AudioManager.VoiceVolume, 0f, 1f );
		// Feedback runs only when the slider moved this pass, comparing with the volume read just
		// before it.
		if(m_voiceVolumeFeedback.Length > 0 && AudioManager.VoiceVolume != oldVoiceVolume)
		{
			// A clip is started only while no source is held; afterwards the held source's volume
			// just tracks the slider.
			if (m_voiceFeedbackSource == null)
			{
				m_voiceFeedbackSource = AudioManager.PlaySFX(m_voiceVolumeFeedback);
			}
			
			m_voiceFeedbackSource.volume = AudioManager.VoiceVolume;
		}
		
		GUILayout.Label(LocalText.Get( kEffectsVolumeKey ) );
		float oldSfxVolume = AudioManager.SFXVolume;
		// Sound effects and ambience share this one slider, so both always get the same value.
		AudioManager.SFXVolume = AudioManager.AmbVolume = GUILayout.HorizontalSlider( AudioManager.SFXVolume, 0f, 1f );
		if(m_SFXVolumeFeedback.Length > 0 && AudioManager.SFXVolume != oldSfxVolume)
		{
			if (m_sfxFeedbackSource == null)
			{
				m_sfxFeedbackSource = AudioManager.PlaySFX(m_SFXVolumeFeedback);
			}
			
			m_sfxFeedbackSource.volume = AudioManager.SFXVolume;
		}
		
		GUILayout.Space(20f);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocalText.Get( kFullscreenKey ));
		// Toggle returns the state after this pass, so a mismatch means the box was clicked.
		if (Screen.fullScreen != GUILayout.Toggle(Screen.fullScreen, string.Empty))
		{
			Screen.fullScreen = !Screen.fullScreen;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocalText.Get( kDifficultyKey ));
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocalText.Get( kCasualKey ));
		// These act as radio buttons. With expert on, the casual box shows unchecked, and clicking
		// it returns true, so the casual set is added. While casual is already active, the toggle
		// keeps returning true, but the expert check fails, so nothing is re-added.
		if (GUILayout.Toggle(!m_isExpertOption.Value, string.Empty) && m_isExpertOption.Value)
		{
			OptionManager.Add(m_casualSet, OptionLayer.Profile, false);
		}
		GUILayout.FlexibleSpace();
		GUILayout.Label(LocalText.Get( kExpertKey ));
		if (GUILayout.Toggle(m_isExpertOption.Value, string.Empty) && !m_isExpertOption.Value)
		{
			OptionManager.Add(m_expertSet, OptionLayer.Profile, false);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.Space( 35f );
		if( GUILayout.Button( LocalText.Get( kOkKey ) ) )
		{
			// Settings are saved before the state is popped, so leaving through OK keeps the
			// changes.
			GameSettings.SaveSettings();
			SystemGUI.PopState();
		}
		
		GUILayout.Label(LocalText.Get( kCopyrightKey ), "BusinessLabel");
		if(BFGLibSettings.EnableBFGLib)
		{
			GUILayout.Label(LocalText.Get(kPellaRaCopyrightKey), "BusinessLabel");
		}
		
		GUILayout.EndVertical();
		
		// Places the version label inside the top-right of the last layout rect. For example, x
		// 100, width 400, inset 10 and label width 80 give x = 100 + 400 - 10 - 80 = 410.
		Rect lastRect = GUILayoutUtility.GetLastRect();
		Rect versionRect = new Rect( lastRect.x + lastRect.width - m_versionRect.x - m_versionRect.width, lastRect.y + m_versionRect.y, m_versionRect.width, m_versionRect.height );
		GUIStyle versionStyle = new GUIStyle( "BusinessLabel" );
		versionStyle.alignment = TextAnchor.UpperRight;
		Color color = versionStyle.normal.textColor;
		color.a = 0.5f;
		// The content colour is half transparent only for the version label and then reset to
		// white.
		GUI.contentColor = color;
		GUI.Label(versionRect, VersionString, versionStyle);
		GUI.contentColor = Color.white;
		
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
	}
}
