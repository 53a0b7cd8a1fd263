/*
 * Treats gold as separate items named Gold in the grid. AddGold spawns one goldPrefab per unit,
 * the amount is a count by name, and RemoveGold destroys at most the gold held: asking for 5 with
 * 3 present destroys 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInventory : InventoryGrid
{
    public InventoryItem goldPrefab;

    public void AddGold(int num)
    {
        for (int i = 0; i < num; i++)
        {
            SpawnItem(goldPrefab);
        }
    }

    public int GetGoldAmount()
    {
        return currentItems.FindAll(I => I.name == "Gold").Count;
    }

    public void RemoveGold(int num)
    {
        var gold = currentItems.FindAll(I => I.name == "Gold");
        for (int i = 0; i < num && i < gold.Count; i++)
        {
            gold[i].DestroyItem();
        }
    }
}
