/*
 * Plays the level-start banner once when the object starts. It fades the overlay to 0.4 alpha,
 * then slides and fades the background panel in from the left with a sound. After a hold, it
 * slides the panel out to the right and deactivates the object. Both coroutines look up the
 * children "Overlay" and "BG" by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelStartingScreenScript : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(_LevelStartingScreenActive());
    }

    IEnumerator _LevelStartingScreenActive()
    {
        gameObject.SetActive(true);
        RectTransform overlayRT = transform.Find("Overlay").GetComponent<RectTransform>();
        RectTransform bgRT = transform.Find("BG").GetComponent<RectTransform>();

        LeanTween.alpha(overlayRT, 0.4f, 0.5f);
        // The zero-duration move snaps the panel to x -1500 before the 0.6 s slide brings it to x
        // 0.
        LeanTween.moveX(bgRT, -1500f, 0f);
        LeanTween.alpha(bgRT, 1f, 0.3f).setEaseOutQuart();
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideIn);
        LeanTween.moveX(bgRT, 0f, 0.6f).setEaseOutQuart();

        // The 1.6 s counts from the start of the slide-in, so the panel rests for about one
        // second.
        yield return new WaitForSeconds(1.6f);
        StartCoroutine(_LevelStartingScreenPassive());
    }

    IEnumerator _LevelStartingScreenPassive()
    {
        RectTransform overlayRT = transform.Find("Overlay").GetComponent<RectTransform>();
        RectTransform bgRT = transform.Find("BG").GetComponent<RectTransform>();

        LeanTween.alpha(overlayRT, 0f, 0.5f);
        // The 0.3 s delay makes the panel fade during the second half of its 0.6 s exit. The wait
        // below matches that duration before the object is deactivated.
        LeanTween.alpha(bgRT, 0f, 0.3f).setDelay(0.3f).setEaseInQuart();
        SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.slideOut, 0.1f);
        LeanTween.moveX(bgRT, 1500f, 0.6f).setEaseInQuart();

        yield return new WaitForSeconds(0.6f);
        gameObject.SetActive(false);
    }
}
