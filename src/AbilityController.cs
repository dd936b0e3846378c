/*
 * Manages five board abilities: per-ability counts kept in UserSettings (-1 locked, 0 empty,
 * positive uses left), toolbar boxes showing them, buying or earning more, and applying one to a
 * tapped tile. ButtonAbility explains a lock, opens the mini-transaction screen or calls
 * ActivateAbility, which records activeAbility. UseAbility receives the tapped shape and
 * dispatches per ability to code that animates, schedules tile destruction, sets
 * ChangePositionDelay, decrements the count and returns cleared cells. ChangeColor instead opens a
 * color picker and finishes in the _UseChangeColor coroutine. On the mini-transaction screen, the
 * active ability panel tells the buy and reward handlers which ability to credit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;
using UnityEngine.UI;

/// <summary>
/// Controls the provided abilities.
/// </summary>
public class AbilityController : SingletonBehaviour<AbilityController>
{
    [SerializeField] private GameObject abilityColorSelectScreen;
    [SerializeField] private GameObject abilityOverlay;
    [SerializeField] private Text coinText;

    [SerializeField] private GameObject miniTransactionsScreen;
    /// <summary>
    /// OpenMiniTransactionsScreen leaves one of these panels active. ButtonMiniTransactionBuy and
    /// MiniTransactionVideoReward read which one is active to know the ability on offer.
    /// </summary>
    [SerializeField] private GameObject[] miniTransactionAbilities;
    [SerializeField] private GameObject[] miniTransactionVideoButtonImages;
    [SerializeField] private Text miniTransactionBuyPriceText;
    [SerializeField] private Text miniTransactionRVText;

    [SerializeField] private GameObject[] abilityOverlayInfoScreens;
    [SerializeField] private Text unlockAbilityInfoText;

    /// <summary>
    /// Toolbar arrays are indexed by the ability's integer value. SetAbilities reads indices 0 to
    /// 4, so each needs at least five entries.
    /// </summary>
    [SerializeField] private Image[] abilityBoxImages;
    [SerializeField] private Sprite abilityLockedBoxSprite;
    [SerializeField] private Sprite abilityUnlockedBoxSprite;
    [SerializeField] private GameObject[] abilityLockImages;
    [SerializeField] private Text[] abilityCountTexts;
    [SerializeField] private GameObject[] abilityBoxSelectAnimations;
    /// <summary>
    /// Fly-in prefabs in ability order: gum, bear, cane, lollipop and topping, for DestroyShape,
    /// DestroyRow, DestroyColumn, DestroyAType and ChangeColor.
    /// </summary>
    [SerializeField] private GameObject[] abilityAnimationPrefabs;

    /// <summary>
    /// Set by ActivateAbility and cleared by CloseAbilitySelection. Together with activeAbility, it
    /// lets a second tap on the selected box cancel.
    /// </summary>
    private bool isUsingAbility;
    /// <summary>
    /// CloseAbilitySelection leaves it as is, so it keeps the last ability activated; UseAbility
    /// branches on it.
    /// </summary>
    private AbilityType activeAbility;
    /// <summary>
    /// Found at Start. Its sizeDelta converts viewport points into centre-origin canvas coordinates
    /// for the fly-in animations.
    /// </summary>
    private RectTransform canvasRect;
    /// <summary>
    /// The tile tapped with ChangeColor, kept while the color picker is open so
    /// ButtonAbilityColorSelect can read it.
    /// </summary>
    private IShape changeColorIShape;

    #region Properties
    public GameObject AbilityOverlay
    {
        get
        {
            return abilityOverlay;
        }
    }
    public bool IsUsingAbility
    {
        get
        {
            return isUsingAbility;
        }
    }
    #endregion
    // Use this for initialization
    void Start()
	{
        canvasRect = FindObjectOfType<Canvas>().GetComponent<RectTransform>();
        // The else-if chain grants at most one ability. On that ability's unlock level, while its
        // tutorial is unseen, the ability is unlocked and given 4 uses.
        if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[0])
        {
            if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(11))
            {
                UnlockAbility(AbilityType.DestroyShape);
                // Example: a locked -1 becomes 0 in UnlockAbility and then 4 here, and an owned 2
                // becomes 6. Without the unlock step, -1 would end at 3.
                SingletonBehaviour<UserSettings>.instance.SetAbilityCount((int)AbilityType.DestroyShape, SingletonBehaviour<UserSettings>.instance.GetAbilityCount((int)AbilityType.DestroyShape) + 4);
            }
        }
        else if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[1])
        {
            if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(13))
            {
                UnlockAbility(AbilityType.DestroyRow);
                SingletonBehaviour<UserSettings>.instance.SetAbilityCount((int)AbilityType.DestroyRow, SingletonBehaviour<UserSettings>.instance.GetAbilityCount((int)AbilityType.DestroyRow) + 4);
            }
        }
        else if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[2])
        {
            if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(15))
            {
                UnlockAbility(AbilityType.DestroyColumn);
                SingletonBehaviour<UserSettings>.instance.SetAbilityCount((int)AbilityType.DestroyColumn, SingletonBehaviour<UserSettings>.instance.GetAbilityCount((int)AbilityType.DestroyColumn) + 4);
            }
        }
        else if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[3])
        {
            if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(17))
            {
                UnlockAbility(AbilityType.DestroyAType);
                SingletonBehaviour<UserSettings>.instance.SetAbilityCount((int)AbilityType.DestroyAType, SingletonBehaviour<UserSettings>.instance.GetAbilityCount((int)AbilityType.DestroyAType) + 4);
            }
        }
        else if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[4])
        {
            if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(19))
            {
                UnlockAbility(AbilityType.ChangeColor);
                SingletonBehaviour<UserSettings>.instance.SetAbilityCount((int)AbilityType.ChangeColor, SingletonBehaviour<UserSettings>.instance.GetAbilityCount((int)AbilityType.ChangeColor) + 4);
            }
        }
        // Runs on every Start, after any grant above, so the boxes show the stored counts.
        SetAbilities();
    }

    /// <summary>
    /// Only a negative count is raised to 0, so calling this for an unlocked ability never resets
    /// its uses.
    /// </summary>
    private void UnlockAbility(AbilityType at)
    {
        if (SingletonBehaviour<UserSettings>.instance.GetAbilityCount((int)at) < 0)
        {
            SingletonBehaviour<UserSettings>.instance.SetAbilityCount((int)at, 0);
        }
    }

    /// <summary>
    /// Redraws all five boxes. Any count of 0 or more shows the unlocked sprite and the count, with
    /// 0 shown as "+". A negative count shows the lock and hides the text.
    /// </summary>
    private void SetAbilities()
    {
        for (int i = 0; i < 5; i++)
        {
            int count = SingletonBehaviour<UserSettings>.instance.GetAbilityCount(i);
            if (count > -1)
            {
                abilityBoxImages[i].sprite = abilityUnlockedBoxSprite;
                abilityLockImages[i].SetActive(false);
                abilityCountTexts[i].gameObject.SetActive(true);
                abilityCountTexts[i].text = count + string.Empty;
                if (count == 0)
                {
                    abilityCountTexts[i].text = "+";
                }
            }
            else
            {
                abilityBoxImages[i].sprite = abilityLockedBoxSprite;
                abilityLockImages[i].SetActive(true);
                abilityCountTexts[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Toolbar tap handler; type is the ability's integer value. It is ignored once the game state
    /// is Success or Over, and a tap on the already selected ability cancels it. Otherwise -1 shows
    /// the unlock-level hint, a positive count selects the ability, and any other count (0, or
    /// below -1) opens the mini-transaction screen.
    /// </summary>
    public void ButtonAbility(int type)
    {
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);

        if (SingletonBehaviour<GameManager>.instance.GameState == GameState.Success || SingletonBehaviour<GameManager>.instance.GameState == GameState.Over)
        {
            return;
        }

        if (isUsingAbility && type == (int)activeAbility)
        {
            CloseAbilitySelection();
            return;
        }

        int count = SingletonBehaviour<UserSettings>.instance.GetAbilityCount(type);
        if (count == -1)
        {
            // Example: if AbilityUnlockLevels[1] is 10, a tap on locked DestroyRow shows "Reach
            // Level 10 to unlock!". The hint appears by activating the text's parent.
            unlockAbilityInfoText.text = "Reach Level " + Constants.AbilityUnlockLevels[type] + " to unlock!";
            unlockAbilityInfoText.transform.parent.gameObject.SetActive(true);
        }
        else if (count > 0)
        {
            ActivateAbility((AbilityType)type);
        }
        else
        {
            OpenMiniTransactionsScreen(type);
        }

        SetAbilities();
    }

    /// <summary>
    /// Hides every ability panel and video-button image, then activates only those at index type.
    /// The loop is bounded by miniTransactionAbilities, so the video images need at least as many
    /// entries.
    /// </summary>
    private void OpenMiniTransactionsScreen(int type)
    {
        for (int j = 0; j < miniTransactionAbilities.Length; j++)
        {
            miniTransactionAbilities[j].SetActive(false);
            miniTransactionVideoButtonImages[j].SetActive(false);
        }

        miniTransactionsScreen.SetActive(true);
        miniTransactionAbilities[type].SetActive(true);
        miniTransactionVideoButtonImages[type].SetActive(true);

        coinText.text = SingletonBehaviour<UserSettings>.instance.GetCoinCount() + string.Empty;
        miniTransactionBuyPriceText.text = Constants.GetMinitransactionAbilityPrice((AbilityType)type) + string.Empty;
        // The video-progress counter is shared by all abilities. The needed count comes from
        // Firebase via RVCountType, whose ability entries start at BubbleGum in ability order.
        miniTransactionRVText.text = SingletonBehaviour<UserSettings>.instance.GetAbilityWatchedRVCount() + "/" + SingletonBehaviour<FirebaseController>.instance.GetRVCount((RVCountType)((int)RVCountType.BubbleGum + type));
    }

    public void ButtonMiniTransactionScreenIAP()
    {
        SingletonBehaviour<UIGameScene>.instance.IAPScreenOpen();
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick);
    }

    public void ButtonMiniTransactionScreenX()
    {
        miniTransactionsScreen.SetActive(false);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.closePopup);
    }

    /// <summary>
    /// Buys 3 uses for the ability shown. With too few coins nothing changes and the screen stays
    /// open. Example: holding 2 uses with enough coins gives 5. The toolbar is then redrawn, the
    /// screen closes and an analytics event names the ability, with DestroyShape and any unmatched
    /// index using the BubbleGum name.
    /// </summary>
    public void ButtonMiniTransactionBuy()
    {
        // The active panel identifies the ability. With none active the index stays 0, and with
        // several the highest wins.
        int shownAbility = 0;
        for (int i = 0; i < miniTransactionAbilities.Length; i++)
        {
            if (miniTransactionAbilities[i].activeSelf)
            {
                shownAbility = i;
            }
        }
        int price = Constants.GetMinitransactionAbilityPrice((AbilityType)shownAbility);
        if (SingletonBehaviour<UserSettings>.instance.GetCoinCount() >= price)
        {
            SingletonBehaviour<UserSettings>.instance.RemoveCoins(price);
            int count = SingletonBehaviour<UserSettings>.instance.GetAbilityCount(shownAbility);
            SingletonBehaviour<UserSettings>.instance.SetAbilityCount(shownAbility, count + 3);
            SetAbilities();
            ButtonMiniTransactionScreenX();

            string eventName = "B_BubbleGum_sp";
            if (shownAbility == (int)AbilityType.DestroyRow)
            {
                eventName = "B_GummyBear_sp";
            }
            else if (shownAbility == (int)AbilityType.DestroyColumn)
            {
                eventName = "B_CandyCane_sp";
            }
            else if (shownAbility == (int)AbilityType.DestroyAType)
            {
                eventName = "B_Lollipop_sp";
            }
            else if (shownAbility == (int)AbilityType.ChangeColor)
            {
                eventName = "B_Topping_sp";
            }
            FirebaseAnalytics.LogEvent(eventName);
        }
    }

    /// <summary>
    /// Only starts the video; MiniTransactionVideoReward is the method here that credits ability
    /// video rewards.
    /// </summary>
    public void ButtonMiniTransactionsWatchVideo()
    {
        SingletonBehaviour<IronSourceController>.instance.ShowRewardedVideo(RewardType.Ability);
    }

    /// <summary>
    /// Counts one more watched video against the threshold of the ability shown, found by the same
    /// active-panel scan as the buy handler. Below the threshold the count is stored and the
    /// progress text updated. At or above it, the threshold is subtracted, keeping any surplus, and
    /// the ability gains one use. Example: threshold 3 with 2 watched gives count 3, which is
    /// stored as 0; the ability gains 1 and the screen closes. With 5 watched, count 6 would store
    /// 3.
    /// </summary>
    public void MiniTransactionVideoReward()
    {
        int shownAbility = 0;
        for (int i = 0; i < miniTransactionAbilities.Length; i++)
        {
            if (miniTransactionAbilities[i].activeSelf)
            {
                shownAbility = i;
            }
        }

        int count = SingletonBehaviour<UserSettings>.instance.GetAbilityWatchedRVCount();
        count++;
        string eventName = "B_BubbleGum_RV";
        if (shownAbility == (int)AbilityType.DestroyRow)
        {
            eventName = "B_GummyBear_RV";
        }
        else if (shownAbility == (int)AbilityType.DestroyColumn)
        {
            eventName = "B_CandyCane_RV";
        }
        else if (shownAbility == (int)AbilityType.DestroyAType)
        {
            eventName = "B_Lollipop_RV";
        }
        else if (shownAbility == (int)AbilityType.ChangeColor)
        {
            eventName = "B_Topping_RV";
        }
        FirebaseAnalytics.LogEvent(eventName, new Parameter("#OfVideoWatched", count));
        int rvNeeded = SingletonBehaviour<FirebaseController>.instance.GetRVCount((RVCountType)((int)RVCountType.BubbleGum + shownAbility));
        if (count < rvNeeded)
        {
            SingletonBehaviour<UserSettings>.instance.SetAbilityWatchedRVCount(count);
            miniTransactionRVText.text = count + "/" + rvNeeded;
        }
        else
        {
            SingletonBehaviour<UserSettings>.instance.SetAbilityWatchedRVCount(count - rvNeeded);
            int abilityCount = SingletonBehaviour<UserSettings>.instance.GetAbilityCount(shownAbility);
            SingletonBehaviour<UserSettings>.instance.SetAbilityCount(shownAbility, abilityCount + 1);
            SetAbilities();
            ButtonMiniTransactionScreenX();
        }
    }

    /// <summary>
    /// Applies the topping ability with the selected color.
    /// </summary>
    /// <param name="index">Index of the selected color.</param>
    public void ButtonAbilityColorSelect(int index)
    {
        // changeColorIShape is set by UseAbility's ChangeColor branch, so this must follow such a
        // tap. index is compared to ShapeType values in _UseChangeColor and passed to CreateShape,
        // so each color button must pass its ShapeType number.
        StartCoroutine(_UseChangeColor(changeColorIShape.Row, changeColorIShape.Column, index));
    }

    /// <summary>
    /// Closing without choosing also cancels the selection and spends nothing, because the count
    /// drops only in _UseChangeColor.
    /// </summary>
    public void ButtonAbilityColorSelectClose()
    {
        abilityColorSelectScreen.SetActive(false);
        CloseAbilitySelection();
    }

    public void CloseAbilitySelection()
    {
        isUsingAbility = false;
        for (int j = 0; j < abilityOverlayInfoScreens.Length; j++)
        {
            abilityOverlayInfoScreens[j].SetActive(false);
        }
        abilityOverlay.SetActive(false);

        for (int j = 0; j < abilityBoxSelectAnimations.Length; j++)
        {
            abilityBoxSelectAnimations[j].SetActive(false);
        }
    }

    private void DecreaseAbilityCount(AbilityType type)
    {
        int count = SingletonBehaviour<UserSettings>.instance.GetAbilityCount((int)type);
        SingletonBehaviour<UserSettings>.instance.SetAbilityCount((int)type, count - 1);
        SetAbilities();
    }

    /// <summary>
    /// Shows the overlay and, of the info screens and box highlights, only the pair at the
    /// ability's index. One loop clears both arrays, bounded by abilityBoxSelectAnimations.Length,
    /// so abilityOverlayInfoScreens needs at least that many entries.
    /// </summary>
    private void ActivateAbility(AbilityType type)
    {
        abilityOverlay.SetActive(true);
        activeAbility = type;
        for (int j = 0; j < abilityBoxSelectAnimations.Length; j++)
        {
            abilityOverlayInfoScreens[j].SetActive(false);
            abilityBoxSelectAnimations[j].SetActive(false);
        }
        abilityOverlayInfoScreens[(int)type].SetActive(true);
        abilityBoxSelectAnimations[(int)type].SetActive(true);
        isUsingAbility = true;
    }

    /// <summary>
    /// Called for the tapped tile while an ability is active. Returns the board cells (row, column)
    /// the ability cleared. The topping returns an empty list, because its recolor happens later in
    /// _UseChangeColor.
    /// </summary>
    public List<Vector2> UseAbility(IShape s)
    {
        List<Vector2> positions = new List<Vector2>();

        // Converts the world position to centre-origin canvas coordinates: the viewport point, 0
        // to 1 on each axis, is scaled by the canvas size and shifted by half of it. Example: on a
        // 1080x1920 canvas, viewport (0.75, 0.25) gives (270, -480), and (0.5, 0.5) gives (0, 0).
        Vector3 viewport_position = Camera.main.WorldToViewportPoint(Constants.GetBoardPosition(s.Row, s.Column));
        Vector2 target2d = new Vector2(viewport_position.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
                                       viewport_position.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);


        if (activeAbility == AbilityType.DestroyShape)
        {
            // The gum starts at its toolbar box, reaches the tapped cell in 1 s, and is destroyed
            // when AbilityGumAnimationDuration ends.
            GameObject bubbleGum = Instantiate(abilityAnimationPrefabs[0], canvasRect, false);
            bubbleGum.transform.position = abilityBoxImages[0].transform.position;
            LeanTween.move(bubbleGum.GetComponent<RectTransform>(), target2d, 1f).setEaseOutCubic();
            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.useBubbleGum, 1f);

            // The gum's timings are offset by BlockDestroyDuration. The tile's destroy timing
            // subtracts it from the gum duration, and ChangePositionDelay adds it.
            SingletonBehaviour<GameManager>.instance.Shapes.DestroyShape(s.Row, s.Column, Constants.AbilityGumAnimationDuration - Constants.BlockDestroyDuration, 0f, false);
            Destroy(bubbleGum, Constants.AbilityGumAnimationDuration);
            SingletonBehaviour<GameManager>.instance.ChangePositionDelay = Constants.AbilityGumAnimationDuration + Constants.BlockDestroyDuration;
            DecreaseAbilityCount(AbilityType.DestroyShape);

            positions.Add(new Vector2(s.Row, s.Column));
            // Each branch reports its tutorial objective only on that ability's unlock level.
            if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[0])
            {
                SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(12);
            }
        }
        else if (activeAbility == AbilityType.DestroyRow)
        {
            positions = UseDestroyRow(s.Row, s.Column, target2d);
            if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[1])
            {
                SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(14);
            }
        }
        else if (activeAbility == AbilityType.DestroyColumn)
        {
            positions = UseDestroyColumn(s.Row, s.Column);
            if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[2])
            {
                SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(16);
            }
        }
        else if (activeAbility == AbilityType.DestroyAType)
        {
            positions = UseDestroyAType(s.Row, s.Column, s.Type, target2d);
            if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[3])
            {
                SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(18);
            }
        }
        else if (activeAbility == AbilityType.ChangeColor)
        {
            // Only the six plain colors accept ChangeColor. Any other tile spends nothing and
            // yields an empty list, though the selection is still cancelled below.
            if (s.Type == ShapeType.Blue ||
                s.Type == ShapeType.Green ||
                s.Type == ShapeType.Orange ||
                s.Type == ShapeType.Purple ||
                s.Type == ShapeType.Red ||
                s.Type == ShapeType.Yellow)
            {
                changeColorIShape = s;
                // Snaps the picker to y -300 before showing it, then eases it to 0 over 0.5 s, so
                // it slides in every time.
                LeanTween.moveY(abilityColorSelectScreen.GetComponent<RectTransform>(), -300, 0);
                abilityColorSelectScreen.SetActive(true);
                LeanTween.moveY(abilityColorSelectScreen.GetComponent<RectTransform>(), 0, 0.5f).setEaseOutBack();

                if (SingletonBehaviour<GameController>.instance.ActiveLevel == Constants.AbilityUnlockLevels[4])
                {
                    SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(20);
                }
            }
        }
        // Runs for all branches, so the ability is deselected once the tile is handled.
        // ChangeColor then continues from the picker buttons.
        CloseAbilitySelection();
        return positions;
    }

    /// <summary>
    /// Clears every occupied cell in the tapped row. The bear flies to 40 units inside the canvas's
    /// left edge and 150 units below the tapped cell.
    /// </summary>
    private List<Vector2> UseDestroyRow(int row, int column, Vector2 target2d)
    {
        GameObject bear = Instantiate(abilityAnimationPrefabs[1], canvasRect, false);
        bear.transform.position = abilityBoxImages[1].transform.position;
        RectTransform rt = bear.GetComponent<RectTransform>();
        Vector2 canvasSize = canvasRect.sizeDelta;
        LeanTween.move(rt, new Vector2(-canvasSize.x / 2 + 40, target2d.y - 150f), 1f).setEaseOutCubic();
        Destroy(bear, Constants.AbilityBearAnimationDuration);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.useGummyBear, 1);

        List<Vector2> positions = new List<Vector2>();
        float timeCounter = 0;
        // Columns go from 0 up, and timeCounter grows by 0.13 s only for each occupied cell.
        // Example: tiles in columns 0, 2 and 5 get offsets 0, 0.13 and 0.26.
        for (int i = 0; i < Constants.Columns; i++)
        {
            if (SingletonBehaviour<GameManager>.instance.Shapes.GetPlaceStatus(row, i) == PlaceStatus.Occupied)
            {
                IShape s = SingletonBehaviour<GameManager>.instance.Shapes.GetShape(row, i).GetComponent<IShape>();
                // Ordinary tiles slide to column 0's x after 1 s, taking 0.1 s plus the offset,
                // and are destroyed at 1.1 s. The listed special types stay put and are destroyed
                // at 1.1 s plus the offset. Both kinds are reported as cleared.
                if (s.Type != ShapeType.MacaronColored && s.Type != ShapeType.MacaronColorless && s.Type != ShapeType.SurpriseBox && s.Type != ShapeType.Toy && s.Type != ShapeType.Windmill && s.Type != ShapeType.WrappedCandy)
                {
                    LeanTween.moveX(SingletonBehaviour<GameManager>.instance.Shapes.GetShape(row, i), Constants.GetBoardPosition(row, 0).x, 0.1f + timeCounter).setDelay(1f);
                    SingletonBehaviour<GameManager>.instance.Shapes.DestroyShape(row, i, 1.1f, 0f, false);
                }
                else
                {
                    SingletonBehaviour<GameManager>.instance.Shapes.DestroyShape(row, i, 1.1f + timeCounter, 0f, false);
                }
                positions.Add(new Vector2(row, i));
                timeCounter += 0.13f;
            }
        }
        SingletonBehaviour<GameManager>.instance.ChangePositionDelay = Constants.AbilityBearAnimationDuration;
        DecreaseAbilityCount(AbilityType.DestroyRow);
        return positions;
    }

    /// <summary>
    /// Clears every occupied cell in the tapped column. The cane flies to that column's row Rows -
    /// 1 cell in 1 s, then after a 1 s delay moves to 100 units below row 0's y.
    /// </summary>
    private List<Vector2> UseDestroyColumn(int row, int column)
    {
        GameObject cane = Instantiate(abilityAnimationPrefabs[2], canvasRect, false);
        cane.transform.position = abilityBoxImages[2].transform.position;

        Vector3 viewport_position = Camera.main.WorldToViewportPoint(Constants.GetBoardPosition(Constants.Rows - 1, column));
        Vector2 target2d = new Vector2(viewport_position.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
                                       viewport_position.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
        LeanTween.move(cane.GetComponent<RectTransform>(), target2d, 1f).setEaseOutCubic();
        Destroy(cane, Constants.AbilityCaneAnimationDuration);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.useCandyCane, 1f);

        List<Vector2> positions = new List<Vector2>();
        float timeCounter = 0;

        viewport_position = Camera.main.WorldToViewportPoint(Constants.GetBoardPosition(0, column));
        target2d = new Vector2(viewport_position.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
                                       viewport_position.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
        LeanTween.moveY(cane.GetComponent<RectTransform>(), target2d.y - 100f, 1f).setDelay(1f);

        // Rows go from Rows - 1 down to 0, and timeCounter grows by 0.11 s for each row, occupied
        // or not. Example: with 9 rows, row 8 is destroyed at 0.9 s and row 0 at 0.9 + 8 × 0.11 =
        // 1.78 s.
        for (int i = Constants.Rows - 1; i >= 0; i--)
        {
            if (SingletonBehaviour<GameManager>.instance.Shapes.GetPlaceStatus(i, column) == PlaceStatus.Occupied)
            {
                SingletonBehaviour<GameManager>.instance.Shapes.DestroyShape(i, column, 0.9f + timeCounter, 0f, false);
                positions.Add(new Vector2(i, column));
            }
            timeCounter += 0.11f;
        }
        SingletonBehaviour<GameManager>.instance.ChangePositionDelay = Constants.AbilityCaneAnimationDuration;
        DecreaseAbilityCount(AbilityType.DestroyColumn);
        return positions;
    }

    private List<Vector2> UseDestroyAType(int row, int column, ShapeType st, Vector2 target2d)
    {
        GameObject lollipop = Instantiate(abilityAnimationPrefabs[3], canvasRect, false);
        lollipop.transform.position = abilityBoxImages[3].transform.position;
        // Picks the lollipop's animation from the tapped color. Red uses "PINK", and Yellow or any
        // unmatched type uses "YELLOW". The animation is queued on track 0 with a delay of 1.
        string animName = "YELLOW"; //default
        if (st == ShapeType.Blue)
        {
            animName = "BLUE";
        }
        else if (st == ShapeType.Green)
        {
            animName = "GREEN";
        }
        else if (st == ShapeType.Orange)
        {
            animName = "ORANGE";
        }
        else if (st == ShapeType.Red)
        {
            animName = "PINK";
        }
        else if (st == ShapeType.Purple)
        {
            animName = "PURPLE";
        }

        Spine.Unity.SkeletonGraphic sGraphic = lollipop.GetComponent<Spine.Unity.SkeletonGraphic>();
        sGraphic.AnimationState.AddAnimation(0, animName, false, 1);
        LeanTween.move(lollipop.GetComponent<RectTransform>(), target2d, 1f).setEaseOutCubic();
        Destroy(lollipop, Constants.AbilityLollipopAnimationDuration);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.useRainbowLollipop, 1.6f);

        List<Vector2> positions = new List<Vector2>();
        // Checks every occupied cell and removes all non-booster tiles of the tapped tile's color
        // at 1.8 s.
        for (int r = 0; r < Constants.Rows; r++)
        {
            for (int c = 0; c < Constants.Columns; c++)
            {
                if (SingletonBehaviour<GameManager>.instance.Shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied)
                {
                    IShape currentShape = SingletonBehaviour<GameManager>.instance.Shapes.GetShape(r, c).GetComponent<IShape>();
                    if (!currentShape.IsBooster && currentShape.Type == st)
                    {
                        SingletonBehaviour<GameManager>.instance.Shapes.DestroyShape(r, c, 1.8f, 0f, false);
                        positions.Add(new Vector2(r, c));
                    }
                }
            }
        }
        SingletonBehaviour<GameManager>.instance.ChangePositionDelay = Constants.AbilityLollipopAnimationDuration;
        DecreaseAbilityCount(AbilityType.DestroyAType);
        return positions;
    }

    /// <summary>
    /// Uses the ability color select animation.
    /// </summary>
    /// <param name="index">Index of the selected color.</param>
    private IEnumerator _UseChangeColor(int row, int column, int index)
    {
        // Hides the picker and cancels the selection before the animation starts.
        ButtonAbilityColorSelectClose();
        Vector3 viewport_position = Camera.main.WorldToViewportPoint(Constants.GetBoardPosition(row, column));
        Vector2 target2d = new Vector2(viewport_position.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
                                       viewport_position.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);

        // index is compared to ShapeType values, and Yellow or any unmatched index uses "Yellow".
        // Unlike the lollipop, Red keeps "Red".
        string animName = "Yellow";
        if (index == (int)ShapeType.Blue)
            animName = "Blue";
        else if (index == (int)ShapeType.Green)
            animName = "Green";
        else if (index == (int)ShapeType.Orange)
            animName = "Orange";
        else if (index == (int)ShapeType.Red)
            animName = "Red";
        else if (index == (int)ShapeType.Purple)
            animName = "Purple";

        GameObject topping = Instantiate(abilityAnimationPrefabs[4], canvasRect, false);
        topping.transform.position = abilityBoxImages[4].transform.position;
        Spine.Unity.SkeletonGraphic sGraphic = topping.GetComponent<Spine.Unity.SkeletonGraphic>();
        sGraphic.AnimationState.SetAnimation(0, animName, false);

        // The topping lands 50 units up and right of the cell's canvas point.
        LeanTween.move(topping.GetComponent<RectTransform>(), new Vector2(target2d.x + 50f, target2d.y + 50f), 1f).setEaseOutCubic();
        Destroy(topping, Constants.AbilityToppingAnimationDuration);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.useTopping, 1.2f);

        SingletonBehaviour<GameManager>.instance.ChangePositionDelay = Constants.AbilityLollipopAnimationDuration;
        // The use is spent as soon as a color is picked, before the wait.
        DecreaseAbilityCount(AbilityType.ChangeColor);

        // The swap happens 0.2 s before the topping animation ends, on the cell chosen for this use.
        yield return new WaitForSeconds(Constants.AbilityToppingAnimationDuration - 0.2f);
        // Destroys the tile immediately, creates a shape from index in the same cell, then calls
        // ReArrangeBoard with an empty cleared list.
        SingletonBehaviour<GameManager>.instance.Shapes.DestroyShape(row, column, 0f, 0f, false);
        SingletonBehaviour<GameManager>.instance.CreateShape(row, column, index);
        SingletonBehaviour<GameManager>.instance.ReArrangeBoard(new List<Vector2>(), false, 0);
    }
}
