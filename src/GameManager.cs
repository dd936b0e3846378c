/*
 * Runs one level of a tap-to-clear block puzzle. A tap picked up in Update starts CheckHit, which
 * does one of three things: it fires an active ability, fires a booster (alone or as a combo with
 * adjacent boosters), or destroys a connected same-colored group. ReArrangeBoard then drops
 * blocks, refills the board, adds score and recomputes matches. FindAllMatches rebuilds the
 * allMatches and allBoosterMatches groups that the next tap reads, and starts a Shuffle when no
 * colored group exists. The shared gameState gates input, and moves are spent through
 * DecreaseMoves. LevelSuccess turns leftover moves into boosters and saves stars, progress and
 * high score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameManager : SingletonBehaviour<GameManager>
{
    [SerializeField]
    private Text movesText;
    [SerializeField]
    private GameObject remainingMovesAnimPrefab;
    [SerializeField]
    private GameObject levelCompleteAnim;
    [SerializeField]
    private SkeletonGraphic girlSkeletonIdleHappyAnim;
    [SerializeField]
    private SkeletonGraphic girlSkeletonSadAnim;
    [SerializeField]
    private Text pointAnimText;

    /// <summary>
    /// Maps block type codes to prefabs loaded in LoadBlockPrefabs. ReArrangeBoard indexes it with
    /// codes from instantiateList and instantiateToyList without checking, so those codes must be
    /// keys here. CreateShape checks the key and skips unknown codes.
    /// </summary>
    private Dictionary<int, GameObject> blockPrefabs;

    public GameObject RemainingMovesAnimPrefab
    {
        get
        {
            return remainingMovesAnimPrefab;
        }
    }

    public ShapesArray Shapes
    { get
        {
            return shapes;
        }
    }

    public GameState GameState
    { get
        {
            return gameState;
        }
    }

    public float DestroyDelay
    {
        get
        {
            return destroyDelay;
        }
        set
        {
            destroyDelay = value;
        }
    }

    public float ChangePositionDelay
    {
        get
        {
            return changePositionDelay;
        }
        set
        {
            changePositionDelay = value;
        }
    }

    public bool InstantiateNewToy
    {
        get
        {
            return instantiateNewToy;
        }
        set
        {
            instantiateNewToy = value;
        }
    }

    /// <summary>
    /// Set to a new Guid each time DestroyMatches runs. The booster and ability paths in CheckHit
    /// leave it unchanged.
    /// </summary>
    public Guid DestroyWaveID
    {
        get
        {
            return destroyWaveID;
        }
    }

    /// <summary>
    /// World position of the last tapped block, or of the booster being fired in
    /// PlaceSuccessBoosters. PointAnimation places the score popup here.
    /// </summary>
    public Vector2 HitPosition
    {
        get
        {
            return hitPosition;
        }
        set
        {
            hitPosition = value;
        }
    }
    /// <summary>
    /// DecreaseMoves waits until this list is empty before it may call GameOver. This class only
    /// creates the list and reads its count.
    /// </summary>
    public List<GameObject> ObjectsCheckingForToy
    {
        get
        {
            return objectsCheckingForToy;
        }
    }

    //--------------------------
    private ShapesArray shapes;
    /// <summary>
    /// ObscuredInt is the anti-cheat library's encoded integer. Arithmetic, comparison and string
    /// concatenation on score and movesLeft go through its conversions.
    /// </summary>
    private ObscuredInt score;
    private ObscuredInt movesLeft;
    private GameState gameState;
    private GameObject hitGo;
    /// <summary>
    /// Each group holds cells as Vector2 with x = row and y = column. A group is two or more
    /// orthogonally connected, uncaged, same-colored plain blocks. FindBlockMatches rebuilds it and
    /// CheckHit searches it for the tapped cell.
    /// </summary>
    private List<List<Vector2>> allMatches;
    /// <summary>
    /// Groups of two or more orthogonally adjacent boosters of any booster type, rebuilt by
    /// FindBoosterMatches. CheckHit fires a whole group as a combo when the tapped booster is in
    /// one.
    /// </summary>
    private List<List<Vector2>> allBoosterMatches;
    /// <summary>
    /// Set per tap in CheckHit and writable through the public properties. Shuffle and
    /// PlaceSuccessBoosters wait changePositionDelay plus the drop duration, so their start depends
    /// on the most recent value.
    /// </summary>
    private float destroyDelay;
    private float changePositionDelay;
    /// <summary>
    /// When true, the next refilled cell in ReArrangeBoard gets the first code in
    /// instantiateToyList instead of a random block. The flag is cleared after that one use.
    /// </summary>
    private bool instantiateNewToy;
    /// <summary>
    /// Codes that refill empty cells at random. Toy codes are moved out of it into
    /// instantiateToyList in Start.
    /// </summary>
    private List<int> instantiateList;
    /// <summary>
    /// Toy codes (40 to 47) from the level's list. Each is spawned once, in list order, whenever
    /// instantiateNewToy is set.
    /// </summary>
    private List<int> instantiateToyList;
    private Guid destroyWaveID;
    private float startTime;
    private Vector2 hitPosition;
    private List<GameObject> objectsCheckingForToy;

    /// <summary>
    /// Order matters: blockPrefabs and the shapes array must exist before FindAllMatches scans the
    /// board. ReadLevelInfo supplies movesLeft through its out parameter before the counter text is
    /// set.
    /// </summary>
    private void Start()
    {
        LoadBlockPrefabs();
        shapes = new ShapesArray();

        SingletonBehaviour<LevelManager>.instance.ReadLevelInfo(out movesLeft);
        movesText.text = movesLeft + string.Empty;
        objectsCheckingForToy = new List<GameObject>();
        // The six default colors, used as the refill pool only when the level gives no
        // NewBlockTypesList.
        instantiateList = new List<int>() { (int)ShapeType.Blue, (int)ShapeType.Green, (int)ShapeType.Orange, (int)ShapeType.Purple,(int)ShapeType.Red,(int)ShapeType.Yellow };
        instantiateToyList = new List<int>();
        if (SingletonBehaviour<LevelManager>.instance.NewBlockTypesList != null)
        {
            instantiateList = SingletonBehaviour<LevelManager>.instance.NewBlockTypesList;
            for (int i = 0; i < instantiateList.Count; i++)
            {
                // Codes 40 through 47 count as toys. For example, a level list {0, 1, 42} leaves
                // instantiateToyList {42} and instantiateList {0, 1}. Removal happens in a second
                // loop so the first loop's indices don't shift while it iterates.
                if(instantiateList[i] >= 40 && instantiateList[i] < 48)
                {
                    instantiateToyList.Add(instantiateList[i]);
                }
            }
            for (int i = 0; i < instantiateToyList.Count; i++)
            {
                instantiateList.Remove(instantiateToyList[i]);
            }
        }
        // The first scan sets block and booster sprites for the starting board, and shuffles if no
        // colored group can be tapped.
        FindAllMatches();
        startTime = Time.time;
        // The event name is "Level_" plus the level number, matching the name GameOver sends with
        // LevelFail.
        AnalyticsEvent.LevelStart("Level_" + SingletonBehaviour<GameController>.instance.ActiveLevel, null);
    }

    private void Update()
    {
        // A press over any UI element is ignored, so button presses never also reach the board.
        if (IsPointerOverUIObject())
        {
            return;
        }
        // Only taps made while gameState is None are accepted. Setting Animating before CheckHit
        // starts blocks further taps until CheckHit returns the state to None.
        if (gameState == GameState.None && Input.GetMouseButtonDown(0))
        {
            // A raycast with a zero direction only tests the collider under the pointer. Colliders
            // tagged TutorialOverlay are skipped.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            //if we hit something
            if (hit.collider != null && hit.collider.tag != "TutorialOverlay")
            {
                gameState = GameState.Animating;
                hitGo = hit.collider.gameObject;
                StartCoroutine(CheckHit(hitGo));
            }
        }
    }

    /// <summary>
    /// Returns true when any raycaster known to the current EventSystem reports a hit at the mouse
    /// position.
    /// </summary>
    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    private void LoadBlockPrefabs()
    {
        blockPrefabs = new Dictionary<int, GameObject>();
        // Tries every code from 0 through 56 inclusive and adds only codes that BlockTypeNames
        // has. The resource path is "Prefabs/Blocks/" plus the name. When Resources.Load finds no
        // GameObject, the "as" cast yields null and null is stored.
        for (int i = 0; i <= 56; i++)
        {
            if (SingletonBehaviour<LevelManager>.instance.BlockTypeNames.ContainsKey(i))
            {
                GameObject prefab = Resources.Load("Prefabs/Blocks/" + SingletonBehaviour<LevelManager>.instance.BlockTypeNames[i]) as GameObject;
                blockPrefabs.Add(i, prefab);
            }
        }
    }

    /// <summary>
    /// The decrement and the counter text happen at once. The out-of-moves check waits waitTime
    /// plus BlockDestroyDuration, then waits until no LeanTween runs and no toy check is pending.
    /// That gives the last move's cascade a chance to reach LevelSuccess first.
    /// </summary>
    private IEnumerator DecreaseMoves(float waitTime)
    {
        movesLeft--;
        movesText.text = movesLeft + string.Empty;
        yield return new WaitForSeconds(waitTime + Constants.BlockDestroyDuration);
        if (movesLeft <= 0)
        {
            while (LeanTween.isTweening() || objectsCheckingForToy.Count > 0)
            {
                yield return new WaitForEndOfFrame();
            }
            // If LevelSuccess ran during the wait, gameState is Success and the loss is skipped.
            if (gameState != GameState.Success)
                GameOver();
        }
    }

    /// <summary>
    /// Handles one accepted tap while gameState is Animating. It reports the tutorial objective,
    /// then takes one path and sets destroyDelay, changePositionDelay and waitTime. After waitTime
    /// it grows cotton candy (not during ability use), changes color-changing blocks and recomputes
    /// matches when isChangeColor holds. Finally it waits for every tween before releasing input.
    /// </summary>
    private IEnumerator CheckHit(GameObject hitGo)
    {
        bool isChangeColor = true;
        float waitTime = 0;
        hitPosition = hitGo.transform.position;
        IShape shape = hitGo.GetComponent<IShape>();
        // Levels 2 to 4 report booster taps and plain taps under different ids. For example, on
        // level 3 a booster tap reports 6 and any other tap reports 5. Other levels report
        // nothing.
        switch (SingletonBehaviour<GameController>.instance.ActiveLevel)
        {
            case 1:
                SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(1);
                break;
            case 2:

                if (shape.IsBooster)
                    SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(4);
                else
                    SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(3);
                break;
            case 3:
                if (shape.IsBooster)
                    SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(6);
                else
                    SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(5);
                break;
            case 4:
                if (shape.IsBooster)
                    SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(8);
                else
                    SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(7);
                break;
            case 5:
                SingletonBehaviour<TutorialManager>.instance.ObjectiveCompleted(9);
                break;
        }

        // Ability timing is chained. changePositionDelay = rocket duration + BlockDestroyDuration,
        // and waitTime adds the drop duration on top. ReArrangeBoard gets false, so using an
        // ability spends no move.
        if (SingletonBehaviour<AbilityController>.instance.IsUsingAbility)
        {
            destroyDelay = Constants.RocketBoosterAnimationDuration;
            changePositionDelay = destroyDelay + Constants.BlockDestroyDuration;
            waitTime = changePositionDelay + Constants.ChangePositionDropAnimationDuration;
            List<Vector2> destroyList = SingletonBehaviour<AbilityController>.instance.UseAbility(shape);
            ReArrangeBoard(destroyList, false, waitTime);
        }
        else if (shape.IsBooster)
        {
            // Set true for booster and block taps. Only a tap on a lone block resets it to false.
            shapes.CreateNewCottonCandy = true;
            BoosterType type = hitGo.GetComponent<Booster>().BoostType;
            destroyDelay = Constants.BombAnimationDuration;
            List<Vector2> destroyList = new List<Vector2>();
            // destroyDelay starts at the bomb duration and is replaced for rockets. For
            // DestroyAType it is the sum of its two animation phases.
            if (type == BoosterType.HorizontalRocket || type == BoosterType.VerticalRocket)
            {
                destroyDelay = Constants.RocketBoosterAnimationDuration;
            }
            else if (type == BoosterType.DestroyAType)
            {
                destroyDelay = Constants.DestroyATypeAnimation1Duration + Constants.DestroyATypeAnimation2Duration;
            }
            Vector2 hitCell = new Vector2(shape.Row, shape.Column);
            bool isBoosterComboUsed = false;
            float destroyTime;
            // Groups are disjoint because the flood fill marks every visited booster, so at most
            // one group contains hitCell. UseMultiBooster's destroyTime replaces destroyDelay only
            // when positive.
            foreach (List<Vector2> list in allBoosterMatches)
            {
                if (list.Contains(hitCell))
                {
                    isBoosterComboUsed = true;
                    destroyList = SingletonBehaviour<BoosterController>.instance.UseMultiBooster(list, type, shape.Row, shape.Column, out destroyTime);
                    if (destroyTime > 0f)
                    {
                        destroyDelay = destroyTime;
                    }
                    GirlAnimate(true);
                    break;
                }
            }
            // A single booster fires only when no combo fired and its cell has no cage. The
            // ReArrangeBoard call below still passes true, so the tap spends a move even if
            // destroyList stayed empty.
            if (!isBoosterComboUsed && !SingletonBehaviour<GameManager>.instance.Shapes.HasCage(shape.Row, shape.Column))
            {
                destroyList = SingletonBehaviour<BoosterController>.instance.UseBooster(type, shape.Row, shape.Column);
                GirlAnimate(true);
            }
            // Boosters have no separate destroy phase before dropping: the drop starts at
            // destroyDelay.
            changePositionDelay = destroyDelay;
            waitTime = changePositionDelay + Constants.ChangePositionDropAnimationDuration;
            ReArrangeBoard(destroyList, true, waitTime);
        }
        else
        {
            shapes.CreateNewCottonCandy = true;

            Vector2 hitCell = new Vector2(shape.Row, shape.Column);
            bool isMatch = false;
            ShapeType hitType = shape.Type;
            // A Toy tap takes neither path. waitTime stays 0 and no move is spent, but colors
            // still change and matches are recomputed.
            if (hitType != ShapeType.Toy)
            {
                foreach (List<Vector2> list in allMatches)
                {

                    // Timing depends on group size. Groups over 4 wait for the booster-creation
                    // slide, and smaller ones wait BlockDestroyDuration. Sizes 2, 3 and 4 each
                    // play their own sound. For example, a group of 5 sets changePositionDelay to
                    // ChangePositionCreateBoosterAnimationDuration and plays no sound here.
                    if (list.Contains(hitCell))
                    {
                        destroyDelay = 0;
                        changePositionDelay = Constants.BlockDestroyDuration;
                        if (list.Count > 4)
                        {
                            changePositionDelay = Constants.ChangePositionCreateBoosterAnimationDuration;
                        }
                        else if (list.Count == 4)
                        {
                            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.destroyBlock4, 0);
                        }
                        else if (list.Count == 3)
                        {
                            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.destroyBlock3, 0);
                        }
                        else if (list.Count == 2)
                        {
                            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.destroyBlock2, 0);
                        }
                        waitTime = changePositionDelay + Constants.ChangePositionDropAnimationDuration;
                        DestroyMatches(list, hitCell, hitType);
                        isMatch = true;
                        break;
                    }
                }
                // Tapping a block outside every group only shakes it. No move is spent, colors
                // don't change and no cotton candy is created.
                if (!isMatch)
                {
                    isChangeColor = false;
                    shapes.CreateNewCottonCandy = false;
                    Utilities.ShakeBlockAnim(hitGo);
                    waitTime = Constants.ShakeBlockAnimationDuration;
                }
            }
        }
        yield return new WaitForSeconds(waitTime);

        if (!SingletonBehaviour<AbilityController>.instance.IsUsingAbility)
            shapes.GrowCottonCandy();
        if (isChangeColor)
        {
            shapes.ColorChangingBlocksChangeColor();
            FindAllMatches();
        }

        // Polls every 0.1 s until no LeanTween is running anywhere, including the score popup.
        while (LeanTween.isTweening())
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Returns to None only if still Animating, so a Success or Over state set meanwhile is
        // kept.
        if (gameState == GameState.Animating)
            gameState = GameState.None;
    }

    /// <summary>
    /// Groups over 4 slide into the tapped cell and become a booster there, while smaller groups
    /// are destroyed in place. Every destroyed cell also calls DestroyElementsAround with the
    /// group's color. The cells that call reports are appended to list, which ReArrangeBoard
    /// scores.
    /// </summary>
    private void DestroyMatches(List<Vector2> list, Vector2 hitCell, ShapeType st)
    {
        destroyWaveID = Guid.NewGuid();
        List<Vector2> destroyList = new List<Vector2>();
        if (list.Count > 4)
        {
            GameObject booster = null;
            int hitRow = (int)hitCell.x;
            int hitColumn = (int)hitCell.y;
            foreach (Vector2 block in list)
            {
                shapes.GetShape((int)block.x, (int)block.y).GetComponent<IShape>().ChangePosition(hitRow, hitColumn, ChangePositionType.CreateBooster);
                // The delay argument is chosen so that delay plus BlockDestroyDuration equals the
                // create-booster slide duration plus 0.1 s.
                shapes.DestroyShape((int)block.x, (int)block.y, Constants.ChangePositionCreateBoosterAnimationDuration - Constants.BlockDestroyDuration + 0.1f, 0, true);
                destroyList.AddRange(shapes.DestroyElementsAround((int)block.x, (int)block.y, st, 0, 0));
            }

            // Booster by group size: 5 or 6 gives a rocket with a 50/50 orientation, 7 or 8 gives
            // a bomb, and 9 or more gives DestroyAType. Each booster takes the group's color st.
            if (list.Count == 5 || list.Count == 6)
            {
                if (UnityEngine.Random.value < 0.5f)
                {
                    booster = SingletonBehaviour<BoosterController>.instance.CreateBooster(st, BoosterType.HorizontalRocket, hitRow, hitColumn);
                }
                else
                {
                    booster = SingletonBehaviour<BoosterController>.instance.CreateBooster(st, BoosterType.VerticalRocket, hitRow, hitColumn);
                }
            }
            else if (list.Count == 7 || list.Count == 8)
            {
                booster = SingletonBehaviour<BoosterController>.instance.CreateBooster(st, BoosterType.Bomb, hitRow, hitColumn);
            }
            else if (list.Count > 8)
            {
                booster = SingletonBehaviour<BoosterController>.instance.CreateBooster(st, BoosterType.DestroyAType, hitRow, hitColumn);
            }
            // The booster takes over the tapped cell, and removing hitCell keeps that cell out of
            // the score. For example, a group of 5 with nothing around it scores 25 × 4 × 4 = 400
            // instead of 625.
            if (booster != null)
            {
                shapes.SetShape(hitRow, hitColumn, booster);
                list.Remove(hitCell);
            }
        }
        else
        {
            foreach (Vector2 block in list)
            {
                shapes.DestroyShape((int)block.x, (int)block.y, 0, 0);
                destroyList.AddRange(shapes.DestroyElementsAround((int)block.x, (int)block.y, st, 0, 0));
            }
        }
        // This also mutates the group inside allMatches. FindAllMatches at the end of
        // ReArrangeBoard replaces allMatches anyway.
        list.AddRange(destroyList);
        ReArrangeBoard(list, true, Constants.ChangePositionDropAnimationDuration + Constants.BlockDestroyDuration);
    }

    /// <summary>
    /// list is used only for scoring. The collapse pass visits rows upward from 0, so shapes fall
    /// toward lower row numbers. Each empty cell pulls the first occupied cell above it that is not
    /// caged, cotton candy or a windmill and has no such stable object between it and the empty
    /// cell. A stable object therefore blocks everything above it.
    /// </summary>
    public void ReArrangeBoard(List<Vector2> list, bool isDecreaseMoves = false, float decreaseWaitTime = 0f)
    {
        if (isDecreaseMoves)
        {
            StartCoroutine(DecreaseMoves(decreaseWaitTime));
        }
        for (int i = 0; i < Constants.Rows; i++)
        {
            for (int j = 0; j < Constants.Columns; j++)
            {
                if (shapes.GetPlaceStatus(i, j) == PlaceStatus.Empty)
                {
                    for (int r = i + 1; r < Constants.Rows; r++)
                    {
                        if (shapes.GetPlaceStatus(r, j) == PlaceStatus.Occupied)
                        {
                            IShape shape = shapes.GetShape(r, j).GetComponent<IShape>();
                            if (!shapes.HasCage(r, j) && shape.Type != ShapeType.CottonCandy && shape.Type != ShapeType.Windmill && !LowerRowsHaveStableObject(r, j, i))
                            {
                                shapes.MoveShape(r, j, i, j);
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Refill gives each available empty cell with no stable object above it a new shape. The
        // shape starts at NewShapeYPosition over column j and goes through PlaceNewShape. Cells
        // under a stable object stay empty.
        for (int i = 0; i < Constants.Rows; i++)
        {
            for (int j = 0; j < Constants.Columns; j++)
            {
                if (SingletonBehaviour<LevelManager>.instance.IsPositionAvailable(i, j))
                {
                    if (shapes.GetPlaceStatus(i, j) == PlaceStatus.Empty && !UpperRowsHasStableObjects(i, j))
                    {
                        if (instantiateNewToy && instantiateToyList.Count > 0)
                        {
                            instantiateNewToy = false;
                            int toyTypeCode = instantiateToyList[0];
                            GameObject go = Instantiate(blockPrefabs[toyTypeCode]);
                            go.transform.position = new Vector3(Constants.GetBoardPosition(i, j).x, Constants.NewShapeYPosition, go.transform.position.z);
                            shapes.PlaceNewShape(j, go);
                            instantiateToyList.Remove(toyTypeCode);
                        }
                        else
                        {
                            GameObject go = Instantiate(blockPrefabs[instantiateList[UnityEngine.Random.Range(0, instantiateList.Count)]]);
                            go.transform.position = new Vector3(Constants.GetBoardPosition(i, j).x, Constants.NewShapeYPosition, go.transform.position.z);
                            shapes.PlaceNewShape(j, go);
                        }
                    }
                }
            }
        }
        // Points grow with the square of the cleared count: 3 cells give 225 and 6 give 900. An
        // empty list gives 0 and skips both the score update and the popup.
        int point = 25 * list.Count * list.Count;
        if (point > 0)
        {
            score += point;
            // SetScore returns the star count earned so far, kept in starCount for the success
            // screen and save.
            starCount = SingletonBehaviour<RequirementsController>.instance.SetScore(score);
            StartCoroutine(PointAnimation (point));
        }
            

        FindAllMatches();
    }

    /// <summary>
    /// Waits one destroy duration, then shows the popup only if it is not already tweening, so a
    /// clear that lands mid-popup shows no second number. The popup grows to 1.5× scale, rises by
    /// half the screen height minus 100 px and fades to 0.1 alpha, then hides.
    /// </summary>
    private IEnumerator PointAnimation (int point)
    {
        yield return new WaitForSeconds(Constants.BlockDestroyDuration);
        RectTransform rt = pointAnimText.GetComponent<RectTransform>();
        if (!LeanTween.isTweening(rt))
        {
            pointAnimText.transform.position = Camera.main.WorldToScreenPoint(hitPosition);
            pointAnimText.text = "+" + point;
            pointAnimText.gameObject.SetActive(true);
            // A zero-duration tween resets the alpha to 1, since the previous popup ended faded to
            // 0.1.
            LeanTween.alpha(rt, 1, 0);
            pointAnimText.transform.localScale = Vector3.one;
            LeanTween.scale(rt, new Vector3(1.5f, 1.5f, 1.5f), Constants.ShakeBlockAnimationDuration).setEaseInOutBack();
            LeanTween.moveY(rt, rt.transform.position.y - Screen.height / 2 + 100, Constants.ShakeBlockAnimationDuration).setEaseInOutCubic();
            LeanTween.alpha(pointAnimText.gameObject, 0.1f, Constants.ShakeBlockAnimationDuration).setEaseInOutCubic();

            yield return new WaitForSeconds(Constants.ShakeBlockAnimationDuration);
            pointAnimText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Scans every available cell above shapeRow in the column. It returns true at the first cotton
    /// candy, caged shape or windmill.
    /// </summary>
    public bool UpperRowsHasStableObjects(int shapeRow, int column)
    {
        for (int r = shapeRow + 1; r < Constants.Rows; r++)
        {
            if (SingletonBehaviour<LevelManager>.instance.IsPositionAvailable(r, column))
            {
                if (shapes.GetPlaceStatus(r, column) == PlaceStatus.Occupied)
                {
                    IShape shape = shapes.GetShape(r, column).GetComponent<IShape>();
                    if (shape.Type == ShapeType.CottonCandy || shapes.HasCage(r, column) || shape.Type == ShapeType.Windmill)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks only rows strictly between targetRow and shapeRow. For example, shapeRow 5 and
    /// targetRow 2 check rows 4 and 3.
    /// </summary>
    private bool LowerRowsHaveStableObject(int shapeRow, int column, int targetRow)
    {
        for (int r = shapeRow - 1; r > targetRow; r--)
        {
            if (SingletonBehaviour<LevelManager>.instance.IsPositionAvailable(r, column))
            {
                if (shapes.GetPlaceStatus(r, column) == PlaceStatus.Occupied)
                {
                    IShape shape = shapes.GetShape(r, column).GetComponent<IShape>();
                    if (shape.Type == ShapeType.CottonCandy || shapes.HasCage(r, column) || shape.Type == ShapeType.Windmill)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Places the new block directly at its board position with no drop and stores it through
    /// SetShape. Codes without a prefab are ignored.
    /// </summary>
    public void CreateShape(int row, int col, int type)
    {
        if (blockPrefabs.ContainsKey(type))
        {
            GameObject go = Instantiate(blockPrefabs[type]);
            go.transform.position = Constants.GetBoardPosition(row, col);
            shapes.SetShape(row, col, go);
        }
    }

    /// <summary>
    /// Only colored groups decide the shuffle. Booster groups don't prevent one.
    /// </summary>
    private void FindAllMatches()
    {
        FindBlockMatches();
        FindBoosterMatches();
        if (allMatches.Count == 0)
        {
            StartCoroutine(Shuffle());
        }
    }

    /// <summary>
    /// Each unvisited occupied, uncaged cell can start a flood fill, but only plain blocks whose
    /// type code is below 6 do. Groups of two or more get the group sprites, a lone block gets
    /// ChangeSprite(false, ...), and Toy blocks run CheckForToy instead.
    /// </summary>
    private void FindBlockMatches()
    {
        allMatches = new List<List<Vector2>>();
        bool[,] isAlreadyChecked = new bool[Constants.Rows, Constants.Columns];
        for (int i = 0; i < Constants.Rows; i++)
        {
            for (int j = 0; j < Constants.Columns; j++)
            {
                if (isAlreadyChecked[i, j])    //Already checked, continue
                {
                    continue;
                }
                if (shapes.GetPlaceStatus(i, j) != PlaceStatus.Occupied)   //No shape, mark it as checked
                {
                    isAlreadyChecked[i, j] = true;
                    continue;
                }
                if (shapes.HasCage(i, j))   //Cage shape, mark it as checked
                {
                    isAlreadyChecked[i, j] = true;
                    continue;
                }
                IShape shape = shapes.GetShape(i, j).GetComponent<IShape>();
                if (!shape.IsBooster && (int)shape.Type < 6)
                {
                    List<Vector2> matches = new List<Vector2>();
                    FindMatchesRecursive(shape.Type, i, j, matches, isAlreadyChecked);
                    if (matches.Count > 1)
                    {
                        allMatches.Add(matches);
                        SingletonBehaviour<BoosterController>.instance.ChangeSprites(matches);
                    }
                    else
                    {
                        shapes.GetShape(i, j).GetComponent<BasicShape>().ChangeSprite(false, matches.Count);
                    }
                }
                else if (shape.Type == ShapeType.Toy)
                {
                    shape.CheckForToy();
                }
            }
        }
    }

    /// <summary>
    /// Same scan as FindBlockMatches, but any booster starts a fill and boosters of different kinds
    /// join one group. A lone booster gets its combo effect switched off.
    /// </summary>
    private void FindBoosterMatches()
    {
        allBoosterMatches = new List<List<Vector2>>();
        bool[,] isAlreadyChecked = new bool[Constants.Rows, Constants.Columns];
        for (int i = 0; i < Constants.Rows; i++)
        {
            for (int j = 0; j < Constants.Columns; j++)
            {
                if (isAlreadyChecked[i, j])    //Already checked, continue
                {
                    continue;
                }
                if (shapes.GetPlaceStatus(i, j) != PlaceStatus.Occupied)   //No shape, mark it as checked
                {
                    isAlreadyChecked[i, j] = true;
                    continue;
                }
                IShape shape = shapes.GetShape(i, j).GetComponent<IShape>();
                if (shape.IsBooster)
                {
                    List<Vector2> matches = new List<Vector2>();
                    FindBoostersRecursive(i, j, matches, isAlreadyChecked);
                    if (matches.Count > 1)
                    {
                        allBoosterMatches.Add(matches);
                        SingletonBehaviour<BoosterController>.instance.ChangeBoosterSprites(matches);
                    }
                    else
                    {
                        shapes.GetShape(i, j).GetComponent<Booster>().MultipleBoosterEffect(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Out-of-range, already visited, empty or caged cells end the branch. Empty and caged cells
    /// are marked so they aren't tested again. Recursion depth can reach Rows × Columns.
    /// </summary>
    private void FindBoostersRecursive(int row, int col, List<Vector2> matchList, bool[,] boosterCheckList)
    {
        if (row < 0 || row > Constants.Rows - 1 || col < 0 || col > Constants.Columns - 1)
            return;
        if (boosterCheckList[row, col])
            return;

        if (shapes.GetPlaceStatus(row, col) != PlaceStatus.Occupied || shapes.HasCage(row, col))
        {
            boosterCheckList[row, col] = true;
            return;
        }
            
        IShape shape = shapes.GetShape(row, col).GetComponent<IShape>();
        if (!shape.IsBooster)
            return;

        matchList.Add(new Vector2(row, col));
        boosterCheckList[row, col] = true;
        FindBoostersRecursive(row, col + 1, matchList, boosterCheckList);
        FindBoostersRecursive(row, col - 1, matchList, boosterCheckList);
        FindBoostersRecursive(row + 1, col, matchList, boosterCheckList);
        FindBoostersRecursive(row - 1, col, matchList, boosterCheckList);
    }

    private void FindMatchesRecursive(ShapeType type, int row, int col, List<Vector2> matchList, bool[,] checkedList)
    {
        if (row < 0 || row > Constants.Rows - 1 || col < 0 || col > Constants.Columns - 1)
            return;
        if (checkedList[row, col])
            return;

        if (shapes.GetPlaceStatus(row, col) != PlaceStatus.Occupied || shapes.HasCage(row, col))
        {
            checkedList[row, col] = true;
            return;
        }
            
        IShape shape = shapes.GetShape(row, col).GetComponent<IShape>();
        // A cell of another color is left unmarked, so it can still start its own group later in
        // FindBlockMatches.
        if (type != shape.Type || shape.IsBooster || shape.Type == ShapeType.Toy)
            return;

        matchList.Add(new Vector2(row, col));
        checkedList[row, col] = true;
        FindMatchesRecursive(type, row, col + 1, matchList, checkedList);
        FindMatchesRecursive(type, row, col - 1, matchList, checkedList);
        FindMatchesRecursive(type, row + 1, col, matchList, checkedList);
        FindMatchesRecursive(type, row - 1, col, matchList, checkedList);
    }

    /// <summary>
    /// Waits for the current drop to finish, then reassigns the collected shapes among their own
    /// cells by drawing without replacement. After the shuffle animation it calls FindAllMatches,
    /// which starts another shuffle if there is still no group.
    /// </summary>
    IEnumerator Shuffle()
    {
        yield return new WaitForSeconds(changePositionDelay + Constants.ChangePositionDropAnimationDuration);

        List<GameObject> allShapes = new List<GameObject>();
        List<Vector2> positions = new List<Vector2>();
        //Copy pool

        for (int i = 0; i < Constants.Rows; i++)
        {
            for (int j = 0; j < Constants.Columns; j++)
            {
                // Only shapes that GetShapeForShuffle returns are moved. Each one is placed once
                // into a random collected cell, so the set of cells and shapes stays the same.
                GameObject shapeObj = shapes.GetShapeForShuffle(i, j);
                if (shapeObj != null)
                {
                    allShapes.Add(shapeObj);
                    positions.Add(new Vector2(i, j));
                }
            }
        }
        for (int i = 0; i < positions.Count; i++)
        {
            // Random.Range with ints excludes its upper bound, so rand is always a valid index.
            // allShapes shrinks by one per step and always holds as many shapes as cells remain.
            int rand = UnityEngine.Random.Range(0, allShapes.Count);
            Vector2 pos = positions[i];
            shapes.SetShape((int)pos.x, (int)pos.y, allShapes[rand]);
            shapes.GetShape((int)pos.x, (int)pos.y).GetComponent<IShape>().ChangePosition((int)pos.x, (int)pos.y, ChangePositionType.Shuffle);
            allShapes.RemoveAt(rand);
        }
        yield return new WaitForSeconds(Constants.ChangePositionDropAnimationDuration);
        FindAllMatches();
    }

    /// <summary>
    /// Happy plays "happy" once and then loops "Idle" with no mix time. Sad swaps to the second
    /// skeleton, plays its clip once, then swaps back and loops "Idle".
    /// </summary>
    private void GirlAnimate(bool happy)
    {
        if (happy)
        {
            girlSkeletonIdleHappyAnim.AnimationState.Data.SetMix("happy", "Idle", 0);
            girlSkeletonIdleHappyAnim.AnimationState.SetAnimation(0, "happy", false);
            girlSkeletonIdleHappyAnim.AnimationState.AddAnimation(0, "Idle", true, 0);
        }
        else
        {
            girlSkeletonIdleHappyAnim.gameObject.SetActive(false);
            girlSkeletonSadAnim.gameObject.SetActive(true);
            // The handler is on this play's track entry, so it runs once, for this play only.
            girlSkeletonSadAnim.AnimationState.SetAnimation(0, "animation", false).Complete += delegate
            {
                girlSkeletonSadAnim.gameObject.SetActive(false);
                girlSkeletonIdleHappyAnim.gameObject.SetActive(true);
                girlSkeletonIdleHappyAnim.AnimationState.SetAnimation(0, "Idle", true);
            };
        }
    }

    /// <summary>
    /// Success stops Update from accepting taps, makes DecreaseMoves skip GameOver and keeps
    /// CheckHit from resetting the state.
    /// </summary>
    public void LevelSuccess()
    {
        gameState = GameState.Success;
        Debug.Log("Level success...");
        StartCoroutine(PlaceSuccessBoosters());
    }
    
    /// <summary>
    /// Each remaining move becomes a booster on a random occupied, uncaged cell whose type code is
    /// listed for remaining moves. Misses undo the loop step and retry; the boosters placed have
    /// listed codes too, so one such cell is enough, and with none the moves are left as they are.
    /// Every booster adds 2500 points and spends one move.
    /// </summary>
    IEnumerator PlaceSuccessBoosters()
    {
        SingletonBehaviour<UIGameScene>.instance.ActivateSkipButton();
        // Lets the last tap's drop finish before placing boosters.
        yield return new WaitForSeconds(changePositionDelay + Constants.ChangePositionDropAnimationDuration);

        int leftMove = movesLeft;
        List<GameObject> boosters = new List<GameObject>();
        BoosterType boosterType = BoosterType.Bomb;
        bool isBomb = true;
        // One choice covers the whole run: with 51% chance every booster is a rocket, each with
        // its own random orientation, otherwise all are bombs.
        if (UnityEngine.Random.value < 0.51f)
        {
            isBomb = false;
        }
        changePositionDelay = Constants.BlockDestroyDuration;
        bool hasBoosterCell = false;
        for (int r = 0; r < Constants.Rows; r++)
        {
            for (int c = 0; c < Constants.Columns; c++)
            {
                hasBoosterCell |= shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied && !shapes.HasCage(r, c) && SingletonBehaviour<LevelManager>.instance.TypeCodesForRemainingMoves.Contains(shapes.GetShape(r, c).GetComponent<IShape>().GeneralTypeCode);
            }
        }
        for (int i = 0; hasBoosterCell && i < leftMove; i++)
        {

            // Both ranges exclude their upper bound, so the cell is always on the board.
            int randomRow = UnityEngine.Random.Range(0, Constants.Rows);
            int randomCol = UnityEngine.Random.Range(0, Constants.Columns);
            if (!isBomb)
            {
                if (UnityEngine.Random.value < 0.5f)
                {
                    boosterType = BoosterType.HorizontalRocket;
                }
                else
                {
                    boosterType = BoosterType.VerticalRocket;
                }
            }
            if (shapes.GetPlaceStatus(randomRow, randomCol) == PlaceStatus.Occupied && !shapes.HasCage(randomRow, randomCol))
            {
                int typeCode = shapes.GetShape(randomRow, randomCol).GetComponent<IShape>().GeneralTypeCode;
                if (SingletonBehaviour<LevelManager>.instance.TypeCodesForRemainingMoves.Contains(typeCode))
                {
                    RemainingMovesAnim(randomRow, randomCol);
                    // Once Skip is pressed, the per-booster wait is dropped and the rest are
                    // placed at once.
                    if (!SingletonBehaviour<UIGameScene>.instance.SkipPressed)
                    {
                        yield return new WaitForSeconds(Constants.RemainingMovesAnimationDuration);
                    }
                    score += 2500;
                    starCount = SingletonBehaviour<RequirementsController>.instance.SetScore(score);
                    // Each booster spends one move. gameState is Success, so DecreaseMoves never
                    // calls GameOver here.
                    StartCoroutine(DecreaseMoves(Constants.BlockDestroyDuration));
                    GameObject boosterObj = SingletonBehaviour<BoosterController>.instance.CreateBooster(ShapeType.Yellow, boosterType, randomRow, randomCol);
                    shapes.DestroyShape(randomRow, randomCol, 0, 0);
                    shapes.SetShape(randomRow, randomCol, boosterObj);
                    boosters.Add(boosterObj);
                }
                else
                {
                    i--;
                }
            }
            else
            {
                i--;
            }
        }

        // The pause between fired boosters is slightly shorter than their animation: the bomb
        // duration minus 0.7 s or the rocket duration minus 0.3 s.
        if (isBomb)
        {
            changePositionDelay = Constants.BombAnimationDuration-.7f;
        }
        else
        {
            changePositionDelay = Constants.RocketBoosterAnimationDuration-.3f;
        }

        // Boosters already destroyed by an earlier blast compare equal to null in Unity and are
        // skipped. Boosters still being destroyed are skipped through IsDying.
        foreach (GameObject obj in boosters)
        {
            if (obj != null)
            {
                IShape shape = obj.GetComponent<IShape>();
                if (!shape.IsDying())
                {
                    BoosterType type = obj.GetComponent<Booster>().BoostType;
                    hitPosition = obj.transform.position;
                    List<Vector2> destroyList = SingletonBehaviour<BoosterController>.instance.UseBooster(type, shape.Row, shape.Column);
                    // Passes false because moves were already spent while placing, but the cleared
                    // cells are still scored.
                    ReArrangeBoard(destroyList, false, 0);
                    if (!SingletonBehaviour<UIGameScene>.instance.SkipPressed)
                    {
                        yield return new WaitForSeconds(changePositionDelay);
                    }
                }
            }
        }
        SingletonBehaviour<UIGameScene>.instance.DeactivateSkipButton();
        // After a skip, one extra pause lets the last blasts finish before the fireworks.
        if (SingletonBehaviour<UIGameScene>.instance.SkipPressed)
        {
            yield return new WaitForSeconds(changePositionDelay);
        }
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.gameSuccessFireworks, 0);
        levelCompleteAnim.SetActive(true);
        yield return new WaitForSeconds(Constants.LevelCompleteAnimationDuration);
        levelCompleteAnim.SetActive(false);
        // The success screen shows the final stars and score. The same values are then saved as
        // the level's stars and high score, and IncreaseActiveLevel is called for this level.
        SingletonBehaviour<UIGameScene>.instance.SuccessScreenActive(starCount, score);
        SingletonBehaviour<UserSettings>.instance.SetNumberOfStars(SingletonBehaviour<GameController>.instance.ActiveLevel, starCount);
        SingletonBehaviour<UserSettings>.instance.IncreaseActiveLevel(SingletonBehaviour<GameController>.instance.ActiveLevel);
        SingletonBehaviour<UserSettings>.instance.SetLevelHighscore(SingletonBehaviour<GameController>.instance.ActiveLevel, score);
    }

    /// <summary>
    /// Converts the board cell into canvas-centered coordinates: viewport position times canvas
    /// size, minus half the size. For example, viewport x 0.75 on a 1080-wide canvas gives 270. The
    /// prefab spawns 150 px from the moves counter toward the cell, slides there in 70% of the
    /// animation time and is destroyed at the full time.
    /// </summary>
    private void RemainingMovesAnim(int rRow, int rCol)
    {
        var canvasRectTransform = FindObjectOfType<Canvas>().GetComponent<RectTransform>();

        var screenPoint = Camera.main.WorldToScreenPoint(Constants.GetBoardPosition(rRow, rCol));
        var viewportPoint = Camera.main.WorldToViewportPoint(Constants.GetBoardPosition(rRow, rCol));

        var cursorPos = new Vector2(((viewportPoint.x * canvasRectTransform.sizeDelta.x) - (canvasRectTransform.sizeDelta.x * 0.5f)),
            ((viewportPoint.y * canvasRectTransform.sizeDelta.y) - (canvasRectTransform.sizeDelta.y * 0.5f)));

        Vector3 towardsVector = screenPoint - movesText.transform.position;
        Vector3 towardsNormalVector = towardsVector.normalized;
        Vector3 remainingTextPos = movesText.transform.position + (towardsNormalVector * 150);

        var remainingMoves = Instantiate(remainingMovesAnimPrefab, canvasRectTransform, false);
        remainingMoves.transform.position = remainingTextPos;

        // Vector2.Angle is unsigned (0 to 180). It is negated when the cell lies right of the
        // spawn point, so the Euler z rotation turns the right way.
        float angle = Vector2.Angle(Vector2.down, towardsNormalVector);
        if (screenPoint.x > remainingTextPos.x)
            angle *= (-1);

        remainingMoves.transform.rotation = Quaternion.Euler(0, 0, -angle);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.createRemainingMoveBooster, 0.1f);
        LeanTween.move(remainingMoves.GetComponent<RectTransform>(), cursorPos, Constants.RemainingMovesAnimationDuration * 7 / 10);
        Destroy(remainingMoves, Constants.RemainingMovesAnimationDuration);
    }

    /// <summary>
    /// Replaces the move count rather than adding to it. It sets gameState back to None, so taps
    /// resume after GameOver had set Over.
    /// </summary>
    public void KeepPlayingMoreMoves(ObscuredInt move)
    {
        movesLeft = move;
        movesText.text = movesLeft + string.Empty;
        gameState = GameState.None;
    }

    /// <summary>
    /// Over blocks further taps in Update. The sad animation and out-of-moves screen show the
    /// current score, and the analytics fail event uses the same name format as LevelStart.
    /// </summary>
    private void GameOver()
    {
        gameState = GameState.Over;
        GirlAnimate(false);
        SingletonBehaviour<UIGameScene>.instance.OutOfMovesScreenActive(score);
        AnalyticsEvent.LevelFail("Level_" + SingletonBehaviour<GameController>.instance.ActiveLevel, null);
    }

    /// <summary>
    /// Starts at 1 and is replaced by every SetScore result. PlaceSuccessBoosters shows and saves
    /// it.
    /// </summary>
    private ObscuredInt starCount = 1;
}
