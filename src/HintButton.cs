/*
 * Shows hint meter charge. The displayed fullness rises at once but drains at m_emptyRate, and it
 * picks an icon frame, label text and colours. It repeats FadingGUIItem's fade and layer logic
 * without that class's renderer tint or OnGUIText handling. With a hint user registered,
 * HintStatus's mode picks hint, skip or charging text, and the ready sound and particles fire once
 * until a not-full hint or charging mode resets them. Without a user, labels clear and the icon
 * snaps to the last frame. Pressing the button forwards to HintStatus.
 */
using UnityEngine;

[AddComponentMenu("GUI/Hint Button")]
public class HintButton : FadingButton3D
{
    [SerializeField]
    protected Sprite m_icon;
    [SerializeField]
    protected SpriteSequence m_iconSequence;
    [SerializeField]
    protected float m_iconCrossfadeTime = 0.3f;
    [SerializeField]
    protected float m_emptyRate;

    [SerializeField]
    protected Color m_fullTextColor;
    [SerializeField]
    protected Color m_notFullTextColor;
    [SerializeField]
    protected Color m_fullBorderTextColor;
    [SerializeField]
    protected Color m_notFullBorderTextColor;

    [SerializeField]
    protected Local3dText m_label;
    [SerializeField]
    protected Local3dText[] m_borderLabels;
    [SerializeField]
    protected TaggedText m_hintText;
    [SerializeField]
    protected TaggedText m_skipText;
    [SerializeField]
    protected TaggedText m_skipChargingText;    // shown when hints are disabled

    [SerializeField]
    protected ParticleEmitter[] m_emitter;
    [SerializeField]
    protected AudioClip m_readySFX;
    [SerializeField]
    protected HoverGlow m_hoverGlow; // can't glow when we need it

    /// <summary>
    /// Meter value on screen; it lags behind HintStatus.Fullness only when fullness drops.
    /// </summary>
    protected float m_displayedFullness;
    protected int m_currentIconIndex;
    protected bool m_animatingIcon;
    protected bool m_playedChargedEffect;

    // Called by Unity
    private void OnButtonPressed()
    {
        HintStatus.PressedHintButton();
    }

    protected override void Update()
    {
        if (GameGUIManager.Visible)
            m_fadeParam = Mathf.Min(1, m_fadeParam + Time.deltaTime / m_fadeTime);
        else
            m_fadeParam = Mathf.Max(0, m_fadeParam - Time.deltaTime / m_fadeTime);

        gameObject.layer = GameGUIManager.Interactive ? 0 : 2;

        // Example: if fullness falls from 1 to 0.2 with m_emptyRate at 0.5, the display reaches
        // 0.2 after 1.6 seconds.
        if (HintStatus.Fullness > m_displayedFullness)
            m_displayedFullness = HintStatus.Fullness;
        else
            m_displayedFullness = Mathf.Max(HintStatus.Fullness, m_displayedFullness - m_emptyRate * Time.deltaTime);
        // Casting to MonoBehaviour uses Unity's object truth test, so a destroyed hint user counts
        // as absent.
        if ((MonoBehaviour)HintStatus.RegisteredHintUser)
        {
            // Example: with 5 sprites, fullness 0.6 gives floor(0.6 × 4) = 2, and only fullness 1
            // reaches the last frame.
            int newIconIndex = Mathf.FloorToInt(m_displayedFullness * (m_iconSequence.sprites.Length - 1));
            if (newIconIndex != m_currentIconIndex && m_fadeParam > 0f)
            {
                // The first frame change after a reset jumps straight to the sprite, and later
                // changes crossfade.
                if (!m_animatingIcon)
                {
                    m_icon.SetSpriteUV(m_iconSequence.sprites[newIconIndex]);
                    m_animatingIcon = true;
                }
                else
                    m_icon.FadeToSpriteUV(m_iconSequence.sprites[newIconIndex], m_iconCrossfadeTime);
                m_currentIconIndex = newIconIndex;
            }
            // If not fading in then the icon shouldn't fade itself in or it'll be 50% black at first
            if (m_fadeParam != 1)
            {
                m_icon.renderer.material.color = Color.Lerp(Color.clear, Color.white * 0.5f, m_fadeParam);
            }

            // The full colours apply only at exactly 1. The display reaches 1 as soon as
            // HintStatus reports it, because rises are not smoothed.
            m_label.renderer.material.color = Color.Lerp(Color.clear, (m_displayedFullness == 1f) ? m_fullTextColor : m_notFullTextColor, m_fadeParam);
            for (int i = 0; i < m_borderLabels.Length; i++)
            {
                m_borderLabels[i].renderer.material.color = Color.Lerp(Color.clear, (m_displayedFullness == 1f) ? m_fullBorderTextColor : m_notFullBorderTextColor, m_fadeParam);
            }

            HintMode currentMode = HintStatus.DetectCurrentMode();
            if (currentMode == HintMode.HINT)
            {
                if (m_displayedFullness >= 1f)
                {
                    m_label.m_text = m_hintText;
                    for (int j = 0; j < m_borderLabels.Length; j++)
                        m_borderLabels[j].m_text = m_hintText;
                    if (!m_playedChargedEffect)
                    {
                        AudioManager.PlaySFX(m_readySFX);
                        for (int k = 0; k < m_emitter.Length; k++)
                            m_emitter[k].Emit();
                        m_playedChargedEffect = true;
                    }
                }
                else
                {
                    // Clearing this lets the ready effect play again the next time the meter
                    // fills.
                    m_playedChargedEffect = false;
                    m_label.m_text = null;
                    for (int j = 0; j < m_borderLabels.Length; j++)
                        m_borderLabels[j].m_text = null;
                }
            }
            else if (currentMode == HintMode.CANTSKIP)
            {
                m_playedChargedEffect = false;
                m_label.m_text = m_skipChargingText;
                for (int j = 0; j < m_borderLabels.Length; j++)
                    m_borderLabels[j].m_text = m_skipChargingText;
            }
            else if (currentMode == HintMode.SKIP)
            {
                m_label.m_text = m_skipText;
                for (int j = 0; j < m_borderLabels.Length; j++)
                    m_borderLabels[j].m_text = m_skipText;
                if (!m_playedChargedEffect)
                {
                    AudioManager.PlaySFX(m_readySFX);
                    for (int k = 0; k < m_emitter.Length; k++)
                        m_emitter[k].Emit();
                    m_playedChargedEffect = true;
                }
            }
            if (m_hoverGlow)
                m_hoverGlow.CanGlow = (m_displayedFullness == 1f);
        }
        else
        {
            m_label.m_text = null;
            for (int i = 0; i < m_borderLabels.Length; i++)
                m_borderLabels[i].m_text = null;
            // Snaps to the last frame once and clears m_animatingIcon, so the next change after a
            // user registers is set directly.
            if (m_currentIconIndex != m_iconSequence.sprites.Length - 1 && m_fadeParam > 0f)
            {
                m_currentIconIndex = m_iconSequence.sprites.Length - 1;
                m_icon.SetSpriteUV(m_iconSequence.sprites[m_currentIconIndex]);
                m_animatingIcon = false;
            }
            // Applied every frame here, unlike the registered path, which stops tinting once fully
            // faded in.
            m_icon.renderer.material.color = Color.Lerp(Color.clear, Color.white * 0.5f, m_fadeParam);
            // the clear icon glows all the time
            if (m_hoverGlow)
                m_hoverGlow.CanGlow = true;
        }
    }
}
