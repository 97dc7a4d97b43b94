/*
 * Fades a renderer in and out with GUI visibility over m_fadeTime seconds. It also hides any
 * OnGUIText while the GUI is hidden or a fullscreen fade shows, and moves the object to layer 2
 * while the GUI is not interactive.
 */
using UnityEngine;

[AddComponentMenu("GUI/Fading GUI Item")]
public class FadingGUIItem : GameGUIItem
{
    protected Color m_startColor;
    /// <summary>
    /// Runs from 0 to 1. For example, with m_fadeTime at 0.35, going from 0 to 1 takes 0.35
    /// seconds.
    /// </summary>
    protected float m_fadeParam;

    [SerializeField]
    protected float m_fadeTime = 0.35f;

    protected virtual void Start()
    {
        // The colour captured at Start is what full visibility shows.
        m_startColor = renderer.material.color;
    }

    protected override void Update()
    {
        if (GameGUIManager.Visible)
            m_fadeParam = Mathf.Min(1, m_fadeParam + Time.deltaTime/m_fadeTime);
        else
            m_fadeParam = Mathf.Max(0, m_fadeParam - Time.deltaTime/m_fadeTime);

        if (renderer)
        {
            renderer.material.color = Color.Lerp(Color.clear, m_startColor, m_fadeParam);
        }

        // Also handle OnGUIText
        OnGUIText ot = GetComponent<OnGUIText>();
        if (ot)
        {
            ot.Visible = GameGUIManager.Visible && !FullscreenFader.Visible;
        }

        // Layer 2 is Unity's Ignore Raycast layer, so a non-interactive item stops receiving
        // raycast input.
        gameObject.layer = GameGUIManager.Interactive ? 0 : 2;
    }
}
