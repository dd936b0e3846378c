/// <summary>
/// The cause of a shape's move, passed to IShape.ChangePosition with the new cell.
/// </summary>
public enum ChangePositionType
{
    Drop,
    Shuffle,
    CreateBooster
}
