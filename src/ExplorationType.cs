/// <summary>
/// Exploration kinds; Darkness is 0, the default for an unset field.
/// </summary>
public enum ExplorationType { Darkness, Labyrinth }
