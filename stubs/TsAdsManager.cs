// Stand-in for the ads manager (AdMob, Unity Ads and Chartboost interstitials, and the store's
// rate page): no ad service is reached; it writes which ad it would show to the trace.
using UnityEngine;

public class TsAdsManager
{
    public static string storePage = "market://details?id=cola.factory";

    public static void ShowAdmobInterstitial()
    {
        Debug.Log("ad AdMob interstitial");
    }

    public static void ShowUnityAd()
    {
        Debug.Log("ad Unity interstitial");
    }

    public static void ShowChartboost()
    {
        Debug.Log("ad Chartboost interstitial");
    }

    public static void RateUs()
    {
        Application.OpenURL(storePage);
    }
}
