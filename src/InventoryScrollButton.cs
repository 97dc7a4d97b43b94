/*
 * An arrow button that scrolls the inventory strip while dragged and fades in and out with it.
 * When fully shown, it swaps to its hover sprite while HybridInput reports it as last hovered.
 */
using UnityEngine;

[AddComponentMenu("GUI/Inventory/Inventory Scroll Button")]
public class InventoryScrollButton : MonoBehaviour
{
	/// <summary>
	/// Slots ahead of the current scroll offset to aim for; the sign sets the direction.
	/// </summary>
	public int m_adjustment;

	public Sprite m_sprite;
	public SpriteUV m_regularUV;
	public SpriteUV m_hoverUV;
	public float m_fadeTime = 0.35f;

	/// <summary>
	/// Starting below the clamped range makes the first Update count as a change, so the colour is
	/// set at once.
	/// </summary>
	protected float m_fadeParam = -1f;

	public bool Hidden
	{
		get;
		set;
	}

	/// <summary>
	/// Sent on every drag update, this keeps the target moving ahead of the offset; after release
	/// InventoryDisplay rounds the target to a slot.
	/// </summary>
	protected void OnInputDrag()
	{
		InventoryDisplay.AdjustScrollTarget(m_adjustment);
	}

	protected void Update()
	{
		// Layer 0 is Unity's default layer and layer 2 its Ignore Raycast layer, so a hidden or
		// non-interactive button takes no input.
		gameObject.layer = (GameGUIManager.Interactive && !Hidden && !InventoryDisplay.Hidden) ? 0 : 2;
		float oldFadeParam = m_fadeParam;

		if (Hidden || InventoryDisplay.Hidden || !GameGUIManager.Visible)
		{
			m_fadeParam = Mathf.Clamp01(m_fadeParam - Time.deltaTime / m_fadeTime);
		}
		else
		{
			m_fadeParam = Mathf.Clamp01(m_fadeParam + Time.deltaTime / m_fadeTime);
		}

		if (m_fadeParam != oldFadeParam)
		{
			// Leaving full opacity may start from the hover UV, so the regular one is put back.
			if (oldFadeParam == 1f)
			{
				// This needs to have its UV restored.
				m_sprite.SetSpriteUV(m_regularUV);
			}

			renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0.5f * m_fadeParam);
		}
		else if (m_fadeParam == 1f)
		{
			// Check on hover states if we're fully opaque and not animating.
			if (HybridInput.LastHovered == gameObject && m_sprite.GetSpriteUV() != m_hoverUV)
			{
				m_sprite.SetSpriteUV(m_hoverUV);
			}
			else if (HybridInput.LastHovered != gameObject && m_sprite.GetSpriteUV() != m_regularUV)
			{
				m_sprite.SetSpriteUV(m_regularUV);
			}
		}
	}
}
