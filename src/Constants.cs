/*
 * Holds the game's fixed tuning data in one static class: level count, board size, unlock levels,
 * timing values, a world position for every board cell, a per-level placement offset, ability
 * prices and three score values per level. Most members are plain values that callers read
 * directly. GetBoardPosition is the one member that combines tables: it adds a cell's base
 * position to the offset for the level that the GameController singleton reports as active. That
 * makes it depend on the singleton being available and on ActiveLevel being a key of the offset
 * table. GetMinitransactionAbilityPrice maps each ability to a fixed price through a switch.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Static readonly fields are initialized once, before the class is first used, so every lookup
/// table is built a single time and shared by all callers for the rest of the run.
/// </summary>
public static class Constants
{
    // Levels
    public static readonly int NumberOfLevels = 160;

    // Table Size
    public static readonly int Rows = 9;
    /// <summary>
    /// Rows and Columns equal the 9 by 9 dimensions of BoardPositions, so loops bounded by these
    /// two values stay inside the array that GetBoardPosition indexes.
    /// </summary>
    public static readonly int Columns = 9;

    // Level Unlock
    public static readonly int StartBoosterUnlockLevel = 7;
    /// <summary>
    /// Five levels in ascending order, from 11 to 30, all within NumberOfLevels. readonly fixes
    /// only the array reference, not its elements, so a write to an element by any caller is seen
    /// by every other reader.
    /// </summary>
    public static readonly int[] AbilityUnlockLevels = { 11, 14, 21, 25, 30 };

    // Animation Durations
    public static readonly float RequirementAnimationMinDuration = 0.6f;
    /// <summary>
    /// With RequirementAnimationMinDuration this forms a range from 0.6 to 1, a spread of 0.4; the
    /// two fields are independent, so editing one does not move the other.
    /// </summary>
    public static readonly float RequirementAnimationMaxDuration = 1f;
    /// <summary>
    /// The timing values below are plain floats with no shared base; each field is read on its own,
    /// so changing one, such as this 1.9, affects only the code that reads that field.
    /// </summary>
    public static readonly float RocketBoosterAnimationDuration = 1.9f;
    public static readonly float BombAnimationDuration = 1.3f;
    /// <summary>
    /// DestroyAType has two separate values, 1.05 and 0.5; they are distinct fields, and nothing
    /// here ties one to the other.
    /// </summary>
    public static readonly float DestroyATypeAnimation1Duration = 1.05f;
    public static readonly float DestroyATypeAnimation2Duration = 0.5f;
    public static readonly float BigBoosterAnimationDuration = 1.5f;
    /// <summary>
    /// At 2.24 this is the longest of the booster-related values in this group.
    /// </summary>
    public static readonly float DodecahedronAnimationDuration = 2.24f;
    public static readonly float RemainingMovesAnimationDuration = 0.42f;
    /// <summary>
    /// The three ChangePosition values differ per case: 0.4 for drop, 0.3 for shuffle and 0.5 for
    /// booster creation.
    /// </summary>
    public static readonly float ChangePositionDropAnimationDuration = 0.4f;
    public static readonly float ChangePositionShuffleAnimationDuration = 0.3f;
    public static readonly float ChangePositionCreateBoosterAnimationDuration = 0.5f;
    public static readonly float AbilityGumAnimationDuration = 1.6f;
    public static readonly float AbilityBearAnimationDuration = 2.5f;
    public static readonly float AbilityCaneAnimationDuration = 2.5f;
    public static readonly float AbilityLollipopAnimationDuration = 2.7f;
    /// <summary>
    /// At 3.75 this is the largest value in the whole group, longer even than
    /// LevelCompleteAnimationDuration at 3.
    /// </summary>
    public static readonly float AbilityToppingAnimationDuration = 3.75f;
    /// <summary>
    /// SpriteChange and ShakeBlock both hold 0.4, as does ChangePositionDropAnimationDuration, but
    /// they are separate fields, so matching values must be edited one by one.
    /// </summary>
    public static readonly float SpriteChangeAnimationDuration = 0.4f;
    public static readonly float ShakeBlockAnimationDuration = 0.4f;
    /// <summary>
    /// BlockDestroyDuration at 0.3 and BlockDieAnimDuration at 1.3 are separate values that differ
    /// by exactly 1.
    /// </summary>
    public static readonly float BlockDestroyDuration = 0.3f;
    public static readonly float BlockDieAnimDuration = 1.3f;
    public static readonly float LevelCompleteAnimationDuration = 3f;
    /// <summary>
    /// Used as a per-step delay: a fade stepped at 0.05 takes 20 steps to cover a span of 1.
    /// </summary>
    public static readonly float OpacityAnimationFrameDelay = 0.05f;
    /// <summary>
    /// Sits among the durations but holds a y coordinate. At 3.5 it is above the top board row,
    /// whose base y is 2, even after the largest level offset in LevelPositionExtras: level 1 adds
    /// 0.63, which gives 2.63.
    /// </summary>
    public static readonly float NewShapeYPosition = 3.5f;

    // Table Positions
    readonly static Vector3[,] BoardPositions =
    {
        {
            new Vector3(-2, -2, 5), new Vector3(-1.5f, -2, 5), new Vector3(-1, -2, 5), new Vector3(-0.5f, -2, 5), new Vector3(0f, -2, 5), new Vector3(0.5f, -2, 5), new Vector3(1, -2, 5), new Vector3(1.5f, -2, 5), new Vector3(2, -2, 5)
        },
        {
            new Vector3(-2, -1.5f, 4), new Vector3(-1.5f, -1.5f, 4), new Vector3(-1, -1.5f, 4), new Vector3(-0.5f, -1.5f, 4), new Vector3(0f, -1.5f, 4), new Vector3(0.5f, -1.5f, 4), new Vector3(1, -1.5f, 4), new Vector3(1.5f, -1.5f, 4), new Vector3(2, -1.5f, 4)
        },
        {
            new Vector3(-2, -1, 3), new Vector3(-1.5f, -1, 3), new Vector3(-1, -1, 3), new Vector3(-0.5f, -1, 3), new Vector3(0f, -1, 3), new Vector3(0.5f, -1, 3), new Vector3(1, -1, 3), new Vector3(1.5f, -1, 3), new Vector3(2, -1, 3)
        },
        {
            new Vector3(-2, -0.5f, 2), new Vector3(-1.5f, -0.5f, 2), new Vector3(-1, -0.5f, 2), new Vector3(-0.5f, -0.5f, 2), new Vector3(0f, -0.5f, 2), new Vector3(0.5f, -0.5f, 2), new Vector3(1, -0.5f, 2), new Vector3(1.5f, -0.5f, 2), new Vector3(2, -0.5f, 2)
        },
        {
            new Vector3(-2, 0, 1), new Vector3(-1.5f, 0, 1), new Vector3(-1, 0, 1), new Vector3(-0.5f, 0, 1), new Vector3(0f, 0, 1), new Vector3(0.5f, 0, 1), new Vector3(1, 0, 1), new Vector3(1.5f, 0, 1), new Vector3(2, 0, 1)
        },
        {
            new Vector3(-2, 0.5f, 0), new Vector3(-1.5f, 0.5f, 0), new Vector3(-1, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(1, 0.5f, 0), new Vector3(1.5f, 0.5f, 0), new Vector3(2, 0.5f, 0)
        },
        {
            new Vector3(-2, 1, -1), new Vector3(-1.5f, 1, -1), new Vector3(-1, 1, -1), new Vector3(-0.5f, 1, -1), new Vector3(0f, 1, -1), new Vector3(0.5f, 1, -1), new Vector3(1, 1, -1), new Vector3(1.5f, 1, -1), new Vector3(2, 1, -1)
        },
        {
            new Vector3(-2, 1.5f, -2), new Vector3(-1.5f, 1.5f, -2), new Vector3(-1, 1.5f, -2), new Vector3(-0.5f, 1.5f, -2), new Vector3(0f, 1.5f, -2), new Vector3(0.5f, 1.5f, -2), new Vector3(1, 1.5f, -2), new Vector3(1.5f, 1.5f, -2), new Vector3(2, 1.5f, -2)
        },
        {
            new Vector3(-2, 2, -3), new Vector3(-1.5f, 2, -3), new Vector3(-1, 2, -3), new Vector3(-0.5f, 2, -3), new Vector3(0f, 2, -3), new Vector3(0.5f, 2, -3), new Vector3(1, 2, -3), new Vector3(1.5f, 2, -3), new Vector3(2, 2, -3)
        }
    };

    /// <summary>
    /// Per-level shift added to every cell position by GetBoardPosition. Keys run from 1 to 165,
    /// five beyond NumberOfLevels. Most entries move the board down by 0.07, and a few shift it
    /// sideways by 0.25 or 0.5 or vertically by other amounts. z is 0 in every entry, so the depth
    /// layering of BoardPositions is kept for every level. The Dictionary indexer throws
    /// KeyNotFoundException for a level that is not a key, such as 0.
    /// </summary>
    static readonly Dictionary<int, Vector3> LevelPositionExtras = new Dictionary<int, Vector3>()
    {
        {1, new Vector3(0, 0.63f, 0) },
        {2, new Vector3(0.5f, 0.13f, 0) },
        {3, new Vector3(0, -0.07f, 0) },
        {4, new Vector3(0, -0.07f, 0) },
        {5, new Vector3(0.25f, -0.07f, 0) },
        {6, new Vector3(0, -0.07f, 0) },
        {7, new Vector3(0, -0.07f, 0) },
        {8, new Vector3(0, -0.07f, 0) },
        {9, new Vector3(0, -0.07f, 0) },
        {10, new Vector3(0, -0.07f, 0) },
        {11, new Vector3(0, -0.07f, 0) },
        {12, new Vector3(0, -0.07f, 0) },
        {13, new Vector3(0, -0.07f, 0) },
        {14, new Vector3(0, -0.07f, 0) },
        {15, new Vector3(0, -0.07f, 0) },
        {16, new Vector3(0, -0.07f, 0) },
        {17, new Vector3(0, -0.07f, 0) },
        {18, new Vector3(0, -0.07f, 0) },
        {19, new Vector3(0, -0.07f, 0) },
        {20, new Vector3(0, -0.07f, 0) },
        {21, new Vector3(0, -0.07f, 0) },
        {22, new Vector3(0, -0.07f, 0) },
        {23, new Vector3(0, -0.07f, 0) },
        {24, new Vector3(0, -0.07f, 0) },
        {25, new Vector3(0, -0.07f, 0) },
        {26, new Vector3(0, -0.07f, 0) },
        {27, new Vector3(0.25f, -0.07f, 0) },
        {28, new Vector3(0, -0.07f, 0) },
        {29, new Vector3(0, -0.07f, 0) },
        {30, new Vector3(0, -0.07f, 0) },
        {31, new Vector3(0, -0.07f, 0) },
        {32, new Vector3(0, -0.07f, 0) },
        {33, new Vector3(0, -0.07f, 0) },
        {34, new Vector3(0, -0.07f, 0) },
        {35, new Vector3(0, -0.07f, 0) },
        {36, new Vector3(0, -0.07f, 0) },
        {37, new Vector3(0, -0.07f, 0) },
        {38, new Vector3(0, -0.07f, 0) },
        {39, new Vector3(0, -0.07f, 0) },
        {40, new Vector3(0, -0.07f, 0) },
        {41, new Vector3(0, -0.32f, 0) },
        {42, new Vector3(0, -0.07f, 0) },
        {43, new Vector3(0, -0.07f, 0) },
        {44, new Vector3(0, -0.07f, 0) },
        {45, new Vector3(0, -0.07f, 0) },
        {46, new Vector3(0, -0.07f, 0) },
        {47, new Vector3(0, 0.18f, 0) },
        {48, new Vector3(0, -0.07f, 0) },
        {49, new Vector3(0, -0.07f, 0) },
        {50, new Vector3(0, -0.07f, 0) },
        {51, new Vector3(0, -0.07f, 0) },
        {52, new Vector3(0.25f, 0.18f, 0) },
        {53, new Vector3(0, -0.07f, 0) },
        {54, new Vector3(0, -0.07f, 0) },
        {55, new Vector3(0, -0.07f, 0) },
        {56, new Vector3(0, -0.07f, 0) },
        {57, new Vector3(0, -0.07f, 0) },
        {58, new Vector3(0, -0.07f, 0) },
        {59, new Vector3(0, -0.07f, 0) },
        {60, new Vector3(0, -0.07f, 0) },
        {61, new Vector3(0, -0.07f, 0) },
        {62, new Vector3(0, -0.07f, 0) },
        {63, new Vector3(0, -0.07f, 0) },
        {64, new Vector3(0, -0.07f, 0) },
        {65, new Vector3(0, -0.07f, 0) },
        {66, new Vector3(0, -0.07f, 0) },
        {67, new Vector3(0, -0.07f, 0) },
        {68, new Vector3(0, -0.07f, 0) },
        {69, new Vector3(0, -0.07f, 0) },
        {70, new Vector3(0, -0.07f, 0) },
        {71, new Vector3(0, -0.07f, 0) },
        {72, new Vector3(0, -0.07f, 0) },
        {73, new Vector3(0, -0.07f, 0) },
        {74, new Vector3(0, -0.07f, 0) },
        {75, new Vector3(0, -0.07f, 0) },
        {76, new Vector3(0, -0.07f, 0) },
        {77, new Vector3(0, -0.07f, 0) },
        {78, new Vector3(0, -0.07f, 0) },
        {79, new Vector3(0, -0.07f, 0) },
        {80, new Vector3(0, -0.07f, 0) },
        {81, new Vector3(0, -0.07f, 0) },
        {82, new Vector3(0, -0.07f, 0) },
        {83, new Vector3(0, -0.07f, 0) },
        {84, new Vector3(0, -0.07f, 0) },
        {85, new Vector3(0, -0.07f, 0) },
        {86, new Vector3(0, -0.07f, 0) },
        {87, new Vector3(0, -0.07f, 0) },
        {88, new Vector3(0, -0.07f, 0) },
        {89, new Vector3(0, -0.07f, 0) },
        {90, new Vector3(0, -0.07f, 0) },
        {91, new Vector3(0, -0.07f, 0) },
        {92, new Vector3(0, -0.07f, 0) },
        {93, new Vector3(0, -0.07f, 0) },
        {94, new Vector3(0, -0.07f, 0) },
        {95, new Vector3(0, -0.32f, 0) },
        {96, new Vector3(0, -0.07f, 0) },
        {97, new Vector3(0, -0.07f, 0) },
        {98, new Vector3(0, 0.03f, 0) },
        {99, new Vector3(0, -0.07f, 0) },
        {100, new Vector3(0, -0.07f, 0) },
        {101, new Vector3(0, -0.07f, 0) },
        {102, new Vector3(0, -0.07f, 0) },
        {103, new Vector3(0, -0.07f, 0) },
        {104, new Vector3(0, -0.07f, 0) },
        {105, new Vector3(0, -0.07f, 0) },
        {106, new Vector3(0, -0.07f, 0) },
        {107, new Vector3(0, -0.07f, 0) },
        {108, new Vector3(0, -0.07f, 0) },
        {109, new Vector3(0, -0.07f, 0) },
        {110, new Vector3(0, -0.07f, 0) },
        {111, new Vector3(0, -0.07f, 0) },
        {112, new Vector3(0, -0.07f, 0) },
        {113, new Vector3(0, -0.07f, 0) },
        {114, new Vector3(0, -0.07f, 0) },
        {115, new Vector3(0, -0.07f, 0) },
        {116, new Vector3(0, -0.07f, 0) },
        {117, new Vector3(0, -0.07f, 0) },
        {118, new Vector3(0, -0.07f, 0) },
        {119, new Vector3(0, -0.07f, 0) },
        {120, new Vector3(0, -0.32f, 0) },
        {121, new Vector3(0.5f, 0.43f, 0) },
        {122, new Vector3(0, -0.07f, 0) },
        {123, new Vector3(0, -0.07f, 0) },
        {124, new Vector3(0, -0.07f, 0) },
        {125, new Vector3(0, -0.07f, 0) },
        {126, new Vector3(0, -0.07f, 0) },
        {127, new Vector3(0, -0.07f, 0) },
        {128, new Vector3(0, -0.07f, 0) },
        {129, new Vector3(0, -0.07f, 0) },
        {130, new Vector3(0, -0.07f, 0) },
        {131, new Vector3(0, -0.07f, 0) },
        {132, new Vector3(-0.25f, 0.18f, 0) },
        {133, new Vector3(0, -0.07f, 0) },
        {134, new Vector3(0, -0.07f, 0) },
        {135, new Vector3(0, -0.07f, 0) },
        {136, new Vector3(0, -0.07f, 0) },
        {137, new Vector3(0, -0.07f, 0) },
        {138, new Vector3(0, -0.07f, 0) },
        {139, new Vector3(0, -0.07f, 0) },
        {140, new Vector3(0, -0.07f, 0) },
        {141, new Vector3(0, -0.07f, 0) },
        {142, new Vector3(0, -0.07f, 0) },
        {143, new Vector3(0, -0.07f, 0) },
        {144, new Vector3(0, -0.07f, 0) },
        {145, new Vector3(0.25f, -0.07f, 0) },
        {146, new Vector3(0, -0.07f, 0) },
        {147, new Vector3(0, -0.07f, 0) },
        {148, new Vector3(0, -0.07f, 0) },
        {149, new Vector3(0, -0.07f, 0) },
        {150, new Vector3(0, -0.07f, 0) },
        {151, new Vector3(0, -0.07f, 0) },
        {152, new Vector3(0, 0.18f, 0) },
        {153, new Vector3(0, -0.07f, 0) },
        {154, new Vector3(-0.25f, -0.07f, 0) },
        {155, new Vector3(0, -0.07f, 0) },
        {156, new Vector3(0.25f, -0.07f, 0) },
        {157, new Vector3(0, 0.18f, 0) },
        {158, new Vector3(0, -0.07f, 0) },
        {159, new Vector3(0, -0.07f, 0) },
        {160, new Vector3(-0.25f, -0.07f, 0) },
        {161, new Vector3(0, -0.07f, 0) },
        {162, new Vector3(0, -0.07f, 0) },
        {163, new Vector3(0, -0.07f, 0) },
        {164, new Vector3(0, -0.07f, 0) },
        {165, new Vector3(0, -0.07f, 0) },
    };

    /// <summary>
    /// BoardPositions rows step y by 0.5 upward from -2 and z by -1 from 5, so each row gets its
    /// own depth layer, from z 5 at row 0 to z -3 at row 8. Columns step x by 0.5 from -2, so the
    /// grid spans 4 units each way around the origin. Example: row 3, column 4 on level 5 reads (0,
    /// -0.5, 2) and adds (0.25, -0.07, 0), which returns (0.25, -0.57, 2).
    /// </summary>
    public static Vector3 GetBoardPosition(int row, int column)
    {
        // row and column must each be 0 to 8, or the array access throws IndexOutOfRangeException.
        // The level is read on every call, so the same cell returns a different position after
        // ActiveLevel changes.
        return BoardPositions[row, column] + LevelPositionExtras[SingletonBehaviour<GameController>.instance.ActiveLevel];
    }

    /// <summary>
    /// Returns a fixed price for each ability type. The int literals convert implicitly to the
    /// anti-cheat ObscuredInt type, so callers receive the price in that wrapper.
    /// </summary>
    public static ObscuredInt GetMinitransactionAbilityPrice(AbilityType at)
    {
        // DestroyColumn and ChangeColor share the price 75, while DestroyRow costs 60 and
        // DestroyAType costs 90, the highest here.
        switch (at)
        {
            case AbilityType.DestroyShape:
                return 30;
            case AbilityType.DestroyRow:
                return 60;
            case AbilityType.DestroyColumn:
                return 75;
            case AbilityType.DestroyAType:
                return 90;
            case AbilityType.ChangeColor:
                return 75;
            // Any AbilityType value not listed above lands here without error and costs 30, the
            // same as DestroyShape.
            default:
                return 30;
        }
    }

    /// <summary>
    /// Holds three score values per level in one Vector3, keyed from 1 to 160 to match
    /// NumberOfLevels. In each entry x is the smallest and z the largest, for example level 1 holds
    /// 2675, 14515 and 22000. The largest value, 398825 for level 142, is far below 16777216, so a
    /// float stores every value here exactly. The public field is readonly only as a reference, so
    /// entries can still be changed through it by any caller.
    /// </summary>
    public static readonly Dictionary<int, Vector3> LevelStarValues = new Dictionary<int, Vector3>()
    {
        {1, new Vector3(2675, 14515f, 22000) },
        {2, new Vector3(1933, 14210f, 35000) },
        {3, new Vector3(2350, 11840f, 18000) },
        {4, new Vector3(8050, 39225f, 100000) },
        {5, new Vector3(3483, 45135f, 65090) },
        {6, new Vector3(4612, 19410f, 32990) },
        {7, new Vector3(3025, 14652f, 26122) },
        {8, new Vector3(4712, 24837f, 45387) },
        {9, new Vector3(15262, 73972f, 131902) },
        {10, new Vector3(7658, 34410f, 68715) },
        {11, new Vector3(9950, 44310f, 87690) },
        {12, new Vector3(4062, 20305f, 36545) },
        {13, new Vector3(10612, 44527f, 75597) },
        {14, new Vector3(18750, 85695f, 174030) },
        {15, new Vector3(6750, 27705f, 80445) },
        {16, new Vector3(4666, 19470f, 56880) },
        {17, new Vector3(4662, 27737f, 52287) },
        {18, new Vector3(6525, 29527f, 51497) },
        {19, new Vector3(2950, 22275f, 75825) },
        {20, new Vector3(6483, 26715f, 77685) },
        {21, new Vector3(5625, 33690f, 63610) },
        {22, new Vector3(6612, 43637f, 84187) },
        {23, new Vector3(7525, 34925f, 61425) },
        {24, new Vector3(21133, 83840f, 145160) },
        {25, new Vector3(9100, 38875f, 73600) },
        {26, new Vector3(7116, 30160f, 88615) },
        {27, new Vector3(3066, 16430f, 51920) },
        {28, new Vector3(4483, 18005f, 51845) },
        {29, new Vector3(5237, 21342f, 35832) },
        {30, new Vector3(16712, 86060f, 156240) },
        {31, new Vector3(5800, 24300f, 71100) },
        {32, new Vector3(6616, 29925f, 89925) },
        {33, new Vector3(6662, 32045f, 57005) },
        {34, new Vector3(8987, 37295f, 63055) },
        {35, new Vector3(10700, 60220f, 111980) },
        {36, new Vector3(20008, 69460f, 97765) },
        {37, new Vector3(36900, 116365f, 133360) },
        {38, new Vector3(28908, 127655f, 250445) },
        {39, new Vector3(57583, 185150f, 222350) },
        {40, new Vector3(6500, 31450f, 56050) },
        {41, new Vector3(20508, 86460f, 161265) },
        {42, new Vector3(13237, 50505f, 82545) },
        {43, new Vector3(4866, 32960f, 109940) },
        {44, new Vector3(13050, 54540f, 92460) },
        {45, new Vector3(16433, 57790f, 83260) },
        {46, new Vector3(12725, 67135f, 122715) },
        {47, new Vector3(18183, 74265f, 133410) },
        {48, new Vector3(7500, 38465f, 120110) },
        {49, new Vector3(10683, 43925f, 127625) },
        {50, new Vector3(23341, 89620f, 148405) },
        {51, new Vector3(11833, 50065f, 147010) },
        {52, new Vector3(12475, 69785f, 129565) },
        {53, new Vector3(9550, 38480f, 110945) },
        {54, new Vector3(31800, 131565f, 222185) },
        {55, new Vector3(6437, 32457f, 58567) },
        {56, new Vector3(3383, 13990f, 40735) },
        {57, new Vector3(26466, 93070f, 134080) },
        {58, new Vector3(8037, 51092f, 97782) },
        {59, new Vector3(35425, 161045f, 325355) },
        {60, new Vector3(15241, 64930f, 122545) },
        {61, new Vector3(7433, 28055f, 45320) },
        {62, new Vector3(12800, 76765f, 144985) },
        {63, new Vector3(5083, 24970f, 77005) },
        {64, new Vector3(6300, 41047f, 78977) },
        {65, new Vector3(4966, 32045f, 105830) },
        {66, new Vector3(5362, 31650f, 59550) },
        {67, new Vector3(5533, 23960f, 70940) },
        {68, new Vector3(3150, 18190f, 58585) },
        {69, new Vector3(6925, 31595f, 55255) },
        {70, new Vector3(8233, 43575f, 137250) },
        {71, new Vector3(8487, 39580f, 69720) },
        {72, new Vector3(5933, 30290f, 94460) },
        {73, new Vector3(4987, 30772f, 58502) },
        {74, new Vector3(12762, 64915f, 117435) },
        {75, new Vector3(8233, 35455f, 104770) },
        {76, new Vector3(11941, 57005f, 120545) },
        {77, new Vector3(4375, 20470f, 42505) },
        {78, new Vector3(8312, 47015f, 87535) },
        {79, new Vector3(48700, 175610f, 264140) },
        {80, new Vector3(6937, 36052f, 65622) },
        {81, new Vector3(2491, 11140f, 22135) },
        {82, new Vector3(22058, 94805f, 180695) },
        {83, new Vector3(9412, 58575f, 111575) },
        {84, new Vector3(10312, 57360f, 106340) },
        {85, new Vector3(7875, 45517f, 85207) },
        {86, new Vector3(16033, 83345f, 261230) },
        {87, new Vector3(11150, 47195f, 88430) },
        {88, new Vector3(10662, 47485f, 82365) },
        {89, new Vector3(4500, 24760f, 78790) },
        {90, new Vector3(9850, 47075f, 143975) },
        {91, new Vector3(21416, 82810f, 138490) },
        {92, new Vector3(5925, 38880f, 74920) },
        {93, new Vector3(5900, 23075f, 65750) },
        {94, new Vector3(11850, 73890f, 140810) },
        {95, new Vector3(13062, 61165f, 107885) },
        {96, new Vector3(12133, 56085f, 169740) },
        {97, new Vector3(10350, 65540f, 215585) },
        {98, new Vector3(10250, 41185f, 118615) },
        {99, new Vector3(8616, 38415f, 114885) },
        {100, new Vector3(7787, 39890f, 72310) },
        {101, new Vector3(6875, 45595f, 88055) },
        {102, new Vector3(27325, 105955f, 177895) },
        {103, new Vector3(16437, 109510f, 211690) },
        {104, new Vector3(17037, 74095f, 127455) },
        {105, new Vector3(14200, 52425f, 81900) },
        {106, new Vector3(15666, 62695f, 109780) },
        {107, new Vector3(20387, 122172f, 230702) },
        {108, new Vector3(46937, 179375f, 293375) },
        {109, new Vector3(6575, 31675f, 56375) },
        {110, new Vector3(10387, 64005f, 121645) },
        {111, new Vector3(16425, 73065f, 126685) },
        {112, new Vector3(8850, 57877f, 111447) },
        {113, new Vector3(10225, 49235f, 87615) },
        {114, new Vector3(24175, 103610f, 177290) },
        {115, new Vector3(12316, 44230f, 66070) },
        {116, new Vector3(12912, 75437f, 141587) },
        {117, new Vector3(13287, 59192f, 102682) },
        {118, new Vector3(10800, 42157f, 69567) },
        {119, new Vector3(11300, 63570f, 203430) },
        {120, new Vector3(42875, 164570f, 272405) },
        {121, new Vector3(7466, 33265f, 65860) },
        {122, new Vector3(8012, 32345f, 54105) },
        {123, new Vector3(20412, 79487f, 131037) },
        {124, new Vector3(20500, 134480f, 259120) },
        {125, new Vector3(5512, 35227f, 67497) },
        {126, new Vector3(10700, 66617f, 126907) },
        {127, new Vector3(45100, 170070f, 274380) },
        {128, new Vector3(9500, 60815f, 200510) },
        {129, new Vector3(8925, 49987f, 92837) },
        {130, new Vector3(12900, 72135f, 133915) },
        {131, new Vector3(21787, 113775f, 207375) },
        {132, new Vector3(11791, 38165f, 46535) },
        {133, new Vector3(10475, 51040f, 91160) },
        {134, new Vector3(7691, 35255f, 71795) },
        {135, new Vector3(7875, 37425f, 78825) },
        {136, new Vector3(27212, 155502f, 290272) },
        {137, new Vector3(11983, 42150f, 60750) },
        {138, new Vector3(11950, 63860f, 117140) },
        {139, new Vector3(5550, 25305f, 44245) },
        {140, new Vector3(48612, 206785f, 352865) },
        {141, new Vector3(18062, 77990f, 133810) },
        {142, new Vector3(50225, 228325f, 398825) },
        {143, new Vector3(7975, 40310f, 72790) },
        {144, new Vector3(19775, 133682f, 259192) },
        {145, new Vector3(10212, 66550f, 128050) },
        {146, new Vector3(8475, 52860f, 100740) },
        {147, new Vector3(10112, 50255f, 90295) },
        {148, new Vector3(15616, 66805f, 126670) },
        {149, new Vector3(12700, 56980f, 170770) },
        {150, new Vector3(14275, 56970f, 99405) },
        {151, new Vector3(11458, 54150f, 113475) },
        {152, new Vector3(10466, 41745f, 72780) },
        {153, new Vector3(8612, 42890f, 77110) },
        {154, new Vector3(17137, 74310f, 127690) },
        {155, new Vector3(8987, 36597f, 61427) },
        {156, new Vector3(14587, 82695f, 154055) },
        {157, new Vector3(15616, 58460f, 93290) },
        {158, new Vector3(8550, 37912f, 65662) },
        {159, new Vector3(24133, 103120f, 195280) },
        {160, new Vector3(18541, 66880f, 100645) },
    };

}
