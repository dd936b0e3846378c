/*
 * Extends the board piece with a booster kind and an optional effect object for multi-booster
 * combinations. MultipleBoosterEffect shows the effect, or hides it and reloads the sprite for the
 * booster kind. UseBooster clears IsBooster and plays the Animator's "Start" trigger, or for a
 * bomb without an Animator hides the sprite and shows its explosion child.
 */
using UnityEngine;
using UnityEngine.UI;

public class Booster : BasicShape
{
    [SerializeField]
    private BoosterType boostType;
    [SerializeField]
    private GameObject multiBoosterEffect;

    private Animator animator;

    public BoosterType BoostType => boostType;

    // Start is called before the first frame update
    void Start()
    {
        // May be null; UseBooster checks it before use.
        animator = GetComponent<Animator>();
    }

    public void MultipleBoosterEffect(bool isMulti)
    {
        if (isMulti)
        {
            multiBoosterEffect.SetActive(true);
        }
        else
        {
            multiBoosterEffect.SetActive(false);
            if (boostType == BoosterType.Bomb)
                SpriteChangeAnim("Bomb");
            else if (boostType == BoosterType.HorizontalRocket)
                SpriteChangeAnim("HorizontalRocket");
            else if (boostType == BoosterType.VerticalRocket)
                SpriteChangeAnim("VerticalRocket");
            else if (boostType == BoosterType.DestroyAType)
                SpriteChangeAnim("DestroyAType#" + (int)Type);
        }
    }

    public void UseBooster()
    {
        // Once cleared, ChangeSprite no longer returns early and Destroy no longer removes child 0
        // as the lightning effect.
        IsBooster = false;

        if (animator)
        {
            animator.SetTrigger("Start");
        }
        else if (boostType == BoosterType.Bomb)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            transform.Find("ExplodeAnimSpine").gameObject.SetActive(true);
        }

    }
}
