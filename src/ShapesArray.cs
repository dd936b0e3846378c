/*
 * Holds the board as parallel Rows × Columns grids: a status for each cell, plus the shape, bubble
 * and cage objects and a cage flag. Shapes enter through SetShape, which marks the cell Occupied
 * and sorts cotton candies and color-changing blocks into lists. MoveShape and PlaceNewShape move
 * shapes and tell each one to animate a Drop to its new cell. DestroyShape handles direct hits and
 * DestroyElementsAround hits the four neighbours, and a cage absorbs either kind of hit before the
 * shape is touched. GrowCottonCandy spreads cotton candy into a neighbouring basic shape when
 * another component has set CreateNewCottonCandy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShapesArray : MonoBehaviour
{
    /// <summary>
    /// Only GetPlaceStatus and the destroy paths check bounds; the other accessors index the grids
    /// directly.
    /// </summary>
    private PlaceStatus[,] status = new PlaceStatus[Constants.Rows, Constants.Columns];
    private GameObject[,] shapes = new GameObject[Constants.Rows, Constants.Columns];
    private GameObject[,] bubbles = new GameObject[Constants.Rows, Constants.Columns];
    private GameObject[,] cages = new GameObject[Constants.Rows, Constants.Columns];
    /// <summary>
    /// The flag is kept apart from the cage object, and CheckForCage clears it even when no cage
    /// object is stored.
    /// </summary>
    private bool[,] hasCage = new bool[Constants.Rows, Constants.Columns];
    private List<GameObject> cottonCandies = new List<GameObject>();
    private List<GameObject> colorChangingBlocks = new List<GameObject>();
    /// <summary>
    /// Cleared when any cotton candy is hit or destroyed, and after one successful spread.
    /// </summary>
    private bool createNewCottonCandy = false;

    public bool CreateNewCottonCandy
    {
        get
        {
            return createNewCottonCandy;
        }
        set
        {
            createNewCottonCandy = value;
        }
    }

    public GameObject GetShape(int row, int column)
    {
        return shapes[row, column];
    }

    /// <summary>
    /// Besides storing the shape, this marks the cell Occupied and writes its coordinates back into
    /// the shape. Type codes 50–55 are tracked as color-changing blocks, and boosters are pushed to
    /// z = -6.
    /// </summary>
    public void SetShape(int row, int column, GameObject go)
    {
        shapes[row, column] = go;
        SetPlaceStatus(row, column, PlaceStatus.Occupied);

        IShape ishape = go.GetComponent<IShape>();
        ishape.Row = row;
        ishape.Column = column;

        if (ishape.Type == ShapeType.CottonCandy)
        {
            cottonCandies.Add(go);
        }
        else if (ishape.GeneralTypeCode >= 50 && ishape.GeneralTypeCode <= 55)
        {
            colorChangingBlocks.Add(go);
        }
        else if (ishape.IsBooster)
        {
            go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, -6f);
        }
    }

    /// <summary>
    /// Lifts out only uncaged basic shapes (codes 0–5), emptying their cell; any other cell returns
    /// null and is left unchanged.
    /// </summary>
    public GameObject GetShapeForShuffle(int row, int column)
    {
        GameObject shape = null;
        if (GetPlaceStatus(row, column) == PlaceStatus.Occupied && !GameManager.instance.Shapes.HasCage(row, column))
        {
            GameObject go = shapes[row, column];
            IShape ishape = go.GetComponent<IShape>();
            if (ishape.GeneralTypeCode >= 0 && ishape.GeneralTypeCode < 6)
            {
                shape = shapes[row, column];

                shapes[row, column] = null;
                SetPlaceStatus(row, column, PlaceStatus.Empty);
            }
        }
        return shape;
    }

    public PlaceStatus GetPlaceStatus(int row, int column)
    {
        // Any cell outside the grid reports NotAvailable.
        if (row >= 0 && row < Constants.Rows && column >= 0 && column < Constants.Columns)
        {
            return status[row, column];
        }
        else
        {
            return PlaceStatus.NotAvailable;
        }
    }

    public void SetPlaceStatus(int row, int column, PlaceStatus ps)
    {
        status[row, column] = ps;
    }

    public bool HasCage(int row, int column)
    {
        return hasCage[row, column];
    }

    public void MoveShape(int row, int column, int newRow, int newColumn)
    {
        // The destination is overwritten without a check, so callers must pass an empty target.
        shapes[newRow, newColumn] = shapes[row, column];
        shapes[row, column] = null;

        SetPlaceStatus(row, column, PlaceStatus.Empty);
        SetPlaceStatus(newRow, newColumn, PlaceStatus.Occupied);

        shapes[newRow, newColumn].GetComponent<IShape>().ChangePosition(newRow, newColumn, ChangePositionType.Drop);
    }

    public void PlaceNewShape(int column, GameObject shape)
    {
        // Scans rows from 0 upward and places the shape in the first empty cell where
        // UpperRowsHasStableObjects is false. If no row qualifies, the shape is not placed.
        for(int i = 0; i < Constants.Rows; i++)
        {
            if(GetPlaceStatus(i, column) == PlaceStatus.Empty 
               && !GameManager.instance.UpperRowsHasStableObjects(i, column))
            {
                SetShape(i, column, shape);
                shapes[i, column].GetComponent<IShape>().ChangePosition(i, column, ChangePositionType.Drop);
                break;
            }
        }
    }

    public void PlaceBubble(int row,int column, GameObject bubble)
    {
        Vector2 position = Constants.GetBoardPosition(row, column);
        bubble.transform.position = new Vector3(position.x, position.y, bubble.transform.position.z);
        // Stores the bubble but leaves the cell's status unchanged.
        bubbles[row, column] = bubble;
    }

    public void PlaceCage(int row, int column, GameObject cage)
    {
        Vector2 position = Constants.GetBoardPosition(row, column);
        cage.transform.position = new Vector3(position.x, position.y, cage.transform.position.z);

        cages[row, column] = cage;
        hasCage[row, column] = true;
    }

    public void GrowCottonCandy()
    {
        if (createNewCottonCandy && cottonCandies.Count > 0)
        {
            // Makes up to 10 random attempts and stops after the first successful spread.
            for(int i = 0; i < 10; i++)
            {
                GameObject cottonCandyShape = cottonCandies[Random.Range(0, cottonCandies.Count)];
                if(cottonCandyShape != null)
                {
                    IShape cottonCandy = cottonCandyShape.GetComponent<IShape>();

                    // Random.Range with int arguments excludes the upper bound, so each offset is
                    // -1, 0 or +1. When the row changes, the column is reset, so only orthogonal
                    // moves remain; for example, from (4,2) a roll of (5,1) becomes (5,2).
                    int targetRow = Random.Range(cottonCandy.Row - 1, cottonCandy.Row + 2);
                    int targetColumn = Random.Range(cottonCandy.Column - 1, cottonCandy.Column + 2);

                    if (targetRow != cottonCandy.Row)
                        targetColumn = cottonCandy.Column;

                    if(LevelManager.instance.IsPositionAvailable(targetRow, targetColumn))
                    {
                        if(GetPlaceStatus(targetRow, targetColumn) == PlaceStatus.Occupied)
                        {
                            IShape targetCandy = shapes[targetRow, targetColumn].GetComponent<IShape>();
                            if(targetCandy.GeneralTypeCode >= 0 && targetCandy.GeneralTypeCode < 6)
                            {
                                // The shape that is taken over does not count toward goals when it
                                // is destroyed.
                                targetCandy.DontCheckRequirementWhenDestroy();
                                Destroy(shapes[targetRow, targetColumn]);
                                SetPlaceStatus(targetRow, targetColumn, PlaceStatus.Empty);

                                // Type code 6 is created in the freed cell.
                                GameManager.instance.CreateShape(targetRow, targetColumn, 6);

                                createNewCottonCandy = false;
                                break;
                            }
                        }
                    } 
                }
            }
            // The board is rearranged after the attempts whether or not a spread happened.
            GameManager.instance.ReArrangeBoard(new List<Vector2>(), false, 0f);
        }
    }

    public void ColorChangingBlocksChangeColor()
    {
        for(int i = 0; i < colorChangingBlocks.Count; i++)
        {
            if(colorChangingBlocks[i] != null)
            {
                colorChangingBlocks[i].GetComponent<ColorChangingBlock>().ChangeColor();
            }
        }
    }

    public void DestroyShape(int row, int column, float preBurstDelay, float postBurstDelay, bool isCreatingBooster = false)
    {
        // Cells out of range or not Occupied are ignored.
        if (row >= 0 && row < Constants.Rows && column >= 0 && column < Constants.Columns && GetPlaceStatus(row, column) == PlaceStatus.Occupied)
        {
            GameObject go = shapes[row, column];

            // A cage takes the hit in place of the shape, and the shape stays.
            if (!CheckForCage(row, column, preBurstDelay, postBurstDelay))
            {
                IShape ishape = go.GetComponent<IShape>();

                // Crackers and cotton candy leave any bubble in their cell intact.
                if (ishape.Type != ShapeType.Cracker && ishape.Type != ShapeType.CottonCandy)
                    CheckForBubble(row, column, preBurstDelay, postBurstDelay);

                if (ishape.Type == ShapeType.CottonCandy)
                {
                    createNewCottonCandy = false;
                    cottonCandies.Remove(go);
                    SoundController.instance.PlaySound(GameSounds.cottonCandy, preBurstDelay);
                }
                else if(ishape.Type == ShapeType.MacaronColorless || ishape.Type == ShapeType.MacaronColored)
                {
                    // With directHit true, MacaronColored ignores the type argument.
                    go.GetComponent<Macaron>().HitMacaron(true, ShapeType.MacaronColorless, preBurstDelay, postBurstDelay);
                    return;
                }
                else if (ishape.Type == ShapeType.SurpriseBox)
                {
                    // Macarons, surprise boxes and wrapped candies handle their own removal, so
                    // the cell status is not changed here. Toys and windmills ignore direct hits.
                    go.GetComponent<SurpriseBox>().HitSurpriseBox(true, ShapeType.SurpriseBox, preBurstDelay, postBurstDelay);
                    return;
                }
                else if (ishape.Type == ShapeType.WrappedCandy)
                {
                    go.GetComponent<WrappedCandy>().HitWrappedCandy(true, preBurstDelay, postBurstDelay);
                    return;
                }
                else if (ishape.Type == ShapeType.Toy || ishape.Type == ShapeType.Windmill)
                {
                    return;
                }

                ishape.Destroy(preBurstDelay, postBurstDelay, isCreatingBooster);

                SetPlaceStatus(row, column, PlaceStatus.Empty);
            }
        }
    }

    private void CheckForBubble(int row,int column, float preBurstDelay, float postBurstDelay)
    {
        if (bubbles[row, column] != null)
        {
            // Once Unity destroys the bubble after the delay, the stored reference compares equal
            // to null.
            Destroy(bubbles[row, column], preBurstDelay);
            SoundController.instance.PlaySound(GameSounds.bubblePop, preBurstDelay);
        }
    }

    private bool CheckForCage(int row, int column, float preBurstDelay, float postBurstDelay)
    {
        // Returns true whenever a cage was flagged. The flag is cleared in both branches, and the
        // break sound plays only when a cage object exists.
        if (HasCage(row, column))
        {
            if (cages[row, column] == null)
            {
                hasCage[row, column] = false;
            }
            else
            {
                hasCage[row, column] = false;
                Destroy(cages[row, column], preBurstDelay);
                SoundController.instance.PlaySound(GameSounds.breakCage, preBurstDelay);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each Vector2 holds (row, column). Only neighbours that were actually removed are listed:
    /// crackers and cotton candy.
    /// </summary>
    public List<Vector2> DestroyElementsAround(int row, int column, ShapeType st, float preBurstDelay, float postBurstDelay)
    {
        List<Vector2> destroyedCoords = new List<Vector2>();

        if (CheckForElements(row + 1, column, st, preBurstDelay, postBurstDelay))
            destroyedCoords.Add(new Vector2(row + 1, column));
        if (CheckForElements(row - 1, column, st, preBurstDelay, postBurstDelay))
            destroyedCoords.Add(new Vector2(row - 1, column));
        if (CheckForElements(row, column + 1, st, preBurstDelay, postBurstDelay))
            destroyedCoords.Add(new Vector2(row, column + 1));
        if (CheckForElements(row, column - 1, st, preBurstDelay, postBurstDelay))
            destroyedCoords.Add(new Vector2(row, column - 1));

        return destroyedCoords;
    }

    private bool CheckForElements(int row, int column, ShapeType st, float preBurstDelay, float postBurstDelay)
    {
        if (row >= 0 && row < Constants.Rows && column >= 0 && column < Constants.Columns && GetPlaceStatus(row, column) == PlaceStatus.Occupied)
        {
            if (CheckForCage(row, column, preBurstDelay, postBurstDelay))
            {
                return false;
            }

            GameObject go = shapes[row, column];
            IShape ishape = go.GetComponent<IShape>();

            // Crackers and cotton candy are removed through DestroyShape; the other special types
            // below get an indirect hit and report false.
            if (ishape.Type == ShapeType.Cracker || ishape.Type == ShapeType.CottonCandy)
            {
                if (ishape.Type == ShapeType.CottonCandy)
                {
                    createNewCottonCandy = false;
                }
                GameManager.instance.Shapes.DestroyShape(row, column, preBurstDelay, postBurstDelay, false);
                return true;
            }
            else if (ishape.Type == ShapeType.MacaronColorless || ishape.Type == ShapeType.MacaronColored)
            {
                go.GetComponent<Macaron>().HitMacaron(false, st, preBurstDelay, postBurstDelay);
            }
            else if (ishape.Type == ShapeType.SurpriseBox)
            {
                go.GetComponent<SurpriseBox>().HitSurpriseBox(false, st, preBurstDelay, postBurstDelay);
            }
            else if (ishape.Type == ShapeType.Windmill)
            {
                go.GetComponent<Windmill>().HitWindmill(st, preBurstDelay, postBurstDelay);
            }
            else if (ishape.Type == ShapeType.WrappedCandy)
            {
                go.GetComponent<WrappedCandy>().HitWrappedCandy(false, preBurstDelay, postBurstDelay);
            }
        }
        return false;
    }
}
