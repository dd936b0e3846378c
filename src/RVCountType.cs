/// <summary>
/// Rewarded-video counters: three keep-playing offers, five abilities, then the spin and chest
/// doublers.
/// </summary>
public enum RVCountType
{
    KeepPlayFirst,
    KeepPlaySecond,
    KeepPlayThird,
    BubbleGum,
    GummyBear,
    CandyCane,
    Lollipop,
    Topping,
    Spin2x,
    Chest2x
}
