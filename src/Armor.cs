using UnityEngine;

/// <summary>
/// A shield or body armor: armorLevel is the damage it takes off each hit.
/// </summary>
public class Armor : Equipment
{
    [SerializeField] public int armorLevel;
}
