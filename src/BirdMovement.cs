using UnityEngine;

public class BirdMovement : MonoBehaviour
{
    [SerializeField] private bool isBlue;

    private float startYPos;
    private float nextYPos;
    private float roundTripTime = 10f;

    /// <summary>
    /// Each flight takes roundTripTime, and the 3 to 5 second random extra on the interval leaves a
    /// pause before the next one.
    /// </summary>
    void Start()
    {
        InvokeRepeating("Move", 0f, roundTripTime + Random.Range(3f, 5f));
        
        if (isBlue)
        {
            // Despite their names, these hold X positions just off the left and right screen
            // edges.
            startYPos = -100f;
            nextYPos = Screen.width + 100f;
        }
        else
        {
            nextYPos = -100f;
            startYPos = Screen.width + 100f;
        }
    }

    void Move()
    {
        LTSeq seq = LeanTween.sequence();
        seq.append(() => transform.rotation = Quaternion.identity);
        seq.append(LeanTween.move(gameObject, new Vector3(nextYPos, Random.Range(200f, Screen.height-200f), 0f), roundTripTime / 2f));
        // Flips the bird to face the return direction; the gameObject check avoids touching a
        // destroyed object.
        seq.append(() => { if (gameObject) transform.rotation = Quaternion.Euler(0, 180, 0); });
        seq.append(LeanTween.move(gameObject, new Vector3(startYPos, Random.Range(200f, Screen.height-200f), 0f), roundTripTime / 2f));
    }
}
