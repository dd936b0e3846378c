/*
 * Drives the main menu: it opens and closes the menu's popups (coin shop, level start screen,
 * settings, support, rating, Facebook and chest screens), most with a click or close sound.
 * Choosing a level sets the game controller's active level, has the level manager load it, and
 * then fills the start screen with stars, booster slots and level requirements taken from saved
 * user settings. Pressing play starts loading the game scene in the background with activation
 * held back. The scene switches only after the loading screen has faded in. The Escape key closes
 * the first open popup it finds in a fixed order, or else sends the Android app to the background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIMainMenu : SingletonBehaviour<UIMainMenu>
{
    #region variables
    [SerializeField] Text coinText; // IAP screen will have different object with same value

    [SerializeField] Text iapCoinText;
    // iap screens etc

    [SerializeField] GameObject iapScreen;

    [Header("StartScreen")]
    [SerializeField] GameObject startScreen;
    [SerializeField] GameObject[] startScreenStars;
    [SerializeField] GameObject unlockBoosterInfoScreen;
    [SerializeField] Sprite startBoosterBGSprite;
    [SerializeField] Sprite startBoosterBGLockedSprite;
    [SerializeField] GameObject[] startBoosterLockImages;
    [SerializeField] GameObject[] startBoosterSelectedImages;
    [SerializeField] Text[] startBoosterCntTexts;
    [SerializeField] GameObject candyWheelScreen;
    [SerializeField] Text startScreenLevelText;
    [SerializeField] Image[] startScreenReqImages;
    [SerializeField] GameObject loadingScreen;

    [SerializeField] GameObject ratePanel;
    [SerializeField] Sprite ratePopupStarEmpty, ratePopupStarFull;
    [SerializeField] GameObject settingsScreen;
    [Header("Facebook")]
    [SerializeField] GameObject facebookScreen;
    [SerializeField] GameObject facebookConnectedScreen;
    [SerializeField] GameObject facebookConnectionFailedScreen;

    [Header("Mail")]
    [SerializeField] GameObject supportScreen;
    [SerializeField] InputField supportReplyEmail;
    [SerializeField] InputField supportMessage;

    [SerializeField] GameObject chestOpenScreen;
    [SerializeField] GameObject chestCloseScreen;

    [Header("Settings buttons")]
    [SerializeField] Image musicButtonImage;
    [SerializeField] Image sfxButtonImage;
    [SerializeField] Image notifButtonImage;
    [SerializeField] Sprite musicOn;
    [SerializeField] Sprite musicOff;
    [SerializeField] Sprite volumeOn;
    [SerializeField] Sprite volumeOff;
    [SerializeField] Sprite notificationOn;
    [SerializeField] Sprite notificationOff;

    /// <summary>
    /// Star count last picked in the rating popup, from 1 to 5; it stays 0 until a star is tapped,
    /// and with 0 ButtonRatePopupRateUs opens neither the store nor mail.
    /// </summary>
    int rateStarNo;

    /// <summary>
    /// Background load of the game scene, set by ButtonPlay; the delayed step in
    /// _StartScreenPassive sets allowSceneActivation on it, so ButtonPlay must assign it before
    /// starting that coroutine.
    /// </summary>
    AsyncOperation ao;
    #endregion

    #region Events
    void Start()
    {
        // The rating popup appears only while the saved flag allows it and the saved active level
        // has reached the first rating level from FirebaseController; ButtonRatePopupX later calls
        // DontShowRatePanelAgain.
        if(UserSettings.instance.IsShowRatePanel() && UserSettings.instance.GetActiveLevel() >= FirebaseController.instance.GetFirstRatingLevel()) // if it is not first play
        {
            ratePanel.SetActive(true);
        }

        UpdateCoinTexts();
    }

    /// <summary>
    /// Writes the same saved coin count into both the menu label and the shop label so the two
    /// agree; it has to be called again whenever the count changes while the menu is open.
    /// </summary>
    public void UpdateCoinTexts()
    {
        coinText.text = UserSettings.instance.GetCoinCount().ToString();
        iapCoinText.text = UserSettings.instance.GetCoinCount().ToString();
    }

    void Update()
    {
        // Escape closes one popup per press, checking shop, start screen, settings, wheel, open
        // chest and closed chest in that order; only when none of these is active does it minimise
        // the app.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(iapScreen.activeSelf)
            {
                ButtonIapScreenX();
            }
            else if(startScreen.activeSelf)
            {
                ButtonStartScreenX();
            }
            else if (settingsScreen.activeSelf)
            {
                ButtonSettingsX();
            }
            else if (candyWheelScreen.activeSelf)
            {
                SoundController.instance.PlaySound(GameSounds.closePopup);
                candyWheelScreen.SetActive(false);
            }
            else if (chestOpenScreen.activeSelf)
            {
                SoundController.instance.PlaySound(GameSounds.closePopup);
                chestOpenScreen.SetActive(false);
            }
            else if (chestCloseScreen.activeSelf)
            {
                SoundController.instance.PlaySound(GameSounds.closePopup);
                chestCloseScreen.SetActive(false);
            }
            else
            {
                // minimize game
                AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                // With the current activity fetched from UnityPlayer through the Android Java
                // bridge, moveTaskToBack(true) sends the whole task to the background, hiding the
                // app without quitting it.
                activity.Call<bool>("moveTaskToBack", true);
            }
        }
    }
    #endregion

    #region custom
    public void ButtonIap()
    {
        iapScreen.SetActive(true);
        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonIapScreenX()
    {
        iapScreen.SetActive(false);
        SoundController.instance.PlaySound(GameSounds.closePopup);
    }

    /// <summary>
    /// A levelNo of 0 stands for the level saved as active in user settings; any other number is
    /// used as given.
    /// </summary>
    public void ButtonLevel(int levelNo)
    {
        if(levelNo == 0)
        {
            levelNo = UserSettings.instance.GetActiveLevel();
        }

        // The active level is set first and LoadLevel runs before StartScreenActive, which reads
        // ActiveLevel and asks the level manager for the requirements.
        GameController.instance.ActiveLevel = levelNo;
        LevelManager.instance.LoadLevel();
        StartScreenActive();
        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    /// <summary>
    /// Fills the start screen for GameController.instance.ActiveLevel: title, earned stars, booster
    /// slots (locked, counted, or with the one-time tutorial) and up to startScreenReqImages.Length
    /// requirement icons.
    /// </summary>
    void StartScreenActive()
    {
        SoundController.instance.PlaySound(GameSounds.slideIn);
        startScreen.SetActive(true);
        startScreenLevelText.text = "Level " + GameController.instance.ActiveLevel;

        ObscuredInt starNumber = UserSettings.instance.GetNumberOfStars(GameController.instance.ActiveLevel);
        // Each star is switched off and then on again if its index is below the saved count; e.g.
        // with 3 star objects and 2 stars earned, indices 0 and 1 show and 2 stays hidden.
        for(int i = 0; i < startScreenStars.Length; i++)
        {
            startScreenStars[i].SetActive(false);
            if (i < starNumber)
            {
                startScreenStars[i].SetActive(true);
            }
        }

        // Every lock is taken off first so a previous locked level's locks do not remain.
        foreach(var item in startBoosterLockImages)
        {
            item.SetActive(false);
            item.transform.parent.GetComponent<Image>().sprite = startBoosterBGSprite;
        }
        // The lock test uses the chosen level, while the tutorial test uses the saved active
        // level, so the tutorial shows only when the chosen level is not below the unlock level
        // and the saved level equals it.
        if(GameController.instance.ActiveLevel < Constants.StartBoosterUnlockLevel)
        {
            foreach(var item in startBoosterLockImages)
            {
                item.SetActive(true);
                item.transform.parent.GetComponent<Image>().sprite = startBoosterBGLockedSprite;
            }
        }
        else if (UserSettings.instance.GetActiveLevel() == Constants.StartBoosterUnlockLevel)
        {
            // tutorial for booster unlock
            if (!UserSettings.instance.IsMainmenuTutorialSeen("booster"))
            {
                // The tutorial is marked seen right after it starts, so it will not play again
                // even if the start screen is left early.
                TutorialMainmenu.instance.BoosterTutorial();
                UserSettings.instance.SetMainmenuTutorialSeen("booster");
            }
        }

        // Count labels follow the same lock rule: hidden below the unlock level, otherwise showing
        // the saved count for each booster index, so startBoosterCntTexts must line up index for
        // index with the booster indices UserSettings uses.
        for(int i = 0; i < startBoosterCntTexts.Length; i++)
        {
            if (GameController.instance.ActiveLevel < Constants.StartBoosterUnlockLevel)
            {
                startBoosterCntTexts[i].gameObject.SetActive(false);
            }
            else
            {
                startBoosterCntTexts[i].gameObject.SetActive(true);
                startBoosterCntTexts[i].text = UserSettings.instance.GetStartBoosterCount(i).ToString();
            }
        }
        
        {
            // Both lists are replaced by GetRequirements through its out parameters; reqTypes[i]
            // pairs with reqAmounts[i].
            List<int> reqTypes = new List<int>();
            {
                List<int> reqAmounts = new List<int>();
                LevelManager.instance.GetRequirements(out reqTypes, out reqAmounts);
                for (int i = 0; i < startScreenReqImages.Length; i++)
                {
                    // A slot shows only if a requirement exists for it and its type has a name in
                    // BlockTypeNames; the name picks the sprite under Resources/Sprites/Blocks,
                    // and the child named Amount shows the count. Example: two requirements and
                    // four slots leave slots 2 and 3 hidden.
                    if (i < reqTypes.Count && LevelManager.instance.BlockTypeNames.ContainsKey(reqTypes[i]))
                    {
                        startScreenReqImages[i].gameObject.SetActive(true);
                        startScreenReqImages[i].sprite = Resources.Load<Sprite>("Sprites/Blocks/" + LevelManager.instance.BlockTypeNames[reqTypes[i]]);
                        startScreenReqImages[i].transform.Find("Amount").GetComponent<Text>().text = string.Empty + reqAmounts[i];
                    }
                    else
                    {
                        startScreenReqImages[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// With startGame true it fades the loading screen to full alpha over 0.5 s, waits 1 s more,
    /// then allows the pending scene activation; with false it triggers the start screen's Close
    /// animation and disables the screen 0.7 s later, after the animation has had time to play.
    /// </summary>
    IEnumerator _StartScreenPassive(bool startGame)
    {
        if(startGame)
        {
            loadingScreen.SetActive(true);

            // fade loadingScreen on
            LTSeq seq = LeanTween.sequence();
            seq.append(LeanTween.alpha(loadingScreen.GetComponent<RectTransform>(), 1f, 0.5f));
            seq.append(1);
            seq.append( delegate ()
            {
                // Until this runs, the scene started by ButtonPlay stays loaded but unactivated,
                // so the menu remains up behind the fading loading screen.
                ao.allowSceneActivation = true; // gameScene will be loaded now
            });
        }
        else
        {
            SoundController.instance.PlaySound(GameSounds.slideOut);
            startScreen.GetComponent<Animator>().SetTrigger("Close");
            // When the saved level equals the booster unlock level, closing the start screen also
            // ends the menu tutorial.
            if(UserSettings.instance.GetActiveLevel() == Constants.StartBoosterUnlockLevel)
            {
                // end of mainmenu tutorial
                TutorialMainmenu.instance.ButtonContinue();
            }
            yield return new WaitForSeconds(0.7f);
            startScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Below the unlock level a tap only shows the info popup, which hides itself; a selected
    /// booster is deselected and its count label restored; otherwise it is selected only if at
    /// least one is owned, hiding the count behind the selected mark. With a count of 0 nothing
    /// happens and no sound plays.
    /// </summary>
    public void ButtonStartBooster(int index)
    {
        if(GameController.instance.ActiveLevel < Constants.StartBoosterUnlockLevel)
        {
            // show info screen and close
            unlockBoosterInfoScreen.SetActive(true);
            return;
        }
        else if (GameController.instance.IsStartBoosterSelected(index))
        {
            GameController.instance.DeselectStartBooster(index);
            startBoosterSelectedImages[index].SetActive(false);
            startBoosterCntTexts[index].gameObject.SetActive(true);
            SoundController.instance.PlaySound(GameSounds.buttonClick);
            return;
        }

        if (UserSettings.instance.GetStartBoosterCount(index) > 0)
        {
            GameController.instance.SelectStartBooster(index);

            startBoosterSelectedImages[index].SetActive(true);
            startBoosterCntTexts[index].gameObject.SetActive(false);
            SoundController.instance.PlaySound(GameSounds.buttonClick);
        }
    }

    public void ButtonPlay()
    {
        // Loading starts at once but activation is held back, so loading overlaps the
        // loading-screen fade and the switch happens only when _StartScreenPassive sets
        // allowSceneActivation.
        ao = SceneManager.LoadSceneAsync("GameScene");
        ao.allowSceneActivation = false;
        StartCoroutine(_StartScreenPassive(true));
        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonStartScreenX()
    {
        StartCoroutine(_StartScreenPassive(false));
        SoundController.instance.PlaySound(GameSounds.closePopup);
    }

    public void ButtonCandyWheel()
    {
        candyWheelScreen.SetActive(true);
        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    /// <summary>
    /// Fills stars 1 to star with the full sprite and the rest with the empty one, found by the
    /// child names ButtonStar1 to ButtonStar5 under BG; e.g. star 3 fills 1 to 3 and empties 4 and
    /// 5.
    /// </summary>
    public void ButtonRate12345stars(int star)
    {
        for (int i = 1; i <= 5; i++)
        {
            if (i <= star)
            {
                ratePanel.transform.Find("BG").Find("ButtonStar" + i).GetComponent<Image>().sprite = ratePopupStarFull;
            }
            else
            {
                ratePanel.transform.Find("BG").Find("ButtonStar" + i).GetComponent<Image>().sprite = ratePopupStarEmpty;
            }
        }

        rateStarNo = star;
    }

    /// <summary>
    /// Four or five stars open the store page, one to three open the mail app, and with no star
    /// picked neither happens; in every case the popup then closes through ButtonRatePopupX.
    /// </summary>
    public void ButtonRatePopupRateUs()
    {
        if(rateStarNo >= 4)
        {
            Application.OpenURL("market://details?id=com.example.puzzlegame");
        }
        else if(rateStarNo > 0 && rateStarNo < 4)
        {
            SendMail.OpenMailApp();
        }

        ButtonRatePopupX();
    }

    public void ButtonRatePopupX()
    {
        UserSettings.instance.DontShowRatePanelAgain();
        ratePanel.SetActive(false);
        SoundController.instance.PlaySound(GameSounds.closePopup);
    }

    public void ButtonLeaderboard()
    {
        GPGSController.instance.ShowLeaderboard();
    }

    /// <summary>
    /// Only off states are applied here; an icon for a setting that is on keeps the sprite it
    /// already shows, which the toggle methods below set when switching.
    /// </summary>
    public void ButtonSettings()
    {
        settingsScreen.SetActive(true);

        // set icons to current
        if (!UserSettings.instance.IsMusicOn())
        {
            musicButtonImage.sprite = musicOff;
        }
        if (!UserSettings.instance.IsSFXOn())
        {
            sfxButtonImage.sprite = volumeOff;
        }
        if (!UserSettings.instance.IsNotificationOn())
        {
            notifButtonImage.sprite = notificationOff;
        }

        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonSettingsX()
    {
        settingsScreen.SetActive(false);
        SoundController.instance.PlaySound(GameSounds.closePopup);
    }

    /// <summary>
    /// Flips the saved music setting and swaps the icon to match the new state; the SFX and
    /// notification toggles below follow the same pattern.
    /// </summary>
    public void ButtonSettingsMusic()
    {
        if (UserSettings.instance.IsMusicOn())
        {
            UserSettings.instance.SetMusicOnOff(false);
            musicButtonImage.sprite = musicOff;
        }
        else
        {
            UserSettings.instance.SetMusicOnOff(true);
            musicButtonImage.sprite = musicOn;
        }

        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonSettingsSFX()
    {
        if (UserSettings.instance.IsSFXOn())
        {
            UserSettings.instance.SetSFXOnOff(false);
            sfxButtonImage.sprite = volumeOff;
        }
        else
        {
            UserSettings.instance.SetSFXOnOff(true);
            sfxButtonImage.sprite = volumeOn;
        }

        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonSettingsNotification()
    {
        if (UserSettings.instance.IsNotificationOn())
        {
            UserSettings.instance.SetNotificationOnOff(false);
            notifButtonImage.sprite = notificationOff;
        }
        else
        {
            UserSettings.instance.SetNotificationOnOff(true);
            notifButtonImage.sprite = notificationOn;
        }

        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    /// <summary>
    /// Support replaces the settings screen rather than stacking on it, so closing support returns
    /// to the bare menu.
    /// </summary>
    public void ButtonSettingsSupport()
    {
        supportScreen.SetActive(true);
        settingsScreen.SetActive(false);
        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonSupportScreenX()
    {
        supportScreen.SetActive(false);
        SoundController.instance.PlaySound(GameSounds.closePopup);
    }

    public void ButtonSupportScreenSendMail()
    {
        // Passes the typed reply address and message as they stand; the support screen stays open.
        SendMail.SendSupportMail(supportReplyEmail.text, supportMessage.text);
    }

    /// <summary>
    /// Any earlier failure popup is dismissed first; a logged-in player sees the Facebook screen,
    /// otherwise Login is started and no screen opens here.
    /// </summary>
    public void ButtonFacebookLogin()
    {
        ButtonFacebookConnectionFailedScreenX();
        if (FacebookController.instance.IsLoggedIn())
        {
            facebookScreen.SetActive(true);
        }
        else
        {
            FacebookController.instance.Login();
        }
    }

    public void ButtonFacebookLogOut()
    {
        FacebookController.instance.LogOut();
        SoundController.instance.PlaySound(GameSounds.buttonClick);
        // The screen closes and the default avatar is restored one second after LogOut is called,
        // not at once.
        StartCoroutine(_FacebookLogOutWait());
    }

    IEnumerator _FacebookLogOutWait()
    {
        yield return new WaitForSeconds(1f);
        facebookScreen.SetActive(false);
        FacebookController.instance.SetDefaultAvatarTexture();
    }

    public void ButtonFacebookScreenX()
    {
        facebookScreen.SetActive(false);
        SoundController.instance.PlaySound(GameSounds.closePopup);
    }

    /// <summary>
    /// With showConnectedScreen true, shows the connected or the failed popup depending on the
    /// current login state; with false it changes nothing.
    /// </summary>
    public void CheckFacebookLoggedIn(bool showConnectedScreen)
    {
        if (FacebookController.instance.IsLoggedIn())
        {
            if(showConnectedScreen)
            {
                facebookConnectedScreen.SetActive(true);
            }
        }
        else
        {
            if (showConnectedScreen)
            {
                facebookConnectionFailedScreen.SetActive(true);
            }
        }
    }

    public void ButtonFacebookInvite()
    {
        FacebookController.instance.FacebookInvite();
    }

    public void ButtonFacebookConnectedScreenContinue()
    {
        facebookConnectedScreen.SetActive(false);
    }

    public void ButtonFacebookConnectionFailedScreenX()
    {
        facebookConnectionFailedScreen.SetActive(false);
    }
    #endregion
}
