using System.Collections;
using UnityEngine;

/// <summary>
/// Button to unlock and enter Ageless Gallery.
/// Always displays lock, but if Collector's Edition is available and puzzle has been solved,
/// an unlocking animation will play and Ageless Gallery will become available.
/// </summary>
public class ExtraContentButton : MonoBehaviour
{
	/// <summary>
	/// The SystemGUIMenuSignup component injects this button into the appropriate SystemGUIMenu.
	/// </summary>
	[SerializeField]
	protected SystemGUIMenuSignup m_menu;

	/// <summary>
	/// The scene that will start on entering Ageless Gallery.
	/// </summary>
	[SerializeField]
	protected string m_hijackScene;

	/// <summary>
	/// Is the CE system in effect?
	/// </summary>
	[SerializeField]
	protected OptionBool m_collectorsVisibleOption;

	/// <summary>
	/// Is the CE upgrade enabled?
	/// </summary>
	[SerializeField]
	protected OptionBool m_collectorsUnlockedOption;

	/// <summary>
	/// What scene is scheduled to play when you Play/Leave the area?
	/// </summary>
	[SerializeField]
	protected StateString m_profileLocationVar;

	[SerializeField]
	protected StateBool m_shouldPlayUnlockAnimVar;

	[SerializeField]
	protected StateBool m_havePlayedUnlockAnimVar;

	/// <summary>
	/// What state to push when the player wants to see what CE offers.
	/// </summary>
	[SerializeField]
	protected string m_teaseState;

	/// <summary>
	/// Style used to draw a locked button.
	/// </summary>
	[SerializeField]
	protected string m_lockedButtonStyle;

	/// <summary>
	/// Style used to draw an unlocked button.
	/// </summary>
	[SerializeField]
	protected string m_unlockedButtonStyle;

	/// <summary>
	/// The body of the padlock that will be drawn behind the button.
	/// The padlock provides a darker tint under the button so it's easier to read.
	/// </summary>
	[SerializeField]
	protected Texture2D m_lockBody;
	
	/// <summary>
	/// The shackle of the padlock.
	/// </summary>
	[SerializeField]
	protected Texture2D m_lockShackle;
	
	/// <summary>
	/// A small shiny quad that sweeps inside the button after the lock opens.
	/// </summary>
	[SerializeField]
	protected Texture2D m_shingBar;
	
	/// <summary>
	/// A graphic of a star that rotates from the end of the shingBar.
	/// </summary>
	[SerializeField]
	protected Texture2D m_shingStar;
	
	/// <summary>
	/// Offset of the lock body relative to the top-left corner of the button.
	/// </summary>
	[SerializeField]
	protected Vector2 m_lockBodyOffset;
	
	/// <summary>
	/// Offset of the lock shackle relative to the top-left corner of the button.
	/// </summary>
	[SerializeField]
	protected Vector2 m_lockShackleOffset;
	
	/// <summary>
	/// Offset when opened
	/// </summary>
	[SerializeField]
	protected Vector2 m_unlockShackleOffset;
	
	/// <summary>
	/// Offset at which shing will start
	/// </summary>
	[SerializeField]
	protected Vector2 m_shingStart;
	
	/// <summary>
	/// Offset at which shing will end.  Star is not limited by this.
	/// </summary>
	[SerializeField]
	protected Vector2 m_shingEnd;
	
	/// <summary>
	/// Offset at which the star will start on the shingBar, relative to the end.
	/// </summary>
	[SerializeField]
	protected Vector2 m_starOffset;
	
	/// <summary>
	/// Largest horizontal offset of the star relative to the button.
	/// </summary>
	[SerializeField]
	protected Vector2 m_starRealEnd;
	
	/// <summary>
	/// Time spent animating the lock opening
	/// </summary>
	[SerializeField]
	protected float m_unlockTime;
	
	/// <summary>
	/// Time of fading the shing over the top
	/// </summary>
	[SerializeField]
	protected float m_shingTime;
	
	/// <summary>
	/// Time that the shing will spend after being drawn, but delayed from it fading
	/// </summary>
	[SerializeField]
	protected float m_shingDecayTime;
	
