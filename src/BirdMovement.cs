/*
 * Flies a bird across the screen and back on repeat. Start sets off-screen start and end X values
 * by direction and schedules Move. Each Move chains a LeanTween sequence: it flies to the end X at
 * a random height, turns 180 degrees about Y, and flies back to the start X at another random
 * height.
 */
using UnityEngine;

public class BirdMovement : MonoBehaviour
{
    [SerializeField] private bool isBlue;

    private float startXPos;
    private float endXPos;
    private float roundTripTime = 10f;

    void Start()
    {
        // The random extra delay is drawn once, so each bird keeps a fixed period. For example, 10
        // + 4.2 gives a trip every 14.2 seconds, which leaves a pause after the 10-second round
        // trip.
        InvokeRepeating("Move", 0f, roundTripTime + Random.Range(3f, 5f));
        
        if (isBlue)
        {
            // X positions just off the left and right screen edges.
            startXPos = -100f;
            endXPos = Screen.width + 100f;
        }
        else
        {
            endXPos = -100f;
            startXPos = Screen.width + 100f;
        }
    }

    void Move()
    {
        LTSeq seq = LeanTween.sequence();
        // The rotation is reset first so every trip begins facing forward after the previous
        // trip's flip.
        seq.append(() => transform.rotation = Quaternion.identity);
        // Heights stay at least 200 pixels inside the top and bottom screen edges.
        seq.append(LeanTween.move(gameObject, new Vector3(endXPos, Random.Range(200f, Screen.height-200f), 0f), roundTripTime / 2f));
        seq.append(() => { if (gameObject) transform.rotation = Quaternion.Euler(0, 180, 0); });
        seq.append(LeanTween.move(gameObject, new Vector3(startXPos, Random.Range(200f, Screen.height-200f), 0f), roundTripTime / 2f));
    }
}
