/*
 * Static helpers for match hinting, a block shake, and reading or writing MiniJSON dictionaries.
 * Of the two animations, one is a coroutine the caller must start and the other starts a LeanTween
 * sequence directly.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public static class Utilities
{
    public static IEnumerator AnimatePotentialMatches(IEnumerable<GameObject> potentialMatches)
    {
        // Alpha falls from 1 in 0.1 steps to about 0.3 and then rises back, one step per
        // OpacityAnimationFrameDelay. potentialMatches is enumerated again on every step, so each
        // object needs a SpriteRenderer.
        for (float i = 1f; i >= 0.3f; i -= 0.1f)
        {
            foreach (GameObject gameObject in potentialMatches)
            {
                Color color = gameObject.GetComponent<SpriteRenderer>().color;
                color.a = i;
                gameObject.GetComponent<SpriteRenderer>().color = color;
            }

            yield return new WaitForSeconds(Constants.OpacityAnimationFrameDelay);
        }

        for (float i = 0.3f; i <= 1f; i += 0.1f)
        {
            foreach (GameObject gameObject in potentialMatches)
            {
                Color color = gameObject.GetComponent<SpriteRenderer>().color;
                color.a = i;
                gameObject.GetComponent<SpriteRenderer>().color = color;
            }

            yield return new WaitForSeconds(Constants.OpacityAnimationFrameDelay);
        }
    }

    public static void ShakeBlockAnim(GameObject block)
    {
        // A block that is already tweening is left alone, so repeated calls do not stack shakes or
        // replay the sound.
        if (!LeanTween.isTweening(block))
        {
            SingletonBehaviour<SoundController>.instance.PlaySound(GameSounds.shakeBlock);
            // Scale is captured before shrinking so the last scale step returns to it; the
            // sequence shrinks by 0.1 over 0.05s, shakes twice for 0.2s each, restores scale and
            // zeroes rotation.
            Vector3 localScale = block.transform.localScale;

            LTSeq sequence = LeanTween.sequence();

            // reset rotation
            sequence.append(LeanTween.rotate(block, Vector3.zero, 0f));

            // decrease scale
            sequence.append(LeanTween.scale(block, localScale - new Vector3(0.1f, 0.1f, 0.1f), 0.05f));

            // shake for x times
            sequence.append(LeanTween.rotate(block, new Vector3(0f, 0f, 20f), 0.2f).setEase(LeanTween.shake));
            sequence.append(LeanTween.rotate(block, new Vector3(0f, 0f, 20f), 0.2f).setEase(LeanTween.shake));

            // increase scale
            sequence.append(LeanTween.scale(block, localScale, 0.05f));

            // reset rotation
            sequence.append(LeanTween.rotate(block, Vector3.zero, 0f));
        }
    }

    /// <summary>
    /// Reads key out of a deserialized JSON object as a string; a list is joined with commas.
    /// </summary>
    public static bool TryGetValue(IDictionary<string, object> data, string key, out string value)
    {
        value = null;
        object obj;
        // Returns false with value null when data is null, the key is missing or the stored value
        // is null; a list such as ["a", 1] becomes "a,1".
        if (data == null || !data.TryGetValue(key, out obj) || obj == null)
        {
            return false;
        }

        List<object> list = obj as List<object>;
        value = list != null ? string.Join(",", list) : obj.ToString();
        return true;
    }

    /// <summary>
    /// Writes a dictionary of strings, numbers, bools and nested dictionaries or lists as JSON.
    /// </summary>
    public static string ToJson(IDictionary<string, object> data)
    {
        return Facebook.MiniJSON.Json.Serialize(data);
    }
}
