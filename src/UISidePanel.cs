/*
 * Slides a side panel in and out with LeanTween, showing one of its sub-panels at a time, and
 * adjusts its Facebook section to the login state. Start records the panel's starting left offset
 * as the closed position. Opening moves it to x = -3, and closing, by Escape or a ClosePanel call,
 * moves it back. The Facebook button logs out when logged in and logs in otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISidePanel : MonoBehaviour {

    [SerializeField] GameObject[] panels;
    [SerializeField] RectTransform closeButtonRT;
    [SerializeField] Text facebookButtonText;
    [SerializeField] GameObject facebookLoggedInPanel;
    [SerializeField] RectTransform notificationToggleRT;
    [SerializeField] GameObject girlImageObject;
    [SerializeField] GameObject facebookConnectedScreen;
    [SerializeField] GameObject facebookConnectionFailedScreen;

    [SerializeField] RectTransform leaderboardContentRT;
    [SerializeField] GameObject leaderboardPlacePrefab;
    [SerializeField] GameObject leaderboardYourPlacePrefab;

    RectTransform rectTrans;
    float panelStartXPos;
    bool panelOpen;
    float openCloseAnimTime = 0.3f;

    void Start () {
        rectTrans = GetComponent<RectTransform>();
        panelStartXPos = rectTrans.offsetMin.x;
    }
	
	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Escape) && panelOpen)
        {
            ClosePanel();
        }
	}

    public void OpenPanel(int panelNo)
    {
        // Asking for the sub-panel already shown while open shuts the panel; any other request
        // hides every sub-panel, shows the requested one and slides in, so switching while open
        // just swaps content.
        if (panelOpen && panels[panelNo].activeSelf)
        {
            ClosePanel();
        }
        else
        {
            // close other panels
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].SetActive(false);
            }

            panels[panelNo].SetActive(true);

            // slide-in animation
            LTSeq seq = LeanTween.sequence();
            // Slides to x = -3 over openCloseAnimTime, then sets the close button's alpha to 0.5
            // with no tween time; ClosePanel sets it back to 0.
            seq.append(LeanTween.moveX(rectTrans, -3, openCloseAnimTime));
            seq.append(LeanTween.alpha(closeButtonRT, .5f, 0f));

            panelOpen = true;
        }
    }

    public void ClosePanel()
    {
        LeanTween.moveX(rectTrans, panelStartXPos, openCloseAnimTime);
        LeanTween.alpha(closeButtonRT, 0f, 0f);
        panelOpen = false;
    }

    public void ButtonFacebookLogin()
    {
        ButtonFacebookConnectionFailedScreenX();
        if (FacebookController.instance.IsLoggedIn())
        {
            FacebookController.instance.LogOut();
        }
        else
        {
            FacebookController.instance.Login();
        }
    }

    /// <summary>
    /// Sets the button text and the logged-in section, and moves the notification toggle to y =
    /// -580 when logged in or -200 when not; the popups appear only when showConnectedScreen is
    /// true.
    /// </summary>
    public void CheckFacebookLoggedIn(bool showConnectedScreen)
    {
        if (FacebookController.instance.IsLoggedIn())
        {
            facebookButtonText.text = "Log Out";
            facebookLoggedInPanel.SetActive(true);
            notificationToggleRT.localPosition = new Vector3(notificationToggleRT.localPosition.x, -580, 0);
            girlImageObject.SetActive(false);
            if (showConnectedScreen)
            {
                facebookConnectedScreen.SetActive(true);
            }
        }
        else
        {
            facebookButtonText.text = "Connect";
            facebookLoggedInPanel.SetActive(false);
            notificationToggleRT.localPosition = new Vector3(notificationToggleRT.localPosition.x, -200, 0);
            girlImageObject.SetActive(true);
            if (showConnectedScreen)
            {
                facebookConnectionFailedScreen.SetActive(true);
            }
        }
    }

    public void ButtonFacebookInvite()
    {
        FacebookController.instance.FacebookInvite();
    }

    public void ButtonFacebookConnectedScreenContinue()
    {
        facebookConnectedScreen.SetActive(false);
    }

    public void ButtonFacebookConnectionFailedScreenX()
    {
        facebookConnectionFailedScreen.SetActive(false);
    }
}
