/*
 * Drives the chest button and its two popups. This object's Text shows chest stars as n/20, or
 * OPEN with a pulse once 20 are held. Opening a full chest reveals a coin reward that is rolled
 * once and saved until collected, and the player takes it as is or watches enough rewarded videos
 * to have it doubled. Either path adds coins, spends 20 stars, refreshes the label and flies a
 * coin copy to the coin button, then closes the popup and clears the saved reward.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Analytics;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChestScript : SingletonBehaviour<ChestScript> {
    [SerializeField]
    private GameObject chestOpen = null;
    [SerializeField]
    private GameObject chestClose = null;
    [SerializeField]
    private GameObject coin = null;
    [SerializeField]
    private Text coinText = null;
    [SerializeField]
    private Text rvButtonCoinText = null;
    [SerializeField]
    private Text rvButtonRVCountText = null;
    [SerializeField]
    private GameObject coinButton = null;

    /// <summary>
    /// Coin amount for the chest now open; set in ShowGift and read by both collect paths and by
    /// the closing analytics event.
    /// </summary>
    private ObscuredInt chestReward;

    private Text text;

    void Start() {
        text = GetComponent<Text>();
        SetText();
    }

    void SetText() {
        // 20 stars open a chest; SetText runs again after each collect, so the pulse restarts if
        // 20 or more stars remain.
        if (UserSettings.instance.GetNumberOfChestStars() >= 20) {
            text.text = "OPEN";
            LeanTween.scale(transform.parent.gameObject, new Vector2(1.03f, 1.03f), 1f).setEaseInOutCubic().setLoopPingPong();
        } else {
            text.text = UserSettings.instance.GetNumberOfChestStars() + "/20";
        }
    }

    public void ButtonChest() {
        if (UserSettings.instance.GetNumberOfChestStars() >= 20) {
            // Stops the pulse and resets the scale the loop leaves behind.
            LeanTween.cancel(transform.parent.gameObject);
            transform.parent.localScale = Vector3.one;
            ShowGift();
        } else {
            // With fewer stars, the closed-chest popup appears instead.
            chestClose.SetActive(true);
        }
        SoundController.instance.PlaySound(GameSounds.buttonClick);
    }

    void ShowGift() {
        chestOpen.SetActive(true);
        // A saved amount of 0 means no reward has been rolled yet; a nonzero amount is reused, so
        // closing and reopening the chest gives the same reward.
        chestReward = UserSettings.instance.GetCurrentChestRewardAmount();
        if(chestReward == 0) { 
            // Rolls a multiple of 5. Example: min 50 and max 100 gives Range(10, 21)*5, which is
            // 50 to 100; the int Range excludes its upper bound.
            chestReward = Random.Range(FirebaseController.instance.GetChestCoinMin() / 5, FirebaseController.instance.GetChestCoinMax() / 5 + 1) * 5;
            UserSettings.instance.SetCurrentChestRewardAmount(chestReward);
        }
        coinText.text = chestReward+string.Empty;
        // The video button previews the doubled amount.
        rvButtonCoinText.text = (chestReward* 2) + string.Empty;
        rvButtonRVCountText.text = UserSettings.instance.GetChestx2WatchedRVCount() + "/"
                                    + FirebaseController.instance.GetRVCount(RVCountType.Chest2x);

        RectTransform rTrans = coin.GetComponent<RectTransform>();
        // Alpha is set to 0 at once, then faded to 1 over half a second after the coin is
        // activated.
        LeanTween.alpha(rTrans, 0, 0f);
        coin.SetActive(true);

        LeanTween.alpha(rTrans, 1, 0.5f);

    }

    public void ButtonChestCloseX() {

        chestClose.SetActive(false);
        TutorialMainmenu.instance.ButtonContinue();
        SoundController.instance.PlaySound(GameSounds.closePopup);
    }

    public void ButtonChestOpenCollect() {
        UserSettings.instance.AddCoins(chestReward);
        // Stars are spent only on collect, not when the chest opens.
        UserSettings.instance.Remove20FromNumberOfChestStars();
        SetText();
        StartCoroutine(_CollectReward());
    }

    public void ButtonChestWatchRVFor2x() {
        IronSourceController.instance.ShowRewardedVideo(RewardType.Chest2x);
    }

    /// <summary>
    /// Follows the same rule as the wheel's x2 count: each watch below the required count is saved,
    /// and the watch that reaches it resets the count, pays double and spends 20 stars. With 2
    /// required, the first watch shows 1/2 and the second shows 2/2 and pays.
    /// </summary>
    public void Chest2xRVWatched() {
        ObscuredInt watchCount = UserSettings.instance.GetChestx2WatchedRVCount() + 1;
        FirebaseAnalytics.LogEvent("Chest_RV", new Parameter("#OfVideoWatched", watchCount));
        ObscuredInt rvCount = FirebaseController.instance.GetRVCount(RVCountType.Chest2x);
        if (watchCount < rvCount) {
            UserSettings.instance.SetChestx2WatchedRVCount(watchCount);
            rvButtonRVCountText.text = watchCount + "/" + rvCount;

        } else {
            rvButtonRVCountText.text = watchCount + "/" + rvCount;
            UserSettings.instance.SetChestx2WatchedRVCount(0);
            UserSettings.instance.AddCoins(chestReward * 2);
            UserSettings.instance.Remove20FromNumberOfChestStars();
            SetText();
            coinText.text = (chestReward * 2) + string.Empty;
            StartCoroutine(_CollectReward());
        }
    }

    /// <summary>
    /// Flies a copy of the coin to the coin button over one second, along a spline whose off-screen
    /// first and last points only shape the curve. It then destroys the copy and closes the popup.
    /// </summary>
    IEnumerator _CollectReward() {

        float offScreenX = Random.Range(1000f, 1500f);
        if (Random.value < 0.5f)
            offScreenX *= -1;
        Vector3 offScreenPoint = new Vector3(offScreenX, Random.Range(1000f, 2500f), 0);

        
        Vector3[] spline = new Vector3[] { offScreenPoint, coin.transform.position, coinButton.transform.position, offScreenPoint };

        GameObject gCopy = Instantiate(coin, GameObject.Find("Canvas").transform, false);
        coin.SetActive(false);
        LeanTween.moveSpline(gCopy, spline, 1f).setEaseInQuad();

        yield return new WaitForSeconds(1f);
        Destroy(gCopy);

        ButtonChestOpenX();

        // Clearing the saved amount after the flight makes the next chest roll a new reward.
        UserSettings.instance.SetCurrentChestRewardAmount(0);
        // Logs the chestReward value as the earned amount.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, "Chest", (int)chestReward);
    }

    /// <summary>
    /// Only hides the coin and the popup, so if no collect path has run, the saved reward is kept
    /// for the next open.
    /// </summary>
    public void ButtonChestOpenX() {
        coin.SetActive(false);
        chestOpen.SetActive(false);
        SoundController.instance.PlaySound(GameSounds.closePopup);
    }
}
