/*
 * Hides its object 1.5 seconds after each time it is enabled, so the popup closes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockBoosterInfoScript : MonoBehaviour {
    private void OnEnable()
    {
        StartCoroutine(_Close());
    }

    IEnumerator _Close()
    {
        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);
    }
}
