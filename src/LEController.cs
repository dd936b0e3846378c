/*
 * Edits a 9x9 puzzle level and stores it as JSON. ButtonBlock picks a block ID, then SetGridBlock
 * or RequirementSet applies that ID to a cell or a requirement slot; bubble and cage flags and
 * macaron toppings are kept beside the block types. SaveLevel gathers the arrays and text fields
 * into a Level and writes "Level<n>.json" to the working directory. LoadLevel reads such a file
 * back over many frames, filling the arrays and the button sprites. Start must run before any of
 * this because it allocates every array, and ClearAll runs it again to reset them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CandyCrew.GamePlay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LEController : SingletonBehaviour<LEController>
{
    [SerializeField] private Image selectedBlockImage;
    [SerializeField] private InputField levelNoText;
    [SerializeField] private InputField numberOfMovesText;
    /// <summary>
    /// Requirement slots. ClearAll indexes reqImages with reqTexts' indices, and SaveLevel reads
    /// four slots, so both arrays need at least four entries.
    /// </summary>
    [SerializeField] private InputField[] reqTexts;
    [SerializeField] private Image[] reqImages;
    [SerializeField] private InputField playLevelNoText;
    [SerializeField] private Transform gridParentTransform;
    [SerializeField] private InputField newBlockTypesText;
    [SerializeField] private InputField colorChangingText;
    
    [SerializeField] private InputField macaronToppingCountText;
    [SerializeField] private Sprite[] macaronToppingSprites;
    /// <summary>
    /// Topping sprites per macaron color, indexed by topping count minus one in _LoadLevel. The
    /// plain array serves any macaron ID without a color match, such as 14.
    /// </summary>
    [SerializeField] private Sprite[] macaronToppingBlueSprites, macaronToppingGreenSprites, macaronToppingRedSprites, macaronToppingOrangeSprites, macaronToppingPurpleSprites, macaronToppingYellowSprites;
    
    /// <summary>
    /// Key into blockTypeNames for the block most recently picked; it is 0 until ButtonBlock runs.
    /// </summary>
    private int selectedBlockID;
    /// <summary>
    /// Block ID chosen for each of the four requirement slots.
    /// </summary>
    private int[] reqTypes;
    /// <summary>
    /// Amount per block ID; its 57 slots match keys 0 to 56 of blockTypeNames.
    /// </summary>
    private int[] requirements;
    /// <summary>
    /// SetGridBlock and the getters index these grids as [column, row].
    /// </summary>
    private bool[,] gridBubbleList;
    private int[,] gridTypeList;
    private bool[,] gridCageList;
    /// <summary>
    /// Allocated in Start and passed unchanged into Level by SaveLevel.
    /// </summary>
    private int[,] gridLifeAndMoveList;
    private List<int> newBlockTypesList;
    private List<int> colorChangingList;
    /// <summary>
    /// The w component is a topping count that _LoadLevel uses as a 1-based sprite index.
    /// </summary>
    private List<Vector4> macaronList;
    
    /// <summary>
    /// Filled in Start from the first 81 children of gridParentTransform, nine per first index.
    /// </summary>
    private Image[,] gridButtonImages;

    /// <summary>
    /// Maps a block ID to a sprite name under Resources "Sprites/Blocks/". An ID missing here
    /// throws KeyNotFoundException in ButtonBlock, RequirementSet and _LoadLevel.
    /// </summary>
    private Dictionary<int, string> blockTypeNames = new Dictionary<int, string>()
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
        {15, "windmill-no-colors"},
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

    public int SelectedBlockID => selectedBlockID;
    public Dictionary<int, string> BlockTypeNames => blockTypeNames;
    public InputField MacaronToppingCountText => macaronToppingCountText;
    public Sprite[] MacaronToppingSprites => macaronToppingSprites;
    public Sprite[] MacaronToppingBlueSprites => macaronToppingBlueSprites;
    public Sprite[] MacaronToppingGreenSprites => macaronToppingGreenSprites;
    public Sprite[] MacaronToppingRedSprites => macaronToppingRedSprites;
    public Sprite[] MacaronToppingOrangeSprites => macaronToppingOrangeSprites;
    public Sprite[] MacaronToppingPurpleSprites => macaronToppingPurpleSprites;
    public Sprite[] MacaronToppingYellowSprites => macaronToppingYellowSprites;

    /// <summary>
    /// Child i lands at [i / 9, i % 9]. After i = 8, (8 + 1) % 9 == 0 moves to row 1 column 0, so i
    /// = 10 lands at [1, 1]. Rerunning this resets every model array to its defaults and empties
    /// macaronList.
    /// </summary>
    void Start()
    {
        reqTypes = new int[4];
        requirements = new int[57];
        gridBubbleList = new bool[9, 9];
        gridTypeList = new int[9, 9];
        gridCageList = new bool[9, 9];
        gridLifeAndMoveList = new int[9, 9];
        macaronList = new List<Vector4>();
        
        gridButtonImages = new Image[9, 9];
        int rI = 0, cI = 0;
        for (int i = 0; i < 9 * 9; i++)
        {
            gridButtonImages[rI, cI] = gridParentTransform.GetChild(i).GetComponent<Image>();
            cI++;
            if ((i+1) % 9 == 0)
            {
                rI++;
                cI = 0;
            }
        }
    }

    /// <summary>
    /// Only the moves and requirement fields are emptied here. levelNoText, newBlockTypesText and
    /// colorChangingText keep their text.
    /// </summary>
    void ClearAll()
    {
        Start();
        numberOfMovesText.text = string.Empty;
        for (int i = 0; i < reqTexts.Length; i++)
        {
            reqTexts[i].text = string.Empty;
            reqImages[i].sprite = null;
        }
        // Calls Clear on every GridButtonScript in the scene, not only on the children of
        // gridParentTransform.
        GridButtonScript[] buttons = FindObjectsOfType<GridButtonScript>();
        foreach (var gridButtonScript in buttons)
        {
            gridButtonScript.Clear();
        }
    }

    /// <summary>
    /// These take (row, column) but read [column, row], which matches how SetGridBlock writes.
    /// </summary>
    public bool GetGridBubbleStatus(int row, int column)
    {
        return gridBubbleList[column, row];
    }
    
    public bool GetGridCageStatus(int row, int column)
    {
        return gridCageList[column, row];
    }
    
    public void ButtonBlock(int id)
    {
        selectedBlockID = id;
        selectedBlockImage.sprite = Resources.Load<Sprite>("Sprites/Blocks/" + blockTypeNames[selectedBlockID]);
        // The topping count field is enabled only for the IDs that SetGridBlock sends through
        // MacaronToppingSet: 14 and the colored macaron range. That range relies on BlockNames
        // listing MacaroonYellow through MacaroonOrange in order.
        if (id == 14 || (id >= (int)BlockNames.MacaroonYellow && id <= (int)BlockNames.MacaroonOrange))
        {
            // topping mi?
            macaronToppingCountText.interactable = true;
        }
        else
        {
            macaronToppingCountText.interactable = false;
        }
    }

    public void SetGridBlock(int row, int column)
    {
        // Bubble and cage only toggle flags and leave the block type in place. Setting either one
        // clears the other flag on that cell.
        if (selectedBlockID == (int)BlockNames.Bubble)
        {
            // bubble mi
            gridBubbleList[column, row] = !gridBubbleList[column, row];
            gridCageList[column, row] = false;
        }
        else if (selectedBlockID == (int)BlockNames.Cage)
        {
            // cage mi
            gridCageList[column, row] = !gridCageList[column, row];
            gridBubbleList[column, row] = false;
        }
        else if (selectedBlockID == 14 || (selectedBlockID >= (int)BlockNames.MacaroonYellow && selectedBlockID <= (int)BlockNames.MacaroonOrange))
        {
            //Topping ya da renksiz macaron mu?
            gridTypeList[column, row] = selectedBlockID;
            // Reads the topping count text as it stands now; if that text does not parse, the cell
            // keeps any earlier topping entry.
            MacaronToppingSet(column, row);
        }
        else
        {
            gridTypeList[column, row] = selectedBlockID;
            // A block that is no macaron takes the cell's toppings away with it.
            macaronList.RemoveAll(d => d.y == column && d.z == row);
        }
    }

    public void RequirementSet(int no)
    {
        // no must be 0 to 3 because reqTypes holds four slots. The amount itself is read from
        // reqTexts only when SaveLevel runs.
        reqTypes[no] = selectedBlockID;
        reqImages[no].sprite = Resources.Load<Sprite>("Sprites/Blocks/" + blockTypeNames[selectedBlockID]);
    }

    /// <summary>
    /// Stores (block ID, column, row, topping count) for a cell, replacing any earlier entry for
    /// the same cell. A count of zero only removes the entry; unparsable text leaves the list
    /// unchanged.
    /// </summary>
    public void MacaronToppingSet(int column, int row)
    {
        int topCnt = 0;
        if (int.TryParse(macaronToppingCountText.text, out topCnt))
        {
            Vector4 entry = new Vector4(selectedBlockID, column, row, topCnt);
            
            for (int i = 0; i < macaronList.Count; i++)
            {
                Vector4 d = macaronList[i];
                if (d.y == column)
                {
                    if (macaronList[i].z == row)
                    {
                        macaronList.Remove(macaronList[i]);
                    }
                }
            }
            
            // A negative count is treated like zero: no entry is added, so the cell ends up
            // without toppings.
            if (topCnt > 0)
            {
                macaronList.Add(entry);
            }
        }
    }

    /// <summary>
    /// Loading runs as a coroutine so the grid fills in visibly with short waits. A non-numeric
    /// level number throws from int.Parse before anything is cleared.
    /// </summary>
    public void LoadLevel()
    {
        StartCoroutine(_LoadLevel());
    }
    
    IEnumerator _LoadLevel()
    {
        int levelNo = int.Parse(levelNoText.text);
        // The path is relative to the process working directory, and File.ReadAllText throws when
        // the file is missing.
        string levelText = File.ReadAllText("Level" + levelNo + ".json");
        if (levelText != null)
        {
            ClearAll();
            Level loadedLevel = JsonUtility.FromJson<Level>(levelText);
            numberOfMovesText.text = loadedLevel.numberOfMoves + string.Empty;
            // Nonzero requirements are packed into the first four slots in block ID order. For
            // example, amounts at IDs 6 and 40 put ID 6 in slot 0 and ID 40 in slot 1. The loop
            // stops after the fourth slot, and any unused slots keep ClearAll's empty values.
            int reqCnt = 0;
            for (int i = 0; i < loadedLevel.requirements.Length; i++)
            {
                if (loadedLevel.requirements[i] > 0)
                {
                    reqTypes[reqCnt] = i;
                    reqTexts[reqCnt].text = loadedLevel.requirements[i] + string.Empty;
                    reqImages[reqCnt].sprite = Resources.Load<Sprite>("Sprites/Blocks/" + blockTypeNames[i]);
                    reqCnt++;
                    if (reqCnt > 3)
                    {
                        break;
                    }
                    yield return new WaitForSeconds(0.01f);
                }
            }
            
            for (int i = 0; i < 9; i++)
            {
                // The model is written at [i, j], while the button image is taken from [j, i].
                int[] columnTypeList = loadedLevel.GetGridTypeList()[i];
                for (int j = 0; j < 9; j++)
                {
                    gridTypeList[i, j] = columnTypeList[j];
                    gridButtonImages[j, i].sprite = Resources.Load<Sprite>("Sprites/Blocks/" + blockTypeNames[columnTypeList[j]]);
                    yield return new WaitForSeconds(0.001f);
                }
            }
            
            for (int i = 0; i < 9; i++)
            {
                bool[] columnBubbleList = loadedLevel.GetBubbleList()[i];
                for (int j = 0; j < 9; j++)
                {
                    // Only true flags are copied; all other cells keep ClearAll's false. The
                    // overlay goes on the button's child named "Image" at 70% alpha so the block
                    // underneath stays visible.
                    if (columnBubbleList[j])
                    {
                        gridBubbleList[i, j] = columnBubbleList[j];
                        Image img = gridButtonImages[j, i].transform.Find("Image").GetComponent<Image>();
                        img.sprite = Resources.Load<Sprite>("Sprites/Blocks/" + blockTypeNames[(int) BlockNames.Bubble]);
                        img.color = new Color(1, 1, 1, 0.7f);
                        yield return new WaitForSeconds(0.001f);
                    }
                }
            }
            
            for (int i = 0; i < 9; i++)
            {
                bool[] columnCageList = loadedLevel.GetCageList()[i];
                for (int j = 0; j < 9; j++)
                {
                    if (columnCageList[j])
                    {
                        gridCageList[i, j] = columnCageList[j];
                        Image img = gridButtonImages[j, i].transform.Find("Image").GetComponent<Image>();
                        img.sprite = Resources.Load<Sprite>("Sprites/Blocks/" + blockTypeNames[(int) BlockNames.Cage]);
                        img.color = new Color(1, 1, 1, 0.7f);
                        yield return new WaitForSeconds(0.001f);
                    }
                }
            }
            
            // Each ID is followed by a comma, so [1, 2] becomes "1,2,". SaveLevel splits with
            // RemoveEmptyEntries, which drops the empty tail, so the text saves back to the same
            // list.
            string newBlocksString = string.Empty;
            for (int i = 0; i < loadedLevel.newBlockTypesList.Length; i++)
            {
                newBlocksString += loadedLevel.newBlockTypesList[i] + ",";
            }
            newBlockTypesText.text = newBlocksString;

            if (loadedLevel.colorChangingList != null)
            {
                string colorChangingString = string.Empty;
                for (int i = 0; i < loadedLevel.colorChangingList.Length; i++)
                {
                    colorChangingString += loadedLevel.colorChangingList[i] + ",";
                }
                colorChangingText.text = colorChangingString;
            }
            
            // A count w of 1 picks element 0. A count of 0, or one larger than the chosen array,
            // throws IndexOutOfRangeException. Colored macaron IDs replace the plain sprite, which
            // remains for every other ID.
            macaronList = new List<Vector4>();
            for (int i = 0; i < loadedLevel.macaronList.Length; i++)
            {
                Vector4 d = loadedLevel.macaronList[i];
                macaronList.Add(d);
                Sprite toppingSprite = macaronToppingSprites[(int) d.w-1];
                if (d.x == (int) BlockNames.MacaroonYellow)
                {
                    toppingSprite = macaronToppingYellowSprites[(int) d.w-1];
                }
                else if (d.x == (int) BlockNames.MacaroonBlue)
                {
                    toppingSprite = macaronToppingBlueSprites[(int) d.w-1];
                }
                else if (d.x == (int) BlockNames.MacaroonRed)
                {
                    toppingSprite = macaronToppingRedSprites[(int) d.w-1];
                }
                else if (d.x == (int) BlockNames.MacaroonGreen)
                {
                    toppingSprite = macaronToppingGreenSprites[(int) d.w-1];
                }
                else if (d.x == (int) BlockNames.MacaroonPurple)
                {
                    toppingSprite = macaronToppingPurpleSprites[(int) d.w-1];
                }
                else if (d.x == (int) BlockNames.MacaroonOrange)
                {
                    toppingSprite = macaronToppingOrangeSprites[(int) d.w-1];
                }
                // The topping sprite is placed at [row, column] and replaces the block sprite
                // drawn earlier for that cell.
                gridButtonImages[(int) d.z, (int) d.y].sprite = toppingSprite;
            }
        }
    }

    /// <summary>
    /// Comma lists are parsed leniently: entries that are not integers are skipped, and
    /// int.TryParse accepts surrounding spaces, so "3, x, 5" gives [3, 5].
    /// </summary>
    public void SaveLevel()
    {
        string[] newBlockTypeEntries = newBlockTypesText.text.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
        newBlockTypesList = new List<int>();
        
        for (int i = 0; i < newBlockTypeEntries.Length; i++)
        {
            int blockID = 0;
            if (int.TryParse(newBlockTypeEntries[i], out blockID))
            {
                newBlockTypesList.Add(blockID);
            }
        }
        
        int[] newBlockTypeListArr = new int[newBlockTypesList.Count];
        newBlockTypesList.CopyTo(newBlockTypeListArr);
        
        
        string[] colorChangingEntries = colorChangingText.text.Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
        colorChangingList = new List<int>();
        for (int i = 0; i < colorChangingEntries.Length; i++)
        {
            int blockID = 0;
            if (int.TryParse(colorChangingEntries[i], out blockID))
            {
                colorChangingList.Add(blockID);
            }
        }
        
        int[] colorChangingListArr = new int[colorChangingList.Count];
        colorChangingList.CopyTo(colorChangingListArr);

        Vector4[] macaronListArr = new Vector4[macaronList.Count];
        macaronList.CopyTo(macaronListArr);
        
        // Empty or non-numeric level or move text throws here, so no file is written.
        int levelNo = int.Parse(levelNoText.text);
        int numberOfMoves = int.Parse(numberOfMovesText.text);
        // A fresh array is built on every save, and each slot's amount is stored at its block ID.
        // For example, slot 0 holding ID 6 with text "20" gives requirements[6] = 20. Empty or
        // zero slots are skipped, and when two slots share an ID the later slot wins.
        requirements = new int[57];
        for (int i = 0; i < 4; i++)
        {
            int amount = 0;
            bool parsed = int.TryParse(reqTexts[i].text, out amount);
            if (parsed && amount > 0)
            {
                requirements[reqTypes[i]] = amount;
            }
        }
        
        Level newLevel = new Level(levelNo, requirements, gridBubbleList, gridTypeList, gridCageList, gridLifeAndMoveList, numberOfMoves, newBlockTypeListArr, colorChangingListArr, macaronListArr);
        string json = JsonUtility.ToJson(newLevel);
        Debug.Log(json);
        // Overwrites the same relative path that _LoadLevel reads.
        File.WriteAllText("Level" + levelNo + ".json", json);
    }
    /// <summary>
    /// Reads its own level number field, separate from levelNoText. It sets the active level and
    /// calls LevelManager's LoadLevel before switching to GameScene.
    /// </summary>
    public void PlayLevel()
    {
        int levelNo = int.Parse(playLevelNoText.text);
        GameController.instance.ActiveLevel = levelNo;
        LevelManager.instance.LoadLevel();
        SceneManager.LoadScene("GameScene");
        
    }
}
