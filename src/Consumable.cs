/*
 * Item with a consumable kind and a StatValue amount.
 */
using UnityEngine;

public class Consumable : Item
{
    [SerializeField] public ConsumableType ConsumableType;
    [SerializeField] public int StatValue;
}
