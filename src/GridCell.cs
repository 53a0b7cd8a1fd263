/*
 * The items found at one grid position, gathered into a list.
 */
using System.Collections.Generic;

public class GridCell
{
    public List<InventoryItem> items = new List<InventoryItem>();
}
