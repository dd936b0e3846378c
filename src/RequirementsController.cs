/*
 * Keeps the level's goals as two parallel obscured lists, block type codes and remaining amounts,
 * plus the score bar and its three stars. InitializeRequirementsArrays must run before any
 * AddRequirement, and each added goal fills the UI slot at its list index. CheckRequirements
 * starts a coroutine that flies a copy of a collected block from its screen position to the goal
 * icon, then lowers that goal's count. When every count reaches zero, LevelSuccess is called
 * unless the game is already in Success. SetFailScreenRequirements later reads the same counts to
 * mark each goal on the fail screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class RequirementsController : SingletonBehaviour<RequirementsController>
{
    [SerializeField]
    private Image[] reqImages;

    [SerializeField]
    private Text[] reqAmountTexts;

    [SerializeField]
    private Image[] startScreenReqImages;

    [SerializeField]
    private Image[] successScreenGoalImages;

    [SerializeField]
    private Image[] failScreenGoalImages;

    [SerializeField]
    private GameObject[] reqTicks;

    [SerializeField]
    private Slider scoreSlider;

    [SerializeField]
    private GameObject[] starImages;

    [SerializeField]
    private GameObject UIBlockPrefab;

    [SerializeField]
    private GameObject CollectedToGoalSpinePrefab;

    /// <summary>
    /// Entry i of both lists belongs with entry i of every UI array above.
    /// </summary>
    private List<ObscuredInt> reqTypes;
    private List<ObscuredInt> reqAmounts;

    void Start()
    {
        // The bar's maximum is 8/7 of the third-star score, so the third threshold sits at 7/8 of
        // the bar; for example, z = 7000 gives a maximum of 8000.
        scoreSlider.maxValue = Constants.LevelStarValues[GameController.instance.ActiveLevel].z * 8f / 7f;
        // Maps a threshold onto a bar running from -150 to 150 local units; with x = 2000 and a
        // maximum of 8000, the first marker lands at 300 * 0.25 - 150 = -75.
        starImages[0].transform.parent.localPosition = new Vector3(300f * Constants.LevelStarValues[GameController.instance.ActiveLevel].x / scoreSlider.maxValue - 150, starImages[0].transform.parent.localPosition.y, starImages[0].transform.parent.localPosition.z);
        starImages[1].transform.parent.localPosition = new Vector3(300f * Constants.LevelStarValues[GameController.instance.ActiveLevel].y / scoreSlider.maxValue - 150, starImages[1].transform.parent.localPosition.y, starImages[1].transform.parent.localPosition.z);
        scoreSlider.value = 0;
    }

    /// <summary>
    /// The checks run in order, so the result is the highest threshold reached, from 0 to 3. Each
    /// star appears and pulses to 1.5 scale and back only the first time its threshold is passed.
    /// </summary>
    public ObscuredInt SetScore(ObscuredInt score)
    {
        scoreSlider.value = score;
        ObscuredInt gainedStarCount = 0;
        if (score >= Constants.LevelStarValues[GameController.instance.ActiveLevel].x)
        {
            gainedStarCount = 1;

            if (!starImages[0].activeSelf)
            {
                starImages[0].SetActive(true);
                LeanTween.scale(starImages[0], new Vector3(1.5f, 1.5f, 1.5f), 0.5f).setEaseOutCubic().setLoopPingPong(1);
            }
        }
        if (score >= Constants.LevelStarValues[GameController.instance.ActiveLevel].y)
        {
            gainedStarCount = 2;

            if (!starImages[1].activeSelf)
            {
                starImages[1].SetActive(true);
                LeanTween.scale(starImages[1], new Vector3(1.5f, 1.5f, 1.5f), 0.5f).setEaseOutCubic().setLoopPingPong(1);
            }
        }
        if (score >= Constants.LevelStarValues[GameController.instance.ActiveLevel].z)
        {
            gainedStarCount = 3;

            if (!starImages[2].activeSelf)
            {
                starImages[2].SetActive(true);
                LeanTween.scale(starImages[2], new Vector3(1.5f, 1.5f, 1.5f), 0.5f).setEaseOutCubic().setLoopPingPong(1);
            }
        }
        return gainedStarCount;
    }

    public void InitializeRequirementsArrays()
    {
        // Replaces both lists, dropping any earlier goals.
        reqTypes = new List<ObscuredInt>();
        reqAmounts = new List<ObscuredInt>();
    }

    public void AddRequirement(int type, int amount)
    {
        reqTypes.Add(type);
        reqAmounts.Add(amount);

        // The slot is the position of the first entry with this type; when each type is added only
        // once, that is the entry just added.
        int index = reqTypes.IndexOf(type);
        reqImages[index].color = Color.white;
        startScreenReqImages[index].gameObject.SetActive(true);
        successScreenGoalImages[index].gameObject.SetActive(true);
        failScreenGoalImages[index].gameObject.SetActive(true);
        if(LevelManager.instance.BlockTypeNames.ContainsKey(type))
        {
            // The sprite is loaded from the Sprites/Blocks folder under the block's name, and one
            // instance is shared by all four goal images.
            Sprite loadedReqSprite = Resources.Load<Sprite>("Sprites/Blocks/" + LevelManager.instance.BlockTypeNames [type]);
            reqImages[index].sprite = loadedReqSprite;
            startScreenReqImages[index].sprite = loadedReqSprite;
            successScreenGoalImages[index].sprite = loadedReqSprite;
            failScreenGoalImages[index].sprite = loadedReqSprite;
        }
        reqAmountTexts[index].color = Color.white;
        reqAmountTexts[index].text = amount + string.Empty;
        startScreenReqImages[index].transform.Find("Text").GetComponent<Text>().text = amount + string.Empty;
    }

    /// <summary>
    /// True only when the shape's type is a goal that still has a count above zero.
    /// </summary>
    public bool IsShapeRequired(GameObject shape)
    {
        IShape iShape = shape.GetComponent<IShape>();
        if (reqTypes.Contains(iShape.GeneralTypeCode))
        {
            int index = reqTypes.IndexOf(iShape.GeneralTypeCode);
            if (reqAmounts[index] > 0)
            {
                return true;
            }
        }
        return false;
    }

    public void CheckRequirements(GameObject shape, float waitTime = 0f)
    {
        // waitTime delays only the flight animation; the early exits and the already-complete
        // branch run at once.
        StartCoroutine(_CheckRequirements(shape, waitTime));
    }

    IEnumerator _CheckRequirements(GameObject shape, float waitTime)
    {
        if (shape != null)
        {
            IShape ishape = shape.GetComponent<IShape>();


            if (reqTypes.Contains(ishape.GeneralTypeCode))
            {
                // Without a main camera, nothing is animated or counted.
                if (!Camera.main)
                {
                    yield break;
                }

                // The position is captured before any wait, so the flight starts where the shape
                // was when the check was called.
                Vector3 screenPosition = Camera.main.WorldToScreenPoint(shape.transform.position);

                int index = reqTypes.IndexOf(ishape.GeneralTypeCode);
                // A goal that is already complete gets no animation; its tick is shown and overall
                // completion is checked again.
                if (reqAmounts[index] <= 0)
                {
                    reqTicks[index].SetActive(true);
                    reqAmountTexts[index].gameObject.SetActive(false);
                    CheckAllRequirementsDone();
                }
                else
                {
                    // The count is lowered only after the flight, so several blocks of the same
                    // goal can be in the air at once.
                    yield return new WaitForSeconds(waitTime);

                    GameObject collectedStar = Instantiate(CollectedToGoalSpinePrefab, GameObject.Find("Canvas").transform, false);
                    collectedStar.transform.position = screenPosition;
                    collectedStar.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);

                    GameObject UIBlock = Instantiate(UIBlockPrefab, GameObject.Find("Canvas").transform, false);
                    // As in AddRequirement, a type with no name keeps the prefab's sprite.
                    if (LevelManager.instance.BlockTypeNames.ContainsKey(ishape.GeneralTypeCode))
                    {
                        UIBlock.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Blocks/" + LevelManager.instance.BlockTypeNames[ishape.GeneralTypeCode]);
                    }
                    UIBlock.transform.position = screenPosition;
                    // Each block gets a random flight time between the two constants.
                    float duration = Random.Range(Constants.RequirementAnimationMinDuration, Constants.RequirementAnimationMaxDuration);

                    LeanTween.scale(UIBlock, new Vector3(0.8f, 0.8f, 0.8f), duration).setEaseInOutCubic();

                    // The off-screen point is picked at random, with x between 1000 and 1500 units
                    // to either side and y between 1000 and 2500.
                    float offScreenX = Random.Range(1000f, 1500f);
                    if (Random.value < 0.5f) offScreenX *= -1f;
                    Vector3 offScreenPoint = new Vector3(offScreenX, Random.Range(1000f, 2500f), 0f);
                    // LeanTween's spline uses the first and last points as control points only, so
                    // the block travels from the shape to the goal icon and the off-screen point
                    // just bends the curve.
                    Vector3[] path = new Vector3[4] { offScreenPoint, screenPosition, reqImages[index].transform.position, offScreenPoint };
                    LeanTween.moveSpline(UIBlock, path, duration).setEaseInQuad();

                    // waitTime has already elapsed above, so the block arrives duration after that
                    // point.
                    yield return new WaitForSeconds(duration);

                    SoundController.instance.PlaySound(GameSounds.sendReqToPlace, 0f);

                    // The star effect is replayed at the goal icon at 0.7 scale. As the first
                    // sibling under the icon's parent, it draws behind the other children.
                    collectedStar.transform.position = reqImages[index].transform.position;
                    collectedStar.transform.SetParent(reqImages[index].transform.parent);
                    collectedStar.transform.SetAsFirstSibling();
                    collectedStar.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                    collectedStar.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);

                    Destroy(collectedStar, 1.5f);
                    Destroy(UIBlock);

                    // The count is checked again because other flights for the same goal may have
                    // brought it to zero during the wait.
                    if (reqAmounts[index] > 0)
                    {
                        reqAmounts[index]--;
                        reqAmountTexts[index].text = reqAmounts[index] + string.Empty;

                        if (reqAmounts[index] <= 0)
                        {
                            SoundController.instance.PlaySound(GameSounds.reqComplete, 0f);

                            reqTicks[index].SetActive(true);
                            reqAmountTexts[index].gameObject.SetActive(false);
                            CheckAllRequirementsDone();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns on the Cross child for each unmet goal and the Tick child for each met one.
    /// </summary>
    public void SetFailScreenRequirements()
    {
        for (int i = 0; i < reqAmounts.Count; i++)
        {
            if (reqAmounts[i] > 0)
            {
                failScreenGoalImages[i].transform.Find("Cross").gameObject.SetActive(true);
            }
            else
            {
                failScreenGoalImages[i].transform.Find("Tick").gameObject.SetActive(true);
            }
        }
    }

    private void CheckAllRequirementsDone()
    {
        bool isDone = true;
        foreach (int amount in reqAmounts)
        {
            if (amount > 0)
            {
                isDone = false;
            }
        }
        // The state check keeps LevelSuccess from running twice when several goals finish in the
        // same moment.
        if (isDone && GameManager.instance.GameState != GameState.Success)
        {
            GameManager.instance.LevelSuccess();
        }
    }
}
