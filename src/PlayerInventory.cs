using UnityEngine;
using UnityEngine.UI;

public class PlayerInventory : InventoryGrid
{
    public InventoryItem goldPrefab;

    public void AddGold(int num)
    {
        SpawnItem(goldPrefab);
    }

    public int GetGoldAmount()
    {
        // Each gold item counts as one unit, matched by the exact name "Gold".
        return currentItems.FindAll(I => I.name == "Gold").Count;
    }

    public void RemoveGold(int num)
    {
    }
}
