/// <summary>
/// Kinds of reward the game grants, including doubled spins and chests.
/// </summary>
public enum RewardType
{
    Spin,
    Ability,
    KeepPlaying,
    Chest2x,
    Spin2x
}
