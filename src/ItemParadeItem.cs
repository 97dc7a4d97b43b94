/*
 * One item in the item parade. Collecting it sets its state and animates it into the inventory, or
 * into the journal when there is no item. It then reports to ItemParade and hides its sprite.
 */
using UnityEngine;

[AddComponentMenu("GUI/Inventory/Item Parade Item")]
public class ItemParadeItem : MonoBehaviour {
	protected bool m_collected;
	public InventoryItem m_item;
	public Sprite m_sprite;
	public StateBool m_stateVariable;
	
	public void Collect() {
		// The guard means repeated calls count only once towards ItemParade's total.
		if (m_collected) { return; }
		m_collected = true;
		SpriteUV uv = m_sprite.GetSpriteUV();
		SpriteMaterial material = m_sprite.SpriteMaterial;
		m_stateVariable.Value = true;
		if (m_item != null) {
			InventoryDisplay.AnimateItemAcquisition(m_item, m_sprite.transform, uv, material, m_stateVariable);
		} else {
			BookButton.CollectJournalItem(m_sprite.transform, uv, material);
		}
		ItemParade.PickedUpItem();
		renderer.enabled = false;
	}
}
