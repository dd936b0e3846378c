/*
 * A shape whose topping absorbs hits before the shape itself breaks. Each counted hit moves the
 * topping sprite down one index until it hides. Only a hit with no topping showing frees the cell
 * and destroys the shape.
 */
using UnityEngine;
using DG.Tweening;

public class Macaron : BasicShape {

    public SpriteRenderer toppingSR;
    public Sprite[] toppingSprites;
    /// <summary>
    /// The destroy wave that last hit this macaron, so a wave counts once unless the hit is direct.
    /// </summary>
    private System.Guid lastDestroyWaveID;

    public void SetToppingCount(int cnt)
    {
        // A count of zero or less leaves the topping as the prefab set it. Example: 3 shows
        // toppingSprites[2].
        if (cnt > 0)
        {
            toppingSR.sprite = toppingSprites[cnt - 1];
            toppingSR.gameObject.SetActive(true);
        }
    }

    public virtual void HitMacaron(bool directHit, ShapeType st, float preBurstDelay, float postBurstDelay)
    {
        if (!directHit && lastDestroyWaveID == SingletonBehaviour<GameManager>.instance.DestroyWaveID)
            return;

        lastDestroyWaveID = SingletonBehaviour<GameManager>.instance.DestroyWaveID;
        if (toppingSR.gameObject.activeSelf)
        {
            // Sprites are matched by name against indexes 3 down to 0. Example: a count of 2 takes
            // three counted hits, one per stage: sprite 0, then hidden, then broken.
            if (toppingSR.sprite.name == toppingSprites[3].name)
            {
                toppingSR.sprite = toppingSprites[2];
                return;
            }
            else if (toppingSR.sprite.name == toppingSprites[2].name)
            {
                toppingSR.sprite = toppingSprites[1];
                return;
            }
            else if (toppingSR.sprite.name == toppingSprites[1].name)
            {
                toppingSR.sprite = toppingSprites[0];
                return;
            }
            else if (toppingSR.sprite.name == toppingSprites[0].name)
            { 
                toppingSR.gameObject.SetActive(false);
                return;
            }
            
        }

        SingletonBehaviour<GameManager>.instance.Shapes.SetPlaceStatus(Row, Column, PlaceStatus.Empty);
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.breakMacaron, preBurstDelay);
        Destroy(preBurstDelay, postBurstDelay);
    }
}