	/// <summary>
	/// Animation parameter for opening the lock, from 0 to 1
	/// </summary>
	protected float m_lockAnimParam;
	
	/// <summary>
	/// Animation parameter for drawing the shing over the top, from 0 to 1
	/// </summary>
	protected float m_shingAnimParam;
	
	/// <summary>
	/// Animation parameter for fading away the shing after drawing, from 0 to 1
	/// </summary>
	protected float m_shingFadeAnimParam;

	/// <summary>
	/// Is the unlock animation playing?
	/// </summary>
	protected bool m_playing;

	/// <summary>
	/// Called by the SystemGUIMenu on the Update().
	/// </summary>
	protected virtual void Button()
	{
		// The animation starts only once: m_playing blocks a second coroutine while it runs, and
		// m_havePlayedUnlockAnimVar blocks it after it has finished. The upgrade must be enabled
		// and the unlock flag set elsewhere.
		if (m_collectorsUnlockedOption.Value && !m_playing && m_shouldPlayUnlockAnimVar.Value && !m_havePlayedUnlockAnimVar.Value)
			this.StartCoroutine(this.UnlockAnimation());

		Color color = GUI.color;
		// Pulses brightness between 0.5 and 1.0 at four radians per second, keeping the original
		// alpha. For example, a sine of 1 gives 1.0 and -1 gives 0.5.
		float brightness = 0.75f + Mathf.Sin(Time.time * 4) * 0.25f;
		GUI.color = new Color(brightness, brightness, brightness, color.a);
		// The style flips to unlocked only after the animation has saved the played flag, not as
		// soon as the upgrade is enabled.
		if (GUILayout.Button(LocalText.Get(kExtraContentButtonKey), m_havePlayedUnlockAnimVar.Value ? m_unlockedButtonStyle : m_lockedButtonStyle))
		{
			if (m_havePlayedUnlockAnimVar.Value)
			{
				// A corrupted profile is repaired instead of loading a scene from its state.
				if (ProfileManager.CurrentProfile.Corrupted)
				{
					ProfileManager.EnsureProfilesValid();
				}
				else
				{
					// Clears the menu stack before leaving the menu scene.
					SystemGUI.SetStateStack();
					// After unlocking, this holds m_hijackScene, which the animation wrote, so the
					// button enters the bonus area.
					string sceneName = m_profileLocationVar.Value;
					SceneLoader.LoadSceneThroughBlack(sceneName);
				}
			}
			else
			{
				// While still locked, clicking only shows the teaser state.
				SystemGUI.PushState(m_teaseState);
			}
		}
		// Restore the colour before drawing the lock, so the pulse tints only the button.
		GUI.color = color;

		// Every offset below is relative to the button rect that was just laid out, so this must
		// come directly after the button call.
		Rect lastRect = GUILayoutUtility.GetLastRect();

		Rect lockBodyRect = new Rect(
			lastRect.x + m_lockBodyOffset.x,
			lastRect.y + m_lockBodyOffset.y,
			m_lockBody.width,
			m_lockBody.height
			);

		Rect lockShackleRect = new Rect(
			lastRect.x + Mathfx.Berp(m_lockShackleOffset.x, m_unlockShackleOffset.x, m_havePlayedUnlockAnimVar.Value ? 1f : m_lockAnimParam),
			lastRect.y + Mathfx.Berp(m_lockShackleOffset.y, m_unlockShackleOffset.y, m_havePlayedUnlockAnimVar.Value ? 1f : m_lockAnimParam),
			m_lockShackle.width,
			m_lockShackle.height
			);

		// The sweep draws only while strictly inside (0, 1). At 0, before the sweep and after the
		// reset, nothing shows.
		if (m_shingAnimParam > 0 && m_shingAnimParam < 1)
		{
			Rect shingRect = new Rect(
				lastRect.x + Mathf.SmoothStep(m_shingStart.x, m_shingEnd.x, m_shingAnimParam),
				lastRect.y + Mathf.SmoothStep(m_shingStart.y, m_shingEnd.y, m_shingAnimParam),
				m_shingBar.width,
				m_shingBar.height
				);

			Rect shingStarRect = new Rect(
				lastRect.x + Mathf.Min(shingRect.x - lastRect.x + m_starOffset.x, m_starRealEnd.x),
				shingRect.y + m_starOffset.y,
				m_shingStar.width,
				m_shingStar.height
				);

			GUI.DrawTexture(shingRect, m_shingBar);
			// The rotation and alpha change must apply only to the star, so both are saved here
			// and restored after it is drawn.
			Matrix4x4 pushMatrix = GUI.matrix;
			Color pushColor = GUI.color;
			// The pivot is the star's centre, carried through the current GUI matrix. Adding x to
			// the angle ties the spin to the star's position as it moves.
			GUIUtility.RotateAroundPivot(Time.time * 140 + shingStarRect.x, GUI.matrix * new Vector2(shingStarRect.x + shingStarRect.width / 2, shingStarRect.y + shingStarRect.height / 2));
			GUI.color = new Color(
				pushColor.r,
				pushColor.g,
				pushColor.b,
				pushColor.a * (1 - m_shingFadeAnimParam)
				);
			GUI.DrawTexture(shingStarRect, m_shingStar);
			GUI.color = pushColor;
			GUI.matrix = pushMatrix;
		}

		// The shackle is drawn before the body, so the body overlaps it.
		GUI.DrawTexture(lockShackleRect, m_lockShackle);
		GUI.DrawTexture(lockBodyRect, m_lockBody);
	}

