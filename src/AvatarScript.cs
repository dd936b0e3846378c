/*
 * On start it calls ChangeAvatarTexture on FacebookController's instance. Animate moves rt 50
 * units above its current y and back again, forever, taking 1.3 seconds per leg with ease-in-out.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarScript : MonoBehaviour
{
    [SerializeField] private RectTransform rt;
    
    void Start()
    {
        FacebookController.instance.ChangeAvatarTexture();
    }

    public void Animate()
    {
        LeanTween.moveY(rt, rt.anchoredPosition.y + 50, 1.3f).setEaseInOutQuad().setLoopPingPong();
    }
}
