/*
 * Runs a prize wheel popup. Opening it resets the popup, and the spin button either spins for free
 * the first time or requests a rewarded video. A coroutine drives the wheel's speed through two
 * tweens while Update turns the wheel each frame. When the slow-down tween brings the speed back
 * to zero, Update reveals the gift under the pointer, and the player collects it once or watches
 * enough rewarded videos to receive it twice. Both reward paths grant items through UserSettings,
 * restart the cooldown in CandyWheelTimerScript, then fly a copy of the gift toward the coin
 * button and close the popup.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class CandyWheelScript : SingletonBehaviour<CandyWheelScript> {
    [SerializeField]
    private GameObject wheel = null;
    [SerializeField]
    private CandyWheelPointer pointerScript = null;
    [SerializeField]
    private GameObject[] gifts = null;
    [SerializeField]
    private Button spinButton = null;
    [SerializeField]
    private GameObject spinButtonText = null;
    [SerializeField]
    private GameObject spinButtonVideoImage = null;
    [SerializeField]
    private AudioSource aSource = null;
    [SerializeField]
    private AudioClip spinClip = null;
    [SerializeField]
    private AudioClip spinStoppingClip = null;
    [SerializeField]
    private Text rvButtonRVCountText = null;
    [SerializeField]
    private Text coinGiftText = null;
    [SerializeField]
    private GameObject coinButton = null;

    /// <summary>
    /// True only during the speed-up phase; Update keeps turning the wheel after it goes false, for
    /// as long as spinSpeed stays below zero.
    /// </summary>
    private bool spin;
    /// <summary>
    /// Set when a spin starts and cleared in Update as the gift is shown, so each spin reveals one
    /// gift.
    /// </summary>
    private bool giveGift;
    /// <summary>
    /// Degrees turned per frame about Z; negative while the wheel moves, and exactly 0 once the
    /// slow-down tween ends.
    /// </summary>
    private float spinSpeed;

    void OnEnable() {
        for (int i = 0; i < gifts.Length; i++) {
            gifts[i].SetActive(false);
        }
        spinButton.interactable = true;
        // The first spin is free, so the button shows its text label instead of the video icon.
        if(TutorialMainmenu.instance.CandyWheelFirstTime) {
            spinButtonVideoImage.SetActive(false);
            spinButtonText.SetActive(true);
        } else {
            spinButtonVideoImage.SetActive(true);
            spinButtonText.SetActive(false);
        }
    }

    void Update() {
        // Both branches turn the wheel by the same amount; the second keeps it moving through the
        // slow-down after spin goes false.
        if (spin) {
            wheel.transform.Rotate(new Vector3(0, 0, 1), spinSpeed);
        } else if(spinSpeed < 0) {
            wheel.transform.Rotate(new Vector3(0, 0, 1), spinSpeed);
        }
        // Fires once the slow-down tween reaches its final 0; during the initial half-second wait
        // giveGift is still false, so the zero speed there reveals nothing.
        if (giveGift && !spin && spinSpeed >= 0) {
            giveGift = false;
            ShowSelectedGift();
        }
    }

    public void ButtonClose() {
        SoundController.instance.PlaySound(GameSounds.closePopup);

        gameObject.SetActive(false);
    }

    public void ButtonSpinWithVideo() {
        // Clearing the flag before spinning makes later opens show the video icon.
        if(TutorialMainmenu.instance.CandyWheelFirstTime) {
            TutorialMainmenu.instance.CandyWheelFirstTime = false;
            Spin();
        } else {
            // No spin starts on this path; a rewarded video of type Spin is requested instead.
            IronSourceController.instance.ShowRewardedVideo(RewardType.Spin);
        }
    }

    public void Spin() {
        StartCoroutine(_Spin());
        FirebaseAnalytics.LogEvent("FirstSpin_RV");
    }

    IEnumerator _Spin() {
        // Half a second passes before the wheel starts moving and before the button is disabled.
        yield return new WaitForSeconds(0.5f);

        spin = true;
        giveGift = true;
        // Starts at -10 degrees per frame; the tween below ramps it to -20 over a random 2.5 to
        // 4.5 seconds on an ease-out curve.
        spinSpeed = -10f;
        spinButton.interactable = false;
        if (UserSettings.instance.IsSFXOn()) {
            aSource.clip = spinClip;
            aSource.Play();
            aSource.loop = true;
        }

        float speedUpDuration = Random.Range(2.5f, 4.5f);
        LeanTween.value(gameObject, -10f, -20f, speedUpDuration).setEaseOutCubic().setOnUpdate((float val) => {
            spinSpeed = val;
        });

        // Waiting exactly the tween's duration hands over at -20, the value the slow-down tween
        // starts from.
        yield return new WaitForSeconds(speedUpDuration);
        // Clearing spin lets Update's second branch keep turning the wheel while the speed stays
        // negative.
        spin = false;
        if (UserSettings.instance.IsSFXOn()) {
            aSource.Stop();
            aSource.clip = spinStoppingClip;
            aSource.Play();
            aSource.loop = false;
        }

        // Eases the speed from -20 to exactly 0 over 4.5 seconds; reaching that 0 is what lets
        // Update call ShowSelectedGift.
        LeanTween.value(gameObject, -20f, 0f, 4.5f).setEaseOutCubic().setOnUpdate((float val) => {
            spinSpeed = val;
        });

    }

    /// <summary>
    /// Makes the gift fully transparent, fills in its labels, activates its parent panel and the
    /// gift, then fades it in over half a second. The count label reads watched/required, for
    /// example 1/3 after one of three videos.
    /// </summary>
    void ShowSelectedGift() {
        GameObject g = gifts[(int)pointerScript.GetSelectedGift()];
        RectTransform rTrans = g.GetComponent<RectTransform>();
        LeanTween.alpha(rTrans, 0, 0f);

        if (pointerScript.GetSelectedGift() == WheelGift.Coin25) {
            // Only the coin gift shows a number, read from FirebaseController when the gift is
            // revealed.
            coinGiftText.text = FirebaseController.instance.GetSpinCoinReward() + string.Empty;
        }
        g.transform.parent.gameObject.SetActive(true);
        rvButtonRVCountText.text = UserSettings.instance.GetSpinx2WatchedRVCount() + "/" + FirebaseController.instance.GetRVCount(RVCountType.Spin2x);
        g.SetActive(true);

        LeanTween.alpha(rTrans, 1, 0.5f);
    }

    /// <summary>
    /// Grants the landed gift once, saves the current time to restart the wheel cooldown, then
    /// plays the collect animation without the x2 overlay.
    /// </summary>
    public void ButtonCollect() {
        switch (pointerScript.GetSelectedGift()) {
            case WheelGift.GummyBear:
                UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyRow);
                break;
            case WheelGift.Topping:
                UserSettings.instance.IncreaseAbilityCount((int)AbilityType.ChangeColor);
                break;
            case WheelGift.Booster3:
                // Booster gifts pass 2 or 1 to IncreaseStartBoosterCount rather than an
                // AbilityType.
                UserSettings.instance.IncreaseStartBoosterCount(2);
                break;
            case WheelGift.Lollipop:
                UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyAType);
                break;
            case WheelGift.Booster2:
                UserSettings.instance.IncreaseStartBoosterCount(1);
                break;
            case WheelGift.Cane:
                UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyColumn);
                break;
            case WheelGift.BubbleGum:
                UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyShape);
                break;
            case WheelGift.Coin25:
                UserSettings.instance.AddCoins(FirebaseController.instance.GetSpinCoinReward());
                break;
        }
        CandyWheelTimerScript.instance.SetTime();

        StartCoroutine(_CollectGift(false));
    }

    public void ButtonSpinWatchRVFor2x() {
        IronSourceController.instance.ShowRewardedVideo(RewardType.Spin2x);
    }

    /// <summary>
    /// Counts one more watched video toward the x2 reward. With a required count of 3, the first
    /// two watches are saved and shown as 1/3 and 2/3; the third gives 3, which is not below 3, so
    /// the gift is granted twice and the count resets. A required count of 1 or less grants on the
    /// first watch.
    /// </summary>
    public void Spin2xRVWatched() {
        ObscuredInt watchCount = UserSettings.instance.GetSpinx2WatchedRVCount() + 1;
        FirebaseAnalytics.LogEvent("Spin_RV", new Parameter("#OfVideoWatched", watchCount));
        ObscuredInt rvCount = FirebaseController.instance.GetRVCount(RVCountType.Spin2x);
        if (watchCount < rvCount) {
            UserSettings.instance.SetSpinx2WatchedRVCount(watchCount);
            rvButtonRVCountText.text = watchCount + "/" + rvCount;

        } else {
            rvButtonRVCountText.text = watchCount + "/" + rvCount;
            // Reset before granting, so the next x2 run starts from zero.
            UserSettings.instance.SetSpinx2WatchedRVCount(0);
            bool apply2x = true;
            switch (pointerScript.GetSelectedGift()) {
                case WheelGift.GummyBear:
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyRow);
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyRow);
                    break;
                case WheelGift.Topping:
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.ChangeColor);
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.ChangeColor);
                    break;
                case WheelGift.Booster3:
                    UserSettings.instance.IncreaseStartBoosterCount(2);
                    UserSettings.instance.IncreaseStartBoosterCount(2);
                    break;
                case WheelGift.Lollipop:
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyAType);
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyAType);
                    break;
                case WheelGift.Booster2:
                    UserSettings.instance.IncreaseStartBoosterCount(1);
                    UserSettings.instance.IncreaseStartBoosterCount(1);
                    break;
                case WheelGift.Cane:
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyColumn);
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyColumn);
                    break;
                case WheelGift.BubbleGum:
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyShape);
                    UserSettings.instance.IncreaseAbilityCount((int)AbilityType.DestroyShape);
                    break;
                case WheelGift.Coin25:
                    // Coins are doubled in a single call and the label shows the doubled amount,
                    // so apply2x is turned off and the flying copy keeps its image instead of the
                    // x2 text.
                    UserSettings.instance.AddCoins(FirebaseController.instance.GetSpinCoinReward() * 2);
                    coinGiftText.text = FirebaseController.instance.GetSpinCoinReward() * 2 + string.Empty;
                    apply2x = false;
                    break;
            }
            CandyWheelTimerScript.instance.SetTime();

            StartCoroutine(_CollectGift(apply2x));
        }

    }

    /// <summary>
    /// Hides the revealed gift and flies a copy of it, parented to the object named Canvas, to the
    /// coin button over one second. It then destroys the copy, hides the panel and closes the
    /// popup.
    /// </summary>
    IEnumerator _CollectGift(bool apply2x) {
        GameObject g = gifts[(int)pointerScript.GetSelectedGift()];

        // Picks one random off-screen point, with x from 1000 to 1500 on a random side and y from
        // 1000 to 2500, used as both end points of the spline.
        float offScreenX = Random.Range(1000f, 1500f);
        if (Random.value < 0.5f)
            offScreenX *= -1;
        Vector3 offScreenPoint = new Vector3(offScreenX, Random.Range(1000f, 2500f), 0);
        // LeanTween treats the first and last spline points as control points, so the copy travels
        // from the gift to the coin button, and the off-screen point only bends the curve.
        Vector3[] spline = new Vector3[] { offScreenPoint, g.transform.position, coinButton.transform.position, offScreenPoint };

        GameObject gCopy = Instantiate(g, GameObject.Find("Canvas").transform, false);
        if (apply2x) {
            // The x2 variant hides the child named Image and shows the child named x2Text, so both
            // children must exist on each gift.
            gCopy.transform.Find("Image").gameObject.SetActive(false);
            gCopy.transform.Find("x2Text").gameObject.SetActive(true);
        }
        g.SetActive(false);

        LeanTween.moveSpline(gCopy, spline, 1f).setEaseInQuad();

        // Waits out the one-second tween before destroying the copy.
        yield return new WaitForSeconds(1f);

        Destroy(gCopy);

        g.transform.parent.gameObject.SetActive(false);

        ButtonClose();

        // Logged after the popup closes, with the WheelGift value's name as the item.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, "CandyWheel", pointerScript.GetSelectedGift().ToString());
    }

}
