/*
 * Drives an on-screen arm that appears and retracts, plays power select and use animations, and
 * fades in the current challenge's hint. Static members route to the single instance stored in
 * Awake. Show and Hide mostly set flags, and Update then cross-blends the appear and retract clips
 * each frame until one finishes. When the appear clip ends, Update unsuppresses the power buttons
 * and starts the idle loop. Using a power or freaking out suppresses or hides the arm without the
 * retract clip, disabling the arm camera at once.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("")]
public class Hand : MonoBehaviour, IProfileDependent, IStateListener
{
    public Camera m_armCamera;
    public Animation m_arm;
    public AnimationClip m_armAppearAnim;
    public AnimationClip m_armRetractAnim;
    public AnimationClip m_armIdleAnim;
    public AnimationClip m_armFreakoutAnim;
    public AnimationClip m_armSlowAppearAnim;
    public ArmText m_hintText;
    public float m_hintFadeInTime;
    public float m_hintFadeOutTime;
    public GameObject m_blocker;

    public PowerButton[] m_powerButtons;

    public AudioClip m_armAppearSFX;

    /// <summary>
    /// Request flags read by Update; when both are set, retract is checked first.
    /// </summary>
    protected bool m_playShowAnim;
    protected bool m_playRetractAnim;
    protected Color m_hintTextStartColor;

    /// <summary>
    /// Flips as soon as a show or hide starts, before any animation finishes.
    /// </summary>
    protected static bool m_shown;
    protected static Hand m_instance;
    protected static ChallengeNode m_currentChallenge;

    /// <summary>
    /// Setting the value it already has does nothing; only a change starts Show or Hide.
    /// </summary>
    public static bool Shown
    {
        get { return m_shown; }
        set
        {
            if (m_shown && !value)
                m_instance.StartCoroutine(m_instance.Hide(true));
            if (!m_shown && value)
                m_instance.StartCoroutine(m_instance.Show());
        }
    }

    public static ChallengeNode CurrentChallenge
    {
        get { return m_currentChallenge; }
        set
        {
            m_currentChallenge = value;
            // While hidden, the hint is not refreshed here; it refreshes when the appear clip is
            // first enabled in Update or in SlowShow.
            if (Shown)
                m_instance.StartCoroutine(m_instance.UpdateHintDisplay());
        }
    }

    public static Coroutine SelectPower(Power power)
    {
        return m_instance.StartCoroutine(m_instance.SelectPowerCoroutine(power));
    }

    public static Coroutine UsePower(Power power)
    {
        return m_instance.StartCoroutine(m_instance.UsePowerCoroutine(power));
    }

    public static void Freakout()
    {
        m_instance.StartCoroutine(m_instance.FreakoutCoroutine());
    }

    public static void SlowShow()
    {
        m_instance.StartCoroutine(m_instance.SlowShowCoroutine());
    }

    public static void PlayAnimation(string name)
	{
		m_instance.m_arm.Play(name);
	}

    public void OnStateChange()
    {
        foreach (PowerButton button in m_powerButtons)
            button.UpdateLayer();
    }

    public void ProfileReset()
    {
        CurrentChallenge = null;
        m_hintText.m_text = string.Empty;
    }

    /// <summary>
    /// With playHideAnim true, Update later runs the retract and disables the camera. With false,
    /// the camera goes off and the blocker moves to layer 2 immediately.
    /// </summary>
    protected IEnumerator Hide(bool playHideAnim)
    {
        m_shown = false;
        foreach (PowerButton button in m_powerButtons)
            button.UpdateLayer();
        if (playHideAnim)
        {
            m_playShowAnim = false;
            m_playRetractAnim = true;
            // Fades the idle clip to zero weight over 0.1 seconds so it does not compete with the
            // retract blend.
            m_arm.Blend(m_armIdleAnim.name, 0f, 0.1f);
        }
        else
        {
            m_armCamera.enabled = false;
            Layer.SetLayerRecursive(m_blocker, 2);
        }
        yield break;
    }

    protected IEnumerator Show()
    {
        m_armCamera.enabled = true;
        m_shown = true;
        // Layer 0 lets raycasts hit the blocker again, undoing the layer 2 set when hiding.
        Layer.SetLayerRecursive(m_blocker, 0);
        m_playShowAnim = true;
        m_playRetractAnim = false;
        yield break;
    }

    protected void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            m_armCamera.enabled = false;
            m_hintTextStartColor = m_hintText.m_textColor;
            ProfileManager.RegisterDependent(this);
        }
        else
        {
            Debug.LogError("Hand instance already exists", gameObject);
        }

        // Registered even by a duplicate instance, but the setter then acts on the first instance.
        SystemGUI.OnExitToTitleCleanup += () => { Shown = false; };
    }

    protected void Start()
    {
        foreach (PowerButton button in m_powerButtons)
            if (button.m_power.m_enabledVar != null)
                StateManager.Subscribe(button.m_power.m_enabledVar, this);
    }

    protected IEnumerator SelectPowerCoroutine(Power power)
    {
        if (Shown)
        {
            // Add and Subtract bracket the selection animation, which waits exactly one clip
            // length.
            SkippableLockout.Add();

            if (power.m_onSelectedSFX != null)
                AudioManager.PlaySFX(power.m_onSelectedSFX, true);

            m_arm.Play(power.m_onSelectedAnimation.name);
            yield return new WaitForSeconds(power.m_onSelectedAnimation.length);

            SkippableLockout.Subtract();
        }
    }

    protected IEnumerator UsePowerCoroutine(Power power)
    {
        if (Shown)
        {
            // The buttons are suppressed here and only unsuppressed when an appear clip finishes
            // in Update.
            PowerButton.Suppressed = true;
            foreach (PowerButton button in m_powerButtons)
                button.UpdateLayer();

            m_arm.Play(power.m_onUsedAnimation.name);

            if (power.m_onUsedSFX != null)
                AudioManager.PlaySFX(power.m_onUsedSFX, true);

            yield return new WaitForSeconds(power.m_onUsedAnimation.length);
            // Hides without the retract clip, so the arm camera turns off right after the use
            // animation.
            StartCoroutine(Hide(false));
        }
    }

    protected IEnumerator FreakoutCoroutine()
    {
        // Setting Shown runs Show up to its end at once, so clearing m_playShowAnim here keeps
        // Update from blending the appear clip over the freakout clip.
        Shown = true;
        m_playShowAnim = false;
        m_arm.Play(m_armFreakoutAnim.name);
        yield return new WaitForSeconds(m_armFreakoutAnim.length);
        StartCoroutine(Hide(false));
    }

    protected IEnumerator SlowShowCoroutine()
    {
        Shown = true;
        m_playShowAnim = false;
        m_arm.Play(m_armSlowAppearAnim.name);
        StartCoroutine(UpdateHintDisplay());
        yield return new WaitForSeconds(m_armSlowAppearAnim.length);
        m_arm.Stop(m_armSlowAppearAnim.name);
        m_arm.Play(m_armIdleAnim.name);
    }

    /// <summary>
    /// Fades the old hint out, swaps the text, and fades the new one in, skipping everything if the
    /// text is unchanged. m_fadeParam spans 0 to 2; for example, halfway through a fade
    /// SmoothStep(0, 2, 0.5) gives 1.
    /// </summary>
    protected IEnumerator UpdateHintDisplay()
    {
        string oldText = m_hintText.m_text;
        string newText = (CurrentChallenge != null ? CurrentChallenge.Hint : string.Empty);
        if (oldText != newText)
        {
            // fade out old text
            if (oldText != string.Empty)
            {
                for (float t = 0f; t < m_hintFadeOutTime; t += Time.deltaTime)
                {
                    m_hintText.m_fadeParam = Mathf.SmoothStep(0f, 2f, 1f - t / m_hintFadeOutTime);
                    yield return 0;
                }
            }

            // set text
            m_hintText.m_text = newText;
            // fade in new text
            if (newText != string.Empty)
            {
                for (float t = 0f; t < m_hintFadeInTime; t += Time.deltaTime)
                {
                    m_hintText.m_fadeParam = Mathf.SmoothStep(0f, 2f, t / m_hintFadeInTime);
                    yield return 0;
                }
            }

            // Restores the colour captured in Awake, but only after an actual text change.
            m_hintText.m_textColor = m_hintTextStartColor;
        }
    }

    protected void Update()
    {
        // hand animation
        AnimationState aAppear = m_arm[m_armAppearAnim.name];
        AnimationState aRetract = m_arm[m_armRetractAnim.name];
        if (m_playRetractAnim)
        {
            Layer.SetLayerRecursive(m_blocker, 2);
            aRetract.enabled = true;
            // Weight rises by 3 per second, so a full cross-blend takes about a third of a second.
            // The appear clip gets the remaining weight and a mirrored normalized time, so both
            // clips show the same pose.
            aRetract.weight = Mathf.Clamp01(aRetract.weight + Time.deltaTime * 3f);
            aAppear.weight = 1f - aRetract.weight;
            aAppear.normalizedTime = 1f - aRetract.normalizedTime;
            // Once the retract clip reaches its length, idle stops, the camera turns off and both
            // blend clips are disabled.
            if (aRetract.time >= aRetract.length)
            {
                m_arm.Stop(m_armIdleAnim.name);
                m_playRetractAnim = false;
                m_armCamera.enabled = false;
                aRetract.enabled = false;
                aAppear.enabled = false;
            }
        }
        else if (m_playShowAnim)
        {
            if (!aAppear.enabled)
            {
                aAppear.enabled = true;
                // The hint refresh and appear sound run only on the frame the appear clip is
                // enabled, not every frame.
                StartCoroutine(UpdateHintDisplay());
                AudioManager.PlaySFX(m_armAppearSFX);
            }
            aAppear.weight = Mathf.Clamp01(aAppear.weight + Time.deltaTime * 3f);
            aRetract.weight = 1f - aAppear.weight;
            aRetract.normalizedTime = 1f - aAppear.normalizedTime;
            if (aAppear.time >= aAppear.length)
            {
                m_playShowAnim = false;
                aAppear.enabled = false;
                aRetract.enabled = false;
                // If idle is still running, it blends back to full weight; if a power's use
                // animation has stopped it, it restarts from the beginning.
                if (m_arm[m_armIdleAnim.name].enabled)
                {
                    m_arm.Blend(m_armIdleAnim.name, 1f, 0.2f);
                }
                else
                {
                    // we also want to support instances when the hand gets suppressed because the power finished
                    m_arm.Play(m_armIdleAnim.name);
                }
                // now we're done here, show all power buttons
                PowerButton.Suppressed = false;
                foreach (PowerButton button in m_powerButtons)
                    button.UpdateLayer();
            }
        }
    }
}
