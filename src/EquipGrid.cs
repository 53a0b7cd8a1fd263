using UnityEngine;

/// <summary>
/// What the hero fights with: the equipment in each of its cells.
/// </summary>
public class EquipGrid : MonoBehaviour
{
    [SerializeField] public EquipCell weaponCell;
    [SerializeField] public EquipCell armorCell;
    [SerializeField] public EquipCell ShieldCell;
    [SerializeField] public EquipCell AccessoryCell;
}
