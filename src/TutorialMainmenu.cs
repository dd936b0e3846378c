/*
 * Runs one-time main menu tutorials plus a booster tutorial on the start screen. Start opens the
 * chest screen at active level 2 or the wheel screen at level 8. It brings the matching button to
 * the front and marks the tutorial seen in UserSettings. BoosterTutorial adds an overlay and a
 * message. ButtonContinue removes them and restores button order.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMainmenu : SingletonBehaviour<TutorialMainmenu>
{
    [SerializeField]
    Transform chestButtonTransform;

    [SerializeField]
    Transform wheelButtonTransform;

    [SerializeField]
    GameObject tutorialOverlayUIPrefab;

    [SerializeField]
    GameObject tutorialMessageBox;

    [SerializeField]
    GameObject chestCloseScreen;

    [SerializeField]
    GameObject wheelScreen;

    [SerializeField]
    Text chestCloseScreenText;

    [SerializeField]
    Text tutorialMessageText;

    [SerializeField]
    RectTransform startScreenTutorialOverlayPlace;

    bool candyWheelFirstTime;

    GameObject overlayUI;

    public bool CandyWheelFirstTime
    {
        get { return candyWheelFirstTime; }
        set { candyWheelFirstTime = value; }
    }

    private void Start()
    {
        // At most one tutorial fires per Start, and each needs that exact active level.
        if (UserSettings.instance.GetActiveLevel() == 2 && !UserSettings.instance.IsMainmenuTutorialSeen("chest"))
        {
            chestCloseScreen.SetActive(true);

            chestButtonTransform.SetAsLastSibling();

            chestCloseScreenText.text = "Collect 20 stars to open STAR CHEST!";

            UserSettings.instance.SetMainmenuTutorialSeen("chest");
        }
        else if (UserSettings.instance.GetActiveLevel() == 8 && !UserSettings.instance.IsMainmenuTutorialSeen("wheel"))
        {
            candyWheelFirstTime = true;

            wheelScreen.SetActive(true);

            wheelButtonTransform.SetAsLastSibling();
            tutorialMessageBox.SetActive(true);
            tutorialMessageBox.transform.SetAsLastSibling();

            tutorialMessageText.text = "Spin the CANDY WHEEL to earn amazing gifts!";

            var offset = tutorialMessageBox.transform.localPosition;
            // Each caller sets its own y for the shared message box (-550 here, -250 for boosters)
            // and keeps x and z.
            tutorialMessageBox.transform.localPosition = new Vector3(offset.x, -550, offset.z);

            UserSettings.instance.SetMainmenuTutorialSeen("wheel");
        }
    }

    public void BoosterTutorial()
    {
        overlayUI = Instantiate(tutorialOverlayUIPrefab, startScreenTutorialOverlayPlace, false);
        
        var offset = tutorialMessageBox.transform.localPosition;
        tutorialMessageBox.transform.localPosition = new Vector3(offset.x, -250, offset.z);

        tutorialMessageBox.SetActive(true);
        tutorialMessageBox.transform.SetAsLastSibling();

        tutorialMessageText.text = "You can start the level with these powerful boosters!";
    }

    public void ButtonContinue()
    {
        if (overlayUI != null)
        {
            Destroy(overlayUI);
        }

        tutorialMessageBox.SetActive(false);

        // Returns both buttons to fixed sibling indices 3 and 4 after SetAsLastSibling moved them.
        // These values assume the menu's original child order.
        wheelButtonTransform.SetSiblingIndex(3);
        chestButtonTransform.SetSiblingIndex(4);
    }
}
