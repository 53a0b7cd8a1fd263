using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything that lies in a cell of an inventory container. The player drops it into cells and
/// rotates it; its events tell the item's interactions.
/// </summary>
public class InventoryItem : MonoBehaviour
{
    [SerializeField] public bool isKeyItem;
    [SerializeField] public InventoryContainer container;
    [SerializeField] public Vector2 cell;
    [SerializeField] public List<InventoryItem> adjacentItems = new List<InventoryItem>();

    public event System.Action OnPlace;
    public event System.Action OnRotate;
    public event System.Action<GridCell> OnCombine;

    /// <summary>
    /// Onto a cell that holds items this combines with them; onto a free cell it moves there if
    /// both containers allow it.
    /// </summary>
    public void Drop(InventoryContainer target, Vector2 targetCell)
    {
        GridCell contents = target.GetCellContents(targetCell);
        if (contents != null && contents.items.Count > 0)
        {
            OnCombine?.Invoke(contents);
        }
        else if (container.CanRemove(this) && target.CanAddItem(targetCell, this))
        {
            container.RemoveItem(this);
            target.AddItem(targetCell, this);
            adjacentItems = target.GetAdjacentItems(this);
            OnPlace?.Invoke();
        }
    }

    public void Rotate()
    {
        transform.Rotate(0, 0, 90);
        OnRotate?.Invoke();
    }

    public void DestroyItem()
    {
        if (container != null)
        {
            container.RemoveItem(this);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// A copy of result takes this item's place.
    /// </summary>
    public void Convert(InventoryItem result)
    {
        InventoryContainer place = container;
        var copy = Instantiate(result);
        copy.name = result.name;
        DestroyItem();
        place.AddItem(cell, copy);
    }
}
