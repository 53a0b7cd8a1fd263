/*
 * A container that destroys anything dropped into it. It refuses key items and never holds, spawns
 * or gives back items, so its cell and adjacency queries return nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemTrash : InventoryContainer
{
    public override void AddItem(Vector2 placeCoord, InventoryItem item)
    {
        item.DestroyItem();

    }

    public override void AddItems(InventoryItem item)
    {
        item.DestroyItem();
    }

    public override bool CanAddItem(Vector2 placeCoord, InventoryItem item)
    {
        return item.isKeyItem==false;
    }

    public override List<InventoryItem> GetAdjacentItems(InventoryItem item)
    {
        // A new empty list, so placement checks find no neighbours here.
        return new List<InventoryItem>();
    }

    public override GridCell GetCellContents(Vector2 position)
    {
        return null;
    }

    public override void RemoveItem(InventoryItem item)
    {
    }

    public override bool CanRemove(InventoryItem item)
    {
        return false;
    }

    public override bool SpawnItem(InventoryItem item)
    {
        return false;
    }
}
