/*
 * Item carrying a current durability count.
 */
using UnityEngine;

public class Equipment : Item
{
    [SerializeField] public int CurrentDurability;
}
