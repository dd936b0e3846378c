/*
 * Represents one board piece that keeps its own row and column, animates moves and sprite swaps
 * with LeanTween inside coroutines, and removes itself after timed effects. ChangePosition records
 * the new cell at once and then tweens the piece there, with changingPosition set until the
 * tween's wait ends. Destroy marks the piece as dying, plays a detached die animation or a fade
 * unless RequirementsController says the piece is required, then destroys the GameObject.
 * OnDestroy then reports to RequirementsController unless DontCheckRequirementWhenDestroy was
 * called, and removes a Toy from GameManager's ObjectsCheckingForToy list. A Toy that reaches the
 * lowest available cell of its column removes itself through CheckForToy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasicShape : MonoBehaviour, IShape
{
    public ShapeType type;
    public int generalTypeCode;
    /// <summary>
    /// SerializeField lets Unity save and show these private values in the inspector while other
    /// code goes through the properties.
    /// </summary>
    [SerializeField]
    private int row;
    [SerializeField]
    private int column;
    [SerializeField]
    private bool isBooster;

    private SpriteRenderer spriteRenderer;
    private string spriteName;

    /// <summary>
    /// Set by Destroy and never cleared, so IsDying stays true until the object is gone.
    /// </summary>
    private bool dying;
    private bool changingPosition;
    /// <summary>
    /// Stays true unless DontCheckRequirementWhenDestroy is called, and is read only in OnDestroy.
    /// </summary>
    private bool checkReqWhenDestroy = true;

    public int Column
    {
        get => column; set => column = value;
    }

    public int Row
    {
        get => row; set => row = value;
    }

    public ShapeType Type => type;

    public int GeneralTypeCode => generalTypeCode;

    public bool IsBooster
    {
        get => isBooster; set => isBooster = value;
    }

    #region CHANGE POSITION
    public void ChangePosition(int newRow, int newCol, ChangePositionType changeType)
    {
        // Row and column change before any animation, so board code sees the new cell while the
        // sprite is still moving.
        row = newRow; column = newCol;
        changingPosition = true;
        StartCoroutine(_ChangePosition(newRow, newCol, changeType));
    }

    IEnumerator _ChangePosition(int newRow, int newCol, ChangePositionType changeType)
    {
        var newPos = Constants.GetBoardPosition(newRow, newCol);
        // Keeps the piece's current z, so a piece merging into a booster stays on its own depth
        // layer; Drop and Shuffle use newPos as returned.
        var boosterPos = new Vector3(newPos.x, newPos.y, transform.position.z);

        // Drop and Shuffle first wait GameManager's ChangePositionDelay, but CreateBooster starts
        // moving at once.
        if (changeType == ChangePositionType.Drop)
        {
            yield return new WaitForSeconds(SingletonBehaviour<GameManager>.instance.ChangePositionDelay);

            LeanTween.move(gameObject, newPos, Constants.ChangePositionDropAnimationDuration).setEaseOutBounce();
            // The wait equals the tween duration, so the flag clears just as the tween finishes.
            yield return new WaitForSeconds(Constants.ChangePositionDropAnimationDuration);

            changingPosition = false;
        }
        else if (changeType == ChangePositionType.Shuffle)
        {
            yield return new WaitForSeconds(SingletonBehaviour<GameManager>.instance.ChangePositionDelay);

            LeanTween.move(gameObject, newPos, Constants.ChangePositionShuffleAnimationDuration);
            yield return new WaitForSeconds(Constants.ChangePositionShuffleAnimationDuration);

            changingPosition = false;
        }
        else if (changeType == ChangePositionType.CreateBooster)
        {
            LeanTween.move(gameObject, boosterPos, Constants.ChangePositionCreateBoosterAnimationDuration).setEaseInBack();
            yield return new WaitForSeconds(Constants.ChangePositionCreateBoosterAnimationDuration);

            changingPosition = false;
        }
    }
    #endregion

    #region TOY PART
    public void CheckForToy()
    {
        StartCoroutine(_CheckForToy());
    }

    IEnumerator _CheckForToy()
    {
        if (type == ShapeType.Toy && IsBottomRow(row, column))
        {
            SingletonBehaviour<GameManager>.instance.ObjectsCheckingForToy.Add(this.gameObject);
            // Waits for the delay, a drop animation and a destroy duration, so any drop in
            // progress can finish before the toy leaves.
            yield return new WaitForSeconds(SingletonBehaviour<GameManager>.instance.ChangePositionDelay + Constants.ChangePositionDropAnimationDuration + Constants.BlockDestroyDuration);

            // The cell is marked empty before ReArrangeBoard runs so the refill treats it as free;
            // the list stores row as x and column as y.
            SingletonBehaviour<GameManager>.instance.Shapes.SetPlaceStatus(row, column, PlaceStatus.Empty);
            var destroyList = new List<Vector2>() { new Vector2(row, column) };
            Destroy(Constants.BlockDestroyDuration, 0f, false);
            SingletonBehaviour<GameManager>.instance.ReArrangeBoard(destroyList);
        }
    }

    /// <summary>
    /// True when row is 0 or no lower cell in the column is available in LevelManager; for row 3
    /// with only cell 1 available, the loop returns false at i = 1.
    /// </summary>
    public bool IsBottomRow(int row, int column)
    {
        if (row == 0) return true;
        for (int i = 0; i < row; i++)
        {
            if (SingletonBehaviour<LevelManager>.instance.IsPositionAvailable(i, column))
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    #region DESTROY
    /// <summary>
    /// Calls below that pass a GameObject go to Unity's Object.Destroy, not to this overload.
    /// </summary>
    public void Destroy(float preBurstDelay, float postBurstDelay, bool isCreatingBooster = false)
    {
        dying = true;
        StartCoroutine(_DestroyWithDelay(preBurstDelay, postBurstDelay, isCreatingBooster));
    }

    IEnumerator _DestroyWithDelay(float preBurstDelay, float postBurstDelay, bool isCreatingBooster)
    {
        // The toy sound plays before the pre-burst delay, the cracker sound after it.
        if (type == ShapeType.Toy)
        {
            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.cupcakeGirlSound);
        }

        yield return new WaitForSeconds(preBurstDelay);

        if (Type == ShapeType.Cracker)
        {
            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.breakCracker);
        }

        // A required piece skips the die animation and fade and only waits postBurstDelay before
        // it is destroyed.
        if (SingletonBehaviour<RequirementsController>.instance.IsShapeRequired(gameObject))
        {
            yield return new WaitForSeconds(postBurstDelay);
        }
        else
        {
            //Dogrudan Almasi Gerekenler listesinde degilse patlama
            {
                if (IsBooster)
                {
                    // For boosters, child 0 is taken to be the lightning effect.
                    GameObject lightningEffects = transform.GetChild(0).gameObject; // booster lighting efekt delete
                    Destroy(lightningEffects);
                }

                var dieAnimTransform = transform.Find("DieAnim");

                if (!isCreatingBooster && dieAnimTransform)
                {
                    dieAnimTransform.position = new Vector3(dieAnimTransform.position.x, dieAnimTransform.position.y, -9f);
                    GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                    dieAnimTransform.gameObject.SetActive(true);
                    // Detaching the die animation lets it outlive the piece, which destroys its
                    // children with it; it removes itself after BlockDieAnimDuration.
                    dieAnimTransform.SetParent(null);
                    Destroy(dieAnimTransform.gameObject, Constants.BlockDieAnimDuration);

                    if (type == ShapeType.Cage)
                    {
                        transform.Find("Lock").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                        LeanTween.alpha(this.gameObject, 0f, Constants.BlockDieAnimDuration);
                    }

                }
                else
                {
                    LeanTween.alpha(this.gameObject, 0f, Constants.BlockDestroyDuration);
                }
                // Both branches wait BlockDestroyDuration plus postBurstDelay before the final
                // destroy.
                yield return new WaitForSeconds(Constants.BlockDestroyDuration + postBurstDelay);
            }
        }
        if (type == ShapeType.Toy)
        {
            // Flags GameManager for a new toy and drops this one from the checking list before the
            // object is destroyed.
            SingletonBehaviour<GameManager>.instance.InstantiateNewToy = true;
            if (SingletonBehaviour<GameManager>.instance.ObjectsCheckingForToy.Contains(this.gameObject))
            {
                SingletonBehaviour<GameManager>.instance.ObjectsCheckingForToy.Remove(this.gameObject);
            }
        }


        Destroy(gameObject);
    }
    #endregion

    public void DontCheckRequirementWhenDestroy()
    {
        checkReqWhenDestroy = false;
    }

    public bool IsDying() => dying;



    /// <summary>
    /// Caches the renderer and current sprite name on each enable; SpriteChangeAnim compares
    /// against this name.
    /// </summary>
    private void OnEnable()
    {
        if (GetComponent<SpriteRenderer>() != null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            spriteName = spriteRenderer.sprite.name;
        }
    }

    public void ChangeSprite(bool toBooster, int listCount)
    {
        // Boosters and toys never swap sprites here.
        if (isBooster || type == ShapeType.Toy) { return; }

        if (!toBooster)
        {
            // General type codes 50 to 55 inclusive use the colour-changing set; type 2 with code
            // 10 loads "Block#2".
            if (generalTypeCode >= 50 && generalTypeCode <= 55)
            {
                SpriteChangeAnim("ColorChanging#" + (int)type);
            }
            else
            {
                SpriteChangeAnim("Block#" + ((int)type));
            }
        }
        else
        {
            // Group size picks the booster preview icon: 5 or 6 the rocket's (1), 7 or 8 the bomb's
            // (2), and any other count the colour clearer's (3).
            if (listCount == 5 || listCount == 6)
            {
                SpriteChangeAnim("booster-1-icon#" + (int)type);
            }
            else if (listCount == 7 || listCount == 8)
            {
                SpriteChangeAnim("booster-2-icon#" + (int)type);
            }
            else
            {
                SpriteChangeAnim("booster-3-icon#" + (int)type);
            }
        }
    }

    public void SpriteChangeAnim(string name)
    {
        // spriteName is updated before the coroutine starts, so a repeat call with the same name
        // during the delay does nothing.
        if (spriteRenderer != null && spriteName != name)
        {
            spriteName = name;
            StartCoroutine(_SpriteChange(name));
        }
    }

    IEnumerator _SpriteChange(string name)
    {
        yield return new WaitForSeconds(SingletonBehaviour<GameManager>.instance.ChangePositionDelay);
        // Drops alpha to half at once, swaps the sprite, then fades back to full opacity.
        LeanTween.alpha(gameObject, 0.5f, 0f);
        // Resources.Load returns null if no sprite exists at this path, which leaves the renderer
        // empty.
        spriteRenderer.sprite = Resources.Load<Sprite>("Sprites/Blocks/" + name);
        LeanTween.alpha(gameObject, 1f, Constants.SpriteChangeAnimationDuration).setEaseOutCubic();
    }

    private void OnDestroy()
    {
        #region REQUIREMENT
        // Reports only while a RequirementsController instance still exists.
        if (checkReqWhenDestroy && SingletonBehaviour<RequirementsController>.instance)
        {
            SingletonBehaviour<RequirementsController>.instance.CheckRequirements(this.gameObject);
        }
        #endregion

        #region TOY
        // Also cleans up the list when the piece is destroyed some other way than through
        // _DestroyWithDelay.
        if (type == ShapeType.Toy && SingletonBehaviour<GameManager>.instance.ObjectsCheckingForToy.Contains(this.gameObject))
        {
            SingletonBehaviour<GameManager>.instance.ObjectsCheckingForToy.Remove(this.gameObject);

        }
        #endregion
    }

}
