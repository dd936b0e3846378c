using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

/// <summary>
/// The game scene: board camera, managers and the canvas with its bars, popups and tutorial parts.
/// Canvas children are placed in screen pixels around the screen centre; nothing but the popups'
/// overlays covers the board, so taps on it reach the blocks.
/// </summary>
public static class GameScene
{
    public static readonly string[] AbilityNames = { "BubbleGum", "GummyBear", "CandyCane", "Lollipop", "Topping" };
    private static readonly string[] colourNames = { "Yellow", "Blue", "Red", "Green", "Purple", "Orange" };

    public static void Build()
    {
        Camera camera = B.Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = 4.8f;
        camera.transform.position = new Vector3(0f, 0.3f, -10f);
        B.Add<EventSystem>("EventSystem");
        B.Add<SpriteRenderer>("Background").transform.position = new Vector3(0f, 0f, 20f);
        B.Add<DestroyAllColliderScript>("DestroyAllCollider");

        GameManager gameManager = B.Add<GameManager>("GameManager");
        BoosterController boosters = B.Add<BoosterController>("BoosterController");
        AbilityController abilities = B.Add<AbilityController>("AbilityController");
        RequirementsController requirements = B.Add<RequirementsController>("RequirementsController");
        UIGameScene ui = B.Add<UIGameScene>("UIGameScene");
        TutorialManager tutorial = B.Add<TutorialManager>("TutorialManager");

        Canvas canvas = B.Add<Canvas>("Canvas");
        RectTransform canvasRT = (RectTransform)canvas.transform;
        canvasRT.sizeDelta = new Vector2(Screen.width, Screen.height);
        canvasRT.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Transform root = canvasRT;

        // Top bar: moves, goals, score bar with its stars, settings.
        RectTransform topBar = B.Panel("TopBar", root, 0f, 790f, 1080f, 340f, false);
        Text moves = B.Label("Moves", topBar, "", -430f, 40f);
        RectTransform goals = B.Panel("Goals", topBar, 0f, 60f, 520f, 140f, false);
        Image[] reqImages = new Image[4];
        Text[] reqAmounts = new Text[4];
        GameObject[] reqTicks = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            reqImages[i] = B.Img("Goal" + i, goals, -195f + 130f * i, 0f, 110f, 110f);
            reqImages[i].color = Color.clear;
            reqAmounts[i] = B.Label("Amount", reqImages[i].transform, "", 0f, -50f);
            reqAmounts[i].color = Color.clear;
            reqTicks[i] = B.Img("Tick", reqImages[i].transform, 30f, -30f, 40f, 40f, false).gameObject;
        }
        Slider scoreSlider = B.Add<Slider>("ScoreBar", topBar);
        B.Place(scoreSlider.transform, 0f, -70f, 300f, 30f);
        GameObject[] starImages = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            RectTransform holder = B.Panel("Star" + (i + 1), scoreSlider.transform, -150f + 150f * i, 0f, 40f, 40f, false);
            if (i == 2)
            {
                holder.localPosition = new Vector3(112f, 0f, 0f);
            }
            starImages[i] = B.Img("Star", holder, 0f, 0f, 40f, 40f, false).gameObject;
        }
        Button settingsButton = B.Btn("Settings", topBar, ui.ButtonSettings, 460f, 100f, 120f, 120f);

        // The girl's ribbon, whose sibling slot the tutorials move.
        RectTransform girlRibbon = B.Panel("GirlRibbon", root, -420f, 600f, 200f, 60f, false);
        SkeletonGraphic girlIdle = B.Add<SkeletonGraphic>("GirlIdle", girlRibbon);
        SkeletonGraphic girlSad = B.Add<SkeletonGraphic>("GirlSad", girlRibbon, false);
        B.Place(girlIdle.transform, 0f, 0f, 150f, 60f);
        B.Place(girlSad.transform, 0f, 0f, 150f, 60f);

        // Bottom bar: the five ability boxes.
        RectTransform bottomBar = B.Panel("BottomBar", root, 0f, -800f, 1080f, 300f, false);
        RectTransform abilityParent = B.Panel("Abilities", bottomBar, 0f, 0f, 1000f, 200f, false);
        RectTransform[] abilityButtons = new RectTransform[5];
        Image[] boxImages = new Image[5];
        GameObject[] lockImages = new GameObject[5];
        Text[] countTexts = new Text[5];
        GameObject[] selectAnims = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            int type = i;
            Button box = B.Btn(AbilityNames[i], abilityParent, () => abilities.ButtonAbility(type), -400f + 200f * i, 0f, 160f, 160f);
            abilityButtons[i] = (RectTransform)box.transform;
            boxImages[i] = box.GetComponent<Image>();
            lockImages[i] = B.Img("Lock", box.transform, 0f, 0f, 60f, 60f).gameObject;
            countTexts[i] = B.Label("Count", box.transform, "", 50f, -50f);
            selectAnims[i] = B.Img("Select", box.transform, 0f, 0f, 170f, 170f, false).gameObject;
        }

        Text pointText = B.Label("PointText", root, "", 0f, 0f, false);
        GameObject levelComplete = B.Panel("LevelCompleteAnim", root, 0f, 700f, 600f, 100f, false, false).gameObject;
        GameObject skip = B.Btn("Skip", root, ui.ButtonSkip, 0f, -600f, 300f, 100f, false).gameObject;

        // Ability targeting: info lines at the top, the board stays tappable.
        GameObject abilityOverlay = B.Panel("AbilityTargetPanel", root, 0f, 650f, 1080f, 120f, false, false).gameObject;
        GameObject[] infoScreens = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            infoScreens[i] = B.Label("AbilityInfo" + i, abilityOverlay.transform, "Tap a block to use " + AbilityNames[i], 0f, 0f, false).gameObject;
        }
        RectTransform unlockInfo = B.Panel("AbilityLockedPopup", root, 0f, -560f, 700f, 100f, false, false);
        unlockInfo.gameObject.AddComponent<UnlockBoosterInfoScript>();
        Text unlockText = B.Label("Text", unlockInfo, "", 0f, 0f);

        // Topping: pick the colour the tapped block turns into.
        RectTransform colorSelect = B.Popup("ColorSelectScreen", root, out RectTransform colorBG);
        for (int i = 0; i < 6; i++)
        {
            int index = i;
            B.Btn("Color" + colourNames[i], colorBG, () => abilities.ButtonAbilityColorSelect(index), -375f + 150f * i, 0f, 130f, 130f);
        }
        B.Btn("ColorClose", colorBG, abilities.ButtonAbilityColorSelectClose, 400f, 200f, 100f, 100f);

        // Buy an ability for coins or videos.
        RectTransform mini = B.Popup("MiniTransactionsScreen", root, out RectTransform miniBG);
        GameObject[] miniAbilities = new GameObject[5];
        GameObject[] miniVideos = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            miniAbilities[i] = B.Img("Mini" + AbilityNames[i], miniBG, 0f, 200f, 200f, 200f, false).gameObject;
            miniVideos[i] = B.Img("MiniVideoIcon" + i, miniBG, 200f, -200f, 80f, 80f, false).gameObject;
        }
        Text miniCoins = B.Label("Coins", miniBG, "", 0f, 380f);
        Text miniPrice = B.Label("Price", miniBG, "", -200f, -120f);
        Text miniRV = B.Label("RVCount", miniBG, "", 200f, -120f);
        B.Btn("MiniBuy", miniBG, abilities.ButtonMiniTransactionBuy, -200f, -200f, 250f, 100f);
        B.Btn("MiniWatchVideo", miniBG, abilities.ButtonMiniTransactionsWatchVideo, 200f, -300f, 250f, 100f);
        B.Btn("MiniShop", miniBG, abilities.ButtonMiniTransactionScreenIAP, 300f, 380f, 100f, 100f);
        B.Btn("MiniClose", miniBG, abilities.ButtonMiniTransactionScreenX, 400f, 450f, 100f, 100f);

        // Settings menu under the settings button.
        RectTransform settings = B.Panel("SettingsMenu", root, 460f, 400f, 160f, 520f, true, false);
        Image musicImage = B.Btn("Music", settings, ui.ButtonSettingsMusic, 0f, 180f, 120f, 120f).GetComponent<Image>();
        Image sfxImage = B.Btn("Sound", settings, ui.ButtonSettingsSFX, 0f, 50f, 120f, 120f).GetComponent<Image>();
        B.Btn("Shop", settings, ui.IAPScreenOpen, 0f, -80f, 120f, 120f);
        B.Btn("SettingsExit", settings, ui.ButtonSettingsExit, 0f, -210f, 120f, 120f);
        B.Btn("SettingsClose", settings, ui.ButtonCloseSettings, -120f, 240f, 80f, 80f);

        RectTransform quit = B.Popup("QuitScreen", root, out RectTransform quitBG);
        B.Label("Text", quitBG, "Are you sure you want to quit?", 0f, 100f);
        B.Btn("PlayOn", quitBG, ui.ButtonQuitScreenPlayOn, -200f, -150f, 300f, 120f);
        B.Btn("QuitGame", quitBG, ui.ButtonQuitScreenQuitGame, 200f, -150f, 300f, 120f);

        RectTransform outOfMoves = B.Popup("OutOfMovesScreen", root, out RectTransform outBG, false);
        B.Label("Text", outBG, "Out of moves! 5 more moves for 25 coins, or 2 for videos", 0f, 150f);
        Text outRV = B.Label("RVCount", outBG, "", 200f, 0f);
        B.Btn("KeepPlaying", outBG, ui.ButtonOutOfMovesScreenKeepPlaying, -200f, -100f, 300f, 120f);
        B.Btn("WatchVideo", outBG, ui.ButtonOutOfMovesScreenWatchRV, 200f, -100f, 300f, 120f);
        B.Btn("EndGame", outBG, ui.ButtonOutOfMovesScreenEndGame, 400f, 300f, 100f, 100f);

        RectTransform success = B.Popup("SuccessScreen", root, out RectTransform successBG);
        RectTransform[] successStars = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            successStars[i] = (RectTransform)B.Img("Star" + (i + 1), successBG, -200f + 200f * i, 300f, 150f, 150f, false).transform;
        }
        Text successLevel = B.Label("Level", successBG, "", 0f, 450f);
        Text successScore = B.Label("Score", successBG, "", 0f, 150f);
        Image[] successGoals = GoalRow(successBG, false);
        B.Btn("SuccessContinue", successBG, ui.ButtonSuccessScreenContinue, 0f, -300f, 350f, 120f);
        B.Btn("SuccessClose", successBG, ui.ButtonSuccessScreenX, 400f, 450f, 100f, 100f);

        RectTransform fail = B.Popup("FailScreen", root, out RectTransform failBG);
        Text failLevel = B.Label("Level", failBG, "", 0f, 450f);
        Text failScore = B.Label("Score", failBG, "", 0f, 150f);
        Image[] failGoals = GoalRow(failBG, true);
        B.Btn("TryAgain", failBG, ui.ButtonFailScreenTryAgain, 0f, -300f, 350f, 120f);
        B.Btn("FailClose", failBG, ui.ButtonFailScreenX, 400f, 450f, 100f, 100f);

        // Coin shop.
        RectTransform iap = B.Popup("IAPScreen", root, out RectTransform iapBG);
        IAPScript shop = iap.gameObject.AddComponent<IAPScript>();
        Text iapCoins = B.Label("Coins", iapBG, "", 0f, 450f);
        B.Btn("IAPClose", iapBG, shop.ButtonClose, 400f, 450f, 100f, 100f);
        B.Purchase("Buy30Coins", iapBG, shop.ButtonPurchase30Golds, -250f, 300f);
        B.Purchase("Buy100Coins", iapBG, shop.ButtonPurchase100Golds, -250f, 180f);
        B.Purchase("Buy200Coins", iapBG, shop.ButtonPurchase200Golds, -250f, 60f);
        B.Purchase("Buy500Coins", iapBG, shop.ButtonPurchase500Golds, -250f, -60f);
        B.Purchase("Buy1000Coins", iapBG, shop.ButtonPurchase1000Golds, -250f, -180f);
        B.Purchase("BeginnersBundle", iapBG, shop.ButtonPurchaseBeginnersBundle, 250f, 300f);
        B.Purchase("SugarBundle", iapBG, shop.ButtonPurchaseSugarBundle, 250f, 180f);
        B.Purchase("SweetBundle", iapBG, shop.ButtonPurchaseSweetBundle, 250f, 60f);
        B.Purchase("DelightBundle", iapBG, shop.ButtonPurchaseDelightBundle, 250f, -60f);
        B.Purchase("DeliciousBundle", iapBG, shop.ButtonPurchaseDeliciousBundle, 250f, -180f);

        // Tutorials: the message box with its continue button, and the arrow at the goals.
        RectTransform messageBox = B.Panel("TutorialMessageBox", root, 0f, -640f, 900f, 240f, true, false);
        Text messageText = B.Label("Text", messageBox, "", 0f, 30f);
        ((RectTransform)messageText.transform).sizeDelta = new Vector2(800f, 200f);
        GameObject continueButton = B.Btn("Continue", messageBox, tutorial.ButtonContinue, 0f, -80f, 300f, 90f, false).gameObject;
        RectTransform arrowRT = B.Panel("TutorialArrow", root, 0f, 700f, 80f, 80f, true, false);
        arrowRT.gameObject.AddComponent<TutorialArrowMovement>();
        B.Set(arrowRT.GetComponent<TutorialArrowMovement>(), "canvas", canvas);

        // The level's intro banner with its goals; it slides in and away by itself.
        RectTransform intro = B.Popup("LevelStartScreen", root, out RectTransform introBG);
        intro.gameObject.SetActive(true);
        intro.gameObject.AddComponent<LevelStartingScreenScript>();
        Image[] startGoals = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            startGoals[i] = B.Img("Goal" + i, introBG, -195f + 130f * i, 0f, 110f, 110f, false);
            B.Label("Text", startGoals[i].transform, "", 0f, -60f);
        }

        B.Set(gameManager,
            "movesText", moves,
            "remainingMovesAnimPrefab", Prefabs.Asset("RemainingMovesAnim"),
            "levelCompleteAnim", levelComplete,
            "girlSkeletonIdleHappyAnim", girlIdle,
            "girlSkeletonSadAnim", girlSad,
            "pointAnimText", pointText);

        GameObject[] arrows = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            arrows[i] = Prefabs.Asset("DestroyATypeArrow#" + i);
        }
        B.Set(boosters,
            "horizontalBoosterPrefab", Prefabs.Asset("HorizontalBoosterAnim"),
            "horizontalBigBoosterPrefab", Prefabs.Asset("HorizontalBigBoosterAnim"),
            "destroyATypeStartAnimPrefab", Prefabs.Asset("DestroyATypeStartAnim"),
            "destroyATypeArrowPrefabs", arrows,
            "dodecahedronAnimPrefab", Prefabs.Asset("DodecahedronAnim"),
            "electricShortAnimPrefab", Prefabs.Asset("ElectricShortAnim"));

        GameObject[] abilityAnims = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            abilityAnims[i] = Prefabs.Asset("AbilityAnim#" + i);
        }
        B.Set(abilities,
            "abilityColorSelectScreen", colorSelect.gameObject,
            "abilityOverlay", abilityOverlay,
            "coinText", miniCoins,
            "miniTransactionsScreen", mini.gameObject,
            "miniTransactionAbilities", miniAbilities,
            "miniTransactionVideoButtonImages", miniVideos,
            "miniTransactionBuyPriceText", miniPrice,
            "miniTransactionRVText", miniRV,
            "abilityOverlayInfoScreens", infoScreens,
            "unlockAbilityInfoText", unlockText,
            "abilityBoxImages", boxImages,
            "abilityLockedBoxSprite", Resources.Load<Sprite>("Sprites/UI/ability-box-locked"),
            "abilityUnlockedBoxSprite", Resources.Load<Sprite>("Sprites/UI/ability-box"),
            "abilityLockImages", lockImages,
            "abilityCountTexts", countTexts,
            "abilityBoxSelectAnimations", selectAnims,
            "abilityAnimationPrefabs", abilityAnims);

        B.Set(requirements,
            "reqImages", reqImages,
            "reqAmountTexts", reqAmounts,
            "startScreenReqImages", startGoals,
            "successScreenGoalImages", successGoals,
            "failScreenGoalImages", failGoals,
            "reqTicks", reqTicks,
            "scoreSlider", scoreSlider,
            "starImages", starImages,
            "UIBlockPrefab", Prefabs.Asset("UIBlock"),
            "CollectedToGoalSpinePrefab", Prefabs.Asset("CollectedToGoalSpine"));

        B.Set(ui,
            "settingsMenu", settings.gameObject,
            "quitScreen", quit.gameObject,
            "outOfMovesScreen", outOfMoves.gameObject,
            "outOfMovesRVCountText", outRV,
            "successScreen", success.gameObject,
            "iapScreen", iap.gameObject,
            "iapCoinText", iapCoins,
            "successScreenStars", successStars,
            "successScreenLevelText", successLevel,
            "successScreenScoreText", successScore,
            "failScreen", fail.gameObject,
            "failScreenLevelText", failLevel,
            "failScreenScoreText", failScore,
            "musicButtonImage", musicImage,
            "sfxButtonImage", sfxImage,
            "musicOn", Resources.Load<Sprite>("Sprites/UI/music-on"),
            "musicOff", Resources.Load<Sprite>("Sprites/UI/music-off"),
            "volumeOn", Resources.Load<Sprite>("Sprites/UI/sound-on"),
            "volumeOff", Resources.Load<Sprite>("Sprites/UI/sound-off"),
            "skipButton", skip);
        musicImage.sprite = Resources.Load<Sprite>("Sprites/UI/music-on");
        sfxImage.sprite = Resources.Load<Sprite>("Sprites/UI/sound-on");

        B.Set(tutorial,
            "canvasRT", canvasRT,
            "topBar", topBar,
            "bottomBar", bottomBar,
            "girlRibbon", girlRibbon,
            "abilityButtonsParent", abilityParent,
            "abilityButtons", abilityButtons,
            "tutorialOverlaySpritePrefab", Prefabs.Asset("TutorialOverlaySprite"),
            "tutorialOverlayUIPrefab", Prefabs.Asset("TutorialOverlayUI"),
            "tutorialMessageBox", messageBox.gameObject,
            "continueButton", continueButton,
            "quitScreen", quit.gameObject,
            "tutorialMessageText", messageText,
            "tutorialMessageTextRT", (RectTransform)messageText.transform,
            "requirementsRT", goals,
            "handPrefab", Prefabs.Asset("TutorialHand"),
            "arrow", arrowRT.gameObject);
    }

    private static Image[] GoalRow(Transform parent, bool marks)
    {
        Image[] goals = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            goals[i] = B.Img("Goal" + i, parent, -195f + 130f * i, 0f, 110f, 110f, false);
            if (marks)
            {
                B.Img("Cross", goals[i].transform, 30f, -30f, 40f, 40f, false);
                B.Img("Tick", goals[i].transform, 30f, -30f, 40f, 40f, false);
            }
        }
        return goals;
    }

}
