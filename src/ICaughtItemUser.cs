// What an ItemCatcher hands a dropped item to: the puzzle that uses it (true: taken).
using System.Collections.Generic;

public interface ICaughtItemUser
{
	bool ItemUsed(InventoryItem item);
	List<InventoryItem> DesiredItems();
}
