using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sections of a dungeon, run in order by TurnController.
/// </summary>
public class Dungeon : MonoBehaviour
{
    [SerializeField] public string DungeonName;
    [SerializeField] public List<DungeonSection> DungeonSections = new List<DungeonSection>();
    [SerializeField] public int currentDungeonSection;
    [SerializeField] public bool dungeonComplete;
}
