/*
 * Runs the game scene's popups (settings, quit, out of moves, success, fail, coin shop) and the
 * skip button, each opened and closed by button handlers. Showing a popup hides its BG, activates
 * it, fades an Overlay to 0.6 and the BG to full, and eases the BG into place. Hiding reverses
 * this in a coroutine that deactivates the object after 0.8 seconds. Out of moves offers 25 coins
 * for 5 moves or a series of rewarded videos for 2 moves; the fields movesBoughtWithCoins and
 * keepPlayingTimes decide when the fail screen is shown instead. Closing success or fail loads
 * another scene.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIGameScene : SingletonBehaviour<UIGameScene>
{
    [SerializeField] private GameObject settingsMenu;
    [SerializeField] private GameObject quitScreen;
    [SerializeField] private GameObject outOfMovesScreen;
    [SerializeField] private Text outOfMovesRVCountText;
    [SerializeField] private GameObject successScreen;
    [SerializeField] private GameObject iapScreen;
    [SerializeField] private Text iapCoinText;
    [SerializeField] private RectTransform[] successScreenStars;
    [SerializeField] private Text successScreenLevelText;
    [SerializeField] private Text successScreenScoreText;
    [SerializeField] private GameObject failScreen;
    [SerializeField] private Text failScreenLevelText;
    [SerializeField] private Text failScreenScoreText;

    [SerializeField] private Image musicButtonImage;
    [SerializeField] private Image sfxButtonImage;
    [SerializeField] private Sprite musicOn;
    [SerializeField] private Sprite musicOff;
    [SerializeField] private Sprite volumeOn;
    [SerializeField] private Sprite volumeOff;

    [SerializeField] private GameObject skipButton;

    /// <summary>
    /// Set true by ButtonSkip and never cleared in this class, so it stays true for the life of
    /// this instance.
    /// </summary>
    public bool SkipPressed { get; private set; }

    /// <summary>
    /// Once any moves are bought with coins, every later out-of-moves event goes straight to the
    /// fail screen.
    /// </summary>
    private bool movesBoughtWithCoins;
    /// <summary>
    /// Counts completed rewarded-video rewards: 0, 1 and 2 select the first, second and third
    /// required video count, and a value above 2 sends the next out-of-moves event to the fail
    /// screen, so at most three video rewards are granted.
    /// </summary>
    private int keepPlayingTimes;

    private void Start()
    {
        // Only the off sprites are applied here; the on state relies on whatever sprite each Image
        // already holds.
        if(!SingletonBehaviour<UserSettings>.instance.IsMusicOn())
        {
            musicButtonImage.sprite = musicOff;
        }

        if(!SingletonBehaviour<UserSettings>.instance.IsSFXOn())
        {
            sfxButtonImage.sprite = volumeOff;
        }
        
        // 9/16 = 0.5625
        // 9/17 = 0.5294
        // 9/18 = 0.5
        // 1080/2340 = 0.4615
        float cameraAspect = Camera.main.aspect;
        // The 0.55 threshold sits between 9/16 and 9/17, so a 9:16 screen keeps the camera's
        // existing size while 9:18 (0.5) or taller gets 5.0.
        if(cameraAspect < 0.55f)
        {
            Camera.main.orthographicSize = 5.0f;
        }
      
        // Paired with BannerHide in OnDestroy.
        SingletonBehaviour<AdmobController>.instance.BannerShow();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the topmost layer first: ability selection, then the quit screen, and
            // otherwise it goes through ButtonSettingsExit, which opens the quit screen; so a
            // first press opens quit and a second press plays on.
            if(SingletonBehaviour<AbilityController>.instance.AbilityOverlay.activeSelf)
            {
                SingletonBehaviour<AbilityController>.instance.CloseAbilitySelection();
            }
            // else if closescreen is active close it by With 'PlayOn'
            else if (quitScreen.activeSelf)
            {
                ButtonQuitScreenPlayOn();
            }
            else
            {
                // ...close the settings
                ButtonSettingsExit();
            }
        }
    }

    public void ButtonSettings()
    {
        if(settingsMenu.activeSelf)
        {
            ButtonCloseSettings();
        }
        else
        {
            settingsMenu.SetActive(true);
            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
        }
    }

    public void ButtonCloseSettings()
    {
        settingsMenu.SetActive(false);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.closePopup);
    }

    /// <summary>
    /// Used both by the settings Exit button and by Escape; it hides settings even when they are
    /// already closed, then shows the quit confirmation.
    /// </summary>
    public void ButtonSettingsExit()
    {
        settingsMenu.SetActive(false);
        QuitScreenActive();
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonSettingsMusic()
    {
        if(SingletonBehaviour<UserSettings>.instance.IsMusicOn())
        {
            SingletonBehaviour<UserSettings>.instance.SetMusicOnOff(false);
            musicButtonImage.sprite = musicOff;
        }
        else
        {
            SingletonBehaviour<UserSettings>.instance.SetMusicOnOff(true);
            musicButtonImage.sprite = musicOn;
        }

        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonSettingsSFX()
    {
        if(SingletonBehaviour<UserSettings>.instance.IsSFXOn())
        {
            SingletonBehaviour<UserSettings>.instance.SetSFXOnOff(false);
            sfxButtonImage.sprite = volumeOff;
        }
        else
        {
            SingletonBehaviour<UserSettings>.instance.SetSFXOnOff(true);
            sfxButtonImage.sprite = volumeOn;
        }

        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
    }

    private void Return2MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void ButtonOutOfMovesScreenEndGame()
    {
        Return2MainMenu();
    }

    public void ButtonOutOfMovesScreenKeepPlaying()
    {
        // Spend 25 coins to play more moves
        if(SingletonBehaviour<UserSettings>.instance.GetCoinCount() >= 25)
        {
            SingletonBehaviour<UserSettings>.instance.RemoveCoins(25);

            StartCoroutine(_OutOfMovesScreenPassive());
            SingletonBehaviour<GameManager>.instance.KeepPlayingMoreMoves(5);
            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);

            // Marks the coin route as used, so OutOfMovesScreenActive skips the offer next time.
            movesBoughtWithCoins = true;

            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, "KeepPlaying", 25);
        }
        else
        {
            IAPScreenOpen();
        }
    }

    public void ButtonOutOfMovesScreenWatchRV()
    {
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
        // Watch RV to play more moves 
        SingletonBehaviour<IronSourceController>.instance.ShowRewardedVideo(RewardType.KeepPlaying);
    }

    public void OutOfMovesScreenActive(int score)
    {
        // The fail screen is shown instead of the offer after any coin purchase or after three
        // video rewards.
        if(movesBoughtWithCoins || keepPlayingTimes > 2)
        {
            FailScreenActive(score);
        }
        else
        {
            RectTransform bgRT = outOfMovesScreen.transform.Find("BG").GetComponent<RectTransform>();

            // The BG is made transparent before activation and snapped to x -500 so it slides in
            // from the left; the hide coroutine moves it out to +500.
            LeanTween.alpha(bgRT, 0.0f, 0.0f);

            RVCountType rvCountType = RVCountType.KeepPlayFirst;
            if (keepPlayingTimes == 1)
                rvCountType = RVCountType.KeepPlaySecond;
            else if (keepPlayingTimes == 2)
                rvCountType = RVCountType.KeepPlayThird;

            // The progress text pairs the stored number of videos watched with the required count
            // for the current round, e.g. "1/3".
            outOfMovesRVCountText.text = SingletonBehaviour<UserSettings>.instance.GetKeepPlayingWatchedRVCount() + "/" + SingletonBehaviour<FirebaseController>.instance.GetRVCount(rvCountType);

            outOfMovesScreen.SetActive(true);

            LeanTween.moveX(bgRT, -500.0f, 0.0f);
            LeanTween.alpha(bgRT, 1.0f, 0.2f);
            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideIn);
            LeanTween.moveX(bgRT, 0.0f, 0.8f).setEaseOutBack();

            SingletonBehaviour<BGMusicController>.instance.PlayGameFailClip();
        }
    }

    /// <summary>
    /// The fade starts after 0.6s while the slide takes 0.8s; only then is the object deactivated
    /// and gameplay music resumed.
    /// </summary>
    private IEnumerator _OutOfMovesScreenPassive()
    {
        RectTransform bgRT = outOfMovesScreen.transform.Find("BG").GetComponent<RectTransform>();

        LeanTween.alpha(bgRT, 0.0f, 0.2f).setDelay(0.6f);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideOut);
        LeanTween.moveX(bgRT, 500.0f, 0.8f).setEaseInBack();

        yield return new WaitForSeconds(0.8f);

        outOfMovesScreen.SetActive(false);

        SingletonBehaviour<BGMusicController>.instance.PlayGamePlayClip();
    }

    public void OutOfMovesRVWatched()
    {
        RVCountType rvCountType = RVCountType.KeepPlayFirst;
        string firebaseAnalyticName = "KeepPlay_RV_first";
        if (keepPlayingTimes == 1)
        {
            rvCountType = RVCountType.KeepPlaySecond;
            firebaseAnalyticName = "KeepPlay_RV_second";
        }
        else if (keepPlayingTimes == 2)
        {
            rvCountType = RVCountType.KeepPlayThird;
            firebaseAnalyticName = "KeepPlay_RV_third";
        }

        // The watched count is incremented before the analytics event, so the first video of a
        // round logs 1.
        int videoWatchCount = SingletonBehaviour<UserSettings>.instance.GetKeepPlayingWatchedRVCount() + 1;
        FirebaseAnalytics.LogEvent(firebaseAnalyticName, new Parameter("#OfVideoWatched", videoWatchCount));

        int videoTotalCount = SingletonBehaviour<FirebaseController>.instance.GetRVCount(rvCountType);
        // not yet watched the RV required amount of times
        if (videoWatchCount < videoTotalCount)
        {
            SingletonBehaviour<UserSettings>.instance.SetKeepPlayingWatchedRVCount(videoWatchCount);
            outOfMovesRVCountText.text = videoWatchCount + "/" + videoTotalCount;
        }
        else
        {
            SingletonBehaviour<UserSettings>.instance.SetKeepPlayingWatchedRVCount(0);

            StartCoroutine(_OutOfMovesScreenPassive());
            SingletonBehaviour<GameManager>.instance.KeepPlayingMoreMoves(2);

            keepPlayingTimes++;
        }
    }

    public void ButtonQuitScreenQuitGame()
    {
        Return2MainMenu();
    }

    public void ButtonQuitScreenPlayOn()
    {
        StartCoroutine(_QuitScreenPassive());
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
    }

    /// <summary>
    /// Only alpha and the Y target are set, so the BG starts from its current Y, such as 500 after
    /// a previous hide, and eases down to 0.
    /// </summary>
    private void QuitScreenActive()
    {
        RectTransform overlayRT = quitScreen.transform.Find("Overlay").GetComponent<RectTransform>();
        RectTransform bgRT      = quitScreen.transform.Find("BG").GetComponent<RectTransform>();
        
        LeanTween.alpha(bgRT, 0.0f, 0.0f);

        quitScreen.SetActive(true);

        LeanTween.alpha(overlayRT, 0.6f, 0.5f);
        LeanTween.alpha(bgRT, 1.0f, 0.2f);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideIn);
        LeanTween.moveY(bgRT, 0.0f, 0.8f).setEaseOutBack();
    }

    private IEnumerator _QuitScreenPassive()
    {
        RectTransform overlayRT = quitScreen.transform.Find("Overlay").GetComponent<RectTransform>();
        RectTransform bgRT      = quitScreen.transform.Find("BG").GetComponent<RectTransform>();

        LeanTween.alpha(overlayRT, 0.0f, 0.5f);
        LeanTween.alpha(bgRT, 0.0f, 0.2f).setDelay(0.6f);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideOut);
        LeanTween.moveY(bgRT, 500.0f, 0.8f).setEaseInBack();

        yield return new WaitForSeconds(0.8f);

        quitScreen.SetActive(false);
    }

    public void ButtonSuccessScreenContinue()
    {
        StartCoroutine(_SuccessScreenPassive());
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
        // Only Continue reports to GameController; both Continue and X end in the same hide
        // coroutine, which shows an interstitial and loads MainMenu.
        SingletonBehaviour<GameController>.instance.SetContinuePressed();
    }

    public void ButtonSuccessScreenX()
    {
        StartCoroutine(_SuccessScreenPassive());
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonFailScreenTryAgain()
    {
        StartCoroutine(_FailScreenPassive(false));
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonFailScreenX()
    {
        StartCoroutine(_FailScreenPassive(true));
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.closePopup);
    }

    public void SuccessScreenActive(int starCount, int score)
    {
        RectTransform overlayRT = successScreen.transform.Find("Overlay").GetComponent<RectTransform>();
        RectTransform bgRT      = successScreen.transform.Find("BG").GetComponent<RectTransform>();

        LeanTween.alpha(bgRT, 0.0f, 0.0f);

        successScreen.SetActive(true);

        LeanTween.alpha(overlayRT, 0.6f, 0.5f);
        LeanTween.alpha(bgRT, 1.0f, 0.2f);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideIn);
        LeanTween.moveY(bgRT, 0.0f, 0.8f).setEaseOutBack();

        successScreenLevelText.text = "Level " + SingletonBehaviour<GameController>.instance.ActiveLevel;
        successScreenScoreText.text = string.Empty + score;

        StartCoroutine(_PutStars(starCount));
    }

    private IEnumerator _PutStars(int starCount)
    {
        // The first star appears 0.5s after opening and each further star 0.5s later, so starCount
        // 2 shows stars at 0.5s and 1.0s; only the first three play a sound, and starCount must
        // not exceed the length of successScreenStars.
        yield return new WaitForSeconds(0.5f);

        for(int i = 0; i < starCount; i++)
        {
            if(i == 0)
                SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.putStar1);
            else if(i == 1)
                SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.putStar2);
            else if(i == 2)
                SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.putStar3);

            successScreenStars[i].gameObject.SetActive(true);
            LeanTween.alpha(successScreenStars[i], 1.0f, 0.4f).setEaseOutCubic();

            yield return new WaitForSeconds(0.5f);
        }
    }

    private IEnumerator _SuccessScreenPassive()
    {
        RectTransform overlayRT = successScreen.transform.Find("Overlay").GetComponent<RectTransform>();
        RectTransform bgRT      = successScreen.transform.Find("BG").GetComponent<RectTransform>();

        LeanTween.alpha(overlayRT, 0.0f, 0.5f);
        LeanTween.alpha(bgRT, 0.0f, 0.2f).setDelay(0.6f);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideOut);
        LeanTween.moveY(bgRT, 500.0f, 0.8f).setEaseInBack();

        yield return new WaitForSeconds(0.8f);

        successScreen.SetActive(false);

        // The interstitial is requested just before MainMenu loads, once the popup has finished
        // hiding.
        SingletonBehaviour<AdmobController>.instance.InterstitialShow();
        Return2MainMenu();
    }

    private void FailScreenActive(int score)
    {
        SingletonBehaviour<RequirementsController>.instance.SetFailScreenRequirements();

        RectTransform overlayRT = failScreen.transform.Find("Overlay").GetComponent<RectTransform>();
        RectTransform bgRT      = failScreen.transform.Find("BG").GetComponent<RectTransform>();

        LeanTween.alpha(bgRT, 0.0f, 0.0f);

        failScreen.SetActive(true);

        LeanTween.alpha(overlayRT, 0.6f, 0.5f);
        LeanTween.alpha(bgRT, 1.0f, 0.2f);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideIn);
        LeanTween.moveY(bgRT, 0.0f, 0.8f).setEaseOutBack();

        failScreenLevelText.text = "Level " + SingletonBehaviour<GameController>.instance.ActiveLevel;
        failScreenScoreText.text = string.Empty + score;

        SingletonBehaviour<BGMusicController>.instance.PlayGameFailClip();
    }

    private IEnumerator _FailScreenPassive(bool return2MainMenu)
    {
        RectTransform overlayRT = failScreen.transform.Find("Overlay").GetComponent<RectTransform>();
        RectTransform bgRT      = failScreen.transform.Find("BG").GetComponent<RectTransform>();

        LeanTween.alpha(overlayRT, 0.0f, 0.5f);
        LeanTween.alpha(bgRT, 0.0f, 0.2f).setDelay(0.6f);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideOut);
        LeanTween.moveY(bgRT, 500.0f, 0.8f).setEaseInBack();

        yield return new WaitForSeconds(0.8f);

        failScreen.SetActive(false);

        // X passes true to go to MainMenu, while Try Again passes false to reload GameScene.
        if(return2MainMenu)
        {
            Return2MainMenu();
        }
        else
        {
            SceneManager.LoadScene("GameScene");
        }
    }

    public void ActivateSkipButton()
    {
        skipButton.SetActive(true);
    }

    public void DeactivateSkipButton()
    {
        skipButton.SetActive(false);
    }

    public void ButtonSkip()
    {
        // The skip button hides itself on press; ActivateSkipButton shows it again but does not
        // reset SkipPressed.
        SkipPressed = true;
        DeactivateSkipButton();
    }

    public void IAPScreenOpen()
    {
        // The coin count is copied into the text once on open, and this class does not refresh it
        // while the shop stays open.
        iapCoinText.text = SingletonBehaviour<UserSettings>.instance.GetCoinCount().ToString();
        iapScreen.SetActive(true);
    }

    public void ButtonIAPScreenX()
    {
        iapScreen.SetActive(false);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.closePopup);
    }

    private void OnDestroy()
    {
        // Hides the banner shown in Start when this UI is destroyed, for example on a scene
        // change.
        SingletonBehaviour<AdmobController>.instance.BannerHide();
    }
}
