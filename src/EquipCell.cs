using UnityEngine;

/// <summary>
/// A cell of the EquipGrid that holds one piece of equipment.
/// </summary>
public class EquipCell : InventoryGrid
{
    public Item equippedItem
    {
        get { return currentItems.Count > 0 ? currentItems[0] as Item : null; }
    }

    public override bool CanAddItem(Vector2 placeCoord, InventoryItem item)
    {
        return item is Equipment && base.CanAddItem(placeCoord, item);
    }
}
