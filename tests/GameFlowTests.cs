using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game scene's flow around the board: goals and success, out of moves, abilities, tutorials,
/// the in-game settings, sound and music, and the rules they rest on.
/// </summary>
public class GameFlowTests : GameTest
{
    [Fact]
    public void GoalsAndSuccess()
    {
        PlayLevel(17);
        Group(0, 0, 5, 1, 0);
        Group(0, 3, 5, 1, 1);
        Group(0, 6, 5, 1, 3);
        Do("tap 0 0");
        Assert.Equal(new[] { 0, 5, 5 }, Goals());
        Assert.True(Field<GameObject[]>(RequirementsController.instance, "reqTicks")[0].activeSelf);
        Do("tap 0 3", "tap 0 6");
        Assert.Equal(GameState.Success, GameManager.instance.GameState);
        int movesLeft = int.Parse(Moves());
        int before = Score();
        float skipAt = Time.time;
        Do("click Skip");
        // Skipped, the closing sequence no longer waits for each booster's arrow.
        Assert.True(Time.time - skipAt < Constants.LevelCompleteAnimationDuration + movesLeft * Constants.RemainingMovesAnimationDuration);
        Assert.Equal("0", Moves());
        int score = Score();
        Assert.True(score >= before + 2500 * movesLeft);
        Vector3 limits = Constants.LevelStarValues[17];
        int stars = score >= limits.z ? 3 : score >= limits.y ? 2 : 1;
        Assert.Contains("popup SuccessScreen: Level 17 | " + score + "  [" + string.Join(" ", Enumerable.Range(1, stars).Select(i => "Star" + i)) + "]", Host.Show());
        Assert.Equal(stars, (int)UserSettings.instance.GetNumberOfStars(17));
        Assert.Equal(stars, (int)UserSettings.instance.GetNumberOfChestStars());
        Assert.Equal(18, (int)UserSettings.instance.GetActiveLevel());
        Assert.Equal(score, ObscuredPrefs.GetInt("highscore_17"));

        // Won with no cell left that can take a booster (pralines under a row of windmills that
        // stops the refill), the moves left stay moves and the level still ends.
        UserSettings.instance.SetTutorialSeen(1);
        PlayLevel(1);
        Group(0, 0, 2, 2, 1);
        Do("tap 0 0");
        Group(0, 0, 2, 2, 1);
        Do("tap 0 0");
        Assert.Equal(new[] { 2 }, Goals());
        for (int r = 0; r < Constants.Rows; r++)
        {
            for (int c = 0; c < Constants.Columns; c++)
            {
                Put(r, c, r == 8 ? 15 : r == 0 && c < 2 ? 1 : 7);
            }
        }
        GameManager.instance.ReArrangeBoard(new List<Vector2>());
        DoWithin(60, "tap 0 0", "wait 5");
        Assert.Equal("17", Moves());
        Assert.Contains("popup SuccessScreen: Level 1", Host.Show());
    }

