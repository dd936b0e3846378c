/// <summary>
/// How a booster clears blocks; only Bomb boosters get an explosion animation child.
/// </summary>
public enum BoosterType
{
    HorizontalRocket,
    VerticalRocket,
    Bomb,
    DestroyAType
}
