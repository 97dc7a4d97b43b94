// Something in the scene that takes inventory items; tells the inventory display when it comes and goes.
using UnityEngine;
using System.Collections.Generic;

public abstract class ItemUser : MonoBehaviour
{
	public delegate void ItemUserHandler(ItemUser user);

	public static event ItemUserHandler Registering;
	public static event ItemUserHandler Deregistering;

	public abstract List<InventoryItem> DesiredItems();

	protected virtual void Start()
	{
		if (Registering != null)
			Registering(this);
	}

	protected virtual void OnDestroy()
	{
		if (Deregistering != null)
			Deregistering(this);
	}
}
