/*
 * Declares a MonoBehaviour whose constructor, Start and Update are empty.
 */
using UnityEngine;

public class DestroyAllColliderScript : MonoBehaviour
{
    public DestroyAllColliderScript()
    {
        
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