	/// <summary>
	/// Only add this button if CE is visible for the current user.
	/// </summary>
	protected void Start()
	{
		// If CE is not visible, the button is never registered and Button is never called.
		if (m_collectorsVisibleOption.Value)
			m_menu.menu.AddButton(this.Button, m_menu.drawOrder);
	}

	/// <summary>
	/// Use the context menu item to test the animation out.
	/// </summary>
	[ContextMenu("Test Unlock")]
	protected void TestUnlockAnimation()
	{
		// Resetting the saved flag lets the animation replay for testing. The coroutine saves it
		// as true again.
		m_havePlayedUnlockAnimVar.Value = false;
		m_lockAnimParam = 0;
		m_shingAnimParam = 0;
		m_shingFadeAnimParam = 0;
		this.StartCoroutine(this.UnlockAnimation());
	}

	/// <summary>
	/// Animate the lock opening and the sparkling shing.
	/// </summary>
	/// <returns>Animation coroutine.</returns>
	protected IEnumerator UnlockAnimation()
	{
		m_playing = true;

		// Locks the GUI so the player cannot navigate away mid-unlock, which would lose the state
		// that is saved below.
		SystemGUI.LockGUI = true;

		yield return new WaitForSeconds(0.5f);

		for (float t = 0f; t < m_unlockTime; t += Time.deltaTime)
		{
			// Runs from 0 toward 1. The last frame falls short of 1 because the loop exits first.
			m_lockAnimParam = Mathf.InverseLerp(0f, m_unlockTime, t);
			yield return null;
		}

		m_havePlayedUnlockAnimVar.Value = true;
		// Later Play and Leave actions will go to the bonus scene. The profile is saved right away
		// so the unlock survives a quit.
		m_profileLocationVar.Value = m_hijackScene;
		ProfileManager.CurrentProfile.Save();

		// The GUI unlocks before the shing, so the sweep is only decoration and does not block
		// input.
		SystemGUI.LockGUI = false;

		for (float t = 0; t < m_shingTime; t += Time.deltaTime)
		{
			m_shingAnimParam = Mathf.InverseLerp(0f, m_shingTime, t);
			yield return null;
		}

		for (float t = 0; t < m_shingDecayTime; t += Time.deltaTime)
		{
			m_shingFadeAnimParam = Mathf.InverseLerp(0f, m_shingDecayTime, t);
			yield return null;
		}

		// Resetting to 0 hides the shing. The shackle stays open because the played flag is now
		// true.
		m_lockAnimParam = m_shingAnimParam = m_shingFadeAnimParam = 0;

		m_playing = false;
	}

	/// <summary>
	/// LocalText for the button.
	/// </summary>
	[Localizable]
	public const string kExtraContentButtonKey = "Bonus Content";
}
