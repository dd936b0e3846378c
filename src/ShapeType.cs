/// <summary>
/// The six colours come first, in order, because block codes are cast to them by offset.
/// </summary>
public enum ShapeType
{
    Yellow,
    Blue,
    Red,
    Green,
    Purple,
    Orange,
    CottonCandy,
    Cracker,
    MacaronColorless,
    MacaronColored,
    SurpriseBox,
    WrappedCandy,
    Toy,
    Windmill,
    Cage
}
