using UnityEngine;

/// <summary>
/// The loot window: it goes away, with what is still in it, lifetime seconds after it appears.
/// </summary>
public class DropContainer : InventoryGrid
{
    [SerializeField] public float lifetime = 10f;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }
}
