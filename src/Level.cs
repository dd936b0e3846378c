/*
 * Holds one level's data in a form Unity's JsonUtility can serialize: each 9×9 grid layer is kept
 * as nine separate 9-element arrays, because that serializer does not handle two-dimensional
 * arrays. The constructor copies the two-dimensional inputs into those arrays. The first index
 * picks the array and the second picks the element. The three getters collect the type, bubble and
 * cage arrays back into nine-entry lists in index order. LevelManager reads those lists after
 * JsonUtility.FromJson to rebuild its row-by-column grids.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Level
{
    public int number;
    /// <summary>
    /// Indexed by type code. A value above zero is the amount of that type the level asks for, as
    /// read by LevelManager.GetRequirements and ReadLevelInfo.
    /// </summary>
    public int[] requirements;
    /// <summary>
    /// Each layer is split into nine arrays, one per first index of the constructor's grid.
    /// LevelManager places element j of array k at row j, column k.
    /// </summary>
    public bool[] gridBubbleList0, gridBubbleList1, gridBubbleList2, gridBubbleList3, gridBubbleList4, gridBubbleList5,
        gridBubbleList6, gridBubbleList7, gridBubbleList8;
    public int[] gridTypeList0, gridTypeList1, gridTypeList2, gridTypeList3, gridTypeList4, gridTypeList5,
        gridTypeList6, gridTypeList7, gridTypeList8;
    public bool[] gridCageList0, gridCageList1, gridCageList2, gridCageList3, gridCageList4, gridCageList5,
        gridCageList6, gridCageList7, gridCageList8;
    /// <summary>
    /// No getter collects this layer, unlike the type, bubble and cage layers.
    /// </summary>
    public int[] gridLifeAndMoveList0, gridLifeAndMoveList1, gridLifeAndMoveList2, gridLifeAndMoveList3, gridLifeAndMoveList4, gridLifeAndMoveList5,
        gridLifeAndMoveList6, gridLifeAndMoveList7, gridLifeAndMoveList8;
    /// <summary>
    /// The constructor sets none of these six flags, so a Level built through it leaves them at the
    /// default false.
    /// </summary>
    public bool isBlock0Active;
    public bool isBlock1Active;
    public bool isBlock2Active;
    public bool isBlock3Active;
    public bool isBlock4Active;
    public bool isBlock5Active;
    public int[] newBlockTypesList;
    public int[] colorChangingList;
    /// <summary>
    /// LevelManager reads each entry as y = column, z = row and w = topping count. It does not read
    /// x.
    /// </summary>
    public Vector4[] macaronList;
    public int numberOfMoves;

    /// <summary>
    /// Each grid argument must be at least 9 by 9, or the copy loop throws
    /// IndexOutOfRangeException. Rows or columns past the ninth are ignored.
    /// </summary>
    public Level(int number, int[] requirements, bool[,] gridBubbleList, int[,] gridTypeList, bool[,] gridCageList, int[,] gridLifeAndMoveList, int numberOfMoves, int[] newBlockTypesList, int[] colorChangingList, Vector4[] macaronList)
    {
        this.number = number;
        // The requirements array and the three array arguments at the end are stored by reference,
        // not copied, so later changes by the caller show through here.
        this.requirements = requirements;

        gridBubbleList0 = new bool[9];
        gridBubbleList1 = new bool[9];
        gridBubbleList2 = new bool[9];
        gridBubbleList3 = new bool[9];
        gridBubbleList4 = new bool[9];
        gridBubbleList5 = new bool[9];
        gridBubbleList6 = new bool[9];
        gridBubbleList7 = new bool[9];
        gridBubbleList8 = new bool[9];

        gridTypeList0 = new int[9];
        gridTypeList1 = new int[9];
        gridTypeList2 = new int[9];
        gridTypeList3 = new int[9];
        gridTypeList4 = new int[9];
        gridTypeList5 = new int[9];
        gridTypeList6 = new int[9];
        gridTypeList7 = new int[9];
        gridTypeList8 = new int[9];

        gridCageList0 = new bool[9];
        gridCageList1 = new bool[9];
        gridCageList2 = new bool[9];
        gridCageList3 = new bool[9];
        gridCageList4 = new bool[9];
        gridCageList5 = new bool[9];
        gridCageList6 = new bool[9];
        gridCageList7 = new bool[9];
        gridCageList8 = new bool[9];

        gridLifeAndMoveList0 = new int[9];
        gridLifeAndMoveList1 = new int[9];
        gridLifeAndMoveList2 = new int[9];
        gridLifeAndMoveList3 = new int[9];
        gridLifeAndMoveList4 = new int[9];
        gridLifeAndMoveList5 = new int[9];
        gridLifeAndMoveList6 = new int[9];
        gridLifeAndMoveList7 = new int[9];
        gridLifeAndMoveList8 = new int[9];

        // Example: gridTypeList[4, 7] lands in gridTypeList4[7].
        for (int i = 0; i < 9; i++)
        {
            gridBubbleList0[i] = gridBubbleList[0, i];
            gridBubbleList1[i] = gridBubbleList[1, i];
            gridBubbleList2[i] = gridBubbleList[2, i];
            gridBubbleList3[i] = gridBubbleList[3, i];
            gridBubbleList4[i] = gridBubbleList[4, i];
            gridBubbleList5[i] = gridBubbleList[5, i];
            gridBubbleList6[i] = gridBubbleList[6, i];
            gridBubbleList7[i] = gridBubbleList[7, i];
            gridBubbleList8[i] = gridBubbleList[8, i];

            gridTypeList0[i] = gridTypeList[0, i];
            gridTypeList1[i] = gridTypeList[1, i];
            gridTypeList2[i] = gridTypeList[2, i];
            gridTypeList3[i] = gridTypeList[3, i];
            gridTypeList4[i] = gridTypeList[4, i];
            gridTypeList5[i] = gridTypeList[5, i];
            gridTypeList6[i] = gridTypeList[6, i];
            gridTypeList7[i] = gridTypeList[7, i];
            gridTypeList8[i] = gridTypeList[8, i];

            gridCageList0[i] = gridCageList[0, i];
            gridCageList1[i] = gridCageList[1, i];
            gridCageList2[i] = gridCageList[2, i];
            gridCageList3[i] = gridCageList[3, i];
            gridCageList4[i] = gridCageList[4, i];
            gridCageList5[i] = gridCageList[5, i];
            gridCageList6[i] = gridCageList[6, i];
            gridCageList7[i] = gridCageList[7, i];
            gridCageList8[i] = gridCageList[8, i];

            gridLifeAndMoveList0[i] = gridLifeAndMoveList[0, i];
            gridLifeAndMoveList1[i] = gridLifeAndMoveList[1, i];
            gridLifeAndMoveList2[i] = gridLifeAndMoveList[2, i];
            gridLifeAndMoveList3[i] = gridLifeAndMoveList[3, i];
            gridLifeAndMoveList4[i] = gridLifeAndMoveList[4, i];
            gridLifeAndMoveList5[i] = gridLifeAndMoveList[5, i];
            gridLifeAndMoveList6[i] = gridLifeAndMoveList[6, i];
            gridLifeAndMoveList7[i] = gridLifeAndMoveList[7, i];
            gridLifeAndMoveList8[i] = gridLifeAndMoveList[8, i];
        }
        this.newBlockTypesList = newBlockTypesList;
        this.colorChangingList = colorChangingList;
        this.numberOfMoves = numberOfMoves;
        this.macaronList = macaronList;
    }

    /// <summary>
    /// Returns the live arrays, not copies, in order 0 to 8. Writing into an element changes the
    /// level itself.
    /// </summary>
    public List<int[]> GetGridTypeList()
    {
        List<int[]> lst = new List<int[]>();

        lst.Add(gridTypeList0);
        lst.Add(gridTypeList1);
        lst.Add(gridTypeList2);
        lst.Add(gridTypeList3);
        lst.Add(gridTypeList4);
        lst.Add(gridTypeList5);
        lst.Add(gridTypeList6);
        lst.Add(gridTypeList7);
        lst.Add(gridTypeList8);

        return lst;
    }

    /// <summary>
    /// Same order and sharing as GetGridTypeList, for the bubble layer.
    /// </summary>
    public List<bool[]> GetBubbleList()
    {
        List<bool[]> lst = new List<bool[]>();

        lst.Add(gridBubbleList0);
        lst.Add(gridBubbleList1);
        lst.Add(gridBubbleList2);
        lst.Add(gridBubbleList3);
        lst.Add(gridBubbleList4);
        lst.Add(gridBubbleList5);
        lst.Add(gridBubbleList6);
        lst.Add(gridBubbleList7);
        lst.Add(gridBubbleList8);

        return lst;
    }

    /// <summary>
    /// Same order and sharing as GetGridTypeList, for the cage layer.
    /// </summary>
    public List<bool[]> GetCageList()
    {
        List<bool[]> lst = new List<bool[]>();

        lst.Add(gridCageList0);
        lst.Add(gridCageList1);
        lst.Add(gridCageList2);
        lst.Add(gridCageList3);
        lst.Add(gridCageList4);
        lst.Add(gridCageList5);
        lst.Add(gridCageList6);
        lst.Add(gridCageList7);
        lst.Add(gridCageList8);

        return lst;
    }
}
