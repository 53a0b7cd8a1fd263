/// <summary>
/// Section kinds; Combat is 0, the default for an unset field.
/// </summary>
public enum DungeonSectionType { Combat, Exploration }
