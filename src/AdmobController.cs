// Stand-in for the banner and interstitial ad network, which is not part of this code: it only logs each request.
using UnityEngine;

public class AdmobController : SingletonBehaviour<AdmobController>
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void BannerShow()
    {
        Debug.Log("Ad: banner shown");
    }

    public void BannerHide()
    {
        Debug.Log("Ad: banner hidden");
    }

    public void InterstitialShow()
    {
        Debug.Log("Ad: interstitial shown");
    }
}
