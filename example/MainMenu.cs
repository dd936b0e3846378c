/*
 * Builds the whole main-menu scene in code and, on a first run, the objects meant to outlive scene
 * loads. Build creates the camera, the controller components and the canvas, then each panel and
 * popup in drawing order, with later siblings drawn on top. Widgets are bound to handler methods
 * as they are made, so each controller component is created before its methods are passed. Every
 * reference a controller needs is gathered in locals and handed over in a few B.Set calls at the
 * end of Build, once all widgets exist. Persistent makes the long-lived controllers and fills
 * their clips and prefabs, including by reflection over SoundController's own fields.
 */
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using B = Build;

// Buttons of the main menu (click NAME):
//   map:            Level1 … Level160 (the unlocked ones), PlayCurrentLevel (the level reached)
//   TopPanel:       ButtonCoins (coin shop), ButtonSettings, ButtonLeaderboard, ButtonAchievements
//   ChestPanel:     ButtonChest
//   CandyWheelPanel: ButtonCandyWheel (from level 8, once the cooldown has run out)
//   side bar:       SideTabSettings, SideTabLeaderboard, SidePanelClose; in its panels SideFacebookLogin,
//                   SideFacebookInvite, SideNotification, SideSupport, SideLeaderboard, SideAchievements
//   StartScreen:    StartBooster1 … StartBooster3, ButtonPlay, StartScreenClose
//   CandyWheelScreen: ButtonSpin, WheelClose; after a spin GiftCollect, Gift2x
//   ChestOpenScreen: ChestCollect, Chest2x, ChestOpenClose · ChestCloseScreen: ChestCloseClose
//   IAPScreen:      Buy30Coins, Buy100Coins, Buy200Coins, Buy500Coins, Buy1000Coins, BeginnersBundle,
//                   SugarBundle, SweetBundle, DelightBundle, DeliciousBundle, IAPClose
//   SettingsScreen: SettingsMusic, SettingsSound, SettingsFacebook, SettingsSupport, SettingsClose
//   SupportScreen:  SupportSend, SupportClose (type SupportEmail TEXT, type SupportMessage TEXT)
//   RatePanel:      ButtonStar1 … ButtonStar5, RateUs, RateClose
//   FacebookScreen: FacebookInvite, FacebookLogOut, FacebookClose · FacebookConnectedScreen:
//                   FacebookConnectedContinue · FacebookConnectionFailedScreen: FacebookFailedClose ·
//                   InviteCoinScreen: InviteCollect
//   TermsScreen:    TermsOfService, PrivacyPolicy, TermsAccept · TutorialMessageBox: TutorialContinue

/// <summary>
/// The main menu: the level map, its popups and side bar. Loaded first, it also creates the objects
/// that outlive scene loads (they keep themselves with DontDestroyOnLoad). Canvas children are placed
/// in screen pixels around the screen centre, as in the game scene.
/// </summary>
public static class MainMenu
{
    /// <summary>
    /// The candy wheel's segments in WheelGift order, counter-clockwise from the top: the wheel turns
    /// clockwise, so the pointer at the top meets them in this order.
    /// </summary>
    public static readonly string[] WheelSegments = { "GummyBear", "Topping", "Booster3", "Lollipop", "Booster2", "Cane", "BubbleGum", "Coin25" };
    /// <summary>
    /// Shared by the wheel layout: the ring of segment centres, the wheel panel's size (2 × 300 +
    /// 100 = 700), the segment colliders' radius and the pointer's height above the wheel's centre.
    /// </summary>
    public const float WheelRadius = 300f;
    /// <summary>
    /// The vertical step between level buttons, also used to size the map content, so both stay in
    /// step when it changes.
    /// </summary>
    public const float LevelSpacing = 220f;

    /// <summary>
    /// Each entry is both a LevelManager field name and the prefab name passed to Prefabs.Asset, so
    /// a renamed field needs a prefab of the same name.
    /// </summary>
    private static readonly string[] frameFields = { "bottomLeft", "bottomRight", "topLeft", "topRight", "concaveBottomLeft", "concaveBottomRight", "concaveTopLeft", "concaveTopRight", "sideHorizontal", "sideVertical", "bottom", "top", "left", "right", "center" };

