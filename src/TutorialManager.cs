/*
 * Runs the in-level tutorials of a block-popping board game. On Start it reads the active level,
 * and if that level's opening tutorial has not been seen, it dims the scene with two overlay
 * prefabs and shows a message box. It also lifts chosen board blocks or one ability button above
 * the overlay and, when the player must tap, places a hand pointer. A tutorial ends through
 * ObjectiveCompleted, which ButtonContinue or outside code calls with a tutorial number; it
 * records the number in UserSettings, hides the overlay and message, and for some numbers starts
 * the next step: 1 leads to 2, 3/5/7 to the booster step 4/6/8, and each odd power-up number 11–19
 * to the even one after it. The fields overlaySprite, overlayUI and hand carry state between these
 * steps, so a later step acts on whatever an earlier one left there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Other code reaches this component through SingletonBehaviour&lt;TutorialManager&gt;.instance,
/// the same way this class reaches GameController, UserSettings, GameManager and SoundController.
/// </summary>
public class TutorialManager : SingletonBehaviour<TutorialManager>
{


    [SerializeField]
    private RectTransform canvasRT, topBar, bottomBar, girlRibbon, abilityButtonsParent;
    [SerializeField]
    private RectTransform[] abilityButtons;
    [SerializeField]
    private GameObject tutorialOverlaySpritePrefab, tutorialOverlayUIPrefab, tutorialMessageBox, continueButton, quitScreen;
    [SerializeField]
    private Text tutorialMessageText;
    [SerializeField]
    private RectTransform tutorialMessageTextRT, requirementsRT;
    [SerializeField]
    private GameObject handPrefab, arrow;
    /// <summary>
    /// The overlay and hand instances currently on screen. Each step that creates new ones
    /// overwrites these fields, and ObjectiveCompleted only deactivates the overlays, so _Tutorial2
    /// can turn them back on.
    /// </summary>
    private GameObject  overlaySprite, overlayUI, hand;

    /// <summary>
    /// Indexed directly by tutorial number, so slot 0 is unused. It blocks a second completion of
    /// the same tutorial within this scene.
    /// </summary>
    private bool[] isCompleted;
    /// <summary>
    /// The keys are the tutorial numbers 1 to 31 and must stay contiguous from 1. Start sizes
    /// isCompleted as Count + 1, so a key above Count would index past the end of that array.
    /// </summary>
    private Dictionary<int, string> tutorialMessages = new Dictionary<int, string>
    {
        { 1, "Tap on 2 or more adjacent cubes of the same color to pop them!" },
        { 2, "Blast the required cubes to reach the goal and complete the levels!" },
        { 3, "Tap on these 5 purple blocks" },
        { 4, "Good job! Now, tap on the booster to blast the entire row or column!" },
        { 5, "Tap the blocks to create the \"Cola\" booster" },
        { 6, "Well done! Pop the Cola bottle to blast the blocks around it!" },
        { 7, "9 connected blocks of the same color create the spiral candy booster" },
        { 8, "Excellent! Now, pop the Spiral Candy to blast all orange cubes!" },
        { 9, "Combine two boosters and create the Super Booster. Let's try!" },
        { 10, "Let's bring the Cupcake to the bottom!" },
        { 11, "You can use the Bubble Gum to get rid of one single block" },
        { 12, "Let's try!" },
        { 13, "Gummy Bear feasts himself on an entire row" },
        { 14, "Use Gummy Bear to see the row disappearing into his mouth!" },
        { 15, "Candy Cane blasts the entire column of blocks in the blink of an eye" },
        { 16, "Try and see how Candy Cane makes things a lot easier!" },
        { 17, "Rainbow Lollipop removes all blocks of a certain color" },
        { 18, "Let's use Rainbow Lollipop to blast the color you’ve picked from the board!" },
        { 19, "Candy Dye can magically change the color of a certain cube" },
        { 20, "Try and see how it works!" },
        { 21, "Destroy the Cracker by blasting any block around it!" },
        { 22, "Destroy the Macaron by blasting any block around it!" },
        { 23, "Crack the Cage by blasting any block around it!" },
        { 24, "Unwrap the Wrapped Candy by blasting any block around it! You can pop the Unwrapped Candy now!" },
        { 25, "Destroy the Colored Macaron by blasting the same colored block around it!" },
        { 26, "Collect the Bubble by blasting the block under it!" },
        { 27, "Complete all colors on the Color Mill to destroy it!" },
        { 28, "Spreading Gum will grow unless you destroy at least one of them!" },
        { 29, "Destroy the Surprise Box by blasting the same colored block around it. Let's get the surprise!" },
        { 30, "Rooster Lollipop can only be destroyed by a booster!" },
        { 31, "Remove all the toppings by blasting any block around the Macaron one-by-one! You can pop the Macaron now!" }
    };
    /// <summary>
    /// Board cells to lift above the overlay, keyed by tutorial number. Each x is passed as the
    /// first argument and each y as the second to both Constants.GetBoardPosition and
    /// Shapes.GetShape, after casting to int. Tutorials without an entry, such as 2, 4 or 11, must
    /// never reach _HighlightBlocksTutorial or PowerUpTutorialPart2, because the dictionary lookup
    /// would throw.
    /// </summary>
    private Dictionary<int, Vector2[]> blockLists = new Dictionary<int, Vector2[]>
    {
        { 1, new Vector2[] { new Vector2(2f, 4f), new Vector2(3f, 4f) } },
        { 3, new Vector2[] { new Vector2(3f, 3f), new Vector2(3f, 4f), new Vector2(4f, 3f), new Vector2(4f, 4f), new Vector2(5f, 3f) } },
        { 5, new Vector2[] { new Vector2(3f, 3f), new Vector2(3f, 4f), new Vector2(3f, 5f), new Vector2(4f, 3f), new Vector2(4f, 4f), new Vector2(4f, 5f), new Vector2(5f, 4f) } },
        { 7, new Vector2[] { new Vector2(3f, 3f), new Vector2(3f, 4f), new Vector2(3f, 5f), new Vector2(4f, 3f), new Vector2(4f, 4f), new Vector2(4f, 5f), new Vector2(5f, 3f), new Vector2(5f, 4f), new Vector2(5f, 5f) } },
        { 9, new Vector2[] { new Vector2(4f, 3f), new Vector2(4f, 4f) } },
        { 10, new Vector2[] { new Vector2(8f, 4f) } },
        { 12, new Vector2[] { new Vector2(2f, 5f) } },
        { 14, new Vector2[] { new Vector2(1f, 3f) } },
        { 16, new Vector2[] { new Vector2(2f, 3f) } },
        { 18, new Vector2[] { new Vector2(1f, 6f) } },
        { 20, new Vector2[] { new Vector2(1f, 5f) } },
        { 21, new Vector2[] { new Vector2(3f, 3f) } },
        { 22, new Vector2[] { new Vector2(6f, 3f) } },
        { 23, new Vector2[] { new Vector2(5f, 4f) } },
        { 24, new Vector2[] { new Vector2(4f, 4f) } },
        { 25, new Vector2[] { new Vector2(4f, 2f) } },
        { 26, new Vector2[] { new Vector2(4f, 4f) } },
        { 27, new Vector2[] { new Vector2(4f, 2f) } },
        { 28, new Vector2[] { new Vector2(2f, 4f) } },
        { 29, new Vector2[] { new Vector2(7f, 1f) } },
        { 30, new Vector2[] { new Vector2(4f, 3f) } },
        { 31, new Vector2[] { new Vector2(5f, 2f) } }
    };

    /// <summary>
    /// Each listed level can start at most one tutorial. The follow-up steps (2, 4, 6, 8 and the
    /// even power-up numbers) never appear here; ObjectiveCompleted reaches them by chaining.
    /// Levels not listed show no tutorial.
    /// </summary>
    void Start()
    {
        // With 31 messages the array has 32 slots, so numbers 1 to 31 index it directly.
        isCompleted = new bool[tutorialMessages.Count + 1];
        switch (SingletonBehaviour<GameController>.instance.ActiveLevel)
        {
            case 1:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(1))
                {
                    // Levels 1–5 start a tutorial without a continue button. The player has to tap
                    // the raised blocks, which the hand points at.
                    StartCoroutine(_HighlightBlocksTutorial(1, false));
                }
                break;
            case 2:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(3))
                {
                    StartCoroutine(_HighlightBlocksTutorial(3, false));
                }
                break;
            case 3:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(5))
                {
                    StartCoroutine(_HighlightBlocksTutorial(5, false));
                }
                break;
            case 4:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(7))
                {
                    StartCoroutine(_HighlightBlocksTutorial(7, false));
                }
                break;
            case 5:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(9))
                {
                    StartCoroutine(_HighlightBlocksTutorial(9, false));
                }
                break;
            case 6:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(10))
                {
                    // Tutorial 10 uses the continue button instead of a hand. It can only end
                    // through the button's "Cupcake" case, and ObjectiveCompleted chains nothing
                    // after it.
                    StartCoroutine(_HighlightBlocksTutorial(10, true));
                }
                break;
            case 10:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(21))
                {
                    StartCoroutine(_HighlightBlocksTutorial(21, true)); 
                }
                break;
            case 11:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(11))
                {
                    // The power-up tutorials run synchronously, without the 2-second delay of
                    // _HighlightBlocksTutorial, and they lift an ability button rather than
                    // blocks.
                    PowerUpTutorialPart1(11);
                }
                break;
            case 14:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(13))
                {
                    PowerUpTutorialPart1(13);
                }
                break;
            case 19:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(22))
                {
                    StartCoroutine(_HighlightBlocksTutorial(22, true));
                }
                break;
            case 21:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(15))
                {
                    PowerUpTutorialPart1(15);
                }
                break;
            case 25:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(17))
                {
                    PowerUpTutorialPart1(17);
                }
                break;
            case 27:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(23))
                {
                    StartCoroutine(_HighlightBlocksTutorial(23, true));
                }
                break;
            case 30:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(19))
                {
                    PowerUpTutorialPart1(19);
                }
                break;
            case 33:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(24))
                {
                    StartCoroutine(_HighlightBlocksTutorial(24, true));
                }
                break;
            case 51:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(25))
                {
                    StartCoroutine(_HighlightBlocksTutorial(25, true));
                }
                break;
            case 63:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(26))
                {
                    StartCoroutine(_HighlightBlocksTutorial(26, true));
                }
                break;
            case 72:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(27))
                {
                    StartCoroutine(_HighlightBlocksTutorial(27, true));
                }
                break;
            case 95:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(28))
                {
                    StartCoroutine(_HighlightBlocksTutorial(28, true));
                }
                break;
            // Tutorial numbers do not follow level order here: level 108 shows 31, while 114 and
            // 129 show 29 and 30.
            case 108:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(31))
                {
                    StartCoroutine(_HighlightBlocksTutorial(31, true));
                }
                break;
            case 114:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(29))
                {
                    StartCoroutine(_HighlightBlocksTutorial(29, true));
                }
                break;
            case 129:
                if (!SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(30))
                {
                    StartCoroutine(_HighlightBlocksTutorial(30, true));
                }
                break;
        }
    }
    /// <summary>
    /// Creates the overlays, waits, lifts every block listed for messageNo, then lays out the
    /// message box in one of two ways. With contButtonActive false, the player moves on by tapping
    /// the highlighted blocks, which outside code must report through ObjectiveCompleted.
    /// </summary>
    private IEnumerator _HighlightBlocksTutorial(int messageNo, bool contButtonActive)
    {
        overlaySprite = Instantiate(tutorialOverlaySpritePrefab);
        // The UI overlay is parented under the canvas with worldPositionStays false, so it takes
        // its layout from the prefab relative to the canvas.
        overlayUI = Instantiate(tutorialOverlayUIPrefab, canvasRT, false);
        girlRibbon.SetParent(canvasRT);
        // Raises the ribbon above the freshly added overlay in the canvas. ObjectiveCompleted
        // later moves it back to sibling index 5.
        girlRibbon.SetAsLastSibling();
        // The lookup runs before the wait, so a number without blocks throws here, after both
        // overlays already exist.
        var blockPositions = blockLists[messageNo];
        // For 2 seconds only the overlay is visible; the blocks are lifted and the message appears
        // afterwards.
        yield return new WaitForSeconds(2f);
        foreach (var pos in blockPositions)
        {
            var boardPosition = Constants.GetBoardPosition((int)pos.x, (int)pos.y);
            // Keeps the block's board x and y but sets z to -8. The hand uses -9, one step further
            // along the same axis.
            SingletonBehaviour<GameManager>.instance.Shapes.GetShape((int)pos.x, (int)pos.y).transform.position = new Vector3(boardPosition.x, boardPosition.y, -8f);
        }
        if (contButtonActive)
        {
            continueButton.SetActive(true);
            // With a continue button the text sits higher (y 80) in a shorter box (150) to leave
            // room for the button. Without one, the text sits at y 30 in a box of height 200.
            tutorialMessageText.transform.localPosition = new Vector3(0f, 80f, 0f);
            tutorialMessageTextRT.sizeDelta = new Vector2(tutorialMessageTextRT.sizeDelta.x, 150f);
            
        }
        else
        {
            continueButton.SetActive(false);
            // Needs at least one listed cell, because the hand points at element 0 of the list.
            var firstblock = Constants.GetBoardPosition((int) blockPositions[0].x, (int) blockPositions[0].y);
            // The hand is offset from the first listed block's centre by (+0.22, -1.6) so that its
            // fingertip lands on that block. The same offset is used for the booster in
            // _TutorialBooster and for the button in PowerUpTutorialPart2.
            hand = Instantiate(handPrefab, new Vector3(firstblock.x + .22f, firstblock.y - 1.6f, -9f), Quaternion.identity);
            tutorialMessageText.transform.localPosition = new Vector3(0f, 30f, 0f);
            tutorialMessageTextRT.sizeDelta = new Vector2(tutorialMessageTextRT.sizeDelta.x, 200f);
           
        }
        tutorialMessageBox.SetActive(true);
        // uGUI draws later siblings on top. Raising the box and then the quit screen keeps the
        // quit screen above the tutorial message.
        tutorialMessageBox.transform.SetAsLastSibling();
        quitScreen.transform.SetAsLastSibling();
        tutorialMessageText.text = tutorialMessages[messageNo];
        
    }
    /// <summary>
    /// Shows an intro message for power-up tutorials 11, 13, 15, 17 and 19. It lifts no blocks and
    /// creates no hand, so the player moves on only with the continue button. ButtonContinue maps
    /// that text back to the odd number, and ObjectiveCompleted then calls PowerUpTutorialPart2
    /// with the next even number.
    /// </summary>
    private void PowerUpTutorialPart1(int messageNo)
    {
        overlaySprite = Instantiate(tutorialOverlaySpritePrefab);
        overlayUI = Instantiate(tutorialOverlayUIPrefab, canvasRT, false);
        girlRibbon.SetParent(canvasRT);
        girlRibbon.SetAsLastSibling();
        tutorialMessageBox.SetActive(true);
        continueButton.SetActive(true);
        tutorialMessageText.transform.localPosition = new Vector3(0f, 80f, 0f);
        tutorialMessageTextRT.sizeDelta = new Vector2(tutorialMessageTextRT.sizeDelta.x, 150f);
        tutorialMessageBox.transform.SetAsLastSibling();
        quitScreen.transform.SetAsLastSibling();
        // Screen.height is an int, so this is integer division. A 1920-pixel-high screen puts the
        // box at y 240. Part 2 uses half the height instead.
        tutorialMessageBox.transform.position = new Vector3(tutorialMessageBox.transform.position.x, Screen.height / 8, 0f);
        tutorialMessageText.text = tutorialMessages[messageNo];
        // Maps the odd message number to the button index. For 11, (11 + 1) / 2 - 6 = 0; for 15,
        // 16 / 2 - 6 = 2; for 19, 20 / 2 - 6 = 4.
        abilityButtons[(messageNo + 1) / 2 - 6].SetParent(canvasRT);
        abilityButtons[(messageNo + 1) / 2 - 6].SetAsLastSibling();

    }
    /// <summary>
    /// The second half of a power-up tutorial, for even numbers 12 to 20. It lifts the target block
    /// from blockLists and points the hand at the ability button that Part 1 raised. The player
    /// ends it by using the power-up, which outside code reports through ObjectiveCompleted.
    /// </summary>
    private void PowerUpTutorialPart2(int messageNo)
    {
        // New overlay instances replace the field values. The Part 1 overlays were only
        // deactivated by ObjectiveCompleted.
        overlaySprite = Instantiate(tutorialOverlaySpritePrefab);
        overlayUI = Instantiate(tutorialOverlayUIPrefab, canvasRT, false);
        girlRibbon.SetParent(canvasRT);
        girlRibbon.SetAsLastSibling();
        var blockPositions = blockLists[messageNo];
        foreach (var pos in blockPositions)
        {
            var boardPosition = Constants.GetBoardPosition((int)pos.x, (int)pos.y);
            SingletonBehaviour<GameManager>.instance.Shapes.GetShape((int)pos.x, (int)pos.y).transform.position = new Vector3(boardPosition.x, boardPosition.y, -8f);
        }
        continueButton.SetActive(false);
        // For even numbers, messageNo / 2 - 6 picks the same button as Part 1 did for messageNo -
        // 1. For example, 12 gives 0 and 20 gives 4.
        var buttonPos = abilityButtons[messageNo / 2 - 6].transform.position;
        // Uses the button's world position with the same hand offset used for blocks.
        hand = Instantiate(handPrefab, new Vector3(buttonPos.x + .22f, buttonPos.y - 1.6f, -9f), Quaternion.identity);
        tutorialMessageBox.SetActive(true);
        tutorialMessageBox.transform.SetAsLastSibling();
        quitScreen.transform.SetAsLastSibling();
        tutorialMessageBox.transform.position = new Vector3(tutorialMessageBox.transform.position.x, Screen.height / 2, 0f);
        tutorialMessageText.text = tutorialMessages[messageNo];
        tutorialMessageText.transform.localPosition = new Vector3(0f, 30f, 0f);
        tutorialMessageTextRT.sizeDelta = new Vector2(tutorialMessageTextRT.sizeDelta.x, 200f);
        abilityButtons[messageNo / 2 - 6].SetParent(canvasRT);
        abilityButtons[messageNo / 2 - 6].SetAsLastSibling();

    }

    /// <summary>
    /// num must be 0 to 31, or the isCompleted index throws. The call does nothing if this number
    /// has already been completed in this scene or is already marked seen in UserSettings.
    /// Otherwise it marks both, tears down the current step's visuals and, for certain numbers,
    /// starts the next step.
    /// </summary>
    public void ObjectiveCompleted(int num)
    {
        if (!isCompleted[num] && !SingletonBehaviour<UserSettings>.instance.IsTutorialSeen(num))
        {
            isCompleted[num] = true;
            SingletonBehaviour<UserSettings>.instance.SetTutorialSeen(num);
            // Unity's bool conversion is false for a null or destroyed object. These checks let
            // the call run even when no overlay was created for this number.
            if (overlaySprite)
            {
                overlaySprite.SetActive(false);
            }
            if (overlayUI)
            {
                overlayUI.SetActive(false);
            }
            tutorialMessageBox.SetActive(false);
            arrow.SetActive(false);
            // Puts the ribbon at sibling index 5 under its current parent, so it no longer sits on
            // top of the canvas.
            girlRibbon.SetSiblingIndex(5);
            if (num == 1)
            {
                // The coroutine does not use the hand, so destroying the hand right after starting
                // it is fine.
                StartCoroutine(_Tutorial2());
                Destroy(hand);
            }
            else if (num == 2)
            {
                // After tutorial 2 the arrow object is gone for the rest of this scene.
                Destroy(arrow);
            }
            else if (num == 3)
            {
                // After 3 (or 5, or 7), the blocks the player popped turn into a booster, and
                // _TutorialBooster points the hand at it for step 4 (or 6, or 8). The hand stays
                // alive for that step.
                StartCoroutine(_TutorialBooster(4));
            }
            else if (num == 5)
            {
                StartCoroutine(_TutorialBooster(6));

            }
            else if (num == 7)
            {
                StartCoroutine(_TutorialBooster(8));
            }
            else if (num == 4 || num == 6 || num == 8 || num == 9)
            {
                // These steps created or reused the hand, and nothing follows them.
                Destroy(hand);
            }
            else if (num == 11 || num == 13 || num == 15 || num == 17 || num == 19)
            {
                // Moves from the intro to the hands-on half. For example, 13 leads to 14, which
                // uses button index 1.
                PowerUpTutorialPart2(num + 1);
            }
            else if (num == 12)
            {
                // Returns the lifted button to its row. The sibling index given to each button
                // equals its array index: 0 first, then 1, 2 and 3, with 4 last. This keeps the
                // row in abilityButtons order.
                abilityButtons[0].SetParent(abilityButtonsParent);
                abilityButtons[0].SetAsFirstSibling();
                Destroy(hand);
            }
            else if (num == 14)
            {
                abilityButtons[1].SetParent(abilityButtonsParent);
                abilityButtons[1].SetSiblingIndex(1);
                Destroy(hand);
            }
            else if (num == 16)
            {
                abilityButtons[2].SetParent(abilityButtonsParent);
                abilityButtons[2].SetSiblingIndex(2);
                Destroy(hand);
            }
            else if (num == 18)
            {
                abilityButtons[3].SetParent(abilityButtonsParent);
                abilityButtons[3].SetSiblingIndex(3);
                Destroy(hand);
            }
            else if (num == 20)
            {
                abilityButtons[4].SetParent(abilityButtonsParent);
                abilityButtons[4].SetAsLastSibling();
                Destroy(hand);
            }
        }
    }
    /// <summary>
    /// Starts tutorial 2 once the blocks popped in tutorial 1 have cleared. It reuses the overlays
    /// ObjectiveCompleted just deactivated rather than creating new ones, so they must still exist.
    /// </summary>
    private IEnumerator _Tutorial2()
    {
        // Waits for the pop and fall animations, so the message appears over a settled board.
        yield return new WaitForSeconds(Constants.BlockDestroyDuration + Constants.ChangePositionDropAnimationDuration);
        overlaySprite.SetActive(true);
        overlayUI.SetActive(true);
        // Moves the UI overlay under the requirements panel as its first child. The panel's other
        // children are then drawn above the dimming, leaving the goals visible. SetParent keeps
        // the overlay's world position by default.
        overlayUI.transform.SetParent(requirementsRT);
        overlayUI.transform.SetAsFirstSibling();
        tutorialMessageBox.SetActive(true);
        continueButton.SetActive(true);
        tutorialMessageText.text = tutorialMessages[2];
        tutorialMessageText.transform.localPosition = new Vector3(0f, 80f, 0f);
        tutorialMessageTextRT.sizeDelta = new Vector2(tutorialMessageTextRT.sizeDelta.x, 150f);
        // The arrow stays up until tutorial 2 completes; ObjectiveCompleted then hides it and
        // destroys it.
        arrow.SetActive(true);
    }
    private IEnumerator _TutorialBooster(int tutNo)
    {
        // hand must already exist. Only _HighlightBlocksTutorial with contButtonActive false
        // creates it, and that is how tutorials 3, 5 and 7 are started, so this chain runs only
        // after those.
        hand.SetActive(false); 
        // Waits for the pop and the drop animation to finish, and below for the bomb
        // animation as well. The created booster has to be on the board before it is looked up.
        yield return new WaitForSeconds(Constants.BlockDestroyDuration + Constants.ChangePositionDropAnimationDuration);      
        // Fresh overlay instances, because ObjectiveCompleted deactivated the previous step's
        // ones.
        overlaySprite = Instantiate(tutorialOverlaySpritePrefab);
        overlayUI = Instantiate(tutorialOverlayUIPrefab, canvasRT, false);
        girlRibbon.SetParent(canvasRT);
        girlRibbon.SetAsLastSibling();
        yield return new WaitForSeconds(Constants.BombAnimationDuration);
        // Takes whichever active Booster Unity finds first. If none exists, booster is null and
        // the next line throws.
        var booster = FindObjectOfType<Booster>();
        // Row and Column go in the same argument order as x and y do for blockLists cells.
        var boardPosition = Constants.GetBoardPosition(booster.Row, booster.Column);
        booster.transform.position = new Vector3(boardPosition.x, boardPosition.y, -8f);
        // The same hand offset as for blocks, now applied to the booster's cell. The hand
        // reappears there.
        hand.transform.position = new Vector3(boardPosition.x + .22f, boardPosition.y - 1.6f, -9f);
        hand.SetActive(true);
        tutorialMessageBox.SetActive(true);
        continueButton.SetActive(false);
        tutorialMessageBox.transform.SetAsLastSibling();
        quitScreen.transform.SetAsLastSibling();
        tutorialMessageText.text = tutorialMessages[tutNo];
        tutorialMessageText.transform.localPosition = new Vector3(0f, 30f, 0f);
        tutorialMessageTextRT.sizeDelta = new Vector2(tutorialMessageTextRT.sizeDelta.x, 200f);
    }
    /// <summary>
    /// The continue button works out which tutorial is showing by comparing the displayed text with
    /// these literals. Each case must match its tutorialMessages entry character for character. If
    /// they differ, nothing is completed and only the click sound plays.
    /// </summary>
    public void ButtonContinue()
    {
        // Only messages shown together with the continue button have a case here. Hand-driven
        // messages such as 1, 3 or 12 are ended by outside calls to ObjectiveCompleted.
        var tutText = tutorialMessageText.text;
    
        switch (tutText)
        {
            // Tutorial 2 is reached only through _Tutorial2, after tutorial 1 completes.
            case "Blast the required cubes to reach the goal and complete the levels!": 
                ObjectiveCompleted(2);
                break;
            case "Let's bring the Cupcake to the bottom!":
                ObjectiveCompleted(10);
                break;
            case "You can use the Bubble Gum to get rid of one single block":
                ObjectiveCompleted(11);
                break;
            case "Gummy Bear feasts himself on an entire row":
                ObjectiveCompleted(13);
                break;
            case "Candy Cane blasts the entire column of blocks in the blink of an eye":
                ObjectiveCompleted(15);
                break;
            case "Rainbow Lollipop removes all blocks of a certain color":
                ObjectiveCompleted(17);
                break;
            case "Candy Dye can magically change the color of a certain cube":
                ObjectiveCompleted(19);
                break;
            case "Destroy the Cracker by blasting any block around it!":
                ObjectiveCompleted(21);
                break;
            case "Destroy the Macaron by blasting any block around it!":
                ObjectiveCompleted(22);
                break;
            case "Crack the Cage by blasting any block around it!":
                ObjectiveCompleted(23);
                break;
            case "Unwrap the Wrapped Candy by blasting any block around it! You can pop the Unwrapped Candy now!":
                ObjectiveCompleted(24);
                break;
            case "Destroy the Colored Macaron by blasting the same colored block around it!":
                ObjectiveCompleted(25);
                break;
            case "Collect the Bubble by blasting the block under it!":
                ObjectiveCompleted(26);
                break;
            case "Complete all colors on the Color Mill to destroy it!":
                ObjectiveCompleted(27);
                break;
            case "Spreading Gum will grow unless you destroy at least one of them!":
                ObjectiveCompleted(28);
                break;
            case "Destroy the Surprise Box by blasting the same colored block around it. Let's get the surprise!":
                ObjectiveCompleted(29);
                break;
            case "Rooster Lollipop can only be destroyed by a booster!":
                ObjectiveCompleted(30);
                break;
            case "Remove all the toppings by blasting any block around the Macaron one-by-one! You can pop the Macaron now!":
                ObjectiveCompleted(31);
                break;
        }
        // The click sound plays on every press, after any matching ObjectiveCompleted call has
        // run.
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.buttonClick, 0f);
    }


}
