namespace CandyCrew.GamePlay
{
    /// <summary>
    /// Type codes of the level editor's special blocks, as in LevelManager's code table.
    /// </summary>
    public enum BlockNames
    {
        MacaroonYellow = 22,
        MacaroonBlue = 23,
        MacaroonRed = 24,
        MacaroonGreen = 25,
        MacaroonPurple = 26,
        MacaroonOrange = 27,
        Bubble = 37,
        Cage = 48
    }
}
