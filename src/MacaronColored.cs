/*
 * Handles a hit on a colored macaron. A direct hit always counts. An indirect hit counts at most
 * once per destroy wave, and only when the hitting shape type's name equals macaronType's name. A
 * counted hit first peels the topping one sprite step down, from index 3 to 2 to 1 to 0 and then
 * hidden. Only once no topping is showing does it empty the board cell, play the break sound and
 * destroy the macaron.
 */
using System;
using UnityEngine;

public class MacaronColored : Macaron
{
    public MacaronColoredType macaronType;

    private Guid lastDestroyWaveID;

    public override void HitMacaron(bool directHit, ShapeType st, float preBurstDelay, float postBurstDelay)
    {
        // A direct hit also stamps the current wave, so any indirect hit later in that same wave
        // is ignored.
        if (!directHit && lastDestroyWaveID == GameManager.instance.DestroyWaveID)
        {
            return;
        }
        else
        {
            lastDestroyWaveID = GameManager.instance.DestroyWaveID;
        }

        if (directHit || st.ToString() == macaronType.ToString())
        {
            if (toppingSR.gameObject.activeSelf)
            {
                // Sprites are matched by name; a visible topping whose sprite matches none of the
                // four falls through to destruction.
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

            GameManager.instance.Shapes.SetPlaceStatus(Row, Column, PlaceStatus.Empty);
            SoundController.instance.PlaySound(GameSounds.breakMacaron, preBurstDelay);
            Destroy(preBurstDelay, postBurstDelay, false);
        }
    }
}
