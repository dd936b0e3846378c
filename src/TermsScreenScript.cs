/*
 * Shows the terms and privacy screen until the player accepts. Acceptance is stored in
 * ObscuredPrefs and hides the screen now and on later Starts.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TermsScreenScript : MonoBehaviour
{
    void Start()
    {
        // A missing key counts as not accepted.
        if (ObscuredPrefs.GetBool("terms_privacy_accepted", false))
        {
            gameObject.SetActive(false);
        }
    }
    
    public void ButtonTerms()
    {
        Application.OpenURL("http://data.candystudio.example/policy/tos.html");
    }

    public void ButtonPrivacy()
    {
        Application.OpenURL("http://data.candystudio.example/policy/privacy.html");
    }
    
    public void ButtonAccept()
    {
        ObscuredPrefs.SetBool("terms_privacy_accepted", true);

        gameObject.SetActive(false);
    }
}
