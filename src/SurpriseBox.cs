/*
 * A surprise box opens on a direct hit, or on an indirect hit whose shape type name equals
 * surpriseBoxType's name, counted at most once per destroy wave. Opening empties its cell, creates
 * a random shape there and destroys the box.
 */
using System;
using UnityEngine;

public class SurpriseBox : BasicShape
{
    public SurpriseBoxType surpriseBoxType;

    private Guid lastDestroyWaveID;

    /// <summary>
    /// Each code is equally likely to be picked.
    /// </summary>
    private int[] surpriseTypeCodes = new int[] { 6, 14, 15, 28, 29, 30, 31, 32, 34, 36, 38, 50, 52, 55, 56 };

    public void HitSurpriseBox(bool directHit, ShapeType st, float preBurstDelay, float postBurstDelay)
    {
        if (!directHit && lastDestroyWaveID == GameManager.instance.DestroyWaveID)
        {
            return;
        }
        else
        {
            lastDestroyWaveID = GameManager.instance.DestroyWaveID;
        }

        if (directHit || st.ToString() == surpriseBoxType.ToString())
        {
            GameManager.instance.Shapes.SetPlaceStatus(Row, Column, PlaceStatus.Empty);
            GameManager.instance.CreateShape(Row, Column, surpriseTypeCodes[UnityEngine.Random.Range(0, surpriseTypeCodes.Length)]);
            Destroy(preBurstDelay, postBurstDelay, false);
        }
    }
}
