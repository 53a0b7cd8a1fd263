/// <summary>
/// Target kinds; Ground is 0, the default for an unset field.
/// </summary>
public enum TargetType { Ground, Flying }
