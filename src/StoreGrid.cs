/*
 * A shop grid where taking an item out costs gold. Removal is allowed only if the player holds at
 * least the item's currentValue in gold, and removing the item deducts that much.
 */
using UnityEngine;

public class StoreGrid : InventoryGrid
{
    public PlayerInventory playerInventory;

    public override void AddItems(InventoryItem item)
    {
        base.AddItems(item);
    }

    public override void AddItem(Vector2 placeCoord, InventoryItem item)
    {
        base.AddItem(placeCoord, item);
    }

    public override bool CanRemove(InventoryItem item)
    {
        var data = item.GetComponent<Item>();
        return data.currentValue <= playerInventory.GetGoldAmount();
    }

    public override void RemoveItem(InventoryItem item)
    {
        base.RemoveItem(item);

        var data = item.GetComponent<Item>();
        playerInventory.RemoveGold(data.currentValue);
    }
}