    [Fact]
    public void OutOfMoves()
    {
        PlayLevel(17);
        Group(0, 0, 5, 1, 0);
        Do("tap 0 0");
        SpendLastMove();
        Assert.Contains("popup OutOfMovesScreen: Out of moves! 5 more moves for 25 coins, or 2 for videos | 0/1", Host.Show());
        Assert.Equal(GameState.Over, GameManager.instance.GameState);
        Do("click WatchVideo");
        Assert.Equal("2", Moves());
        Assert.Equal(GameState.None, GameManager.instance.GameState);
        Assert.DoesNotContain("OutOfMovesScreen", Host.Show());

        // Too few coins open the shop instead; 25 coins buy 5 moves.
        SpendLastMove();
        Do("click KeepPlaying");
        Assert.Contains("popup IAPScreen: 0", Host.Show());
        Assert.Equal("0", Moves());
        Store.PayNextPurchase();
        Do("click Buy30Coins", "click IAPClose", "click KeepPlaying");
        Assert.Equal(5, (int)UserSettings.instance.GetCoinCount());
        Assert.Equal("5", Moves());

        // After buying moves, the next time they run out the fail screen shows at once.
        SpendLastMove();
        string screen = Host.Show();
        Assert.DoesNotContain("OutOfMovesScreen", screen);
        Assert.Contains("popup FailScreen: Level 17 | " + Score() + "  [Goal0/Tick Goal1/Cross Goal2/Cross]", screen);
        Do("click TryAgain");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("22", Moves());
        Assert.Equal(new[] { 5, 5, 5 }, Goals());
        SpendLastMove();
        Do("click EndGame");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Abilities()
    {
        PlayLevel(17);
        Do("click BubbleGum");
        Assert.Equal("Reach Level 11 to unlock!", Field<Text>(AbilityController.instance, "unlockAbilityInfoText").text);
        // The beginners bundle unlocks each ability with one use and gives 30 coins.
        Do("click Settings", "click Shop");
        Store.PayNextPurchase();
        Do("click BeginnersBundle", "click IAPClose", "click Settings");

        GameObject[] board = Board();
        Do("click BubbleGum", "tap 4 4");
        Assert.Equal(new[] { 4 * 9 + 4 }, Destroyed(board));

        board = Board();
        Do("click GummyBear", "tap 3 2");
        Assert.Equal(Enumerable.Range(3 * 9, 9), Destroyed(board));

        board = Board();
        Do("click CandyCane", "tap 2 6");
        Assert.Equal(Enumerable.Range(0, 9).Select(row => row * 9 + 6), Destroyed(board));

        board = Board();
        int colour = Code(5, 5);
        Do("click Lollipop", "tap 5 5");
        Assert.Equal(Enumerable.Range(0, 81).Where(i => board[i].GetComponent<IShape>().GeneralTypeCode == colour), Destroyed(board));

        int recolour = Code(6, 1) == 1 ? 0 : 1;
        Do("click Topping", "tap 6 1", "click Color" + (recolour == 1 ? "Blue" : "Yellow"));
        Assert.Equal(recolour, Code(6, 1));
        Assert.Equal("22", Moves());
        Assert.Contains("abilities: BubbleGum + GummyBear + CandyCane + Lollipop + Topping +", Host.Show());

        Do("click BubbleGum");
        Assert.Contains("popup MiniTransactionsScreen: 30 | 30 | 0/2", Host.Show());
        Do("click MiniBuy");
        Assert.Equal(0, (int)UserSettings.instance.GetCoinCount());
        Assert.Equal(3, (int)UserSettings.instance.GetAbilityCount(0));
        Do("click GummyBear", "click MiniWatchVideo");
        Assert.Contains("popup MiniTransactionsScreen: 0 | 60 | 1/3", Host.Show());
        Assert.Equal(1, (int)UserSettings.instance.GetAbilityWatchedRVCount());
    }

    [Fact]
    public void InGameTutorials()
    {
        PlayLevel(1);
        Assert.Contains("popup TutorialMessageBox: Tap on 2 or more adjacent cubes of the same color to pop them!", Host.Show());
        // The overlay lets through only the raised blocks.
        Do("tap 1 1");
        Assert.Equal("20", Moves());
        Do("tap 2 4");
        Assert.Equal("19", Moves());
        Assert.True(UserSettings.instance.IsTutorialSeen(1));
        Assert.Contains("popup TutorialMessageBox: Blast the required cubes to reach the goal and complete the levels!\n  buttons: Continue", Host.Show());
        Do("click Continue");
        Assert.True(UserSettings.instance.IsTutorialSeen(2));
        Assert.DoesNotContain("TutorialMessageBox", Host.Show());
        Group(0, 0, 1, 2, 2);
        Do("tap 0 0");
        Assert.Equal("18", Moves());

        // An ability's tutorial: explained with a continue button, then used on the raised block.
        Do("back", "click QuitGame");
        PlayLevel(11);
        Assert.Contains("popup TutorialMessageBox: You can use the Bubble Gum to get rid of one single block\n  buttons: Continue", Host.Show());
        Do("click Continue");
        Assert.Contains("popup TutorialMessageBox: Let's try!", Host.Show());
        GameObject raised = GameManager.instance.Shapes.GetShape(2, 5);
        Do("click BubbleGum", "tap 2 5");
        Assert.True(raised == null);
        Assert.True(UserSettings.instance.IsTutorialSeen(12));
        Assert.True(Field<GameObject>(TutorialManager.instance, "hand") == null);
        Assert.DoesNotContain("TutorialMessageBox", Host.Show());
        Assert.Equal(Field<RectTransform[]>(TutorialManager.instance, "abilityButtons")[0], Field<RectTransform>(TutorialManager.instance, "abilityButtonsParent").GetChild(0));
    }

    [Fact]
    public void InGameSettings()
    {
        UserSettings.instance.SetAbilityCount(0, 1);
        PlayLevel(17);
        Do("click Settings", "click Music", "click Sound");
        Assert.False(UserSettings.instance.IsMusicOn());
        Assert.False(UserSettings.instance.IsSFXOn());
        Assert.Equal("music-off", Field<Image>(UIGameScene.instance, "musicButtonImage").sprite.name);
        Assert.Equal("sound-off", Field<Image>(UIGameScene.instance, "sfxButtonImage").sprite.name);
        Do("click Music");
        Assert.True(UserSettings.instance.IsMusicOn());
        Assert.Equal("music-on", Field<Image>(UIGameScene.instance, "musicButtonImage").sprite.name);

        UserSettings.instance.AddCoins(40);
        Do("click Shop");
        Assert.Contains("popup IAPScreen: 40", Host.Show());
        Do("click IAPClose", "click SettingsExit");
        Assert.Contains("popup QuitScreen", Host.Show());
        Do("click PlayOn");
        Assert.DoesNotContain("popup", Host.Show());

        // The back key closes the ability selection first, then opens and closes the quit screen.
        Do("click BubbleGum", "back");
        Assert.False(AbilityController.instance.IsUsingAbility);
        Assert.DoesNotContain("popup", Host.Show());
        Do("back");
        Assert.Contains("popup QuitScreen", Host.Show());
        Do("back");
        Assert.DoesNotContain("popup", Host.Show());
        Do("back", "click QuitGame");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SoundAndMusic()
    {
        AudioSource music = Field<AudioSource>(BGMusicController.instance, "source");
        AudioSource blocks = Field<AudioSource>(SoundController.instance, "sourceBlockDestroy");
        Assert.Equal("mapClip", music.clip.name);
        Assert.True(music.isPlaying);
        PlayLevel(17);
        Assert.Equal("gamePlayClip", music.clip.name);
        Assert.True(music.isPlaying);

        Group(0, 0, 1, 2, 2);
        Do("tap 0 0");
        Assert.Equal("destroyBlock2", blocks.lastOneShot.name);
        Do("click Settings", "click Sound", "click Music", "click Settings");
        Assert.Equal(0f, music.volume);
        Group(0, 0, 1, 3, 2);
        Do("tap 0 0");
        Assert.Equal("destroyBlock2", blocks.lastOneShot.name);

        // Out of moves the fail music plays; a video leaves the music off as set.
        SpendLastMove();
        Assert.Equal("gameFailClip", music.clip.name);
        Assert.True(music.isPlaying);
        Do("click WatchVideo");
        Assert.Equal("gamePlayClip", music.clip.name);
        Assert.Equal(0f, music.volume);
        Do("click Settings", "click Music", "click Sound");
        Assert.Equal(1f, music.volume);
        Group(0, 0, 1, 3, 2);
        Do("tap 0 0");
        Assert.Equal("destroyBlock3", blocks.lastOneShot.name);

        Do("back", "click QuitGame");
        Assert.Equal("mapClip", music.clip.name);
        Assert.True(music.isPlaying);
    }

    /// <summary>
    /// A last move that meets the goals wins instead of running out of moves; only blocks of a
    /// goal's type count, down to zero and no further.
    /// </summary>
    [Fact]
    public void LastMoveWinsAndGoalCounting()
    {
        UserSettings.instance.SetTutorialSeen(1);
        PlayLevel(1);
        Group(0, 0, 4, 2, 1);
        Group(0, 6, 1, 2, 0);
        Do("tap 0 6");
        Assert.Equal(new[] { 10 }, Goals());
        Do("tap 0 0");
        Assert.Equal(new[] { 2 }, Goals());
        GameManager.instance.KeepPlayingMoreMoves(1);
        Group(0, 7, 1, 2, 1);
        Do("tap 0 7");
        Assert.Equal(new[] { 0 }, Goals());
        Assert.Equal(GameState.Success, GameManager.instance.GameState);
        Do("wait 1");
        string screen = Host.Show();
        Assert.DoesNotContain("OutOfMovesScreen", screen);
        Assert.Contains("popup SuccessScreen", screen);
        Assert.Equal(2, (int)UserSettings.instance.GetActiveLevel());
    }

    /// <summary>
    /// Start boosters chosen on the start screen replace plain blocks (which count for no goal)
    /// and come out of the stock; one without stock can't be chosen.
    /// </summary>
    [Fact]
    public void StartBoostersPlacedFromStock()
    {
        UserSettings.instance.SetStartBoosterCount(0, 2);
        UserSettings.instance.SetStartBoosterCount(1, 2);
        for (int won = 1; won < 17; won++)
        {
            UserSettings.instance.IncreaseActiveLevel(won);
        }
        Do("click PlayCurrentLevel", "click StartBooster1", "click StartBooster2", "click StartBooster3", "click ButtonPlay");
        List<BoosterType> placed = Board().Select(go => go.GetComponent<Booster>()).Where(b => b != null).Select(b => b.BoostType).OrderBy(t => t).ToList();
        Assert.Equal(2, placed.Count);
        Assert.True(placed[0] == BoosterType.HorizontalRocket || placed[0] == BoosterType.VerticalRocket);
        Assert.Equal(BoosterType.Bomb, placed[1]);
        Assert.Equal(new[] { 1, 1, 0 }, Enumerable.Range(0, 3).Select(i => (int)UserSettings.instance.GetStartBoosterCount(i)));
        Assert.False(GameController.instance.IsStartBoosterSelected(0) || GameController.instance.IsStartBoosterSelected(1));
        Assert.Equal(new[] { 5, 5, 5 }, Goals());

        // A level with two plain blocks takes two boosters; the third keeps its stock, unselected.
        UserSettings.instance.SetStartBoosterCount(2, 1);
        Do("back", "click QuitGame", "click Level17");
        int[,] types = new int[9, 9];
        for (int i = 0; i < 81; i++)
        {
            types[i / 9, i % 9] = i < 2 ? 0 : 7;
        }
        int[] requirements = new int[57];
        requirements[1] = 5;
        typeof(LevelManager).GetField("loadedLevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(LevelManager.instance,
            new Level(17, requirements, new bool[9, 9], types, new bool[9, 9], new int[9, 9], 20, new[] { 0, 1, 2 }, new int[0], new Vector4[0]));
        Do("click StartBooster1", "click StartBooster2", "click StartBooster3");
        DoWithin(60, "click ButtonPlay");
        Assert.Equal(2, Board().Count(go => go.GetComponent<Booster>() != null));
        Assert.Equal(new[] { 0, 0, 1 }, Enumerable.Range(0, 3).Select(i => (int)UserSettings.instance.GetStartBoosterCount(i)));
        Assert.False(GameController.instance.IsStartBoosterSelected(2));
    }

    [Theory]
    [InlineData(11, 0)]
    [InlineData(14, 1)]
    [InlineData(21, 2)]
    [InlineData(25, 3)]
    [InlineData(30, 4)]
    public void AbilityUnlockGrant(int level, int ability)
    {
        PlayLevel(level);
        int[] counts = Enumerable.Range(0, 5).Select(i => (int)UserSettings.instance.GetAbilityCount(i)).ToArray();
        Assert.Equal(Enumerable.Range(0, 5).Select(i => i == ability ? 4 : -1), counts);
        Assert.Contains("abilities: " + string.Join(" ", Enumerable.Range(0, 5).Select(i => GameScene.AbilityNames[i] + (i == ability ? " 4" : " locked"))), Host.Show());
        // Once its tutorial is seen, playing the level again grants nothing more.
        Do("click Continue", "back", "click QuitGame");
        PlayLevel(level);
        Assert.Equal(4, (int)UserSettings.instance.GetAbilityCount(ability));
    }

    /// <summary>
    /// The lollipop passes over a playable cell that is empty (level 160 starts with one) and the
    /// board takes taps again.
    /// </summary>
    [Fact]
    public void LollipopSkipsEmptyCells()
    {
        UserSettings.instance.SetAbilityCount(3, 1);
        PlayLevel(160);
        Assert.Equal(-1, Code(8, 0));
        GameObject tapped = Shapes.GetShape(5, 5);
        Do("click Lollipop", "tap 5 5");
        Assert.True(tapped == null);
        Assert.Equal(GameState.None, GameManager.instance.GameState);
        Assert.InRange(Code(8, 0), 0, 5);
    }

    /// <summary>
    /// Saved progress only goes forward: the best stars of a level are kept and only stars gained
    /// over them fill the chest; winning an old level again unlocks nothing.
    /// </summary>
    [Fact]
    public void StarsAndLevelsOnlyGoForward()
    {
        UserSettings user = UserSettings.instance;
        user.SetNumberOfStars(1, 2);
        user.SetNumberOfStars(1, 1);
        user.SetNumberOfStars(1, 3);
        Assert.Equal(3, (int)user.GetNumberOfStars(1));
        Assert.Equal(3, (int)user.GetNumberOfChestStars());
        user.IncreaseActiveLevel(1);
        user.IncreaseActiveLevel(1);
        Assert.Equal(2, (int)user.GetActiveLevel());
        Assert.True(GameController.instance.ChangeAvatarPosition);
    }

    /// <summary>
    /// Each keep-playing offer needs more videos (1, 2, 3 by default), the count of watched
    /// videos is kept until the offer is granted; after the third the fail screen comes at once.
    /// </summary>
    [Fact]
    public void KeepPlayingVideoTiers()
    {
        PlayLevel(17);
        for (int tier = 1; tier <= 3; tier++)
        {
            SpendLastMove();
            for (int watched = 0; watched < tier; watched++)
            {
                Assert.Equal(watched + "/" + tier, Field<Text>(UIGameScene.instance, "outOfMovesRVCountText").text);
                Assert.Equal(watched, (int)UserSettings.instance.GetKeepPlayingWatchedRVCount());
                Assert.Equal("0", Moves());
                Do("click WatchVideo");
            }
            Assert.Equal("2", Moves());
            Assert.Equal(0, (int)UserSettings.instance.GetKeepPlayingWatchedRVCount());
        }
        SpendLastMove();
        Assert.Contains("popup FailScreen", Host.Show());
        Assert.DoesNotContain("OutOfMovesScreen", Host.Show());
        Do("click FailClose");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// One count of watched videos serves every ability, each with its own target; reaching it
    /// gives one use and takes the target off the count.
    /// </summary>
    [Fact]
    public void AbilityVideoCounter()
    {
        UserSettings.instance.SetAbilityCount(0, 0);
        UserSettings.instance.SetAbilityCount(1, 0);
        PlayLevel(17);
        Do("click BubbleGum", "click MiniWatchVideo");
        Assert.Equal("1/2", Field<Text>(AbilityController.instance, "miniTransactionRVText").text);
        Do("click MiniClose", "click GummyBear");
        Assert.Equal("1/3", Field<Text>(AbilityController.instance, "miniTransactionRVText").text);
        Do("click MiniWatchVideo", "click MiniWatchVideo");
        Assert.Equal(1, (int)UserSettings.instance.GetAbilityCount(1));
        Assert.Equal(0, (int)UserSettings.instance.GetAbilityCount(0));
        Assert.Equal(0, (int)UserSettings.instance.GetAbilityWatchedRVCount());
        Assert.DoesNotContain("MiniTransactionsScreen", Host.Show());
    }

    /// <summary>
    /// Puts a rectangle of blocks of one colour, fenced in by blocks of other colours, and lets
    /// the board find its groups again.
    /// </summary>
    private static void Group(int row, int col, int rows, int cols, int type)
    {
        for (int r = row - 1; r <= row + rows; r++)
        {
            for (int c = col - 1; c <= col + cols; c++)
            {
                if (r >= 0 && r < Constants.Rows && c >= 0 && c < Constants.Columns)
                {
                    bool inside = r >= row && r < row + rows && c >= col && c < col + cols;
                    Put(r, c, inside ? type : (type + 1 + (r + c) % 2) % 3);
                }
            }
        }
        GameManager.instance.ReArrangeBoard(new List<Vector2>());
    }

    /// <summary>
    /// Leaves the level one move, as the out-of-moves offer gives moves, and spends it on a pair
    /// of red blocks, no goal of the levels used here.
    /// </summary>
    private static void SpendLastMove()
    {
        GameManager.instance.KeepPlayingMoreMoves(1);
        Group(0, 7, 1, 2, 2);
        Do("tap 0 8");
    }

    private static GameObject[] Board()
    {
        return Enumerable.Range(0, 81).Select(i => GameManager.instance.Shapes.GetShape(i / 9, i % 9)).ToArray();
    }

    /// <summary>
    /// The cells (row * 9 + column) whose block of the given board is gone.
    /// </summary>
    private static IEnumerable<int> Destroyed(GameObject[] board)
    {
        return Enumerable.Range(0, 81).Where(i => board[i] == null).ToArray();
    }

    private static int[] Goals()
    {
        return ((IEnumerable)Field<object>(RequirementsController.instance, "reqAmounts")).Cast<ObscuredInt>().Select(a => (int)a).ToArray();
    }

    private static string Moves()
    {
        return Field<Text>(GameManager.instance, "movesText").text;
    }

    private static int Score()
    {
        return Field<ObscuredInt>(GameManager.instance, "score");
    }
}
