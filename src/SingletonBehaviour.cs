/*
 * The first Awake sets instance; a later duplicate destroys only its own component, not its
 * GameObject.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    public static T instance { get; protected set; }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
        }
        else
        {
            instance = (T)this;
        }
    }
}
