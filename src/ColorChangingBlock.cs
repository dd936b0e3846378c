/*
 * Lets a block switch colour: ChangeColor plays the shine animation and takes a random colour code
 * from the level.
 */
using Spine.Unity;
using UnityEngine;
using System.Linq;

public class ColorChangingBlock : BasicShape
{
    [SerializeField]
    private SpriteRenderer sr;
    [SerializeField]
    private SkeletonAnimation shineSkeletonAnimation;

    public void ChangeColor()
    {
        shineSkeletonAnimation.AnimationState.SetAnimation(0, "animation", false);
        generalTypeCode = SingletonBehaviour<LevelManager>.instance.ColorChangingList[Random.Range(0, SingletonBehaviour<LevelManager>.instance.ColorChangingList.Count)];
        // Codes sit 50 above ShapeType values: code 53 becomes type 3.
        type = (ShapeType)(generalTypeCode - 50);
    }
}
