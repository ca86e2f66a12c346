/*
 * Button handler that shows at most one ad and a fade, then loads the scene at sceneNumber.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoToNextSceneScript : MonoBehaviour
{
    [Header("Next Scene Script")]
    public int sceneNumber;
    public bool showAdmobInterstitial;
    public bool showUnityInterstitial;
    public bool showChartboostAd;
    public ParticleSystem hit;
    bool loading;

    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            GoToNextScene();
        });
    }

    void GoToNextScene()
    {
        // A second tap while the fade and load run does nothing.
        if (loading)
        {
            return;
        }
        loading = true;

        // Only the first flag that is set is used; with none set, no ad is shown.
        if (showAdmobInterstitial)
        {
            TsAdsManager.ShowAdmobInterstitial();
        }
        else if (showUnityInterstitial)
        {
            TsAdsManager.ShowUnityAd();
        }
        else if (showChartboostAd)
        {
            TsAdsManager.ShowChartboost();
        }

        hit.Play();
        StartCoroutine(NextScene());
    }

    /// <summary>
    /// Waits the fader's duration in real time, so a zero timeScale does not stall the load;
    /// loading is never reset here, so later taps are ignored.
    /// </summary>
    IEnumerator NextScene()
    {
        ScreenFader.instance.sceneLoaded(1);
        yield return new WaitForSecondsRealtime(ScreenFader.instance.FadingSpeed);
        LoadingScene.LoadScene(sceneNumber);
    }
}
