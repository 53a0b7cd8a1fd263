/// <summary>
/// Element kinds, with None first as the default value.
/// </summary>
public enum ElementType { None, Fire, Ice }
