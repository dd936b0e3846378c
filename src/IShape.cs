/// <summary>
/// A block on the board: its cell, colour type and code, booster flag, moves tagged by cause, and
/// destruction with delays before and after the burst.
/// </summary>
public interface IShape
{
    int Row { get; set; }
    int Column { get; set; }
    ShapeType Type { get; }
    int GeneralTypeCode { get; }
    bool IsBooster { get; set; }

    void ChangePosition(int newRow, int newCol, ChangePositionType changeType);
    void CheckForToy();
    void Destroy(float preBurstDelay, float postBurstDelay, bool isCreatingBooster = false);
    void DontCheckRequirementWhenDestroy();
    bool IsDying();
}
