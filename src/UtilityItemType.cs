/// <summary>
/// Utility item kinds; Torch is 0, the default for an unset field.
/// </summary>
public enum UtilityItemType { Torch, Map }
