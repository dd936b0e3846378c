/*
 * Each time the object is enabled, replays the hand's one-shot Spine animation on track 0 every
 * 1.5 seconds while it stays active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialHandScript : MonoBehaviour
{
    Spine.Unity.SkeletonAnimation sa;

    void OnEnable()
    {
        sa = GetComponent<Spine.Unity.SkeletonAnimation>();
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        while (true)
        {
            // Clearing the track first makes each loop restart the animation from its beginning.
            sa.AnimationState.ClearTrack(0);
            sa.AnimationState.SetAnimation(0, "animation", false);
            yield return new WaitForSeconds(1.5f);
        }
    }
}
