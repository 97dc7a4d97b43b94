using UnityEngine;

/// <summary>
/// Button for an inventory slot, handling mouse down and hover events.
/// </summary>
[AddComponentMenu("GUI/Inventory/Inventory Slot Button")]
public class InventoryButton : GameGUIItem
{
	/// <summary>
	/// Zero-index of the inventory slot.
	/// </summary>
	public int m_slotNumber;

	/// <summary>
	/// Read-only access to the slot number.
	/// </summary>
	public int SlotNumber
	{
		get { return m_slotNumber; }
	}

	public void OnInputDown()
	{
		// Clicks are ignored while the game GUI is not interactive, but hover below is still
		// reported.
		if (GameGUIManager.Interactive)
		{
			InventoryDisplay.MouseDownOnSlot(m_slotNumber);
		}
	}
	
	protected override void Update()
	{
		// Reports hover every frame the pointer stays on this slot, not just when it enters.
		if (HybridInput.LastHovered == gameObject)
		{
			InventoryDisplay.MouseOverSlot(m_slotNumber);
		}
	}
}
