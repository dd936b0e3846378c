/// <summary>
/// Abilities the player can use on the board, named by their target.
/// </summary>
public enum AbilityType
{
    DestroyShape,
    DestroyRow,
    DestroyColumn,
    DestroyAType,
    ChangeColor
}
