/// <summary>
/// Names are parsed from ShapeType colour names, so both must stay equal.
/// </summary>
public enum SurpriseBoxType
{
    Yellow,
    Blue,
    Red,
    Green,
    Purple,
    Orange
}
