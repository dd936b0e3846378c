/// <summary>
/// Whether a board cell is free, holds a block, or cannot hold one.
/// </summary>
public enum PlaceStatus
{
    Empty,
    Occupied,
    NotAvailable
}
