using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    private static readonly string[] abilityGifts = { "BubbleGum", "GummyBear", "Cane", "Lollipop", "Topping" };

    private readonly string configFile = FirebaseRemoteConfig.ConfigFile;
    private readonly string[] facebookUser = { FB.LocalUserId, FB.LocalUserName, FB.InviteRecipientIds };

    public override void Dispose()
    {
        FirebaseRemoteConfig.ConfigFile = configFile;
        FB.LocalUserId = facebookUser[0];
        FB.LocalUserName = facebookUser[1];
        FB.InviteRecipientIds = facebookUser[2];
        base.Dispose();
    }

    [Fact]
    public void LevelMap()
    {
        for (int level = 1; level <= 8; level++)
        {
            UserSettings.instance.SetNumberOfStars(level, level % 3 + 1);
            UserSettings.instance.IncreaseActiveLevel(level);
        }
        Restart();
        Assert.Equal("level-button-stars-2", Sprite("Level1"));
        Assert.Equal("level-button-stars-3", Sprite("Level2"));
        Assert.Equal("level-button-stars-1", Sprite("Level3"));
        Assert.Equal("level-button-stars-0", Sprite("Level9"));
        Assert.Equal("level-button-locked", Sprite("Level10"));
        Assert.True(Button("Level9").interactable);
        Assert.False(Button("Level10").interactable);
        AssertAvatarAt("Level9");

        Do("click PlayCurrentLevel", "click ButtonPlay");
        // Level 9 has one goal, blocks of one colour: the bottom three rows of that colour meet it.
        LevelManager.instance.GetRequirements(out List<int> goals, out List<int> amounts);
        Assert.True(goals.Count == 1 && goals[0] < 6 && amounts[0] < 3 * Constants.Columns);
        for (int row = 0; row < 3; row++)
        {
            for (int col = 0; col < Constants.Columns; col++)
            {
                Put(row, col, goals[0]);
            }
        }
        GameManager.instance.ReArrangeBoard(new List<Vector2>());
        Do("tap 0 0", "click Skip", "click SuccessContinue");

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(10, (int)UserSettings.instance.GetActiveLevel());
        int stars = UserSettings.instance.GetNumberOfStars(9);
        Assert.InRange(stars, 1, 3);
        Assert.Equal("level-button-stars-" + stars, Sprite("Level9"));
        Assert.True(Button("Level10").interactable);
        AssertAvatarAt("Level10");
        Assert.True(Shown("StartScreen"));
        Assert.Equal("Level 10", Text("StartScreen/BG/LevelText"));
        Assert.False(GameController.instance.ContinuePressed);
    }

    [Fact]
    public void LevelStartScreen()
    {
        Reach(9);
        UserSettings.instance.SetNumberOfStars(8, 2);
        UserSettings.instance.SetStartBoosterCount(0, 2);
        UserSettings.instance.SetStartBoosterCount(2, 1);
        Restart();
        Do("click Level1");
        Assert.True(Shown("StartScreen/BG/Booster1/Lock") && Shown("StartScreen/BG/Booster3/Lock"));
        Assert.False(Shown("StartScreen/BG/Booster1/Count"));
        Press("StartBooster1");
        Assert.True(Shown("UnlockBoosterInfoPopup"));
        Assert.False(GameController.instance.IsStartBoosterSelected(0));
        Do("click StartScreenClose");

        Do("click Level8");
        Assert.Equal("Level 8", Text("StartScreen/BG/LevelText"));
        Assert.True(Shown("StartScreen/BG/Star1") && Shown("StartScreen/BG/Star2"));
        Assert.False(Shown("StartScreen/BG/Star3"));
        LevelManager.instance.GetRequirements(out List<int> goals, out List<int> amounts);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i < goals.Count, Shown("StartScreen/BG/Goal" + (i + 1)));
            Assert.Equal(i < goals.Count ? amounts[i].ToString() : "", Text("StartScreen/BG/Goal" + (i + 1) + "/Amount"));
        }
        Assert.False(Shown("StartScreen/BG/Booster1/Lock"));
        Assert.Equal("start-booster-bg", Node("StartScreen/BG/Booster1").GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "2", "0", "1" }, new[] { 1, 2, 3 }.Select(i => Text("StartScreen/BG/Booster" + i + "/Count")));

        Do("click StartBooster1", "click StartBooster2", "click StartBooster3");
        Assert.True(Shown("StartScreen/BG/Booster1/Selected") && Shown("StartScreen/BG/Booster3/Selected"));
        Assert.False(Shown("StartScreen/BG/Booster2/Selected"));

        Press("ButtonPlay");
        Assert.True(Shown("LoadingScreen"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Host.RunUntilIdle();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        List<BoosterType> placed = new List<BoosterType>();
        for (int row = 0; row < Constants.Rows; row++)
        {
            for (int col = 0; col < Constants.Columns; col++)
            {
                Booster booster = GameManager.instance.Shapes.GetShape(row, col)?.GetComponent<Booster>();
                if (booster != null)
                {
                    placed.Add(booster.BoostType);
                }
            }
        }
        Assert.Equal(2, placed.Count);
        Assert.Contains(placed, b => b == BoosterType.HorizontalRocket || b == BoosterType.VerticalRocket);
        Assert.Contains(BoosterType.DestroyAType, placed);
        Assert.Equal(new[] { 1, 0, 0 }, new[] { 0, 1, 2 }.Select(i => (int)UserSettings.instance.GetStartBoosterCount(i)));
    }

    [Fact]
    public void CandyWheel()
    {
        Reach(8);
        Remote("\"candyWheelActivationTimer\": 1, \"Spin_RV\": 2, \"Spin_Coin_Reward\": 40");
        Assert.True(Shown("CandyWheelScreen/BG/ButtonSpin/SpinText"));
        Assert.False(Shown("CandyWheelScreen/BG/ButtonSpin/SpinVideoIcon"));
        Transform segment = GameObject.Find("Wheel").transform.GetChild(0);
        Vector3 start = segment.position;
        Assert.DoesNotContain("rewarded video played", Printed("click ButtonSpin", "wait 5"));
        Assert.True((segment.position - start).magnitude > 1f);
        string gift = ShownGift();
        Assert.Equal(SegmentUnderPointer(), gift);
        int before = Stock(gift);
        Do("click GiftCollect");
        Assert.Equal(before + (gift == "Coin25" ? 40 : 1), Stock(gift));
        Assert.False(Shown("CandyWheelScreen"));
        Assert.StartsWith("00:00:5", Text("CandyWheelPanel/WheelTimer"));
        Assert.False(Button("ButtonCandyWheel").interactable);

        // The player comes back later. (The timer starts before the fetch ends, on the default 120 minutes.)
        DateTime spun = DateTime.Now.AddMinutes(-121);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("candy_wheel_timer_start_time",
            string.Join(",", spun.Year, spun.Month, spun.Day, spun.Hour, spun.Minute, spun.Second));
        Restart();
        Assert.True(Button("ButtonCandyWheel").interactable);
        Assert.Equal("", Text("CandyWheelPanel/WheelTimer"));
        Do("click ButtonCandyWheel");
        Assert.True(Shown("CandyWheelScreen/BG/ButtonSpin/SpinVideoIcon"));
        Assert.Contains("rewarded video played", Printed("click ButtonSpin", "wait 5"));
        gift = ShownGift();
        Assert.Equal(SegmentUnderPointer(), gift);
        before = Stock(gift);
        Do("click Gift2x");
        Assert.Equal("1/2", Text("CandyWheelScreen/BG/Gifts/RVCount"));
        Assert.Equal(before, Stock(gift));
        Do("click Gift2x");
        Assert.Equal(before + (gift == "Coin25" ? 80 : 2), Stock(gift));
        Assert.Equal(0, (int)UserSettings.instance.GetSpinx2WatchedRVCount());
    }

    [Fact]
    public void StarChest()
    {
        for (int level = 1; level <= 7; level++)
        {
            UserSettings.instance.SetNumberOfStars(level, level < 7 ? 3 : 1);
        }
        Remote("\"Chest_Coin_Min\": 50, \"Chest_Coin_Max\": 100, \"Chest_RV\": 2");
        Assert.Equal("19/20", Text("ChestPanel/ChestStars"));
        Do("click ButtonChest");
        Assert.True(Shown("ChestCloseScreen"));
        Assert.False(Shown("ChestOpenScreen"));
        Do("click ChestCloseClose");

        UserSettings.instance.SetNumberOfStars(7, 2);
        Do("click ButtonChest");
        Assert.True(Shown("ChestOpenScreen"));
        int reward = int.Parse(Text("ChestOpenScreen/BG/CoinAmount"));
        Assert.InRange(reward, 50, 100);
        Assert.Equal(0, reward % 5);
        Assert.Equal((2 * reward).ToString(), Text("ChestOpenScreen/BG/RVCoins"));
        Do("click ChestCollect");
        Assert.Equal(reward, (int)UserSettings.instance.GetCoinCount());
        Assert.Equal(0, (int)UserSettings.instance.GetNumberOfChestStars());
        Assert.Equal("0/20", Text("ChestPanel/ChestStars"));
        Assert.False(Shown("ChestOpenScreen"));

        for (int level = 8; level <= 14; level++)
        {
            UserSettings.instance.SetNumberOfStars(level, 3);
        }
        Do("click ButtonChest", "click Chest2x");
        int second = int.Parse(Text("ChestOpenScreen/BG/CoinAmount"));
        Assert.Equal("1/2", Text("ChestOpenScreen/BG/RVCount"));
        Assert.Equal(reward, (int)UserSettings.instance.GetCoinCount());
        Do("click Chest2x");
        Assert.Equal(reward + 2 * second, (int)UserSettings.instance.GetCoinCount());
        Assert.Equal(1, (int)UserSettings.instance.GetNumberOfChestStars());
        Assert.Equal("1/20", Text("ChestPanel/ChestStars"));
    }

    [Fact]
    public void CoinShop()
    {
        Do("click ButtonCoins");
        Assert.True(Shown("IAPScreen"));
        // button, coins after, each ability's and each start booster's count after
        var purchases = new (string button, int coins, int abilities, int boosters)[]
        {
            ("Buy30Coins", 30, -1, 0), ("Buy100Coins", 130, -1, 0), ("Buy200Coins", 330, -1, 0), ("Buy500Coins", 830, -1, 0),
            ("Buy1000Coins", 1830, -1, 0), ("SweetBundle", 2030, 3, 3), ("BeginnersBundle", 2060, 4, 4), ("SugarBundle", 2160, 5, 5),
            ("DelightBundle", 2660, 10, 10), ("DeliciousBundle", 3660, 22, 22)
        };
        // Unpaid, the store refuses and nothing is granted.
        Press("Buy30Coins");
        Assert.Equal(0, (int)UserSettings.instance.GetCoinCount());
        foreach (var p in purchases)
        {
            // A completed purchase calls the button's handler.
            Store.PayNextPurchase();
            Press(p.button);
            Assert.Equal(p.coins, (int)UserSettings.instance.GetCoinCount());
            Assert.Equal(p.coins.ToString(), Text("IAPScreen/BG/Coins"));
            Assert.All(Enumerable.Range(0, 5), i => Assert.Equal(p.abilities, (int)UserSettings.instance.GetAbilityCount(i)));
            Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(p.boosters, (int)UserSettings.instance.GetStartBoosterCount(i)));
        }
        Do("click IAPClose");
        Assert.False(Shown("IAPScreen"));
        Assert.Equal("3660", Text("TopPanel/Coins"));
    }

    [Fact]
    public void SettingsSupportAndRate()
    {
        AudioSource music = GameObject.Find("BGMusicController").GetComponent<AudioSource>();
        Do("click ButtonSettings", "click SettingsMusic", "click SettingsSound");
        Assert.False(UserSettings.instance.IsMusicOn());
        Assert.False(UserSettings.instance.IsSFXOn());
        Assert.Equal(0f, music.volume);
        Assert.Equal("music-off", Sprite("SettingsMusic"));
        Assert.Equal("sound-off", Sprite("SettingsSound"));
        Do("click SettingsMusic");
        Assert.True(UserSettings.instance.IsMusicOn());
        Assert.Equal(1f, music.volume);
        Assert.Equal("music-on", Sprite("SettingsMusic"));

        Do("click SettingsSupport", "type SupportEmail me@example.com", "type SupportMessage Help me");
        Assert.True(Shown("SupportScreen"));
        Assert.False(Shown("SettingsScreen"));
        string mail = Printed("click SupportSend");
        Assert.Contains("OpenURL mailto:support@candystudio.example?subject=SUPPORT%20MESSAGE", mail);
        Assert.Contains("Help%20me", mail);
        Assert.Contains("me%40example.com", mail);
        Do("click SupportClose");
        Assert.False(Shown("SupportScreen"));

        Assert.False(Shown("RatePanel"));
        Reach(6);
        Restart();
        Assert.True(Shown("RatePanel"));
        Do("click ButtonStar4");
        Assert.Equal(new[] { "full", "full", "full", "full", "empty" }, Enumerable.Range(1, 5).Select(i => Sprite("ButtonStar" + i).Substring(10)));
        Assert.Contains("OpenURL market://details?id=", Printed("click RateUs"));
        Assert.False(Shown("RatePanel"));
        Restart();
        Assert.False(Shown("RatePanel"));
    }

    [Fact]
    public void Facebook()
    {
        FB.LocalUserId = "100000000000042";
        FB.LocalUserName = "Test Player";
        FB.InviteRecipientIds = "200000000000001,200000000000002";
        Do("click ButtonSettings", "click SettingsFacebook");
        Assert.True(FacebookController.instance.IsLoggedIn());
        Assert.True(Shown("FacebookConnectedScreen"));
        Assert.Equal("Test Player", PlayerPrefs.GetString("facebook_name"));
        Assert.Equal("100000000000042", UserSettings.instance.GetFacebookID());
        Assert.True(File.Exists(Path.Combine(Engine.PersistentDataPath, "profilePicture.png")));
        Assert.NotEqual("girl-avatar", Picture().name);

        Do("click FacebookConnectedContinue", "click SettingsFacebook", "click FacebookInvite");
        Assert.Equal("You have sent 2 invitations and earned 10 coins!", Text("InviteCoinScreen/BG/Text"));
        Do("click InviteCollect");
        Assert.Equal(10, (int)UserSettings.instance.GetCoinCount());
        Assert.Equal("10", Text("TopPanel/Coins"));

        Do("click FacebookLogOut");
        Assert.False(FacebookController.instance.IsLoggedIn());
        Assert.False(Shown("FacebookScreen"));
        Assert.Equal("girl-avatar", Picture().name);
    }

    [Fact]
    public void LeaderboardAndAchievements()
    {
        Assert.DoesNotContain("Leaderboards:", Printed("click ButtonLeaderboard"));
        Assert.Equal(GPGSController.GPGSStatus.signIn, GPGSController.instance.status);
        // A won level saves these, and the saves report them.
        UserSettings.instance.IncreaseActiveLevel(1);
        UserSettings.instance.SetLevelHighscore(1, 1234);
        string shown = Printed("click ButtonLeaderboard", "click ButtonAchievements");
        Assert.Contains("YOUR_LEADERBOARD_ID_REACHED_LEVEL: 2", shown);
        Assert.Contains("YOUR_LEADERBOARD_ID_SCORE: 1234", shown);
        Assert.Contains("Achievements:", shown);
    }

    [Fact]
    public void MainMenuTutorials()
    {
        Reach(2);
        Restart();
        Assert.True(Shown("ChestCloseScreen"));
        Assert.Equal("Collect 20 stars to open STAR CHEST!", Text("ChestCloseScreen/BG/Text"));
        Assert.Equal(GameObject.Find("Canvas").transform.childCount - 1, ChestPanelIndex());
        Do("click ChestCloseClose");
        Assert.Equal(4, ChestPanelIndex());
        Restart();
        Assert.False(Shown("ChestCloseScreen"));

        Reach(7);
        Do("click PlayCurrentLevel");
        Assert.True(Shown("TutorialMessageBox"));
        Assert.Equal("You can start the level with these powerful boosters!", Text("TutorialMessageBox/Text"));
        Assert.Equal(1, Node("StartScreen/BG/TutorialOverlayPlace").childCount);
        Do("click StartScreenClose");
        Assert.False(Shown("TutorialMessageBox"));
        Assert.Equal(0, Node("StartScreen/BG/TutorialOverlayPlace").childCount);
        Assert.True(UserSettings.instance.IsMainmenuTutorialSeen("booster"));

        Reach(8);
        Restart();
        Assert.True(Shown("CandyWheelScreen") && Shown("TutorialMessageBox"));
        Assert.Equal("Spin the CANDY WHEEL to earn amazing gifts!", Text("TutorialMessageBox/Text"));
        Assert.True(TutorialMainmenu.instance.CandyWheelFirstTime);
        Restart();
        Assert.False(Shown("CandyWheelScreen") || Shown("TutorialMessageBox"));
    }

    [Fact]
    public void TermsScreen()
    {
        string fresh = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(fresh);
        try
        {
            Host.Boot(fresh);
            Assert.True(Shown("TermsScreen"));
            string links = Printed("click TermsOfService", "click PrivacyPolicy");
            Assert.Contains("OpenURL http://data.candystudio.example/policy/tos.html", links);
            Assert.Contains("OpenURL http://data.candystudio.example/policy/privacy.html", links);
            Host.Boot(fresh);
            Assert.True(Shown("TermsScreen"));
            Do("click TermsAccept");
            Assert.False(Shown("TermsScreen"));
            Host.Boot(fresh);
            Assert.False(Shown("TermsScreen"));
        }
        finally
        {
            Engine.Reset();
            Directory.Delete(fresh, true);
        }
    }

    [Fact]
    public void SidePanel()
    {
        RectTransform side = (RectTransform)GameObject.Find("SideBar").transform;
        Do("click SideTabSettings");
        Assert.Equal(-3f, side.anchoredPosition.x, 1);
        Assert.True(Shown("SideBar/SideSettings"));
        Assert.Equal("Connect", Text("SideBar/SideSettings/SideFacebookLogin/Text"));
        Assert.False(Shown("SideBar/SideSettings/FacebookLoggedIn"));
        Assert.True(Shown("SideBar/SideSettings/GirlImage"));

        Do("click SideTabLeaderboard");
        Assert.True(Shown("SideBar/SideLeaderboards"));
        Assert.False(Shown("SideBar/SideSettings"));
        Do("click SideTabLeaderboard");
        Assert.True(side.anchoredPosition.x + side.sizeDelta.x / 2f <= -Screen.width / 2f);

        Do("click SideTabSettings", "click SideFacebookLogin");
        Assert.True(FacebookController.instance.IsLoggedIn());
        Assert.Equal("Log Out", Text("SideBar/SideSettings/SideFacebookLogin/Text"));
        Assert.True(Shown("SideBar/SideSettings/FacebookLoggedIn"));
        Assert.False(Shown("SideBar/SideSettings/GirlImage"));
        Assert.Equal(-580f, GameObject.Find("SideNotification").transform.localPosition.y, 1);
        Do("click SideNotification");
        Assert.False(UserSettings.instance.IsNotificationOn());
        Do("click SideFacebookLogin");
        Assert.False(FacebookController.instance.IsLoggedIn());
        Assert.Equal("Connect", Text("SideBar/SideSettings/SideFacebookLogin/Text"));
        Do("click SidePanelClose");
        Assert.True(side.anchoredPosition.x + side.sizeDelta.x / 2f <= -Screen.width / 2f);
    }

    [Fact]
    public void RewardedVideos()
    {
        for (int level = 1; level <= 7; level++)
        {
            UserSettings.instance.SetNumberOfStars(level, 3);
        }
        Reach(9);
        Restart();
        Do("click ButtonChest", "click Chest2x", "click ChestOpenClose");
        Assert.Equal(1, (int)UserSettings.instance.GetChestx2WatchedRVCount());
        Do("click ButtonCandyWheel", "click ButtonSpin", "wait 5");
        Assert.NotNull(ShownGift());
        Do("click Gift2x", "click WheelClose");
        Assert.Equal(1, (int)UserSettings.instance.GetSpinx2WatchedRVCount());
        Assert.Equal(1, (int)UserSettings.instance.GetChestx2WatchedRVCount());

        Reach(12);
        UserSettings.instance.SetAbilityCount(0, 0);
        Do("click PlayCurrentLevel", "click ButtonPlay", "click BubbleGum", "click MiniWatchVideo");
        Assert.Equal(1, (int)UserSettings.instance.GetAbilityWatchedRVCount());
        Do("click MiniClose");
        GameManager.instance.KeepPlayingMoreMoves(1);
        Put(0, 0, 1);
        Put(0, 1, 1);
        GameManager.instance.ReArrangeBoard(new List<Vector2>());
        Do("tap 0 0");
        Assert.True(Shown("OutOfMovesScreen"));
        Do("click WatchVideo");
        Assert.Contains("moves: 2 ", Host.Show());
        Assert.Equal(1, (int)UserSettings.instance.GetAbilityWatchedRVCount());
        Assert.Equal(1, (int)UserSettings.instance.GetSpinx2WatchedRVCount());
    }

    [Fact]
    public void RemoteConfig()
    {
        Func<int[]> values = () =>
        {
            FirebaseController remote = FirebaseController.instance;
            return new[] { remote.GetFirstRatingLevel(), remote.GetCandyWheelActivationTimer(), remote.GetChestCoinMin(), remote.GetChestCoinMax(),
                remote.GetSpinCoinReward(), remote.GetRVCount(RVCountType.Spin2x), remote.GetRVCount(RVCountType.Chest2x), remote.GetRVCount(RVCountType.KeepPlayFirst) };
        };
        Assert.Equal(new[] { 6, 120, 5, 25, 25, 2, 2, 1 }, values());
        Remote("\"firstRatingLevel\": 3, \"candyWheelActivationTimer\": 45, \"Chest_Coin_Min\": 100, \"Chest_Coin_Max\": \"200\", " +
            "\"Spin_Coin_Reward\": 60, \"Spin_RV\": 4, \"Chest_RV\": 3, \"KeepPlay_RV_first\": 2");
        Assert.Equal(new[] { 3, 45, 100, 200, 60, 4, 3, 2 }, values());
    }

    [Fact]
    public void BackKeyInMenu()
    {
        Do("click ButtonSettings", "click ButtonCoins", "back");
        Assert.False(Shown("IAPScreen"));
        Assert.True(Shown("SettingsScreen"));
        Do("back");
        Assert.False(Shown("SettingsScreen"));
        Do("click Level1", "back");
        Assert.False(Shown("StartScreen"));
        Do("click ButtonChest", "back");
        Assert.False(Shown("ChestCloseScreen"));
        Assert.Contains("moveTaskToBack(True)", Printed("back"));
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ChestRewardRange()
    {
        for (int level = 1; level <= 7; level++)
        {
            UserSettings.instance.SetNumberOfStars(level, 3);
        }
        HashSet<int> rolled = new HashSet<int>();
        for (int roll = 0; roll < 24; roll++)
        {
            Press("ButtonChest");
            int reward = int.Parse(Text("ChestOpenScreen/BG/CoinAmount"));
            rolled.Add(reward);
            // Closed and opened again, the chest shows the same reward until it is collected.
            Press("ChestOpenClose");
            Press("ButtonChest");
            Assert.Equal(reward.ToString(), Text("ChestOpenScreen/BG/CoinAmount"));
            Press("ChestOpenClose");
            UserSettings.instance.SetCurrentChestRewardAmount(0);
        }
        // Defaults 5 to 25: multiples of 5, both ends included.
        Assert.Equal(new[] { 5, 10, 15, 20, 25 }, rolled.OrderBy(r => r));
    }

    [Fact]
    public void WheelPointerFallbackGift()
    {
        Reach(9);
        Restart();
        // Off the wheel, the pointer never touches a segment: the gift falls back to coins.
        Node("CandyWheelScreen/BG/Pointer").localPosition += new Vector3(0f, 1000f, 0f);
        Do("click ButtonCandyWheel", "click ButtonSpin", "wait 5");
        Assert.Equal("Coin25", ShownGift());
        Assert.Equal("25", Text("CandyWheelScreen/BG/Gifts/GiftCoin25/Amount"));
        Do("click Gift2x", "click Gift2x");
        Assert.Equal(50, (int)UserSettings.instance.GetCoinCount());
        Assert.Equal("50", Text("CandyWheelScreen/BG/Gifts/GiftCoin25/Amount"));
    }

    [Fact]
    public void InvitesCountNewFriendsOnly()
    {
        Do("click SideTabSettings", "click SideFacebookLogin");
        var invites = new (string ids, int coins, bool shown)[] { ("201,202", 10, true), ("202,203,203", 15, true), ("201,203", 15, false), ("", 15, false) };
        foreach (var invite in invites)
        {
            FB.InviteRecipientIds = invite.ids;
            Do("click SideFacebookInvite");
            Assert.Equal(invite.shown, Shown("InviteCoinScreen"));
            if (invite.shown)
            {
                Do("click InviteCollect");
            }
            Assert.Equal(invite.coins, (int)UserSettings.instance.GetCoinCount());
        }
    }

    [Fact]
    public void UserSettingsKeptAcrossRestart()
    {
        Do("click ButtonSettings", "click SettingsMusic", "click SettingsSound", "click SettingsClose",
            "click ButtonCoins");
        Store.PayNextPurchase();
        Do("click SugarBundle", "click IAPClose", "click SideTabSettings", "click SideNotification");
        UserSettings.instance.SetNumberOfStars(1, 3);
        UserSettings.instance.IncreaseActiveLevel(1);
        Restart();
        Assert.Equal("100", Text("TopPanel/Coins"));
        Assert.Equal(0f, GameObject.Find("BGMusicController").GetComponent<AudioSource>().volume);
        Assert.Equal(1, (int)UserSettings.instance.GetAbilityCount(4));
        Assert.Equal(1, (int)UserSettings.instance.GetStartBoosterCount(2));
        Assert.False(UserSettings.instance.IsNotificationOn());
        Assert.Equal("level-button-stars-3", Sprite("Level1"));
        Assert.True(Button("Level2").interactable);
        Do("click ButtonSettings");
        Assert.Equal("music-off", Sprite("SettingsMusic"));
        Assert.Equal("sound-off", Sprite("SettingsSound"));
        Assert.Equal("notification-off", Node("SideBar/SideSettings/SideNotification").GetComponent<Image>().sprite.name);
    }

    /// <summary>
    /// Starts the program again on the same save folder, as a player reopening the app.
    /// </summary>
    private static void Restart()
    {
        Host.Boot(Engine.PersistentDataPath);
        for (int i = 0; i < 1000 && FirebaseRemoteConfig.ConfigFile != null && FirebaseController.instance.GetInterstitialLevelCnt() != 77; i++)
        {
            Thread.Sleep(1);
            Engine.Frame();
        }
    }

    private static void Reach(int level)
    {
        for (int won = UserSettings.instance.GetActiveLevel(); won < level; won++)
        {
            UserSettings.instance.IncreaseActiveLevel(won);
        }
    }

    /// <summary>
    /// Restarts with a remote config of the given JSON members. Restart waits for the fetch (it ends
    /// on a thread-pool continuation): the marker is the last value the fetch stores.
    /// </summary>
    private static void Remote(string members)
    {
        string file = Path.Combine(Engine.PersistentDataPath, "remote-config.json");
        File.WriteAllText(file, "{" + members + ", \"Interstitial_Level_Count\": 77}");
        FirebaseRemoteConfig.ConfigFile = file;
        Restart();
        Assert.Equal(77, FirebaseController.instance.GetInterstitialLevelCnt());
    }

    private static string Printed(params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            Do(lines);
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    /// <summary>
    /// Presses a button and runs one frame only, to see what shows before the game is idle again.
    /// </summary>
    private static void Press(string button)
    {
        Button(button).onClick.Invoke();
        Engine.Frame();
    }

    private static bool Shown(string path)
    {
        return GameObject.Find(path.Contains('/') ? "Canvas/" + path : path) != null;
    }

    /// <summary>
    /// An object under the canvas by its path, shown or not.
    /// </summary>
    private static Transform Node(string path)
    {
        return GameObject.Find("Canvas").transform.Find(path);
    }

    private static string Text(string path)
    {
        return Node(path).GetComponent<Text>().text;
    }

    private static Button Button(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == name);
    }

    private static string Sprite(string button)
    {
        return Button(button).GetComponent<Image>().sprite.name;
    }

    private static Texture Picture()
    {
        return GameObject.Find("ProfilePicture").GetComponent<RawImage>().texture;
    }

    private static void AssertAvatarAt(string level)
    {
        Vector3 offset = GameObject.Find("Avatar").transform.localPosition - Button(level).transform.localPosition;
        Assert.Equal(0f, offset.x, 1);
        Assert.InRange(offset.y, 209f, 261f);
    }

    private static int ChestPanelIndex()
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        return Enumerable.Range(0, canvas.childCount).Single(i => canvas.GetChild(i).name == "ChestPanel");
    }

    private static string ShownGift()
    {
        return MainMenu.WheelSegments.SingleOrDefault(s => Shown("CandyWheelScreen/BG/Gifts/Gift" + s));
    }

    private static string SegmentUnderPointer()
    {
        Vector3 pointer = GameObject.Find("Pointer").transform.position;
        Transform wheel = GameObject.Find("Wheel").transform;
        return MainMenu.WheelSegments.OrderBy(s => (wheel.Find(s).position - pointer).magnitude).First();
    }

    /// <summary>
    /// What the wheel's gift adds to: coins, a start booster's or an ability's count.
    /// </summary>
    private static int Stock(string gift)
    {
        UserSettings user = UserSettings.instance;
        return gift == "Coin25" ? user.GetCoinCount()
            : gift == "Booster2" ? user.GetStartBoosterCount(1)
            : gift == "Booster3" ? user.GetStartBoosterCount(2)
            : Math.Max(user.GetAbilityCount(Array.IndexOf(abilityGifts, gift)), 0);
    }
}
