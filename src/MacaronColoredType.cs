/// <summary>
/// Entries are matched by name to ShapeType colours, so keep the names equal.
/// </summary>
public enum MacaronColoredType
{
    Yellow,
    Blue,
    Red,
    Green,
    Purple,
    Orange
}
