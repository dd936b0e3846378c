/*
 * Drives one level button on the map from its serialized levelNo compared with the player's active
 * level. Passed levels show their star sprite. The active level is highlighted, centered and given
 * the marker and avatar. Later levels are greyed and disabled. When GameController's
 * ChangeAvatarPosition is set, the avatar tweens to the new level. A pressed Continue opens the
 * next level after a delay matching that tween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelButtonScript : MonoBehaviour
{
    [SerializeField]
    int levelNo;

    [SerializeField]
    Sprite notPassedSprite;
    [SerializeField]
    Sprite[] starSprites;
    [SerializeField]
    Color outlineColorPink;

    [SerializeField]
    GameObject avatar;
    [SerializeField]
    GameObject activeLevelAnim;

    Image image;
    Outline textOutline;
    Button button;

    // Use this for initialization
    void Start()
    {
        image = gameObject.GetComponent<Image>();
        // Expects a child named Text with an Outline component; without it, Find returns null and
        // this line throws.
        textOutline = transform.Find("Text").GetComponent<Outline>();
        button = gameObject.GetComponent<Button>();

        ChangeAvatarPositionCheckNumberOfStars();
    }
    
    void ChangeAvatarPositionCheckNumberOfStars()
    {
        var activeLevel = UserSettings.instance.GetActiveLevel();

        if (levelNo < activeLevel)
        {
            var numberOfStars = UserSettings.instance.GetNumberOfStars(levelNo);

            // numberOfStars indexes starSprites directly, so the array needs an entry for every
            // star count stored. Index 0 doubles as the active level's sprite.
            image.sprite = starSprites[numberOfStars];
            textOutline.effectColor = outlineColorPink;
            button.interactable = true;

            // Parks the avatar 210 canvas units above the previous level, so the tween toward the
            // active level starts from there.
            if (levelNo == activeLevel - 1 && GameController.instance.ChangeAvatarPosition)
            {
                var scaleFactor = FindObjectOfType<Canvas>().scaleFactor;

                avatar.transform.position = new Vector3(transform.position.x, transform.position.y + 210 * scaleFactor, 0);
            }
        }
        else if (levelNo == activeLevel)
        {
            image.sprite = starSprites[0];
            textOutline.effectColor = outlineColorPink;
            button.interactable = true;
            
            //use that after the player finish the spesific level, move animation to new level, and avatar switch
            var scaleFactor = FindObjectOfType<Canvas>().scaleFactor;
            activeLevelAnim.transform.position = new Vector3(transform.position.x - 6 * scaleFactor, transform.position.y + 15 * scaleFactor, 0);

            ScrollViewScript.instance.CenterOnItem(GetComponent<RectTransform>());

            if (GameController.instance.ChangeAvatarPosition)
            {
                ChangeAvatarPosition(scaleFactor);
            }
            else
            {
                avatar.transform.position = new Vector3(transform.position.x, transform.position.y + 210 * scaleFactor, 0);
                avatar.GetComponent<AvatarScript>().Animate();
            }

            if (GameController.instance.ContinuePressed)
            {
                StartCoroutine(OpenNewLevelStartScreen());
            }
        }
        else
        {
            image.sprite = notPassedSprite;
            textOutline.effectColor = Color.black;
            button.interactable = false;
        }
    }

    void ChangeAvatarPosition(float scaleFactor)
    {
        //use that after the player finish the spesific level, move animation to new level, and avatar switch
        var lts = LeanTween.sequence(true);

        lts.append(delegate() {
            ScrollViewScript.instance.StopScrollRect(1.25f * 2);
        });
        lts.append(1f);
        lts.append(LeanTween.moveLocal(avatar, new Vector3(transform.localPosition.x, transform.localPosition.y + 210, 0), 1));
        lts.append(0.5f);
        lts.append(delegate() {
            avatar.GetComponent<AvatarScript>().Animate();
            GameController.instance.ChangeAvatarPosition = false;
        });
    }

    IEnumerator OpenNewLevelStartScreen()
    {
        if (GameController.instance.ChangeAvatarPosition)
        {
            yield return new WaitForSeconds(1.25f * 2);
        }
        else
        {
            yield return new WaitForSeconds(1);
        }

        UIMainMenu.instance.ButtonLevel(GameController.instance.ContinueLevel);

        GameController.instance.ResetContinuePressed();
    }
}
