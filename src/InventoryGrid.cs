using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid of width by height cells, one item to a cell; each item in currentItems knows its cell.
/// </summary>
public class InventoryGrid : InventoryContainer
{
    [SerializeField] public int width;
    [SerializeField] public int height;
    [SerializeField] public List<InventoryItem> currentItems = new List<InventoryItem>();

    public override void AddItem(Vector2 placeCoord, InventoryItem item)
    {
        item.container = this;
        item.cell = placeCoord;
        item.transform.SetParent(transform);
        currentItems.Add(item);
    }

    /// <summary>
    /// Puts the item in the first free cell, row by row.
    /// </summary>
    public override void AddItems(InventoryItem item)
    {
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (CanAddItem(new Vector2(x, y), item))
                {
                    AddItem(new Vector2(x, y), item);
                    return;
                }
            }
        }
    }

    public override bool CanAddItem(Vector2 placeCoord, InventoryItem item)
    {
        GridCell contents = GetCellContents(placeCoord);
        return contents != null && contents.items.Count == 0;
    }

    public override List<InventoryItem> GetAdjacentItems(InventoryItem item)
    {
        return currentItems.FindAll(I => Vector2.Distance(I.cell, item.cell) == 1);
    }

    public override GridCell GetCellContents(Vector2 position)
    {
        if (position.x < 0 || position.x >= width || position.y < 0 || position.y >= height)
        {
            return null;
        }
        return new GridCell { items = currentItems.FindAll(I => I.cell == position) };
    }

    public override void RemoveItem(InventoryItem item)
    {
        currentItems.Remove(item);
        item.container = null;
    }

    public override bool CanRemove(InventoryItem item)
    {
        return true;
    }

    /// <summary>
    /// Puts a copy of the prefab, named as the prefab, in the first free cell; false when the grid
    /// is full.
    /// </summary>
    public override bool SpawnItem(InventoryItem item)
    {
        if (currentItems.Count >= width * height)
        {
            return false;
        }
        var copy = Instantiate(item);
        copy.name = item.name;
        AddItems(copy);
        return true;
    }
}
