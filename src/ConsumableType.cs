/// <summary>
/// Consumable kinds; None is 0, the default for an unset field.
/// </summary>
public enum ConsumableType { None, Potion_Health }
