// The inventory bar's tab: shows the name of the item whose slot the pointer hovers.
using UnityEngine;

[AddComponentMenu("GUI/Inventory/Inventory Tab")]
public class InventoryTab : MonoBehaviour
{
	public TextMesh m_text;

	protected static InventoryTab s_instance;

	/// <summary>
	/// Shows the item's name on the tab of the scene, when there is one; null clears it.
	/// </summary>
	public static void SetTooltip(InventoryDisplayItem item)
	{
		if (!s_instance)
			return;
		s_instance.m_text.text = item ? item.Item.name : string.Empty;
	}

	protected void Awake()
	{
		s_instance = this;
	}
}
