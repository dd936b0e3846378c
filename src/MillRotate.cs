/*
 * Turns the object -1.5 degrees about Z every frame, so the spin speed follows the frame rate.
 */
using UnityEngine;

public class MillRotate : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(0, 0, -1.5f);
    }
}
