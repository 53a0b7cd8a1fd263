/*
 * Data for one section: its kind, exploration kind, enemies and progress flags. enemies defaults
 * to an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DungeonSection
{
    [SerializeField] public DungeonSectionType sectionType;
    [SerializeField] public ExplorationType explorationType;
    [SerializeField] public List<Enemy> enemies = new List<Enemy>();
    [SerializeField] public bool sectionBegun;
    [SerializeField] public bool sectionComplete;
    [SerializeField] public int failedExplorationCount;
}
