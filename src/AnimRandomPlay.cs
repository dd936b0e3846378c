/*
 * Replays one Spine animation on track 0 at random intervals. Start looks for a SkeletonGraphic or
 * a SkeletonAnimation on the same object, then starts an endless coroutine that waits 3 to 10
 * seconds and plays the named animation once, without looping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimRandomPlay : MonoBehaviour
{
    [SerializeField] private string animationName = "animation";

    private Spine.Unity.SkeletonGraphic sg;
    private Spine.Unity.SkeletonAnimation sa;
    
    void Start()
    {
        sg = GetComponent<Spine.Unity.SkeletonGraphic>();
        sa = GetComponent<Spine.Unity.SkeletonAnimation>();
        StartCoroutine(RandomPlay());
    }

    IEnumerator RandomPlay()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(3f, 10f));
            // When both components exist, SkeletonGraphic is used. When neither exists, the loop
            // keeps waiting and plays nothing.
            if (sg)
            {
                sg.AnimationState.ClearTrack(0);
                sg.AnimationState.SetAnimation(0, animationName, false);
            }
            else if (sa)
            {
                sa.AnimationState.ClearTrack(0);
                sa.AnimationState.SetAnimation(0, animationName, false);
            }
        }
    }
}
