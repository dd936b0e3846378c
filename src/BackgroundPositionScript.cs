/*
 * Moves the background down with the active level, from y -1 at level 0 to -89 at level
 * NumberOfLevels.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundPositionScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        float level = SingletonBehaviour<GameController>.instance.ActiveLevel;
        float y = -88 * level / Constants.NumberOfLevels;
        Vector3 pos = gameObject.transform.position;
        gameObject.transform.position = new Vector3(pos.x, y - 1, pos.z);
    }
}
