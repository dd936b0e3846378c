/*
 * Bobs the arrow 50 units up and back down, half a second each way, without end.
 */
using UnityEngine;

public class TutorialArrowMovement : MonoBehaviour
{
    [SerializeField]
    private Canvas canvas;

    void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();
        LeanTween.moveY(rt, rt.anchoredPosition.y + 50f, 0.5f).setEaseOutCubic().setLoopPingPong();
    }
}
