/*
 * Two-stage board piece: the first hit removes the wrap and shows the candy, and the next hit
 * clears its cell and destroys it.
 */
using System;
using UnityEngine;

public class WrappedCandy : BasicShape
{
    [SerializeField] private GameObject wrap;
    [SerializeField] private GameObject candy;

    private Guid lastDestroyWaveID;

    public virtual void HitWrappedCandy(bool directHit, float preBurstDelay, float postBurstDelay)
    {
        // Indirect hits count once per destroy wave, checked against the GameManager's wave ID,
        // while direct hits always count; so two splashes in one wave only unwrap.
        if(!directHit && lastDestroyWaveID == SingletonBehaviour<GameManager>.instance.DestroyWaveID)
            return;

        lastDestroyWaveID = SingletonBehaviour<GameManager>.instance.DestroyWaveID;

        if(wrap.activeSelf)
        {
            wrap.SetActive(false);
            candy.SetActive(true);

            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.wrappedCandyUnwrap);
        }
        else
        {
            SingletonBehaviour<GameManager>.instance.Shapes.SetPlaceStatus(Row, Column, PlaceStatus.Empty);
            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.wrappedCandyDestroy, preBurstDelay);
            Destroy(preBurstDelay, postBurstDelay);
        }
    }
}
