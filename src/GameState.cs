/// <summary>
/// Play state of the board, from idle and animating to its two ends.
/// </summary>
public enum GameState
{
    None,
    Animating,
    Success,
    Over
}
