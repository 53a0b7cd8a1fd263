/*
 * Handles an inventory item's reactions by subscribing to its InventoryItem events in Start. On a
 * combine, a recipe naming the first item in the target cell converts that item into the result
 * and destroys this one. On a place, each adjacent item is checked for fire and element clashes,
 * spawning the destruction sprite and destroying items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ItemInteractions : MonoBehaviour
{
    public enum Element { None, Fire, Ice }

    [System.Serializable]
    public class Combination
    {
        public string combineItem;
        public InventoryItem resultItem;

        public Combination(string item, InventoryItem result)
        {
            combineItem = item;
            resultItem = result;
        }
    }

    public bool isFlammable;
    public bool isFlaming;
    public Element element;
    public Element annihilates;

    public List<Combination> combinations = new List<Combination>();

    public SpriteRenderer destructionAnimation;

    protected InventoryItem inventoryItem;

    private void Awake()
    {
        inventoryItem = GetComponent<InventoryItem>();
    }

    protected virtual void Start()
    {
        // Subscribed in Start, which runs after Awake has found the InventoryItem on the same
        // object.
        inventoryItem.OnPlace += ElementCheck;
        inventoryItem.OnCombine += CombineCheck;
    }

    private void CombineCheck(GridCell otherItems)
    {
        foreach (var c in combinations)
        {
            // Matches on the GameObject name of the cell's first item, so an empty cell is
            // skipped.
            if (otherItems.items.Count > 0 && c.combineItem == otherItems.items[0].name)
            {
                otherItems.items[0].Convert(c.resultItem);

                inventoryItem.DestroyItem();
            }
        }
    }

    private void ElementCheck()
    {
        var adjacent = inventoryItem.adjacentItems;

        foreach (var item in adjacent)
        {
            // Each adjacent item needs an ItemInteractions component, because neighbor is used
            // without a null check.
            var neighbor = item.GetComponent<ItemInteractions>();

            // A single neighbour can trigger several of these rules in one pass; each rule is
            // checked on its own until this item burns.
            if (isFlammable && neighbor.isFlaming)
            {
                Instantiate(destructionAnimation, transform.position, Quaternion.identity);

                inventoryItem.DestroyItem();
                return;
            }

            if (isFlaming && neighbor.isFlammable)
            {
                Instantiate(destructionAnimation, item.transform.position, Quaternion.identity);

                item.DestroyItem();
            }

            // None means this item annihilates nothing. Otherwise, a neighbour of that element and
            // this item are both destroyed.
            if (annihilates != Element.None && neighbor.element == annihilates)
            {
                Instantiate(destructionAnimation, transform.position, Quaternion.identity);
                Instantiate(destructionAnimation, item.transform.position, Quaternion.identity);

                item.DestroyItem();
                inventoryItem.DestroyItem();
            }
        }
    }
}