    /// <summary>
    /// Needs no existing scene objects: it makes its own camera and event system, and calls
    /// Persistent only when no GameController instance is found.
    /// </summary>
    public static void Build()
    {
        // Unity's object test also counts a destroyed instance as missing, so Persistent is
        // skipped only while GameController.instance refers to a live object.
        if (!GameController.instance)
        {
            Persistent();
        }

        float w = Screen.width;
        float h = Screen.height;
        Camera camera = B.Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.orthographic = true;
        // An orthographic size of half the screen height gives one world unit per pixel; a
        // 1920-pixel-high screen gets a size of 960.
        camera.orthographicSize = h / 2f;
        // Centring the camera at half the width and height puts world (0, 0) at the screen's
        // bottom-left corner, matching the canvas placed at the same centre below.
        camera.transform.position = new Vector3(w / 2f, h / 2f, -10f);
        B.Add<EventSystem>("EventSystem");
        SpriteRenderer background = B.Add<SpriteRenderer>("MapBackground");
        background.sprite = Sprite("map-background");
        // A z of 20 keeps the map background behind the canvas at z 0, with the camera at −10
        // looking towards both.
        background.transform.position = new Vector3(w / 2f, h / 2f, 20f);
        background.gameObject.AddComponent<BackgroundPositionScript>();

        // These three components come before any button, because their methods are passed as click
        // handlers further down.
        UIMainMenu ui = B.Add<UIMainMenu>("UIMainMenu");
        TutorialMainmenu tutorial = B.Add<TutorialMainmenu>("TutorialMainmenu");
        FacebookController facebook = B.Add<FacebookController>("FacebookController");

        Canvas canvas = B.Add<Canvas>("Canvas");
        RectTransform root = (RectTransform)canvas.transform;
        root.sizeDelta = new Vector2(w, h);
        root.position = new Vector3(w / 2f, h / 2f, 0f);

        // 0: the level map, level 1 at the bottom.
        RectTransform map = B.Panel("Map", root, 0f, 0f, w, h, false);
        ScrollRect scroll = map.gameObject.AddComponent<ScrollRect>();
        RectTransform viewport = B.Panel("Viewport", map, 0f, 0f, w, h, false);
        // The content is as tall as all levels plus a 300 margin; with 160 levels that is 300 +
        // 220 × 160 = 35,500.
        RectTransform content = B.Panel("Content", viewport, 0f, -h / 2f, w, 300f + LevelSpacing * Constants.NumberOfLevels, false);
        // A bottom pivot anchors growth upwards from the bottom edge, matching level 1 at the
        // bottom.
        content.pivot = new Vector2(0.5f, 0f);
        scroll.content = content;
        scroll.viewport = viewport;
        scroll.horizontal = false;
        scroll.vertical = true;
        ScrollViewScript scrollScript = map.gameObject.AddComponent<ScrollViewScript>();
        B.Set(scrollScript, "scrollRect", scroll);
        // ScrollViewScript gets the ScrollRect through B.Set but its mask through the public
        // _MaskTransform field.
        scrollScript._MaskTransform = viewport;

        B.Img("Mill", content, -380f, 700f, 200f, 200f).gameObject.AddComponent<MillRotate>();
        SkeletonGraphic mapGirl = B.Add<SkeletonGraphic>("MapGirl", content);
        B.Place(mapGirl.transform, 380f, 400f, 200f, 300f);
        B.Set(mapGirl.gameObject.AddComponent<AnimRandomPlay>(), "animationName", "animation");

        Image avatar = B.Img("Avatar", content, 0f, 0f, 150f, 150f);
        B.Set(avatar.gameObject.AddComponent<AvatarScript>(), "rt", avatar.transform);
        RawImage picture = B.Add<RawImage>("ProfilePicture", avatar.transform);
        B.Place(picture.transform, 0f, 0f, 120f, 120f);
        SkeletonGraphic activeLevelAnim = B.Add<SkeletonGraphic>("ActiveLevelAnim", content);
        B.Place(activeLevelAnim.transform, 0f, 0f, 180f, 180f);

        // The sprites are named level-button-stars-0 through level-button-stars-3.
        Sprite[] starSprites = new Sprite[4];
        for (int i = 0; i < starSprites.Length; i++)
        {
            starSprites[i] = Sprite("level-button-stars-" + i);
        }
        // Indexed by n % 4, so the x offset cycles 250, 0, −250, 0 for levels 1, 2, 3, 4 and
        // repeats.
        float[] zigzag = { 0f, 250f, 0f, -250f };
        for (int n = 1; n <= Constants.NumberOfLevels; n++)
        {
            // The for variable n is one variable shared by all iterations, so each lambda needs
            // its own copy; without it every button would call ButtonLevel with the value n has
            // after the loop.
            int level = n;
            // Level n sits at 150 + 220 × (n − 1): level 1 at 150, level 2 at 370, level 3 at 590.
            Button button = B.Btn("Level" + n, content, () => ui.ButtonLevel(level), zigzag[n % 4], 150f + LevelSpacing * (n - 1), 140f, 140f);
            B.Label("Text", button.transform, n.ToString(), 0f, 0f).gameObject.AddComponent<Outline>();
            B.Set(button.gameObject.AddComponent<LevelButtonScript>(),
                "levelNo", n,
                "notPassedSprite", Sprite("level-button-locked"),
                "starSprites", starSprites,
                "outlineColorPink", new Color(1f, 0.41f, 0.71f),
                "avatar", avatar.gameObject,
                "activeLevelAnim", activeLevelAnim.gameObject);
        }
        // Moved to the end of the content's children so the avatar and the active-level animation
        // draw over the level buttons created after them.
        avatar.transform.SetAsLastSibling();
        activeLevelAnim.transform.SetAsLastSibling();

        // 1: top bar. 2: the button for the level reached.
        RectTransform topPanel = B.Panel("TopPanel", root, 0f, 860f, w, 200f, false);
        Text coinText = B.Label("Coins", topPanel, "", -250f, 0f);
        Button coinButton = B.Btn("ButtonCoins", topPanel, ui.ButtonIap, -400f, 0f, 120f, 120f);
        B.Btn("ButtonSettings", topPanel, ui.ButtonSettings, 440f, 0f, 120f, 120f);
        B.Btn("ButtonLeaderboard", topPanel, ui.ButtonLeaderboard, 300f, 0f, 120f, 120f);
        B.Btn("ButtonAchievements", topPanel, () => GPGSController.instance.ShowAchievement(), 160f, 0f, 120f, 120f);
        // Passes 0, not a level number, and leaves it to UIMainMenu.ButtonLevel to decide which
        // level that opens.
        B.Btn("PlayCurrentLevel", root, () => ui.ButtonLevel(0), 0f, -800f, 360f, 140f);

        // 3 and 4: the wheel and the chest, the sibling slots TutorialMainmenu puts them back to.
        RectTransform wheelPanel = B.Panel("CandyWheelPanel", root, -420f, -600f, 180f, 220f, false);
        Button wheelButton = B.Btn("ButtonCandyWheel", wheelPanel, ui.ButtonCandyWheel, 0f, 20f, 180f, 180f);
        Text wheelTimer = B.Label("WheelTimer", wheelPanel, "", 0f, -90f);
        // The timer label's script gets the wheel button so it can act on it.
        B.Set(wheelTimer.gameObject.AddComponent<CandyWheelTimerScript>(), "wheelButton", wheelButton);
        RectTransform chestPanel = B.Panel("ChestPanel", root, 420f, -600f, 180f, 220f, false);
        Text chestText = B.Label("ChestStars", chestPanel, "", 0f, -90f);
        // The ChestScript lives on the star label's object and must exist before its ButtonChest
        // handler is bound on the next line.
        ChestScript chest = chestText.gameObject.AddComponent<ChestScript>();
        B.Btn("ButtonChest", chestPanel, chest.ButtonChest, 0f, 20f, 180f, 180f);

        // 5: side bar, slid off the left edge until a tab opens one of its panels.
        Button sideClose = B.Btn("SidePanelClose", root, null, 0f, 0f, w, h);
        sideClose.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        // The bar is 700 wide at −w/2 − 350, so with a centred position its right edge lands on
        // the screen's left edge.
        RectTransform side = B.Panel("SideBar", root, -w / 2f - 350f, 0f, 700f, h, true);
        UISidePanel sidePanel = side.gameObject.AddComponent<UISidePanel>();
        sideClose.onClick.AddListener(sidePanel.ClosePanel);
        GameObject sideSettings = B.Panel("SideSettings", side, 0f, 0f, 700f, h, false, false).gameObject;
        Button sideLogin = B.Btn("SideFacebookLogin", sideSettings.transform, sidePanel.ButtonFacebookLogin, 0f, 600f, 400f, 120f);
        sideLogin.onClick.AddListener(() => sidePanel.CheckFacebookLoggedIn(false));
        Text sideLoginText = B.Label("Text", sideLogin.transform, "Connect", 0f, 0f);
        GameObject loggedIn = B.Panel("FacebookLoggedIn", sideSettings.transform, 0f, 350f, 600f, 300f, false, false).gameObject;
        // This button, like every other button here that can change the coin total, gets
        // ui.UpdateCoinTexts as an extra listener so the coin labels refresh.
        B.Btn("SideFacebookInvite", loggedIn.transform, sidePanel.ButtonFacebookInvite, 0f, 0f, 400f, 120f).onClick.AddListener(ui.UpdateCoinTexts);
        GameObject girlImage = B.Img("GirlImage", sideSettings.transform, 0f, 300f, 300f, 300f).gameObject;
        Button notification = B.Btn("SideNotification", sideSettings.transform, ui.ButtonSettingsNotification, 0f, -200f, 400f, 120f);
        B.Btn("SideSupport", sideSettings.transform, ui.ButtonSettingsSupport, 0f, -750f, 400f, 120f);
        GameObject sideLeaderboards = B.Panel("SideLeaderboards", side, 0f, 0f, 700f, h, false, false).gameObject;
        RectTransform leaderboardContent = B.Panel("LeaderboardContent", sideLeaderboards.transform, 0f, 100f, 650f, 1200f, false);
        B.Btn("SideLeaderboard", sideLeaderboards.transform, ui.ButtonLeaderboard, -160f, -700f, 300f, 120f);
        B.Btn("SideAchievements", sideLeaderboards.transform, () => GPGSController.instance.ShowAchievement(), 160f, -700f, 300f, 120f);
        // Opening the settings tab also re-checks the login state with
        // CheckFacebookLoggedIn(false), as the login button does.
        Button settingsTab = B.Btn("SideTabSettings", side, () => sidePanel.OpenPanel(0), 400f, 300f, 100f, 150f);
        settingsTab.onClick.AddListener(() => sidePanel.CheckFacebookLoggedIn(false));
        B.Btn("SideTabLeaderboard", side, () => sidePanel.OpenPanel(1), 400f, 120f, 100f, 150f);

        // Birds fly across the screen in screen pixels.
        B.Set(B.Img("BlueBird", root, -w / 2f - 100f, 300f, 80f, 60f).gameObject.AddComponent<BirdMovement>(), "isBlue", true);
        B.Set(B.Img("PinkBird", root, w / 2f + 100f, 500f, 80f, 60f).gameObject.AddComponent<BirdMovement>(), "isBlue", false);

        // Level start screen.
        RectTransform startScreen = B.Popup("StartScreen", root, out RectTransform startBG);
        startScreen.gameObject.AddComponent<Animator>();
        Text levelText = B.Label("LevelText", startBG, "", 0f, 450f);
        GameObject[] stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Three stars at x −200, 0 and 200.
            stars[i] = B.Img("Star" + (i + 1), startBG, -200f + 200f * i, 300f, 150f, 150f, false).gameObject;
        }
        Image[] goals = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            // Four goal slots at x −195, −65, 65 and 195, 130 apart and centred on 0.
            goals[i] = B.Img("Goal" + (i + 1), startBG, -195f + 130f * i, 100f, 110f, 110f, false);
            B.Label("Amount", goals[i].transform, "", 0f, -60f);
        }
        GameObject[] boosterLocks = new GameObject[3];
        GameObject[] boosterSelected = new GameObject[3];
        Text[] boosterCounts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            // Copied for the lambda for the same reason as level in the map loop.
            int index = i;
            // The lock's parent holds the background the locked sprite replaces.
            Image booster = B.Img("Booster" + (i + 1), startBG, -250f + 250f * i, -150f, 180f, 180f);
            booster.sprite = Sprite("start-booster-bg");
            // The click area is a transparent button over the booster image, so the background
            // sprite shows through while clicks still land.
            B.Btn("StartBooster" + (i + 1), booster.transform, () => ui.ButtonStartBooster(index), 0f, 0f, 180f, 180f).GetComponent<Image>().color = Color.clear;
            B.Label("Name", booster.transform, "booster " + (i + 1), 0f, 110f);
            boosterLocks[i] = B.Img("Lock", booster.transform, 0f, 0f, 80f, 80f, false).gameObject;
            B.Label("Text", boosterLocks[i].transform, "locked", 0f, 0f);
            boosterSelected[i] = B.Img("Selected", booster.transform, 50f, -50f, 60f, 60f, false).gameObject;
            B.Label("Text", boosterSelected[i].transform, "selected", 0f, 0f);
            boosterCounts[i] = B.Label("Count", booster.transform, "", 50f, -50f);
        }
        RectTransform tutorialPlace = B.Panel("TutorialOverlayPlace", startBG, 0f, 0f, 1000f, 1100f, false);
        B.Btn("ButtonPlay", startBG, ui.ButtonPlay, 0f, -400f, 350f, 120f);
        B.Btn("StartScreenClose", startBG, ui.ButtonStartScreenX, 400f, 450f, 100f, 100f);
        // Sits at y −560 on the root, outside the start popup's background.
        RectTransform unlockInfo = B.Panel("UnlockBoosterInfoPopup", root, 0f, -560f, 700f, 100f, true, false);
        unlockInfo.gameObject.AddComponent<UnlockBoosterInfoScript>();
        // The unlock level in the text comes from Constants.StartBoosterUnlockLevel, so the text
        // follows that constant.
        B.Label("Text", unlockInfo, "Start boosters unlock at level " + Constants.StartBoosterUnlockLevel, 0f, 0f);

        // Candy wheel: the segments turn with the wheel under the pointer's trigger at its top.
        RectTransform wheelScreen = B.Popup("CandyWheelScreen", root, out RectTransform wheelBG);
        CandyWheelScript wheelScript = wheelScreen.gameObject.AddComponent<CandyWheelScript>();
        AudioSource wheelSource = wheelScreen.gameObject.AddComponent<AudioSource>();
        // The spin clip goes on the wheel's own AudioSource, and the same clip object is also
        // passed to CandyWheelScript as spinClip.
        wheelSource.clip = Clip("wheel-spin");
        RectTransform wheel = B.Panel("Wheel", wheelBG, 0f, 100f, 2f * WheelRadius + 100f, 2f * WheelRadius + 100f, true);
        for (int i = 0; i < WheelSegments.Length; i++)
        {
            // Segment i sits at 90 + 45i degrees: segment 0 (GummyBear) at 90°, straight up at (0,
            // 300), and segment 2 (Booster3) at 180°, at (−300, 0), which runs counter-clockwise
            // as WheelSegments describes.
            float angle = (90f + 45f * i) * Mathf.Deg2Rad;
            GameObject segment = B.UiNode(WheelSegments[i], wheel);
            segment.transform.localPosition = new Vector3(WheelRadius * Mathf.Cos(angle), WheelRadius * Mathf.Sin(angle), 0f);
            // Nearly touching circles: every stop of the wheel leaves the pointer over one of them.
            segment.AddComponent<CircleCollider2D>().radius = WheelRadius * 0.38f;
        }
        // Its y is the wheel's 100 plus WheelRadius, the height of the top segment's centre while
        // the wheel is unrotated.
        RectTransform pointer = B.Panel("Pointer", wheelBG, 0f, 100f + WheelRadius, 40f, 60f, true);
        CircleCollider2D pointerCollider = pointer.gameObject.AddComponent<CircleCollider2D>();
        pointerCollider.radius = 5f;
        // As a trigger the pointer reports overlaps to CandyWheelPointer without pushing the
        // segments.
        pointerCollider.isTrigger = true;
        CandyWheelPointer pointerScript = pointer.gameObject.AddComponent<CandyWheelPointer>();
        Button spinButton = B.Btn("ButtonSpin", wheelBG, wheelScript.ButtonSpinWithVideo, 0f, -400f, 300f, 120f);
        GameObject spinText = B.Label("SpinText", spinButton.transform, "SPIN", 0f, 0f).gameObject;
        GameObject spinVideo = B.Img("SpinVideoIcon", spinButton.transform, 100f, 0f, 60f, 60f).gameObject;
        B.Btn("WheelClose", wheelBG, wheelScript.ButtonClose, 400f, 450f, 100f, 100f);
        RectTransform giftPanel = B.Panel("Gifts", wheelBG, 0f, 0f, 1000f, 1100f, true, false);
        GameObject[] gifts = new GameObject[WheelSegments.Length];
        // Stays null unless a segment is named Coin25; WheelSegments includes it, so the loop sets
        // it.
        Text coinGiftText = null;
        for (int i = 0; i < gifts.Length; i++)
        {
            // gifts[i] matches WheelSegments[i], so the gift panels keep the segments' WheelGift
            // order.
            gifts[i] = B.Panel("Gift" + WheelSegments[i], giftPanel, 0f, 150f, 250f, 250f, true, false).gameObject;
            B.Img("Image", gifts[i].transform, 0f, 0f, 200f, 200f);
            B.Label("x2Text", gifts[i].transform, "x2", 0f, 0f, false);
            B.Label("Name", gifts[i].transform, WheelSegments[i], 0f, -130f);
            if (WheelSegments[i] == "Coin25")
            {
                coinGiftText = B.Label("Amount", gifts[i].transform, "", 0f, -180f);
            }
        }
        // Collect and 2x both get the coin refresh, since either can pay out coins.
        B.Btn("GiftCollect", giftPanel, wheelScript.ButtonCollect, -200f, -250f, 300f, 120f).onClick.AddListener(ui.UpdateCoinTexts);
        Button gift2x = B.Btn("Gift2x", giftPanel, wheelScript.ButtonSpinWatchRVFor2x, 200f, -250f, 300f, 120f);
        gift2x.onClick.AddListener(ui.UpdateCoinTexts);
        Text giftRVCount = B.Label("RVCount", giftPanel, "", 200f, -340f);
        // Everything CandyWheelScript needs is handed over here; spinStoppingClip is a second clip
        // named wheel-stopping that is not placed on any AudioSource here.
        B.Set(wheelScript,
            "wheel", wheel.gameObject,
            "pointerScript", pointerScript,
            "gifts", gifts,
            "spinButton", spinButton,
            "spinButtonText", spinText,
            "spinButtonVideoImage", spinVideo,
            "aSource", wheelSource,
            "spinClip", wheelSource.clip,
            "spinStoppingClip", Clip("wheel-stopping"),
            "rvButtonRVCountText", giftRVCount,
            "coinGiftText", coinGiftText,
            "coinButton", coinButton.gameObject);

        // Star chest: open with its coins, or closed with the stars still needed.
        RectTransform chestOpen = B.Popup("ChestOpenScreen", root, out RectTransform chestOpenBG);
        GameObject coin = B.Img("Coin", chestOpenBG, 0f, 200f, 200f, 200f, false).gameObject;
        Text chestCoins = B.Label("CoinAmount", chestOpenBG, "", 0f, 50f);
        B.Btn("ChestCollect", chestOpenBG, chest.ButtonChestOpenCollect, -200f, -250f, 300f, 120f).onClick.AddListener(ui.UpdateCoinTexts);
        Button chest2x = B.Btn("Chest2x", chestOpenBG, chest.ButtonChestWatchRVFor2x, 200f, -250f, 300f, 120f);
        chest2x.onClick.AddListener(ui.UpdateCoinTexts);
        Text chestRVCoins = B.Label("RVCoins", chestOpenBG, "", 200f, -160f);
        Text chestRVCount = B.Label("RVCount", chestOpenBG, "", 200f, -340f);
        B.Btn("ChestOpenClose", chestOpenBG, chest.ButtonChestOpenX, 400f, 450f, 100f, 100f);
        RectTransform chestClose = B.Popup("ChestCloseScreen", root, out RectTransform chestCloseBG);
        // The text is fixed at 20 stars here and does not read any constant.
        Text chestCloseText = B.Label("Text", chestCloseBG, "Collect 20 stars to open the STAR CHEST!", 0f, 100f);
        B.Btn("ChestCloseClose", chestCloseBG, chest.ButtonChestCloseX, 400f, 450f, 100f, 100f);
        // ChestScript gets both chest popups and the top bar's coin button object.
        B.Set(chest,
            "chestOpen", chestOpen.gameObject,
            "chestClose", chestClose.gameObject,
            "coin", coin,
            "coinText", chestCoins,
            "rvButtonCoinText", chestRVCoins,
            "rvButtonRVCountText", chestRVCount,
            "coinButton", coinButton.gameObject);

        // Coin shop: a completed purchase calls the button's handler.
        RectTransform iap = B.Popup("IAPScreen", root, out RectTransform iapBG);
        IAPScript shop = iap.gameObject.AddComponent<IAPScript>();
        Text iapCoins = B.Label("Coins", iapBG, "", 0f, 450f);
        B.Btn("IAPClose", iapBG, shop.ButtonClose, 400f, 450f, 100f, 100f);
        // purchases and purchaseNames are parallel arrays: entry i of one pairs with entry i of
        // the other, so both must keep the same order and length, and a shorter name list would
        // throw inside the loop.
        UnityAction[] purchases =
        {
            shop.ButtonPurchase30Golds, shop.ButtonPurchase100Golds, shop.ButtonPurchase200Golds, shop.ButtonPurchase500Golds, shop.ButtonPurchase1000Golds,
            shop.ButtonPurchaseBeginnersBundle, shop.ButtonPurchaseSugarBundle, shop.ButtonPurchaseSweetBundle, shop.ButtonPurchaseDelightBundle, shop.ButtonPurchaseDeliciousBundle
        };
        string[] purchaseNames = { "Buy30Coins", "Buy100Coins", "Buy200Coins", "Buy500Coins", "Buy1000Coins", "BeginnersBundle", "SugarBundle", "SweetBundle", "DelightBundle", "DeliciousBundle" };
        for (int i = 0; i < purchases.Length; i++)
        {
            // The first five buttons get −250 and the rest 250, and 300 − 120 × (i % 5) gives 300,
            // 180, 60, −60, −180 in each column; the coin refresh is tied to onPurchaseComplete,
            // not to the click.
            B.Purchase(purchaseNames[i], iapBG, purchases[i], i < 5 ? -250f : 250f, 300f - 120f * (i % 5)).onPurchaseComplete.AddListener(ui.UpdateCoinTexts);
        }

        // Settings, support mail and rating.
        RectTransform settings = B.Popup("SettingsScreen", root, out RectTransform settingsBG);
        Image musicImage = B.Btn("SettingsMusic", settingsBG, ui.ButtonSettingsMusic, -150f, 200f, 150f, 150f).GetComponent<Image>();
        Image sfxImage = B.Btn("SettingsSound", settingsBG, ui.ButtonSettingsSFX, 150f, 200f, 150f, 150f).GetComponent<Image>();
        B.Btn("SettingsFacebook", settingsBG, ui.ButtonFacebookLogin, 0f, 0f, 400f, 120f);
        B.Btn("SettingsSupport", settingsBG, ui.ButtonSettingsSupport, 0f, -150f, 400f, 120f);
        B.Btn("SettingsClose", settingsBG, ui.ButtonSettingsX, 400f, 450f, 100f, 100f);
        // The music, sound and notification buttons start on their "on" sprites; the on and off
        // sprites are also passed to UIMainMenu further down.
        musicImage.sprite = Sprite("music-on");
        sfxImage.sprite = Sprite("sound-on");
        notification.GetComponent<Image>().sprite = Sprite("notification-on");

        RectTransform support = B.Popup("SupportScreen", root, out RectTransform supportBG);
        InputField replyEmail = Input("SupportEmail", supportBG, 0f, 300f);
        InputField message = Input("SupportMessage", supportBG, 0f, 0f);
        B.Btn("SupportSend", supportBG, ui.ButtonSupportScreenSendMail, 0f, -350f, 300f, 120f);
        B.Btn("SupportClose", supportBG, ui.ButtonSupportScreenX, 400f, 450f, 100f, 100f);

        RectTransform rate = B.Popup("RatePanel", root, out RectTransform rateBG);
        B.Label("Text", rateBG, "Do you like the game? Rate us!", 0f, 300f);
        for (int i = 1; i <= 5; i++)
        {
            int star = i;
            // With i from 1 to 5, −360 + 120i puts the stars at x −240, −120, 0, 120 and 240.
            B.Btn("ButtonStar" + i, rateBG, () => ui.ButtonRate12345stars(star), -360f + 120f * i, 100f, 110f, 110f).GetComponent<Image>().sprite = Sprite("rate-star-empty");
        }
        B.Btn("RateUs", rateBG, ui.ButtonRatePopupRateUs, 0f, -200f, 300f, 120f);
        B.Btn("RateClose", rateBG, ui.ButtonRatePopupX, 400f, 450f, 100f, 100f);

        // Facebook.
        RectTransform facebookScreen = B.Popup("FacebookScreen", root, out RectTransform facebookBG);
        B.Btn("FacebookInvite", facebookBG, ui.ButtonFacebookInvite, 0f, 100f, 400f, 120f).onClick.AddListener(ui.UpdateCoinTexts);
        B.Btn("FacebookLogOut", facebookBG, ui.ButtonFacebookLogOut, 0f, -100f, 400f, 120f);
        B.Btn("FacebookClose", facebookBG, ui.ButtonFacebookScreenX, 400f, 450f, 100f, 100f);
        RectTransform connected = B.Popup("FacebookConnectedScreen", root, out RectTransform connectedBG);
        B.Label("Text", connectedBG, "Connected to Facebook!", 0f, 100f);
        B.Btn("FacebookConnectedContinue", connectedBG, ui.ButtonFacebookConnectedScreenContinue, 0f, -200f, 300f, 120f);
        RectTransform failed = B.Popup("FacebookConnectionFailedScreen", root, out RectTransform failedBG);
        B.Label("Text", failedBG, "Could not connect to Facebook.", 0f, 100f);
        B.Btn("FacebookFailedClose", failedBG, ui.ButtonFacebookConnectionFailedScreenX, 400f, 450f, 100f, 100f);
        RectTransform inviteCoins = B.Popup("InviteCoinScreen", root, out RectTransform inviteBG);
        Text inviteText = B.Label("Text", inviteBG, "", 0f, 100f);
        // The invite-coins collect handler belongs to FacebookController, which must exist before
        // this line, not to UIMainMenu.
        B.Btn("InviteCollect", inviteBG, facebook.collectInviteCoinScreenCollect, 0f, -200f, 300f, 120f).onClick.AddListener(ui.UpdateCoinTexts);

        // Tutorial message, loading screen and terms on top of everything.
        RectTransform messageBox = B.Panel("TutorialMessageBox", root, 0f, -250f, 900f, 260f, true, false);
        Text messageText = B.Label("Text", messageBox, "", 0f, 30f);
        ((RectTransform)messageText.transform).sizeDelta = new Vector2(800f, 200f);
        B.Btn("TutorialContinue", messageBox, tutorial.ButtonContinue, 0f, -80f, 300f, 90f);
        Image loading = B.Img("LoadingScreen", root, 0f, 0f, w, h, false);
        // The loading screen starts fully transparent, with alpha 0.
        loading.color = new Color(1f, 1f, 1f, 0f);
        RectTransform terms = B.Popup("TermsScreen", root, out RectTransform termsBG);
        // The terms popup is the only one switched on explicitly here, and it comes late among the
        // root's children, so it draws above the earlier panels.
        terms.gameObject.SetActive(true);
        TermsScreenScript termsScript = terms.gameObject.AddComponent<TermsScreenScript>();
        B.Label("Text", termsBG, "Please accept the Terms of Service and the Privacy Policy.", 0f, 200f);
        B.Btn("TermsOfService", termsBG, termsScript.ButtonTerms, -200f, 0f, 300f, 100f);
        B.Btn("PrivacyPolicy", termsBG, termsScript.ButtonPrivacy, 200f, 0f, 300f, 100f);
        B.Btn("TermsAccept", termsBG, termsScript.ButtonAccept, 0f, -250f, 300f, 120f);

        B.Set(ui,
            "coinText", coinText,
            "iapCoinText", iapCoins,
            "iapScreen", iap.gameObject,
            "startScreen", startScreen.gameObject,
            "startScreenStars", stars,
            "unlockBoosterInfoScreen", unlockInfo.gameObject,
            "startBoosterBGSprite", Sprite("start-booster-bg"),
            "startBoosterBGLockedSprite", Sprite("start-booster-bg-locked"),
            "startBoosterLockImages", boosterLocks,
            "startBoosterSelectedImages", boosterSelected,
            "startBoosterCntTexts", boosterCounts,
            "candyWheelScreen", wheelScreen.gameObject,
            "startScreenLevelText", levelText,
            "startScreenReqImages", goals,
            "loadingScreen", loading.gameObject,
            "ratePanel", rate.gameObject,
            "ratePopupStarEmpty", Sprite("rate-star-empty"),
            "ratePopupStarFull", Sprite("rate-star-full"),
            "settingsScreen", settings.gameObject,
            "facebookScreen", facebookScreen.gameObject,
            "facebookConnectedScreen", connected.gameObject,
            "facebookConnectionFailedScreen", failed.gameObject,
            "supportScreen", support.gameObject,
            "supportReplyEmail", replyEmail,
            "supportMessage", message,
            "chestOpenScreen", chestOpen.gameObject,
            "chestCloseScreen", chestClose.gameObject,
            "musicButtonImage", musicImage,
            "sfxButtonImage", sfxImage,
            "notifButtonImage", notification.GetComponent<Image>(),
            "musicOn", Sprite("music-on"),
            "musicOff", Sprite("music-off"),
            "volumeOn", Sprite("sound-on"),
            "volumeOff", Sprite("sound-off"),
            "notificationOn", Sprite("notification-on"),
            "notificationOff", Sprite("notification-off"));

        // The panels' order must match the tab buttons: OpenPanel(0) opens sideSettings and
        // OpenPanel(1) opens sideLeaderboards.
        B.Set(sidePanel,
            "panels", new[] { sideSettings, sideLeaderboards },
            "closeButtonRT", sideClose.transform,
            "facebookButtonText", sideLoginText,
            "facebookLoggedInPanel", loggedIn,
            "notificationToggleRT", notification.transform,
            "girlImageObject", girlImage,
            "facebookConnectedScreen", connected.gameObject,
            "facebookConnectionFailedScreen", failed.gameObject,
            "leaderboardContentRT", leaderboardContent,
            "leaderboardPlacePrefab", Prefabs.Asset("LeaderboardPlace"),
            "leaderboardYourPlacePrefab", Prefabs.Asset("LeaderboardYourPlace"));

        B.Set(facebook,
            "profilePictureRawImage", picture,
            "girlAvatarPlaceHolder", new Texture2D(122, 122) { name = "girl-avatar" },
            "collectInviteCoinScreen", inviteCoins.gameObject,
            "collectInviteCoinScreenText", inviteText);

        B.Set(tutorial,
            "chestButtonTransform", chestPanel,
            "wheelButtonTransform", wheelPanel,
            "tutorialOverlayUIPrefab", Prefabs.Asset("TutorialOverlayUI"),
            "tutorialMessageBox", messageBox.gameObject,
            "chestCloseScreen", chestClose.gameObject,
            "wheelScreen", wheelScreen.gameObject,
            "chestCloseScreenText", chestCloseText,
            "tutorialMessageText", messageText,
            "startScreenTutorialOverlayPlace", tutorialPlace);
    }

    /// <summary>
    /// The objects kept across scene loads, made once, when the menu or the editor is first built: "GameController"
    /// (GameController, UserSettings, LevelManager with its frame pieces), "SoundController" (two
    /// AudioSources and its clips), "BGMusicController" (its AudioSource playing the map's clip),
    /// "FirebaseController", "GPGSController", "IronSourceController" and "AdmobController".
    /// </summary>
    public static void Persistent()
    {
        // GameController, UserSettings and LevelManager share the single GameController object.
        GameObject controller = new GameObject("GameController");
        controller.AddComponent<GameController>();
        controller.AddComponent<UserSettings>();
        LevelManager levelManager = controller.AddComponent<LevelManager>();
        foreach (string field in frameFields)
        {
            // Fills each of the 15 frame fields with the prefab of the same name.
            B.Set(levelManager, field, Prefabs.Asset(field));
        }

        SoundController sound = B.Add<SoundController>("SoundController");
        B.Set(sound,
            "source", sound.gameObject.AddComponent<AudioSource>(),
            "sourceBlockDestroy", sound.gameObject.AddComponent<AudioSource>());
        // Only SoundController's own non-public instance fields are listed, so public clip fields
        // and private ones from a base class are not filled.
        foreach (FieldInfo field in typeof(SoundController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(AudioClip))
            {
                // Each AudioClip field gets a clip named after the field itself, so a renamed
                // field changes the clip's name.
                field.SetValue(sound, Clip(field.Name));
            }
        }

        BGMusicController music = B.Add<BGMusicController>("BGMusicController");
        AudioSource musicSource = music.gameObject.AddComponent<AudioSource>();
        // The same clip object becomes both the controller's mapClip and the source's playing
        // clip.
        AudioClip mapClip = Clip("mapClip");
        B.Set(music,
            "source", musicSource,
            "mapClip", mapClip,
            "gamePlayClip", Clip("gamePlayClip"),
            "gameFailClip", Clip("gameFailClip"));
        // Play On Awake, looping: the map's music starts with the first scene.
        musicSource.clip = mapClip;
        musicSource.loop = true;
        musicSource.Play();

        B.Add<FirebaseController>("FirebaseController");
        B.Add<GPGSController>("GPGSController");
        B.Add<IronSourceController>("IronSourceController");
        B.Add<AdmobController>("AdmobController");
    }

    private static Sprite Sprite(string name)
    {
        // Every UI sprite comes from Resources under Sprites/UI/; Resources.Load returns null when
        // no asset has that name.
        return Resources.Load<Sprite>("Sprites/UI/" + name);
    }

    private static AudioClip Clip(string name)
    {
        // Makes a new AudioClip that only carries the given name; unlike Sprite, nothing is loaded
        // from Resources.
        return new AudioClip { name = name };
    }

    private static InputField Input(string name, Transform parent, float x, float y)
    {
        InputField field = B.Add<InputField>(name, parent);
        // Every support field gets the same 700 and 200 size arguments; only the position passed
        // in changes.
        B.Place(field.transform, x, y, 700f, 200f);
        return field;
    }
}
