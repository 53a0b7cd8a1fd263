/*
 * A holder of monster data with no methods; all its fields are set and read by other code.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A monster of a combat or labyrinth section: its stats, its attack, its loot and its graphic.
/// </summary>
public class Enemy : MonoBehaviour
{
    [SerializeField] public string EnemyName;
    [SerializeField] public int Health;
    [SerializeField] public bool dead;
    [SerializeField] public int damageMin;
    [SerializeField] public int damageMax;
    [SerializeField] public int armorLevel;
    [SerializeField] public int armorDurability;
    [SerializeField] public float speed;
    [SerializeField] public TargetType targetType;
    /// <summary>
    /// Enemies built in the example get an empty array when they have no vulnerability, never one
    /// that holds None.
    /// </summary>
    [SerializeField] public ElementType[] vulnerabilities;
    [SerializeField] public string weaponName;
    [SerializeField] public string weaponAttackDescription;
    [SerializeField] public int lootGold;
    [SerializeField] public List<Item> lootItems = new List<Item>();
    [SerializeField] public GameObject enemyGraphic;
    [SerializeField] public SpriteRenderer enemyRenderer;
    [SerializeField] public List<Enemy> sectionList;
}
