using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero who runs the dungeon. Setting Health or Gold raises its update event; Gold is the gold
/// in the hero's inventory.
/// </summary>
public class Hero : MonoBehaviour
{
    [SerializeField] public string HeroName;
    [SerializeField] private int health;
    [SerializeField] public int HealthMax;
    [SerializeField] public List<UtilityItem> utilityItems = new List<UtilityItem>();
    [SerializeField] public SpriteRenderer heroGraphic;
    [SerializeField] public PlayerInventory playerInventory;

    public event System.Action OnHealthUpdate;
    public event System.Action OnGoldUpdate;

    public int Health
    {
        get { return health; }
        set
        {
            health = value;
            OnHealthUpdate?.Invoke();
        }
    }

    public int Gold
    {
        get { return playerInventory.GetGoldAmount(); }
        set
        {
            int difference = value - Gold;
            if (difference > 0)
            {
                playerInventory.AddGold(difference);
            }
            else
            {
                playerInventory.RemoveGold(-difference);
            }
            OnGoldUpdate?.Invoke();
        }
    }
}
