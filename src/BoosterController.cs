/*
 * Turns booster activations and booster-on-booster matches into cell removals on the shared board
 * in GameManager.instance.Shapes. UseBooster dispatches on the booster type to a rocket, bomb or
 * destroy-a-type handler. Each handler destroys cells through DestroyShape and returns the (row,
 * column) cells it cleared; most also set GameManager.instance.ChangePositionDelay. A rocket or
 * bomb that reaches an uncaged booster fires it by calling UseBooster again, so chains recurse.
 * UseMultiBooster removes a matched group of boosters and picks one combo effect from how many
 * rockets, bombs and destroy-a-type boosters it held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class BoosterController : SingletonBehaviour<BoosterController>
{
    [SerializeField]
    private GameObject horizontalBoosterPrefab;

    [SerializeField]
    private GameObject horizontalBigBoosterPrefab;

    [SerializeField]
    private GameObject destroyATypeStartAnimPrefab;

    [SerializeField]
    private GameObject[] destroyATypeArrowPrefabs;

    [SerializeField]
    private GameObject dodecahedronAnimPrefab;

    [SerializeField]
    private GameObject electricShortAnimPrefab;

    /// <summary>
    /// Each shape gets the match size, and the flag is true only for matches of five or more: a
    /// 5-cell match calls ChangeSprite(true, 5), a 4-cell match ChangeSprite(false, 4).
    /// </summary>
    public void ChangeSprites(List<Vector2> matchList)
    {
        foreach (Vector2 item in matchList)
        {
            GameObject shape = GameManager.instance.Shapes.GetShape((int)item.x,(int)item.y);
            if(matchList.Count > 4)
            {
                shape.GetComponent<BasicShape>().ChangeSprite(true, matchList.Count);
            }
            else
            {
                shape.GetComponent<BasicShape>().ChangeSprite(false, matchList.Count);
            }
            
        }
    }

    /// <summary>
    /// Every listed cell must hold a Booster component, since the call is made on GetComponent's
    /// result without a check.
    /// </summary>
    public void ChangeBoosterSprites(List<Vector2> matchList)
    {
        foreach (Vector2 item in matchList)
        {
            GameObject shape = GameManager.instance.Shapes.GetShape((int)item.x, (int)item.y);
            shape.GetComponent<Booster>().MultipleBoosterEffect(true);
        }
    }

    /// <summary>
    /// Builds a Resources path under Prefabs/Blocks from the booster type and plays its creation
    /// sound. DestroyAType appends "#" and the integer shape type, so each colour loads its own
    /// prefab. Any other type leaves only the folder path. The instance keeps the prefab's rotation
    /// and the board x and y, with z forced to -6.
    /// </summary>
    public GameObject CreateBooster(ShapeType st,BoosterType bt, int row, int column)
    {
        string boosterPath = "Prefabs/Blocks/";
        if (bt == BoosterType.Bomb)
        {
            boosterPath += "Bomb";
            SoundController.instance.PlaySound(GameSounds.createBomb, 0.1f);
        }
        else if (bt == BoosterType.HorizontalRocket)
        {
            boosterPath += "HorizontalRocket";
            SoundController.instance.PlaySound(GameSounds.createRocket, 0.1f);
        }
        else if (bt == BoosterType.VerticalRocket)
        {
            boosterPath += "VerticalRocket";
            SoundController.instance.PlaySound(GameSounds.createRocket, 0.1f);
        }
        else if (bt == BoosterType.DestroyAType)
        {
            boosterPath += "DestroyAType#" + (int)st;
            SoundController.instance.PlaySound(GameSounds.createDestroyAType, 0.1f);
        }
        GameObject boosterPrefab = Resources.Load(boosterPath) as GameObject;
        Vector3 pos = Constants.GetBoardPosition(row, column);
        pos = new Vector3(pos.x, pos.y, -6f);
        return Object.Instantiate(boosterPrefab, pos, boosterPrefab.transform.rotation);
    }

    /// <summary>
    /// Calls Booster.UseBooster on the cell's component only when one is present, then runs the
    /// effect for bType. The result list starts empty, so a type with no case returns no cells. For
    /// destroy-a-type, the rocket sound is delayed by the first animation phase, which is when the
    /// arrows start to move.
    /// </summary>
    public List<Vector2> UseBooster(BoosterType bType, int row, int column)
    {
        GameObject boosterGO = GameManager.instance.Shapes.GetShape(row, column);
        if (boosterGO.GetComponent<Booster>() != null)
        {
            boosterGO.GetComponent<Booster>().UseBooster();
        }
        List<Vector2> resultList = new List<Vector2>();
        switch (bType) {
            case BoosterType.HorizontalRocket:
                resultList = UseHorizontalRocket(row, column, true, 0.5f);
                SoundController.instance.PlaySound(GameSounds.useRocket, 0);
                break;
            case BoosterType.VerticalRocket:
                resultList = UseVerticalRocket(row, column, true, 0.5f);
                SoundController.instance.PlaySound(GameSounds.useRocket, 0);
                break;
            case BoosterType.Bomb:
                resultList = UseBomb(row, column);
                SoundController.instance.PlaySound(GameSounds.useBomb, 0);
                break;
            case BoosterType.DestroyAType:
                resultList = UseDestroyAType(row, column);
                SoundController.instance.PlaySound(GameSounds.useDestroyAType, 0);
                SoundController.instance.PlaySound(GameSounds.useRocket, Constants.DestroyATypeAnimation1Duration);
                break;
        }

        return resultList;
    }

    /// <summary>
    /// boosterCounts holds rockets of either orientation at index 0, bombs at 1 and destroy-a-type
    /// at 2. Every matched cell must hold a Booster. The else-if chain gives the first matching
    /// combo priority. For example, one bomb and two rockets count [2,1,0]: the destroy-a-type and
    /// big-bomb tests fail, so the triple rocket runs. A group that fits no combo only removes its
    /// own cells.
    /// </summary>
    public List<Vector2> UseMultiBooster(List<Vector2> matchList, BoosterType bType, int row, int column, out float boosterAnimTime)
    {
        List<Vector2> resultList = new List<Vector2>();
        int[] boosterCounts = new int[3];
        foreach (Vector2 item in matchList)
        {
            GameObject boosterGO = GameManager.instance.Shapes.GetShape((int)item.x, (int)item.y);
            BoosterType bt = boosterGO.GetComponent<Booster>().BoostType;
            switch (bt)
            {
                case BoosterType.HorizontalRocket:
                case BoosterType.VerticalRocket:
                    boosterCounts[0]++;
                    break;
                case BoosterType.Bomb:
                    boosterCounts[1]++;
                    break;
                case BoosterType.DestroyAType:
                    boosterCounts[2]++;
                    break;
            }
        }

        for(int i = 0; i < matchList.Count; i++)
        {
            // IsBooster is cleared before the destroy, so code that later checks the flag on these
            // cells sees a plain shape.
            GameManager.instance.Shapes.GetShape((int)matchList[i].x, (int)matchList[i].y).GetComponent<IShape>().IsBooster = false;
            GameManager.instance.Shapes.DestroyShape((int)matchList[i].x, (int)matchList[i].y, 0f, 0f, false);
            resultList.Add(new Vector2(matchList[i].x, matchList[i].y));
        }

        // Only the dodecahedron combo reports a non-zero animation time to the caller. The other
        // combos set ChangePositionDelay instead.
        boosterAnimTime = 0f;

        if (boosterCounts[2] > 1) {
            boosterAnimTime = Constants.DodecahedronAnimationDuration;
            resultList.AddRange(UseDodecahedron(row, column));
        }
        else if(boosterCounts[2] > 0 && boosterCounts[1] > 0)
        {
            resultList.AddRange(UseMultiBombOrRocket(row, column, true));
        }
        else if (boosterCounts[2] > 0 && boosterCounts[0] > 0)
        {
            resultList.AddRange(UseMultiBombOrRocket(row, column, false));
        }
        else if (boosterCounts[1] > 1)
        {
            resultList.AddRange(UseBigBomb(row, column));
        }
        else if (boosterCounts[0] > 0 && boosterCounts[1] > 0)
        {
            resultList.AddRange(UseTripleRocket(row, column));
        }
        else if (boosterCounts[0] > 1)
        {
            resultList.AddRange(UseHorizontalVerticalRocket(row, column));
        }

        return resultList;
    }

    /// <summary>
    /// Clears the rocket's row outward from its own cell. The rocket's own cell is destroyed first
    /// with no delay. Step c hits column+c and column−c with the same delay, and the delay grows
    /// 0.05 per step, so removal spreads to both sides. With initialDelay 0.5 and 8 columns, the
    /// delays run 0.5, 0.55 … 0.85, and ChangePositionDelay becomes 0.9 plus BlockDestroyDuration.
    /// Indices run past both edges (from column 2 they reach −5 and 9), so GetPlaceStatus must not
    /// report those cells as Occupied.
    /// </summary>
    private List<Vector2> UseHorizontalRocket(int row, int column,bool anim,float initialDelay)
    {
        if (anim)
        {
            Vector3 pos = Constants.GetBoardPosition(row, column);
            GameObject animGO = Object.Instantiate(horizontalBoosterPrefab, new Vector3(pos.x, pos.y, -9f), Quaternion.identity);
            Destroy(animGO, Constants.RocketBoosterAnimationDuration);
        }

        if (GameManager.instance.Shapes.GetPlaceStatus(row, column) == PlaceStatus.Occupied)
        {
            GameObject shape = GameManager.instance.Shapes.GetShape(row, column);
            // The is-test is false when GetComponent finds no IShape, so the cell is destroyed
            // only if it holds a shape component.
            if (shape != null && shape.GetComponent<IShape>() is IShape)
            {
                GameManager.instance.Shapes.DestroyShape(row, column, 0f, 0f, false);
            }
        }

        List<Vector2> resultList = new List<Vector2>();
        float destroyDelay = initialDelay;
        for (int c = 0; c < Constants.Columns; c++)
        {
            int columnIndex = column + c;
            List<Vector2> returnList = RocketHitCell(row, columnIndex, destroyDelay);
            resultList.AddRange(returnList);
            columnIndex = column - c;
            returnList = RocketHitCell(row, columnIndex, destroyDelay);
            resultList.AddRange(returnList);
            destroyDelay += 0.05f;
        }

        // ChangePositionDelay is set after the loop, so it overwrites any value written by
        // boosters this sweep fired.
        GameManager.instance.ChangePositionDelay = destroyDelay + Constants.BlockDestroyDuration;

        return resultList;
    }

    private List<Vector2> UseVerticalRocket(int row, int column, bool anim, float initialDelay)
    {
        if (anim)
        {
            Vector3 pos = Constants.GetBoardPosition(row, column);
            // Uses the horizontal rocket prefab rotated 90° about z for the vertical effect. The
            // sweep below mirrors the horizontal one over rows.
            GameObject animGO = Object.Instantiate(horizontalBoosterPrefab, new Vector3(pos.x, pos.y, -9f), Quaternion.Euler(0, 0, 90));
            Destroy(animGO, Constants.RocketBoosterAnimationDuration);
        }


        if (GameManager.instance.Shapes.GetPlaceStatus(row, column) == PlaceStatus.Occupied)
        {
            GameObject shape = GameManager.instance.Shapes.GetShape(row, column);
            if (shape != null && shape.GetComponent<IShape>() is IShape)
            {
                GameManager.instance.Shapes.DestroyShape(row, column, 0f, 0f, false);
            }
        }

        List<Vector2> resultList = new List<Vector2>();
        float destroyDelay = initialDelay;
        for (int r = 0; r < Constants.Rows; r++)
        {
            int rowIndex = row + r;
            List<Vector2> returnList = RocketHitCell(rowIndex, column, destroyDelay);
            resultList.AddRange(returnList);
            rowIndex = row - r;
            returnList = RocketHitCell(rowIndex, column, destroyDelay);
            resultList.AddRange(returnList);
            destroyDelay += 0.05f;
        }
        GameManager.instance.ChangePositionDelay = destroyDelay + Constants.BlockDestroyDuration;

        return resultList;
    }

    /// <summary>
    /// Only occupied cells are hit. An uncaged booster is fired at once through UseBooster, and its
    /// own result list is returned in place of this cell. A caged booster is only destroyed after
    /// the delay and is not reported. Any other occupied cell is destroyed after destroyDelay and
    /// reported.
    /// </summary>
    private List<Vector2> RocketHitCell(int r, int c, float destroyDelay)
    {
        List<Vector2> resultList = new List<Vector2>();
        if (GameManager.instance.Shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied)
        {
            GameObject shape = GameManager.instance.Shapes.GetShape(r, c);
            if (shape != null && shape.GetComponent<IShape>().IsBooster)
            {
                BoosterType bt = shape.GetComponent<Booster>().BoostType;
                List<Vector2> boosterResultList = new List<Vector2>();
                if (GameManager.instance.Shapes.HasCage(r, c))
                {
                    GameManager.instance.Shapes.DestroyShape(r, c, destroyDelay, 0f, false);
                }
                else
                {
                    boosterResultList = BoosterController.instance.UseBooster(bt, r, c);
                }
                resultList.AddRange(boosterResultList);
            }
            else
            {
                GameManager.instance.Shapes.DestroyShape(r, c, destroyDelay, 0f, false);
                resultList.Add(new Vector2(r, c));
            }
        }

        return resultList;
    }

    /// <summary>
    /// Clears the 3×3 square around the bomb, firing uncaged boosters in it. The centre and the
    /// surrounding cells pass different timing pairs to DestroyShape. The centre's pair is
    /// BlockDestroyDuration and BombAnimationDuration − BlockDestroyDuration. The others start at
    /// BombAnimationDuration − BlockDestroyDuration with no second delay. Neighbours off the board
    /// must not read as Occupied.
    /// </summary>
    private List<Vector2> UseBomb(int row, int column)
    {
        List<Vector2> resultList = new List<Vector2>();
        for (int r = row - 1; r < row + 2; r++)
        {
            for (int c = column - 1; c < column + 2; c++)
            {
                if (GameManager.instance.Shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied)
                {
                    if (r == row && c == column)
                    {
                        GameManager.instance.Shapes.DestroyShape(r, c, Constants.BlockDestroyDuration, Constants.BombAnimationDuration - Constants.BlockDestroyDuration,false);
                        resultList.Add(new Vector2(r, c));
                    }
                    else
                    {
                        GameObject shape = GameManager.instance.Shapes.GetShape(r, c);
                        if (shape.GetComponent<IShape>().IsBooster)
                        {
                            BoosterType bt = shape.GetComponent<Booster>().BoostType;

                            List<Vector2> boosterResultList = new List<Vector2>();
                            if (GameManager.instance.Shapes.HasCage(r, c))
                            {
                                GameManager.instance.Shapes.DestroyShape(r, c, Constants.BombAnimationDuration - Constants.BlockDestroyDuration,0, false);
                            }
                            else
                            {
                                boosterResultList = BoosterController.instance.UseBooster(bt, r, c);
                            }
                            resultList.AddRange(boosterResultList);
                        }
                        else
                        {
                            GameManager.instance.Shapes.DestroyShape(r, c, Constants.BombAnimationDuration - Constants.BlockDestroyDuration,0f,false);
                            resultList.Add(new Vector2(r, c));
                        }
                        
                    }
                }
            }
        }
        // Set after the neighbouring boosters have run, so the bomb's delay replaces the values
        // they wrote.
        GameManager.instance.ChangePositionDelay = Constants.BombAnimationDuration;

        return resultList;
    }

    /// <summary>
    /// The shape type is read from the activated cell. It names the Spine animation to play and
    /// indexes destroyATypeArrowPrefabs, so both need an entry for every ShapeType. Cages and
    /// boosters are skipped during the board scan. Each other matching cell is destroyed when its
    /// arrow arrives, DestroyATypeAnimation1Duration + DestroyATypeAnimation2Duration after the
    /// call.
    /// </summary>
    private List<Vector2> UseDestroyAType(int row, int column)
    {
        ShapeType shapeType = GameManager.instance.Shapes.GetShape(row, column).GetComponent<IShape>().Type;

        Vector3 pos = Constants.GetBoardPosition(row, column);
        GameObject animGO = Object.Instantiate(destroyATypeStartAnimPrefab, new Vector3(pos.x, pos.y, -9f), Quaternion.identity);
        animGO.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, shapeType.ToString(), false);


        Destroy(animGO, Constants.DestroyATypeAnimation1Duration);

        List<Vector2> resultList = new List<Vector2>();

        Vector3 destroyPos = Constants.GetBoardPosition(row, column);
        destroyPos = new Vector3(destroyPos.x, destroyPos.y, destroyPos.z - 1);
        for (int r = 0; r < Constants.Rows; r++)
        {
            for (int c = 0; c < Constants.Columns; c++)
            {
                if (GameManager.instance.Shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied)
                {
                    IShape shape = GameManager.instance.Shapes.GetShape(r, c).GetComponent<IShape>();
                    if (!shape.IsBooster && shape.Type == shapeType && !GameManager.instance.Shapes.HasCage(r, c))
                    {

                        if (r == row && c == column)
                        {
                            GameManager.instance.Shapes.DestroyShape(r, c, Constants.DestroyATypeAnimation1Duration, Constants.DestroyATypeAnimation2Duration,false);
                            resultList.Add(new Vector2(r, c));
                        }
                        else
                        {
                            Vector3 targetPos = Constants.GetBoardPosition(r, c);
                            targetPos = new Vector3(targetPos.x, targetPos.y, targetPos.z - 1);

                            // Vector2.Angle is unsigned (0–180°), so the sign is flipped for
                            // targets left of the origin. A target straight to the right gives
                            // 90°, and rotating the arrow's downward art by +90° about z points it
                            // right. A target on the left gives −90° and points it left.
                            Vector3 direction = (targetPos - destroyPos).normalized;
                            float angle = Vector2.Angle(Vector2.down, direction);
                            if (targetPos.x < destroyPos.x)
                            {
                                angle *= -1;
                            }
                            GameObject arrowGO = Object.Instantiate(destroyATypeArrowPrefabs[(int)shapeType], destroyPos, Quaternion.Euler(0, 0, angle));
                            // The arrow waits out the first animation phase, snaps to full alpha
                            // and then flies to its target during the second phase.
                            LTSeq seq = LeanTween.sequence(true);
                            seq.append(Constants.DestroyATypeAnimation1Duration);
                            seq.append(LeanTween.alpha(arrowGO, 1f, 0f));
                            seq.append(LeanTween.move(arrowGO, targetPos, Constants.DestroyATypeAnimation2Duration));

                            Destroy(arrowGO, Constants.DestroyATypeAnimation1Duration + Constants.DestroyATypeAnimation2Duration);

                            GameManager.instance.Shapes.DestroyShape(r, c, Constants.DestroyATypeAnimation1Duration + Constants.DestroyATypeAnimation2Duration, 0f,false);
                            resultList.Add(new Vector2(r, c));
                        }
                    }
                }

            }
        }

        // BlockDestroyDuration is added on top of both animation phases so the board waits for the
        // last removal to finish.
        GameManager.instance.ChangePositionDelay = Constants.DestroyATypeAnimation1Duration + Constants.DestroyATypeAnimation2Duration + Constants.BlockDestroyDuration;

        return resultList;
    }

    /// <summary>
    /// Clears growing squares around the origin, from 3×3 (k=1) to 17×17 (k=8). The Contains check
    /// destroys each cell once, at the delay of the smallest square that reaches it. That delay is
    /// 0.5 s for k=1, 0.6 s for k=2, and 1.2 s for k=8. There is no IsBooster or HasCage check, so
    /// boosters and caged cells in range are removed without firing.
    /// </summary>
    private List<Vector2> UseDodecahedron(int row, int column)
    {
        Vector3 pos = Constants.GetBoardPosition(row, column);
        GameObject animGO = Object.Instantiate(dodecahedronAnimPrefab, new Vector3(pos.x, pos.y, -9f), Quaternion.identity);
        Destroy(animGO, Constants.DodecahedronAnimationDuration);

        List<Vector2> resultList = new List<Vector2>();
        float ringDelay = 0.5f;
        for (int k = 1; k < 9; k++)
        {
            for (int r = row - k; r <= row + k; r++)
            {
                for (int c = column - k; c <= column + k; c++)
                {
                    Vector2 cell = new Vector2 (r,c);
                    if (resultList.Contains(cell) == false && GameManager.instance.Shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied)
                    {
                        resultList.Add(cell);
                        GameObject shape = GameManager.instance.Shapes.GetShape(r, c);
                        // The 0.5 s scale pulse starts 0.5 s before the cell's destroy delay, so
                        // it ends as the cell is removed.
                        LeanTween.scale(shape, new Vector3(1.1f, 1.1f, 1), 0.5f).setEaseInOutBack().setDelay(ringDelay - 0.5f);
                        GameManager.instance.Shapes.DestroyShape(r, c, ringDelay, 0f,false);
                    }
                }
            }
            ringDelay += 0.1f;

        }

        SoundController.instance.PlaySound(GameSounds.useDodecahedron, 0.6f);

        return resultList;
    }



    /// <summary>
    /// Every uncaged, non-booster cell of the origin's shape type is destroyed at once and replaced
    /// in the grid by a new booster. A bomb is made when isBomb is true; otherwise each cell gets a
    /// horizontal or vertical rocket with even odds. The first created booster fires immediately
    /// and its cells are returned. The coroutine fires the rest later.
    /// </summary>
    private List<Vector2> UseMultiBombOrRocket(int row, int column, bool isBomb)
    {
        BoosterType bt = BoosterType.Bomb;
        List<Vector2> resultList = new List<Vector2>();
        ShapeType destroyShapeType = GameManager.instance.Shapes.GetShape(row, column).GetComponent<IShape>().Type;
        Vector3 screen_pos_main = Camera.main.WorldToScreenPoint(Constants.GetBoardPosition(row, column));
        
        List<GameObject> createdBoosters = new List<GameObject>();
        for (int r = 0; r < Constants.Rows; r++)
        {
            for (int c = 0; c < Constants.Columns; c++)
            {
                if (GameManager.instance.Shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied)
                {
                    IShape shape = GameManager.instance.Shapes.GetShape(r, c).GetComponent<IShape>();
                    if (!shape.IsBooster && shape.Type == destroyShapeType && !GameManager.instance.Shapes.HasCage(r, c))
                    {
                        GameManager.instance.Shapes.DestroyShape(r, c, 0, 0f,false);
                        PlayElectricEffect(r, c, screen_pos_main);
                        if (!isBomb)
                        {
                            if (UnityEngine.Random.value < 0.5f)
                            {
                                bt = BoosterType.HorizontalRocket;
                            }
                            else
                            {
                                bt = BoosterType.VerticalRocket;
                            }

                        }
                        GameObject boosterGO = CreateBooster(destroyShapeType, bt, r, c);
                        GameManager.instance.Shapes.SetShape(r, c, boosterGO);
                        createdBoosters.Add(boosterGO);
                    }
                }
            }
        }

        if (createdBoosters.Count > 0)
        {
            Booster firstBooster = createdBoosters[0].GetComponent<Booster>();
            resultList.AddRange(BoosterController.instance.UseBooster(firstBooster.BoostType, firstBooster.Row, firstBooster.Column));
            
            StartCoroutine(_ExplodeMultiBoosters(createdBoosters, isBomb));
        }


        return resultList;
    }

    /// <summary>
    /// Moves a UI spark from near the origin towards one converted cell. startPos is the origin's
    /// screen point pushed 150 pixels along the direction to the target. endPoint maps viewport 0–1
    /// to canvas units measured from the canvas centre. For viewport (0.75, 0.5) on a 1080×1920
    /// canvas, that gives (270, 0).
    /// </summary>
    private void PlayElectricEffect(int row, int col, Vector3 screen_pos_main)
    {
        RectTransform canvas_rect_main = FindObjectOfType<Canvas>().GetComponent<RectTransform>();
        Vector3 screen_pos = Camera.main.WorldToScreenPoint(Constants.GetBoardPosition(row, col));
        Vector3 viewPortPos = Camera.main.WorldToViewportPoint(Constants.GetBoardPosition(row, col));
        Vector2 endPoint = new Vector2(viewPortPos.x * canvas_rect_main.sizeDelta.x - canvas_rect_main.sizeDelta.x * 0.5f, viewPortPos.y * canvas_rect_main.sizeDelta.y - canvas_rect_main.sizeDelta.y * 0.5f);
        Vector3 direction = (screen_pos - screen_pos_main).normalized;
        Vector3 startPos = screen_pos_main + 150f * direction;

        GameObject animGO = Object.Instantiate(electricShortAnimPrefab, canvas_rect_main,false);
        animGO.transform.position = startPos;
        float angle = Vector2.Angle(Vector2.down, direction);
        // Because the sign flip and the negation in the Euler angle combine, a target to the right
        // ends up rotated by +angle. This matches the arrow rule in UseDestroyAType.
        if (screen_pos.x > startPos.x)
        {
            angle *= -1;
        }
        animGO.transform.rotation = Quaternion.Euler(0, 0, -angle);
        SoundController.instance.PlaySound(GameSounds.createRemainingMoveBooster, 0.1f);
        // The move takes 80% of RemainingMovesAnimationDuration, leaving the rest before the
        // object is destroyed.
        LeanTween.move(animGO.GetComponent<RectTransform>(), endPoint, Constants.RemainingMovesAnimationDuration * 8f / 10f);

        Destroy(animGO, Constants.RemainingMovesAnimationDuration);
    }

    /// <summary>
    /// Waits for the first booster's blast and the board drop, then fires the remaining boosters
    /// one at a time from index 1. Each result is passed to ReArrangeBoard, with a blast-length
    /// pause between firings. Boosters already removed by earlier blasts compare equal to null in
    /// Unity and are skipped.
    /// </summary>
    private IEnumerator _ExplodeMultiBoosters(List<GameObject> createdBoosters, bool isBomb)
    {
        float changePosDelay = Constants.RocketBoosterAnimationDuration;
        if (isBomb)
        {
            changePosDelay = Constants.BombAnimationDuration;
        }
        yield return new WaitForSeconds(changePosDelay + Constants.ChangePositionDropAnimationDuration);
        for (int i = 1; i < createdBoosters.Count; i++)
        {
            if (createdBoosters[i] != null)
            {
                if (createdBoosters[i].GetComponent<Booster>() != null)
                {
                    Booster boost = createdBoosters[i].GetComponent<Booster>();
                    GameManager.instance.HitPosition = createdBoosters[i].transform.position;
                    List<Vector2> destroyList = BoosterController.instance.UseBooster(boost.BoostType, boost.Row, boost.Column);
                    GameManager.instance.ReArrangeBoard(destroyList, false,0f);
                    yield return new WaitForSeconds(changePosDelay);
                }
            }
        }

    }

    /// <summary>
    /// Works like UseBomb over a 5×5 square, but caged boosters are destroyed with no delay and
    /// plain cells after BlockDestroyDuration. It plays its own bomb sound because UseMultiBooster
    /// plays none.
    /// </summary>
    private List<Vector2> UseBigBomb(int row, int column)
    {
        List<Vector2> resultList = new List<Vector2>();
        for (int r = row - 2; r < row + 3; r++)
        {
            for (int c = column - 2; c < column + 3; c++)
            {
                if (GameManager.instance.Shapes.GetPlaceStatus(r, c) == PlaceStatus.Occupied)
                {
                    if (r == row && c == column)
                    {
                        GameManager.instance.Shapes.DestroyShape(r, c, Constants.BlockDestroyDuration, Constants.BombAnimationDuration - Constants.BlockDestroyDuration, false);
                        resultList.Add(new Vector2(r, c));
                    }
                    else
                    {
                        GameObject shape = GameManager.instance.Shapes.GetShape(r, c);
                        if (shape.GetComponent<IShape>().IsBooster)
                        {
                            BoosterType bt = shape.GetComponent<Booster>().BoostType;

                            List<Vector2> boosterResultList = new List<Vector2>();
                            if (GameManager.instance.Shapes.HasCage(r, c))
                            {
                                GameManager.instance.Shapes.DestroyShape(r, c,0, 0, false);
                            }
                            else
                            {
                                boosterResultList = BoosterController.instance.UseBooster(bt, r, c);
                            }
                            resultList.AddRange(boosterResultList);
                        }
                        else
                        {
                            
                            GameManager.instance.Shapes.DestroyShape(r, c, Constants.BlockDestroyDuration, 0f, false);
                            resultList.Add(new Vector2(r, c));
                        }
                    }
                }
            }
        }

        GameManager.instance.ChangePositionDelay = Constants.BombAnimationDuration;

        SoundController.instance.PlaySound(GameSounds.useBomb, 0);

        return resultList;
    }

    /// <summary>
    /// Sweeps three rows and three columns centred on the cell, using two large animations instead
    /// of per-rocket ones, with no initial delay. Rows and columns one step past the edge are
    /// passed on unchecked. ChangePositionDelay is left at the value written by the last vertical
    /// sweep.
    /// </summary>
    private List<Vector2> UseTripleRocket(int row, int column)
    {
        Vector3 pos = Constants.GetBoardPosition(row, column);
        GameObject animGO = Object.Instantiate(horizontalBigBoosterPrefab, new Vector3(pos.x, pos.y, -9f), Quaternion.identity);
        GameObject animGO2 = Object.Instantiate(horizontalBigBoosterPrefab, new Vector3(pos.x, pos.y, -9f), Quaternion.Euler(0,0,90));
        Destroy(animGO, Constants.BigBoosterAnimationDuration);
        Destroy(animGO2, Constants.BigBoosterAnimationDuration);

        List <Vector2> resultList = new List<Vector2>();

        resultList.AddRange(UseHorizontalRocket(row, column,false,0f));
        resultList.AddRange(UseHorizontalRocket(row - 1, column, false, 0f));
        resultList.AddRange(UseHorizontalRocket(row + 1, column, false, 0f));

        resultList.AddRange(UseVerticalRocket(row, column, false, 0f));
        resultList.AddRange(UseVerticalRocket(row, column - 1, false, 0f));
        resultList.AddRange(UseVerticalRocket(row, column + 1, false, 0f));

        SoundController.instance.PlaySound(GameSounds.useRocket, 0);
        return resultList;
    }

    /// <summary>
    /// Fires a horizontal and a vertical rocket from the same cell, each with its own animation and
    /// a 0.5 s start. The vertical sweep runs last, so its ChangePositionDelay is kept.
    /// </summary>
    private List<Vector2> UseHorizontalVerticalRocket(int row, int column)
    {
        List<Vector2> resultList = new List<Vector2>();
        resultList.AddRange(UseHorizontalRocket(row, column, true, 0.5f));
        resultList.AddRange(UseVerticalRocket(row, column, true, 0.5f));
        SoundController.instance.PlaySound(GameSounds.useRocket, 0);
        return resultList;
    }


}
