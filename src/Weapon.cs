using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An equippable weapon. The damage range, elements and hittable target types drive combat rolls
/// and weapon suggestions.
/// </summary>
public class Weapon : Equipment
{
    [SerializeField] public WeaponType weaponType;
    [SerializeField] public int damageMin;
    [SerializeField] public int damageMax;
    [SerializeField] public float speed;
    [SerializeField] public float accuracy;
    /// <summary>
    /// Elements matched against an enemy's vulnerabilities for double damage.
    /// </summary>
    [SerializeField] public List<ElementType> elementTypes = new List<ElementType>();
    [SerializeField] public List<TargetType> hitsTargetTypes = new List<TargetType>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
