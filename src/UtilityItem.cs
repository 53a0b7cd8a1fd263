/*
 * A consumable tool item with a kind and a use counter. Each OnUse call lowers usesRemaining and
 * destroys the item's game object once the counter drops below 1.
 */
using UnityEngine;

public class UtilityItem : Item
{
    [SerializeField] public UtilityItemType utilityItemType;
    [SerializeField] public int usesRemaining = 1;

    public virtual void OnUse()
    {
        Debug.LogWarning("*UtilityItem: Calling default OnEquip from base class.");
        usesRemaining--;
        if(usesRemaining < 1)
        {
            Debug.Log(string.Format("The {0} is used up.", ItemName));
            Destroy(this.gameObject);
        }
    }
}
