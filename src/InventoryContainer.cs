/*
 * Contract for item containers. InventoryItem.Drop asks the target for GetCellContents and
 * CanAddItem and the source for CanRemove, then calls RemoveItem and AddItem. A null from
 * GetCellContents marks a position outside the container.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything items can be dropped into and taken out of.
/// </summary>
public abstract class InventoryContainer : MonoBehaviour
{
    public abstract void AddItem(Vector2 placeCoord, InventoryItem item);

    public abstract void AddItems(InventoryItem item);

    public abstract bool CanAddItem(Vector2 placeCoord, InventoryItem item);

    public abstract List<InventoryItem> GetAdjacentItems(InventoryItem item);

    public abstract GridCell GetCellContents(Vector2 position);

    public abstract void RemoveItem(InventoryItem item);

    public abstract bool CanRemove(InventoryItem item);

    public abstract bool SpawnItem(InventoryItem item);
}
