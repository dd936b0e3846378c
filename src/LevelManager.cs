/*
 * Turns a level asset into a playable board. LoadLevel parses the active level's JSON into a
 * Level, and ReadLevelInfo must run after it. ReadLevelInfo registers the requirements with
 * RequirementsController and rebuilds the type, bubble and cage grids as row-by-column arrays. It
 * then copies the new-block and color-changing lists and draws the board frame through
 * CreateBoard. Last, it asks GameManager to create shapes, set place statuses, add bubbles and
 * cages, and apply start boosters. The rebuilt grids stay in this component's fields and back
 * IsPositionAvailable and the public list properties for the rest of the level.
 */
using System.Collections.Generic;
using UnityEngine;
using CandyCrew.GamePlay;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelManager : SingletonBehaviour<LevelManager>
{
    /// <summary>
    /// Frame-piece prefabs that CreateBoard picks per cell corner or side. The concave ones draw
    /// the inner corner where the frame bends inward.
    /// </summary>
    [SerializeField] private GameObject bottomLeft;
    [SerializeField] private GameObject bottomRight;
    [SerializeField] private GameObject topLeft;
    [SerializeField] private GameObject topRight;
    [SerializeField] private GameObject concaveBottomLeft;
    [SerializeField] private GameObject concaveBottomRight;
    [SerializeField] private GameObject concaveTopLeft;
    [SerializeField] private GameObject concaveTopRight;
    [SerializeField] private GameObject sideHorizontal;
    [SerializeField] private GameObject sideVertical;
    [SerializeField] private GameObject bottom;
    [SerializeField] private GameObject top;
    [SerializeField] private GameObject left;
    [SerializeField] private GameObject right;
    /// <summary>
    /// Background tile placed under every cell that is not coded 39.
    /// </summary>
    [SerializeField] private GameObject center;

    private int[,] levelTypeList; // type list of level
    private bool[,] levelBubbleList; // true: a block has bubble
    private bool[,] levelCageList; // true: level has cage on a block
    private List<int> newBlockTypesList; // list for new types found in level
    private List<int> colorChangingList; // list for colors to match with colorchanging blocks in level
    private Dictionary<int, string> blockTypeNames; // type codes with associated names of prefabs to load
    private List<int> typeCodesForRemainingMoves; // type codes that remaining moves can turn into boosters after a win

    /// <summary>
    /// Set by LoadLevel and read by GetRequirements and ReadLevelInfo. If the asset is missing, it
    /// stays null or keeps the previous level.
    /// </summary>
    private Level loadedLevel;

    // Block Codes = 0, 1, 2, 3, 4, 5, 6, 7
    // BombBlock Codes = 8, 9, 10, 11, 12, 13
    // Macoroon-Colorless Code = 14
    // Windmill = 15
    // Surprise Box Codes = 16, 17, 18, 19, 20, 21
    // Macaroon Codes = 22, 23, 24, 25, 26, 27
    // VRocket Code = 28
    // HRocket Code = 29
    // Bomb Code = 30
    // Blocks Destoyer = 31, 32, 33, 34, 35, 36
    // Bubble Code = 37
    // Cracker Code = 38
    // EmptyGridBlock Code = 39
    // Cupcake Codes = 40, 41, 42, 43, 44, 45, 46 47
    // Cage Code = 48
    // NEBO = 49
    // ColorChanging Codes = 50, 51, 52, 53, 54, 55

    public LevelManager()
    {
        // Prefab names are joined to "Prefabs/Blocks/" for Resources.Load, as ReadLevelInfo does
        // for Bubble and Cage.
        blockTypeNames = new Dictionary<int, string>
        {
            {0, "Block#0"},
            {1, "Block#1"},
            {2, "Block#2"},
            {3, "Block#3"},
            {4, "Block#4"},
            {5, "Block#5"},
            {6, "cotton-candy"},
            {7, "chocolate-praline"},
            {8, "BombBlock#0"},
            {9, "BombBlock#1"},
            {10, "BombBlock#2"},
            {11, "BombBlock#3"},
            {12, "BombBlock#4"},
            {13, "BombBlock#5"},
            {14, "macaroon-colorless"},
            {15, "Windmill"},
            {16, "surprise-box-yellow"},
            {17, "surprise-box-blue"},
            {18, "surprise-box-red"},
            {19, "surprise-box-green"},
            {20, "surprise-box-purple"},
            {21, "surprise-box-orange"},
            {22, "macaroon-yellow"},
            {23, "macaroon-blue"},
            {24, "macaroon-red"},
            {25, "macaroon-green"},
            {26, "macaroon-purple"},
            {27, "macaroon-orange"},
            {28, "VerticalRocket"},
            {29, "HorizontalRocket"},
            {30, "Bomb"},
            {31, "DestroyAType#0"},
            {32, "DestroyAType#1"},
            {33, "DestroyAType#2"},
            {34, "DestroyAType#3"},
            {35, "DestroyAType#4"},
            {36, "DestroyAType#5"},
            {37, "Bubble"},
            {38, "Cracker"},
            {39, "EmptyGridBlock"},
            {40, "cupcake-01"},
            {41, "cupcake-02"},
            {42, "cupcake-03"},
            {43, "cupcake-04"},
            {44, "cupcake-05"},
            {45, "cupcake-06"},
            {46, "cupcake-07"},
            {47, "cupcake-08"},
            {48, "Cage"},
            {49, "EmptyAtFirstGridBlock"},
            {50, "ColorChanging#0"},
            {51, "ColorChanging#1"},
            {52, "ColorChanging#2"},
            {53, "ColorChanging#3"},
            {54, "ColorChanging#4"},
            {55, "ColorChanging#5"},
            {56, "wrapped-candy"}
        };

        // Type codes a remaining move can turn into a booster; both 39 and 49 are used for cell
        // layout, and only 49 appears here.
        typeCodesForRemainingMoves = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 28, 29, 30, 31, 32, 33, 34, 35, 36, 38, 49, 50, 51, 52, 53, 54, 55 };
    }

    /// <summary>
    /// These return the live lists, not copies. The first two are null until ReadLevelInfo has run.
    /// </summary>
    public List<int> NewBlockTypesList { get { return newBlockTypesList; } }
    public List<int> ColorChangingList { get { return colorChangingList; } }
    public Dictionary<int, string> BlockTypeNames { get { return blockTypeNames; } }
    public List<int> TypeCodesForRemainingMoves { get { return typeCodesForRemainingMoves; } }

    /// <summary>
    /// Builds a Resources path from the active level number and parses that text asset with
    /// JsonUtility. For example, level 12 gives "Levels/Level12".
    /// </summary>
    public void LoadLevel()
    {
        string levelName = "Levels/Level" + SingletonBehaviour<GameController>.instance.ActiveLevel;
        TextAsset levelJSON = Resources.Load<TextAsset>(levelName);
        // If there is no such asset, loadedLevel is left as it was and nothing is reported here.
        if (levelJSON != null)
        {
            loadedLevel = JsonUtility.FromJson<Level>(levelJSON.text);
        }
    }

    /// <summary>
    /// Needs LoadLevel first. The requirements array is indexed by type code, so only positive
    /// entries are reported. For example, {0, 0, 5, 0, 3} gives types [2, 4] and amounts [5, 3],
    /// and the two lists stay aligned by position.
    /// </summary>
    public void GetRequirements(out List<int> types, out List<int> amounts)
    {
        types = new List<int>();
        amounts = new List<int>();
        int[] requirements = loadedLevel.requirements;
        for (int i = 0; i < requirements.Length; i++)
        {
            if (requirements[i] > 0)
            {
                types.Add(i);
                amounts.Add(requirements[i]);
            }
        }
    }

    /// <summary>
    /// Must follow LoadLevel. It rebuilds every grid field from loadedLevel, and both
    /// IsPositionAvailable and PlaceStartBooster read those fields.
    /// </summary>
    public void ReadLevelInfo(out ObscuredInt moves)
    {
        moves = loadedLevel.numberOfMoves;

        // Resets the controller's arrays before adding this level's requirements, using the same
        // positive-only filter as GetRequirements.
        SingletonBehaviour<RequirementsController>.instance.InitializeRequirementsArrays();
        int[] requirements = loadedLevel.requirements;
        for (int i = 0; i < requirements.Length; i++)
        {
            if (requirements[i] > 0)
            {
                SingletonBehaviour<RequirementsController>.instance.AddRequirement(i, requirements[i]);
            }
        }

        // Transposes the serialized layout: list index i becomes the column and element j becomes
        // the row. For example, gridTypeList3[5] ends up at levelTypeList[5, 3]. Constants.Columns
        // must be at least nine, and no list may be longer than Constants.Rows.
        List<int[]> levelList = loadedLevel.GetGridTypeList();
        levelTypeList = new int[Constants.Rows, Constants.Columns];
        for (int i = 0; i < levelList.Count; i++)
        {
            int[] columnTypes = levelList[i];
            for (int j = 0; j < columnTypes.Length; j++)
            {
                levelTypeList[j, i] = columnTypes[j];
            }
        }

        // Same transposition for the bubble layer.
        List<bool[]> bubbles = loadedLevel.GetBubbleList();
        levelBubbleList = new bool[Constants.Rows, Constants.Columns];
        for (int i = 0; i < bubbles.Count; i++)
        {
            bool[] columnBubbles = bubbles[i];
            for (int j = 0; j < columnBubbles.Length; j++)
            {
                levelBubbleList[j, i] = columnBubbles[j];
            }
        }


        // Same transposition for the cage layer.
        List<bool[]> cages = loadedLevel.GetCageList();
        levelCageList = new bool[Constants.Rows, Constants.Columns];
        for (int i = 0; i < cages.Count; i++)
        {
            bool[] columnCages = cages[i];
            for (int j = 0; j < columnCages.Length; j++)
            {
                levelCageList[j, i] = columnCages[j];
            }
        }

        // Copied into new lists, so later edits here do not reach the Level object. A level with
        // no color-changing data falls back to all six color-changing codes.
        newBlockTypesList = new List<int>(loadedLevel.newBlockTypesList);
        if (loadedLevel.colorChangingList == null)
            colorChangingList = new List<int>() {50, 51, 52, 53, 54, 55 };
        else
            colorChangingList = new List<int>(loadedLevel.colorChangingList);

        // Must run after levelTypeList is filled, since the frame layout comes from it.
        CreateBoard();

        // Fill shape list with correct shapes, assign initial colors to macarons
        for (int rowIndex = 0; rowIndex < Constants.Rows; rowIndex++)
        {
            for (int colIndex = 0; colIndex < Constants.Columns; colIndex++)
            {
                // Code 39 is a hole with no cell. Code 49 is an open cell left empty. Any other
                // code from 0 to 56 creates that shape, and codes outside that range are treated
                // as holes.
                int typeCode = levelTypeList[rowIndex, colIndex];
                if (typeCode == 39) // empty block
                {
                    SingletonBehaviour<GameManager>.instance.Shapes.SetPlaceStatus(rowIndex, colIndex, PlaceStatus.NotAvailable);
                }
                else if (typeCode == 49) // ready for candy
                {
                    SingletonBehaviour<GameManager>.instance.Shapes.SetPlaceStatus(rowIndex, colIndex, PlaceStatus.Empty);
                }
                else if (typeCode >= 0 && typeCode <= 56)
                {
                    SingletonBehaviour<GameManager>.instance.CreateShape(rowIndex, colIndex, typeCode);

                    if (typeCode == 14 || (typeCode >= (int)BlockNames.MacaroonYellow && typeCode <= (int)BlockNames.MacaroonOrange))
                    {
                        // Macaroon-colorless block or macaroons at index 22, 23, 24, 25, 26, 27 exist
                        if (loadedLevel.macaronList != null)
                        {
                            Vector4 values = new Vector4();
                            // Looks for the entry whose y equals this column and whose z equals
                            // this row, then applies its w as the topping count. The first match
                            // wins. Example: (0, 3, 5, 2) gives the macaron at row 5, column 3 two
                            // toppings. A macaron with no matching entry keeps its prefab's
                            // topping.
                            for (int i = 0; i < loadedLevel.macaronList.Length; i++)
                            {
                                values = loadedLevel.macaronList[i];
                                if ((int)values.y == colIndex && (int)values.z == rowIndex)
                                {
                                    SingletonBehaviour<GameManager>.instance.Shapes.GetShape(rowIndex, colIndex).GetComponent<Macaron>().SetToppingCount((int)values.w);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    SingletonBehaviour<GameManager>.instance.Shapes.SetPlaceStatus(rowIndex, colIndex, PlaceStatus.NotAvailable);
                }

                // Bubbles and cages come from their own layers and are added after the cell's
                // shape, whatever its type code.
                if (levelBubbleList[rowIndex, colIndex]) // check if block has a bubble over it, add it if true
                {                    
                    GameObject bubblePF = Resources.Load("Prefabs/Blocks/" + blockTypeNames[(int)BlockNames.Bubble]) as GameObject; // get bubble prefab from resources
                    GameObject bubbleInst = Instantiate(bubblePF);  // instantiate bubble
                    SingletonBehaviour<GameManager>.instance.Shapes.PlaceBubble(rowIndex, colIndex, bubbleInst);
                }

                if (levelCageList[rowIndex, colIndex]) // check if block has a cage over it, add it if true
                {                   
                    GameObject cagePF = Resources.Load("Prefabs/Blocks/" + blockTypeNames[(int)BlockNames.Cage]) as GameObject; // get cage prefab from resources
                    GameObject cageInst = Instantiate(cagePF);  // instantiate cage
                    SingletonBehaviour<GameManager>.instance.Shapes.PlaceCage(rowIndex, colIndex, cageInst);
                }
            }
        }

        // Place start boosters if not place empty
        for (ObscuredInt i = 0; i < 3; i++)
            PlaceStartBooster(i);
    }

    /// <summary>
    /// Replaces one random plain block (codes 0 to 5) with the chosen booster and uses up one of
    /// the player's stock. With no plain block left that is not already a booster, the booster is
    /// deselected and its stock kept.
    /// </summary>
    private void PlaceStartBooster(ObscuredInt startBoosterIndex)
    {
        // ReadLevelInfo calls indexes 0, 1 and 2 in turn after all shapes exist. A block turned
        // into a booster by an earlier index is therefore skipped by the later scans.
        if (SingletonBehaviour<GameController>.instance.IsStartBoosterSelected(startBoosterIndex)) // if user selected this start booster
        {
            bool placed = false;
            bool hasPlainBlock = false;
            for (int r = 0; r < Constants.Rows; r++)
            {
                for (int c = 0; c < Constants.Columns; c++)
                {
                    // The && short-circuits, so GetShape is called only on cells coded 0 to 5,
                    // which ReadLevelInfo filled with a shape. levelTypeList still holds the
                    // loaded codes, so IsBooster is what marks a block already replaced.
                    hasPlainBlock |= levelTypeList[r, c] >= 0 && levelTypeList[r, c] < 6 && !SingletonBehaviour<GameManager>.instance.Shapes.GetShape(r, c).GetComponent<IShape>().IsBooster;
                }
            }
            if (!hasPlainBlock)
            {
                SingletonBehaviour<GameController>.instance.DeselectStartBooster(startBoosterIndex);
            }
            // Retries random cells until it hits a plain block that is not already a booster.
            while (!placed && hasPlainBlock)
            {
                // With int arguments, Random.Range excludes the upper bound, so every row and
                // column index can come up. The expected number of tries is the cell count divided
                // by the number of qualifying cells.
                int randomRow = Random.Range(0, Constants.Rows);
                int randomColumn = Random.Range(0, Constants.Columns);
                int typeCode = levelTypeList[randomRow, randomColumn];
                if (typeCode >= 0 && typeCode < 6)
                {
                    GameObject shapeObj = SingletonBehaviour<GameManager>.instance.Shapes.GetShape(randomRow, randomColumn);
                    IShape shape = shapeObj.GetComponent<IShape>();
                    if (!shape.IsBooster)
                    {
                        // Index 1 keeps Bomb and index 2 gets DestroyAType. Index 0 gets one of
                        // the first two BoosterType values, since Random.Range(0, 2) returns 0 or
                        // 1.
                        BoosterType boosterType = BoosterType.Bomb;
                        if (startBoosterIndex == 0)
                            boosterType = (BoosterType)Random.Range(0, 2);
                        else if (startBoosterIndex == 2)
                            boosterType = BoosterType.DestroyAType;

                        // The old block is flagged, destroyed and its place set to Empty before
                        // the booster is created at the same cell and registered with SetShape.
                        // The replaced block's type code is passed on as the booster's ShapeType.
                        shape.DontCheckRequirementWhenDestroy();
                        Destroy(shapeObj);
                        SingletonBehaviour<GameManager>.instance.Shapes.SetPlaceStatus(randomRow, randomColumn, PlaceStatus.Empty);
                        GameObject booster = SingletonBehaviour<BoosterController>.instance.CreateBooster((ShapeType)typeCode, boosterType, randomRow, randomColumn);
                        SingletonBehaviour<GameManager>.instance.Shapes.SetShape(randomRow, randomColumn, booster);

                        // The pre-decrement stores one less than the current stock; for example, 3
                        // becomes 2.
                        ObscuredInt count = SingletonBehaviour<UserSettings>.instance.GetStartBoosterCount(startBoosterIndex);
                        SingletonBehaviour<UserSettings>.instance.SetStartBoosterCount(startBoosterIndex, --count);

                        SingletonBehaviour<GameController>.instance.DeselectStartBooster(startBoosterIndex);
                        placed = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the board frame from levelTypeList alone. Every cell not coded 39 gets a background
    /// tile, plus frame pieces on each side whose neighbor is a hole. Row 0 is the bottom edge,
    /// since pieces for a missing lower neighbor sit below the anchor. Cells off the board count as
    /// holes. Each condition checks bounds first, so no index leaves the array.
    /// </summary>
    private void CreateBoard()
    {
        for (int rowIndex = 0; rowIndex < Constants.Rows; rowIndex++)
        {
            for (int colIndex = 0; colIndex < Constants.Columns; colIndex++)
            {
                int blockValue = levelTypeList[rowIndex, colIndex];
                if (blockValue == 39) // empty grid block
                    continue;

                // Background tiles sit at z 6 and frame pieces at z -6, so the two kinds stay on
                // separate depths.
                Vector3 centerPos = new Vector3(Constants.GetBoardPosition(rowIndex, colIndex).x, Constants.GetBoardPosition(rowIndex, colIndex).y, 6f);
                Vector3 anchor = new Vector3(Constants.GetBoardPosition(rowIndex, colIndex).x, Constants.GetBoardPosition(rowIndex, colIndex).y, -6f);

                Instantiate(center, centerPos, Quaternion.identity);

                bool addedTop = false;
                bool addedBottom = false;
                // Lower edge. For each lower corner there are three cases. A hole beside the cell
                // gives an outer corner piece. A filled side neighbor with a hole diagonally below
                // gives a straight segment that continues the edge. A filled neighbor and a filled
                // diagonal give a concave piece for the inward bend.
                if (rowIndex == 0 || levelTypeList[rowIndex - 1, colIndex] == 39)
                {
                    // Stops the side edges below from drawing the lower half twice.
                    addedBottom = true;
                    if (colIndex == 0 || levelTypeList[rowIndex, colIndex - 1] == 39)
                    {
                        Instantiate(bottomLeft, new Vector3(anchor.x - 0.145f, anchor.y - 0.145f, anchor.z), Quaternion.identity);
                    }
                    else if (rowIndex - 1 < 0 || colIndex - 1 < 0 || levelTypeList[rowIndex - 1, colIndex - 1] == 39)
                    {
                        Instantiate(sideHorizontal, new Vector3(anchor.x - 0.125f, anchor.y - 0.27f, anchor.z), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(concaveTopLeft, new Vector3(anchor.x - 0.105f, anchor.y - 0.395f, anchor.z), Quaternion.identity);
                    }

                    if (colIndex == Constants.Columns - 1 || levelTypeList[rowIndex, colIndex + 1] == 39)
                    {
                        Instantiate(bottomRight, new Vector3(anchor.x + 0.145f, anchor.y - 0.145f, anchor.z), Quaternion.identity);
                    }
                    else if (rowIndex - 1 < 0 || colIndex + 1 >= Constants.Columns || levelTypeList[rowIndex - 1, colIndex + 1] == 39)
                    {
                        Instantiate(sideHorizontal, new Vector3(anchor.x + 0.125f, anchor.y - 0.27f, anchor.z), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(concaveTopRight, new Vector3(anchor.x + 0.105f, anchor.y - 0.395f, anchor.z), Quaternion.identity);
                    }
                }

                // Upper edge, mirrored: the same three cases, decided by the row above and the
                // upper diagonals.
                if (rowIndex == Constants.Rows - 1 || levelTypeList[rowIndex + 1, colIndex] == 39)
                {
                    addedTop = true;
                    if (colIndex == 0 || levelTypeList[rowIndex, colIndex - 1] == 39)
                    {
                        Instantiate(topLeft, new Vector3(anchor.x - 0.145f, anchor.y + 0.145f, anchor.z), Quaternion.identity);
                    }
                    else if (rowIndex + 1 >= Constants.Rows || colIndex - 1 < 0 || levelTypeList[rowIndex + 1, colIndex - 1] == 39)
                    {
                        Instantiate(sideHorizontal, new Vector3(anchor.x - 0.125f, anchor.y + 0.27f, anchor.z), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(concaveBottomLeft, new Vector3(anchor.x - 0.105f, anchor.y + 0.395f, anchor.z), Quaternion.identity);
                    }

                    if (colIndex == Constants.Columns - 1 || levelTypeList[rowIndex, colIndex + 1] == 39)
                    {
                        Instantiate(topRight, new Vector3(anchor.x + 0.145f, anchor.y + 0.145f, anchor.z), Quaternion.identity);
                    }
                    else if (rowIndex + 1 >= Constants.Rows || colIndex + 1 >= Constants.Columns || levelTypeList[rowIndex + 1, colIndex + 1] == 39)
                    {
                        Instantiate(sideHorizontal, new Vector3(anchor.x + 0.125f, anchor.y + 0.27f, anchor.z), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(concaveBottomRight, new Vector3(anchor.x + 0.105f, anchor.y + 0.395f, anchor.z), Quaternion.identity);
                    }
                }

                // Left side. Each half is drawn only if the matching edge was not already handled
                // and the diagonal is a hole. If the diagonal is filled, that cell's concave piece
                // covers the corner. Example: with a hole to the left and filled cells below and
                // below-left, the below-left cell draws a concave bottom-right piece there.
                if (colIndex == 0 || levelTypeList[rowIndex, colIndex - 1] == 39)
                {
                    if (!addedBottom)
                    {
                        if (rowIndex - 1 < 0 || colIndex - 1 < 0 || levelTypeList[rowIndex - 1, colIndex - 1] == 39)
                        {
                            Instantiate(sideVertical, new Vector3(anchor.x - 0.27f, anchor.y - 0.125f, anchor.z), Quaternion.identity);
                        }
                    }

                    if (!addedTop)
                    {
                        if (rowIndex + 1 >= Constants.Rows || colIndex - 1 < 0 || levelTypeList[rowIndex + 1, colIndex - 1] == 39)
                        {
                            Instantiate(sideVertical, new Vector3(anchor.x - 0.27f, anchor.y + 0.125f, anchor.z), Quaternion.identity);
                        }
                    }
                }

                // Right side, mirrored with the right-hand diagonals.
                if (colIndex == Constants.Columns - 1 || levelTypeList[rowIndex, colIndex + 1] == 39)
                {
                    if (!addedBottom)
                    {
                        if (rowIndex - 1 < 0 || colIndex + 1 >= Constants.Columns || levelTypeList[rowIndex - 1, colIndex + 1] == 39)
                        {
                            Instantiate(sideVertical, new Vector3(anchor.x + 0.27f, anchor.y - 0.125f, anchor.z), Quaternion.identity);
                        }
                    }

                    if (!addedTop)
                    {
                        if (rowIndex + 1 >= Constants.Rows || colIndex + 1 >= Constants.Columns || levelTypeList[rowIndex + 1, colIndex + 1] == 39)
                        {
                            Instantiate(sideVertical, new Vector3(anchor.x + 0.27f, anchor.y + 0.125f, anchor.z), Quaternion.identity);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Needs ReadLevelInfo first. Off-board positions and code-39 holes are unavailable. Every
    /// other code, including 49, counts as available.
    /// </summary>
    public bool IsPositionAvailable(int row, int col)
    {
        if(row < 0 || col < 0 || row >= Constants.Rows || col >= Constants.Columns)
        {
            return false;
        }

        int typeCode = levelTypeList[row, col];
        if (typeCode == 39) // empty block
        {
            return false;
        }
        return true;
    }
}
