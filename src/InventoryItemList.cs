// The list of every inventory item that the inventory bar can show, in bar order.
using UnityEngine;

public class InventoryItemList : ScriptableObject
{
	public InventoryItem[] m_inventoryItems;
}
