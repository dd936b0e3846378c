/*
 * Windmill board piece that lights one wing per hit of a matching colour, then clears its cell and
 * destroys itself once every wing is lit.
 */
using System.Collections;
using UnityEngine;

public class Windmill : BasicShape
{
    [SerializeField] private GameObject[] wings;

    public void HitWindmill(ShapeType st, float preBurstDelay, float postBurstDelay)
    {
        // Yellow hits are ignored; the switch has no default, so any colour not listed keeps index
        // 0 and lights the same wing as Blue. Red needs at least five wings.
        int index = 0;
        switch(st)
        {
            case ShapeType.Yellow:
                return;
            case ShapeType.Blue:
                index = 0;
                break;
            case ShapeType.Green:
                index = 1;
                break;
            case ShapeType.Orange:
                index = 2;
                break;
            case ShapeType.Purple:
                index = 3;
                break;
            case ShapeType.Red:
                index = 4;
                break;
        }

        if(!wings[index].activeSelf)
        {
            StartCoroutine(RotateAnim());
            wings[index].SetActive(true);
        }

        for(int i = 0; i < wings.Length; i++)
        {
            if(!wings[i].activeSelf)
                return;
        }

        SingletonBehaviour<GameManager>.instance.Shapes.SetPlaceStatus(Row, Column, PlaceStatus.Empty);
        Destroy(preBurstDelay, postBurstDelay);
    }

    private IEnumerator RotateAnim()
    {
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.windMill);

        // 40 frames of -90 degrees make ten full turns, ending at the starting rotation.
        for(int i = 0; i < 40; i++)
        {
            transform.Rotate(0.0f, 0.0f, -90.0f);
            yield return new WaitForEndOfFrame();
        }
    }
}
