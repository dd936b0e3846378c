/*
 * Drives the game scene through the host and checks the board after each move. PlayLevel loads a
 * level, Board() overwrites every available cell with Put and then has Refind() rebuild the
 * groups, and Do() sends commands such as "tap row column". Rows count up from 0 at the bottom,
 * where falling blocks land, while Board() and Cells() write the top row first. Tap() snapshots
 * the cell objects with Objects() and returns a Cells() picture of the destroyed cells, so tests
 * compare expected and actual clear patterns as strings. Other checks read codes, sprites, private
 * fields and the level's JSON file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game scene's board: level start, taps on groups, boosters and their combos, obstacles and
/// shuffle. Most tests play level 128 (no tutorial; its 4-macaron goal is never met, so the level
/// is never won; refills in colours 0–4, never orange) on a board laid out by Board().
/// </summary>
public class BoardTests : GameTest
{
    /// <summary>
    /// Tests place their own groups in this colour, because no refill can join or extend them.
    /// </summary>
    private const int Orange = 5;

    /// <summary>
    /// Map letters for Board(); digits are colours, '.' the background, '*' keeps the cell.
    /// </summary>
    private static readonly Dictionary<char, int> Codes = new Dictionary<char, int>
    {
        { 'v', 28 }, { 'h', 29 }, { 'b', 30 }, { 'A', 31 }, { 'C', 34 }, { 'D', 36 }, { 'c', 6 }, { 'k', 38 }, { 'm', 14 },
        { 'u', 23 }, { 'o', 27 }, { 's', 21 }, { 'w', 15 }, { 'W', 56 }, { 't', 40 }, { 'x', 51 }
    };


    [Fact]
    public void LevelStart()
    {
        // Two of each start booster, so once the level uses one, the count checked below reads 1.
        for (int i = 0; i < 3; i++)
        {
            UserSettings.instance.SetStartBoosterCount(i, 2);
        }
        // The three clicks select every start booster before the level starts.
        PlayLevel(140, "click StartBooster1", "click StartBooster2", "click StartBooster3");
        List<int> boosters = AssertBoardIsLevelFile(140);
        Assert.Equal(3, boosters.Count);
        // The codes come sorted: the rocket is 28 or 29, then 30, then 31 for the clearer once its
        // cell's colour is taken off.
        Assert.Contains(boosters[0], new[] { 28, 29 });
        Assert.Equal(30, boosters[1]);
        Assert.Equal(31, boosters[2]);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(1, (int)UserSettings.instance.GetStartBoosterCount(i));
            Assert.False(GameController.instance.IsStartBoosterSelected(i));
        }
        // Levels 87 and 84 are played with nothing selected, so they must match their files with
        // no extra boosters.
        foreach (int level in new[] { 87, 84 })
        {
            PlayLevel(level);
            Assert.Empty(AssertBoardIsLevelFile(level));
        }
    }

    [Fact]
    public void TapAColourGroup()
    {
        PlayLevel(128);
        // The orange cells (0,0), (1,0) and (0,1) form the only group, since Pattern never puts
        // equal colours side by side.
        Board(".........", ".........", ".........", ".........", ".........", ".........", ".........", "5........", "55.......");
        Do("tap 1 0");
        // One tap costs one move, which leaves 33.
        Assert.Contains("moves: 33  score: 225", Host.Show());
        // Column 0 lost rows 0 and 1, so each block drops two rows: Code(0,0) must be
        // Pattern(2,0), which is 4, and rows 7 and 8 hold refills in colours 0–4. Column 1 drops
        // one row and only row 8 is refilled. Column 2 stays as laid out.
        for (int r = 0; r < 9; r++)
        {
            Assert.InRange(Code(r, 0), r < 7 ? Pattern(r + 2, 0) : 0, r < 7 ? Pattern(r + 2, 0) : 4);
            Assert.InRange(Code(r, 1), r < 8 ? Pattern(r + 1, 1) : 0, r < 8 ? Pattern(r + 1, 1) : 4);
            Assert.Equal(Pattern(r, 2), Code(r, 2));
        }
        string board = Host.Show();
        // (4,4) holds colour 1 and its neighbours hold 4, 3, 3 and 4, so it is a lone block and
        // the tap must change nothing, not even the move count.
        Do("tap 4 4");
        Assert.Equal(board, Host.Show());
    }

    [Fact]
    public void BoosterCreation()
    {
        PlayLevel(128);
        Board(".........",
              "........5",
              "22222.555",
              ".........",
              "000...222",
              "00000.222",
              ".........",
              "5555.2222",
              "55555.222");
        // Sizes 5 (row 6, left), 4 (right), 6 and 8 (rows 3-4), 7 and 9 (rows 0-1).
        Assert.Equal("booster-1-icon#2", Sprite(6, 1));
        // The 4-cell group stays a plain block. Groups of 5 and 6 show booster-1-icon, groups of 7
        // and 8 show booster-2-icon, and the group of 9 shows booster-3-icon. The suffix after '#'
        // is the group's colour.
        Assert.Equal("Block#5", Sprite(6, 6));
        Assert.Equal("booster-1-icon#2", Sprite(3, 7));
        Assert.Equal("booster-2-icon#0", Sprite(4, 1));
        Assert.Equal("booster-2-icon#2", Sprite(0, 7));
        Assert.Equal("booster-3-icon#5", Sprite(1, 1));
        // Each entry holds a row, a column and two accepted codes for the tapped cell, where -1
        // means any plain colour below 6. Upper groups are tapped first because clearing a cell
        // moves only the blocks above it, so the lower groups stay where they were laid.
        int[][] taps = { new[] { 6, 0, 28, 29 }, new[] { 6, 6, -1, -1 }, new[] { 3, 6, 28, 29 }, new[] { 3, 0, 30, 30 }, new[] { 0, 6, 30, 30 }, new[] { 0, 0, 36, 36 } };
        foreach (int[] tap in taps)
        {
            Do("tap " + tap[0] + " " + tap[1]);
            int code = Code(tap[0], tap[1]);
            Assert.True(tap[2] < 0 ? code < 6 : code == tap[2] || code == tap[3], "tap " + tap[0] + " " + tap[1] + " left " + code);
        }
        // Six taps from 34 moves leave 28.
        Assert.Contains("moves: 28", Host.Show());
    }

    [Fact]
    public void FireABooster()
    {
        PlayLevel(128);
        Board("00.......", "..C......", ".........", "......b..", ".........", ".........", ".........", ".h....v..", ".........");
        // Tapping 29 at (1,1) clears row 1. That fires 28 at (1,6), which clears column 6 and
        // reaches 30 at (5,6), which clears the 3×3 around it. 34 at (7,2) is never hit.
        Assert.Equal(Cells((r, c) => r == 1 || c == 6 || (Math.Abs(r - 5) <= 1 && Math.Abs(c - 6) <= 1)), Tap(1, 1));
        // 34 dropped a row when (1,2) cleared, so it is looked up again.
        IShape clearer = Find(34);
        // The expected set is taken before the tap: every uncaged plain green block, plus the
        // clearer itself.
        bool[,] green = Grid((r, c) => Is(r, c, s => !s.IsBooster && s.Type == ShapeType.Green && !Shapes.HasCage(r, c)));
        Assert.Equal(Cells((r, c) => green[r, c] || (r == clearer.Row && c == clearer.Column)), Tap(clearer.Row, clearer.Column));
    }

    [Fact]
    public void BoosterCombos()
    {
        PlayLevel(128);
        Func<int, int, bool> pair = (r, c) => r == 4 && (c == 4 || c == 5);
        // 29 with 28 clears a cross through (4,4), 29 with 30 clears a cross three cells wide, and
        // two 30s clear the 5×5 square around (4,4).
        AssertCombo("hv", (r, c) => r == 4 || c == 4);
        AssertCombo("hb", (r, c) => Math.Abs(r - 4) <= 1 || Math.Abs(c - 4) <= 1);
        AssertCombo("bb", (r, c) => Math.Abs(r - 4) <= 2 && Math.Abs(c - 4) <= 2);
        // Two 36s clear the whole board. 36 with 30 clears the pair and the 3×3 around (1,1), the
        // only orange cell. 36 with 29 clears the pair and either row 1 or column 1.
        AssertCombo("DD", (r, c) => true);
        AssertCombo("Db", (r, c) => pair(r, c) || (r <= 2 && c <= 2));
        AssertCombo("Dh", (r, c) => pair(r, c) || r == 1, (r, c) => pair(r, c) || c == 1);
    }

    [Fact]
    public void ComboPriority()
    {
        PlayLevel(128);
        Func<int, int, bool> three = (r, c) => r == 4 && c >= 3 && c <= 5;
        // With three boosters the strongest pair decides: two 36s beat 30, 36 with 30 beats 36
        // with 29, two 30s beat 30 with 29, and 30 with 29 beats 29 with 28.
        AssertCombo("DDb", (r, c) => true);
        AssertCombo("bDh", (r, c) => three(r, c) || (r <= 2 && c <= 2));
        AssertCombo("bbh", (r, c) => Math.Abs(r - 4) <= 2 && Math.Abs(c - 4) <= 2);
        AssertCombo("hbv", (r, c) => Math.Abs(r - 4) <= 1 || Math.Abs(c - 4) <= 1);
        // Two clearers at the board's left edge still reach its right edge.
        Board(".......00", ".........", ".........", ".........", "DD.......", ".........", ".........", ".5.......", ".........");
        Assert.Equal(Cells((r, c) => true), Tap(4, 0));
    }

    [Fact]
    public void Obstacles()
    {
        PlayLevel(128);
        // The orange column (5..8, 4) is the only group, and obstacles surround it. The 51s at
        // (6,0), (2,2) and (3,6) are far from the tap.
        Board("...o5c...", "...w5....", "x..u5s...", "...m5W...", "....k....", "......x..", "..x......", "t........", "55......c");
        // With two toppings, one hit must leave one, which shows as toppingSprites[0].
        Shapes.GetShape(5, 3).GetComponent<Macaron>().SetToppingCount(2);
        // The cage sits over (7,5), beside the group, and the bubble over (6,4), inside it.
        GameObject cage = Overlay(48, 7, 5);
        GameObject bubble = Overlay(37, 6, 4);
        Refind();
        GameObject[,] o = Objects();
        // These are captured before the tap so that the same three 51 blocks are checked
        // afterwards.
        IShape[] changing = { Get(6, 0), Get(2, 2), Get(3, 6) };
        Do("tap 8 4");
        // The four cells named in the message, in the order (4,4), (8,3), (8,5) and (6,5), must
        // all be destroyed, along with the cage and the bubble.
        Assert.True(o[4, 4] == null && o[8, 3] == null && o[8, 5] == null && o[6, 5] == null && cage == null && bubble == null, "cracker, orange macaron, cotton candy, surprise box, cage or bubble left");
        Assert.Contains(Code(6, 5), new[] { 6, 14, 15, 28, 29, 30, 31, 32, 34, 36, 38, 50, 52, 55, 56 });
        Macaron macaron = o[5, 3].GetComponent<Macaron>();
        Assert.Equal(macaron.toppingSprites[0].name, macaron.toppingSR.sprite.name);
        // 23 at (6,3) sits next to orange (6,4) but must survive unchanged.
        Assert.True(o[6, 3] != null && Code(6, 3) == 23, "the blue macaron took an orange hit");
        // The windmill at (7,3), next to (7,4), must have only its third wing lit after one orange
        // hit.
        Assert.Equal(new[] { false, false, true, false, false }, Field<GameObject[]>(o[7, 3].GetComponent<Windmill>(), "wings").Select(w => w.activeSelf));
        Assert.False(Field<GameObject>(o[5, 5].GetComponent<WrappedCandy>(), "wrap").activeSelf);
        Assert.True(o[7, 5] != null && !Shapes.HasCage(7, 5));
        // At least one 51 block changed after the move, and each now reads 50 plus its colour
        // type.
        Assert.Contains(changing, s => s.GeneralTypeCode != 51);
        Assert.All(changing, s => Assert.Equal(s.GeneralTypeCode - 50, (int)s.Type));
        // Tapping the orange pair at (0,0) and (0,1) must remove the block that was at (1,0) and
        // leave one more code-6 cell than before.
        int cotton = Count(6);
        Do("tap 0 1");
        Assert.True(o[1, 0] == null, "the toy at the bottom is still there");
        Assert.Equal(cotton + 1, Count(6));
    }

    [Fact]
    public void ShuffleWhenNoGroupIsLeft()
    {
        PlayLevel(128);
        // The three orange cells at the bottom of column 0 are the only group. Once they go, only
        // the alternating background is left, so the game must shuffle.
        Board("w........", ".........", ".........", ".........", ".........", ".........", "5........", "5........", "5........");
        GameObject[,] before = Objects();
        Do("tap 0 0");
        int moved = 0;
        for (int r = 0; r < 9; r++)
        {
            for (int c = 0; c < 9; c++)
            {
                GameObject go = before[r, c];
                // This skips the three destroyed cells and (8,0), whose block is checked
                // separately below.
                if ((c == 0 && r < 3) || (r == 8 && c == 0))
                {
                    continue;
                }
                Assert.True(go != null, "a block was destroyed by the shuffle");
                // Column 0 blocks fall three rows into the gap, so the block from (5,0) belongs at
                // (2,0) unless it was shuffled.
                int row = c == 0 ? r - 3 : r;
                moved += Shapes.GetShape(row, c) == go ? 0 : 1;
            }
        }
        Assert.True(moved > 0, "nothing was shuffled");
        Assert.Equal(before[8, 0], Shapes.GetShape(8, 0));
        // 77 is 81 less the block kept at (8,0) and three cells that hold no plain colour, one for
        // each destroyed orange block.
        Assert.Equal(77, Enumerable.Range(0, 81).Count(i => Code(i / 9, i % 9) >= 0 && Code(i / 9, i % 9) < 6));
        // The shuffle must leave at least one group.
        Assert.NotEmpty(Field<IList>(GameManager.instance, "allMatches"));
        // The shuffle costs no move beyond the one tap.
        Assert.Contains("moves: 33", Host.Show());
    }

    [Fact]
    public void GroupFinding()
    {
        PlayLevel(128);
        // Each orange or colour-0 pair is split by a booster or a 40 between them, and the row-0
        // trio is split by the cage over (0,1), so only the orange pair on row 8 forms a group.
        Board(".......55", ".........", "5D5......", ".........", "5t5......", ".........", "0h0......", ".........", "555......");
        Overlay(48, 0, 1);
        Refind();
        List<List<Vector2>> groups = Field<List<List<Vector2>>>(GameManager.instance, "allMatches");
        // allMatches holds each group as Vector2(row, column), here (8,7) and (8,8).
        Assert.Equal(new[] { new Vector2(8, 7), new Vector2(8, 8) }, groups.Single().OrderBy(v => v.y));
        string board = Host.Show();
        // Taps on split cells, on the 40 and on the caged cell must all change nothing.
        Do("tap 0 0", "tap 0 1", "tap 2 0", "tap 4 1", "tap 6 2");
        Assert.Equal(board, Host.Show());
    }

    [Fact]
    public void BoostersClearAndChain()
    {
        PlayLevel(128);
        Board("00.......", "......0..", "..A.0....", ".........", ".........", ".........", ".........", ".......v.", "h...v...b");
        Overlay(48, 6, 4);
        Overlay(48, 0, 4);
        Refind();
        GameObject caged = Shapes.GetShape(0, 4);
        // 29 at (0,0) clears row 0 except the caged 28 at (0,4), which loses its cage instead. The
        // clear reaches 30 at (0,8), whose 3×3 takes (0,7), (1,8) and 28 at (1,7), and that 28
        // clears column 7.
        Assert.Equal(Cells((r, c) => (r == 0 && c != 4) || c == 7 || (r == 1 && c == 8)), Tap(0, 0));
        Assert.True(caged == Shapes.GetShape(0, 4) && !Shapes.HasCage(0, 4), "the caged rocket was fired or kept its cage");
        IShape clearer = Find(31);
        // 31 may have fallen, so it is found again. The expected set is every uncaged plain yellow
        // block as the board stands before the tap, plus 31.
        bool[,] yellow = Grid((r, c) => Is(r, c, s => !s.IsBooster && s.Type == ShapeType.Yellow && !Shapes.HasCage(r, c)));
        Assert.Equal(Cells((r, c) => yellow[r, c] || (r == clearer.Row && c == clearer.Column)), Tap(clearer.Row, clearer.Column));
        // The caged block at (6,4) and the booster at (0,4) must both survive the clearer.
        Assert.True(Shapes.HasCage(6, 4) && caged == Shapes.GetShape(0, 4), "the colour clearer took a caged block or a booster");
    }

    [Fact]
    public void OneIndirectHitPerDestroyWave()
    {
        PlayLevel(128);
        // Row 0 and every other cell of row 1 form one orange group. It touches 14 at (1,1) on
        // three sides, and also 56 at (1,3) and 27 at (1,5).
        Board(".........", ".........", ".........", ".........", ".........", ".........", ".........", "5m5W5o5.5", "555555555");
        Shapes.GetShape(1, 1).GetComponent<Macaron>().SetToppingCount(3);
        Shapes.GetShape(1, 5).GetComponent<Macaron>().SetToppingCount(1);
        Refind();
        Macaron macaron = Shapes.GetShape(1, 1).GetComponent<Macaron>();
        Macaron colored = Shapes.GetShape(1, 5).GetComponent<Macaron>();
        WrappedCandy wrapped = Shapes.GetShape(1, 3).GetComponent<WrappedCandy>();
        Do("tap 0 0");
        // Three toppings lose only one despite three destroyed neighbours, so toppingSprites[1]
        // shows.
        Assert.Equal(macaron.toppingSprites[1].name, macaron.toppingSR.sprite.name);
        Assert.True(colored != null && !colored.toppingSR.gameObject.activeSelf, "the coloured macaron lost more than its topping");
        Assert.True(wrapped != null && !Field<GameObject>(wrapped, "wrap").activeSelf, "the wrapped candy was not unwrapped once");
        // Both fell to row 0 once the group below them was gone.
        Assert.Equal(new[] { macaron.gameObject, wrapped.gameObject }, new[] { Shapes.GetShape(0, 1), Shapes.GetShape(0, 3) });
        // New orange cells over the macaron at (0,1) and the candy at (0,3) start a second destroy
        // wave.
        Put(1, 1, Orange);
        Put(1, 2, Orange);
        Put(1, 3, Orange);
        Refind();
        Do("tap 1 2");
        // The new wave brings a new hit: two toppings drop to one, and the unwrapped candy is
        // destroyed.
        Assert.Equal(macaron.toppingSprites[0].name, macaron.toppingSR.sprite.name);
        Assert.True(wrapped == null, "the unwrapped candy took no hit in the next wave");
    }

    [Fact]
    public void WindmillWings()
    {
        PlayLevel(128);
        int[] colours = { 0, 1, 1, 3, 5, 4, 2 };
        // These are the lit wings after each round. Colour 0 lights none, a repeated colour adds
        // none, and each new colour from 1 to 5 adds one. The seventh round, colour 2, would light
        // the fifth wing, so only the windmill's removal is checked then.
        int[] lit = { 0, 1, 1, 2, 3, 4 };
        Windmill windmill = null;
        GameObject[] wings = null;
        for (int i = 0; i < colours.Length; i++)
        {
            // Each round lays a pair of colours[i] at (4,5) and (4,6), fenced in by 30s, next to
            // the windmill at (4,4). From the second round on, '*' keeps the windmill where it is.
            string pair = (i == 0 ? "....w" : "....*") + colours[i] + colours[i] + "b.";
            Board(".........", ".........", ".........", ".....bb..", pair, ".....bb..", ".........", ".........", ".........");
            // The windmill and its wings are read once and reused in later rounds.
            windmill = windmill ?? Shapes.GetShape(4, 4).GetComponent<Windmill>();
            wings = wings ?? Field<GameObject[]>(windmill, "wings");
            Do("tap 4 5");
            if (i < lit.Length)
            {
                Assert.Equal(lit[i], wings.Count(w => w.activeSelf));
            }
        }
        // The windmill compares null once destroyed, but the wings array read earlier still shows
        // all five lit.
        Assert.True(windmill == null, "the windmill with every wing lit is still there");
        Assert.Equal(new[] { true, true, true, true, true }, wings.Select(w => w.activeSelf));
    }

    [Fact]
    public void HolesInLevelManager()
    {
        // Level 160 has holes at rows 3 and 4 of column 4 and at row 0 of column 7; (8, 0) starts empty.
        PlayLevel(160);
        foreach ((int r, int c) in new[] { (3, 4), (4, 4), (0, 7) })
        {
            Assert.Equal(PlaceStatus.NotAvailable, Shapes.GetPlaceStatus(r, c));
            Assert.False(LevelManager.instance.IsPositionAvailable(r, c));
        }
        // (8,0) starts empty and reads -1; the first Refind fills it.
        Assert.Equal(-1, Code(8, 0));
        Refind();
        Assert.InRange(Code(8, 0), 0, 5);
        // There are 78 cell centres: 81 less the three holes.
        Assert.Equal(78, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("center")));
        Board(".........", ".........", ".........", ".........", ".........", ".........", "...55....", ".........", ".........");
        GameObject above = Shapes.GetShape(5, 4);
        // Clearing the pair at (2,3) and (2,4) drops the block from (5,4) past the two holes into
        // (2,4). The holes stay holes, and (8,4) is refilled.
        Do("tap 2 4");
        Assert.Equal(above, Shapes.GetShape(2, 4));
        Assert.Equal(PlaceStatus.NotAvailable, Shapes.GetPlaceStatus(3, 4));
        Assert.Equal(PlaceStatus.NotAvailable, Shapes.GetPlaceStatus(4, 4));
        Assert.InRange(Code(8, 4), 0, 5);
    }

    /// <summary>
    /// Checks the board, moves, goals and star bar against the level's file and returns the codes
    /// of the boosters found on plain cells, in start-booster order (rocket, bomb, colour clearer
    /// with the cell's colour taken off).
    /// </summary>
    private static List<int> AssertBoardIsLevelFile(int level)
    {
        // The file stores the board by column: gridTypeList{c}[r] is the code at row r.
        JsonElement file = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "Level" + level + ".json"))).RootElement;
        GameObject[,] bubbles = Field<GameObject[,]>(Shapes, "bubbles");
        List<int> boosters = new List<int>();
        StringBuilder wrong = new StringBuilder();
        for (int c = 0; c < 9; c++)
        {
            for (int r = 0; r < 9; r++)
            {
                int code = file.GetProperty("gridTypeList" + c)[r].GetInt32();
                int found = Code(r, c);
                // These mismatches are allowed: a plain colour below 6 shown as 28–36, file 39
                // shown as -2, and file 49 shown as -1.
                if (found != code && !(code < 6 && found >= 28 && found <= 36) && !(code == 39 && found == -2) && !(code == 49 && found == -1))
                {
                    wrong.Append($" ({r},{c}) {found} for {code}");
                }
                // A code of 28 or more that differs from the file is a placed booster. Above 30
                // the file's colour is subtracted, so 34 on a cell the file gives as 3 is recorded
                // as 31.
                if (found != code && found >= 28)
                {
                    boosters.Add(found > 30 ? found - code : found);
                }
                // Flag returns false past the end of a list, so a short list means no bubble or
                // cage on the remaining rows.
                if (Flag(file, "gridBubbleList" + c, r) != (bubbles[r, c] != null) || Flag(file, "gridCageList" + c, r) != Shapes.HasCage(r, c))
                {
                    wrong.Append($" ({r},{c}) bubble or cage");
                }
                // Toppings are checked only where the cell matches the file.
                Macaron macaron = found == code ? Shapes.GetShape(r, c)?.GetComponent<Macaron>() : null;
                if (macaron != null)
                {
                    int toppings = 0;
                    if (file.TryGetProperty("macaronList", out JsonElement list))
                    {
                        // In macaronList entries, y is the column, z the row and w the topping
                        // count. A missing entry gives 0.
                        toppings = list.EnumerateArray().Where(e => e.GetProperty("y").GetInt32() == c && e.GetProperty("z").GetInt32() == r).Select(e => e.GetProperty("w").GetInt32()).FirstOrDefault();
                    }
                    // With n toppings, sprite n-1 shows; with none, the topping renderer must be
                    // hidden.
                    if (macaron.toppingSR.gameObject.activeSelf != toppings > 0 || (toppings > 0 && macaron.toppingSR.sprite.name != macaron.toppingSprites[toppings - 1].name))
                    {
                        wrong.Append($" ({r},{c}) toppings");
                    }
                }
            }
        }
        // All mismatches are collected first, so one failure lists every wrong cell.
        Assert.True(wrong.Length == 0, "level " + level + ":" + wrong);
        // Sorting puts 28 or 29 first, then 30, then 31, in start-booster order.
        boosters.Sort();
        Assert.Equal(file.GetProperty("numberOfMoves").GetInt32().ToString(), Field<Text>(GameManager.instance, "movesText").text);
        int[] requirements = file.GetProperty("requirements").EnumerateArray().Select(e => e.GetInt32()).ToArray();
        // The goal types are the indices with a positive amount, and the amounts are those
        // positive values; for example, [0,5,0,3] gives types [1,3] and amounts [5,3].
        Assert.Equal(Enumerable.Range(0, requirements.Length).Where(i => requirements[i] > 0), Field<List<ObscuredInt>>(RequirementsController.instance, "reqTypes").Select(t => (int)t));
        Assert.Equal(requirements.Where(a => a > 0), Field<List<ObscuredInt>>(RequirementsController.instance, "reqAmounts").Select(a => (int)a));
        Slider bar = Field<Slider>(RequirementsController.instance, "scoreSlider");
        // The slider's maximum is the level's z value times 8/7, so 700 gives 800, compared to
        // three decimal places.
        Assert.Equal(Constants.LevelStarValues[level].z * 8f / 7f, bar.maxValue, 3);
        Assert.Equal(0f, bar.value);
        return boosters;
    }

    private static bool Flag(JsonElement file, string list, int index)
    {
        JsonElement array = file.GetProperty(list);
        // An index past the array's end counts as false rather than throwing.
        return index < array.GetArrayLength() && array[index].GetBoolean();
    }

    /// <summary>
    /// Lays out the board from nine rows of nine cells, row 8 first, as a level creates its cells:
    /// '.' is the background (blue, green, purple with no two alike side by side), a digit a colour,
    /// a letter a code of Codes, '*' keeps the cell. Holes stay holes. Then the game finds its groups.
    /// </summary>
    private static void Board(params string[] rows)
    {
        for (int r = 0; r < 9; r++)
        {
            for (int c = 0; c < 9; c++)
            {
                // rows[8 - r] flips the order, so the first string is row 8.
                char cell = rows[8 - r][c];
                if (cell != '*' && Shapes.GetPlaceStatus(r, c) != PlaceStatus.NotAvailable)
                {
                    // A digit maps by its offset from '0', so '5' gives 5. A letter not in Codes
                    // throws.
                    Put(r, c, cell == '.' ? Pattern(r, c) : char.IsDigit(cell) ? cell - '0' : Codes[cell]);
                }
            }
        }
        Refind();
    }

    private static int Pattern(int row, int column)
    {
        // Moving one row shifts the index by 1 and one column by 2 (mod 3), so neighbours always
        // differ; for example, (0,0) gives 1, (0,1) gives 4 and (1,0) gives 3.
        return new[] { 1, 3, 4 }[(row + 2 * column) % 3];
    }

    /// <summary>
    /// A bubble (37) or cage (48) over a cell, placed as LevelManager places them.
    /// </summary>
    private static GameObject Overlay(int code, int row, int column)
    {
        GameObject overlay = Object.Instantiate(Resources.Load("Prefabs/Blocks/" + LevelManager.instance.BlockTypeNames[code]) as GameObject);
        // Only 48 is treated as a cage; any other code is placed as a bubble.
        if (code == 48)
        {
            Shapes.PlaceCage(row, column, overlay);
        }
        else
        {
            Shapes.PlaceBubble(row, column, overlay);
        }
        return overlay;
    }

    /// <summary>
    /// Lets the game rearrange the board with nothing destroyed, which finds the groups again.
    /// </summary>
    private static void Refind()
    {
        // An empty list of destroyed cells means nothing moves; only the groups are rebuilt.
        GameManager.instance.ReArrangeBoard(new List<Vector2>());
        // Lets the rearrangement finish before any assertion reads the board.
        Host.RunUntilIdle();
    }

    /// <summary>
    /// Two or three boosters side by side on row 4 from column 4 on (column 3 for three), a lone
    /// orange block at (1, 1) for the colour clearer's combos and a yellow pair; taps (4, 4) and
    /// checks the cleared cells against one of the accepted patterns.
    /// </summary>
    private static void AssertCombo(string boosters, params Func<int, int, bool>[] accepted)
    {
        // Four dots put two boosters at columns 4 and 5, and three dots put three at columns 3 to
        // 5, so the tap at (4,4) hits the first booster of a pair or the middle one of three.
        string row = (boosters.Length == 2 ? "...." : "...") + boosters;
        Board(".......00", ".........", ".........", ".........", row.PadRight(9, '.'), ".........", ".........", ".5.......", ".........");
        string cleared = Tap(4, 4);
        // Several accepted patterns cover random outcomes, such as which way a 29 combo clears.
        Assert.True(accepted.Any(a => Cells(a) == cleared), boosters + " cleared\n" + cleared);
    }

    /// <summary>
    /// Taps a cell and returns the cells whose blocks were destroyed, as Cells() writes them.
    /// </summary>
    private static string Tap(int row, int column)
    {
        GameObject[,] before = Objects();
        Do("tap " + row + " " + column);
        // ReferenceEquals skips cells that held nothing, while == null is true for a destroyed
        // object whose reference is still held.
        return Cells((r, c) => !ReferenceEquals(before[r, c], null) && before[r, c] == null);
    }

    /// <summary>
    /// The board as nine lines, row 8 first: 'x' where marked, '.' elsewhere.
    /// </summary>
    private static string Cells(Func<int, int, bool> marked)
    {
        StringBuilder sb = new StringBuilder();
        for (int r = 8; r >= 0; r--)
        {
            for (int c = 0; c < 9; c++)
            {
                sb.Append(marked(r, c) ? 'x' : '.');
            }
            sb.Append('\n');
        }
        return sb.ToString();
    }

    private static bool[,] Grid(Func<int, int, bool> f)
    {
        bool[,] grid = new bool[9, 9];
        for (int r = 0; r < 9; r++)
        {
            for (int c = 0; c < 9; c++)
            {
                // Tests build grids before a tap so they describe the board as it was.
                grid[r, c] = f(r, c);
            }
        }
        return grid;
    }

    private static GameObject[,] Objects()
    {
        GameObject[,] objects = new GameObject[9, 9];
        for (int r = 0; r < 9; r++)
        {
            for (int c = 0; c < 9; c++)
            {
                // Holes and empty cells give null, so Tap() never counts them as destroyed.
                objects[r, c] = Shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied ? Shapes.GetShape(r, c) : null;
            }
        }
        return objects;
    }

    private static IShape Get(int row, int column)
    {
        return Shapes.GetShape(row, column).GetComponent<IShape>();
    }

    private static bool Is(int row, int column, Func<IShape, bool> test)
    {
        return Shapes.GetPlaceStatus(row, column) == PlaceStatus.Occupied && test(Get(row, column));
    }

    private static int Count(int code)
    {
        return Enumerable.Range(0, 81).Count(i => Code(i / 9, i % 9) == code);
    }

    private static IShape Find(int code)
    {
        // Scans row by row from (0,0), so the lowest match wins; First throws when the code is
        // absent.
        int i = Enumerable.Range(0, 81).First(n => Code(n / 9, n % 9) == code);
        return Get(i / 9, i % 9);
    }

    private static string Sprite(int row, int column)
    {
        return Shapes.GetShape(row, column).GetComponent<SpriteRenderer>().sprite.name;
    }
}
