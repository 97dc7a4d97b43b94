//used for places where an item could be put into - like clock and door
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Input/Item Catcher")]
public class ItemCatcher : ItemUser {
	/// <summary>
	/// On release, offers the selected inventory item to User; only an item the user accepts marks
	/// the selection as used.
	/// </summary>
	public void OnInputUp() {
		InventoryItem currentItem = InventoryDisplay.CurrentlySelectedItem;
		if (User.ItemUsed(currentItem)) {
			InventoryDisplay.UsedSelectedItem = true;
		}
	}
	
	/// <summary>
	/// Input and DesiredItems both go through User, so it has to be set before either is called.
	/// </summary>
	public ICaughtItemUser User { get; set; }
	public override List<InventoryItem> DesiredItems() {
		return User.DesiredItems();
	}
	
	protected override void Start() {
		base.Start();
		// Subscribed here and removed in OnDestroy, so the static event keeps no destroyed
		// catcher.
		InventoryDisplay.SelectedItemChanged += OnSelectedItemChanged;
		// Starts on the ignore layer, so it takes no input until an item is selected.
		Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		InventoryDisplay.SelectedItemChanged -= OnSelectedItemChanged;
	}
	
	protected void OnSelectedItemChanged(InventoryItem newItem) {
		// Clearing the selection hides the catcher from input; selecting any item exposes it.
		if (newItem == null) { Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject)); }
		else { Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject)); }
	}
}
