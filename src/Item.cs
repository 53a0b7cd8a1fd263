/*
 * Inventory item with a display name and a value.
 */
using UnityEngine;

public class Item : InventoryItem
{
    [SerializeField] public string ItemName;
    [SerializeField] public int currentValue;
}
