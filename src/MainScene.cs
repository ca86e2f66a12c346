/*
 * Animates the title screen and keeps one background music object alive across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainScene : MonoBehaviour
{
    public GameObject title;
    public GameObject LargeTank;
    public SpriteRenderer colaTextureInLargeTank;
    public Animator FillingMachine;

    public static GameObject BgMusic;

    private Camera myCamera;


    void Start()
    {
        myCamera = Camera.main;
        // The title jumps four times in place over one second, then starts its looping tilt and
        // the camera's repeating pan to x 1.98.
        title.transform.DOJump(title.transform.position, 1f, 4, 1f).OnComplete(() =>
        {
            title.transform.DORotate(new Vector3(0, 0, 12), 0.5f).SetLoops(-1);
            myCamera.transform.DOMoveX(1.98f, 10f).SetLoops(-1);
        });
        
        LargeTank.transform.DOShakeRotation(0.5f, new Vector3(0, 0, 2.5f), 4, 90, false).SetLoops(-1);
        colaTextureInLargeTank.DOColor(new Color(1, 1, 1, 0.5f), 2f).SetLoops(-1);

        // Replaces the music object kept from an earlier visit; DestroyImmediate removes it at
        // once, so the Find below returns this scene's object.
        if (BgMusic != null)
        {
            DestroyImmediate(BgMusic);
        }
        BgMusic = GameObject.Find("BackgroundMusic");
        DontDestroyOnLoad(BgMusic);
        GameObject.Find("WelcomeToEnergyColaDrinkFactory").GetComponent<AudioSource>().Play();
        StartCoroutine(StartFillingMachineAgain());
    }

    /// <summary>
    /// Replays the filling animation every 2.1 seconds; each run starts the next as it ends, so one
    /// chain is active.
    /// </summary>
    IEnumerator StartFillingMachineAgain()
    {
        yield return new WaitForSeconds(2.1f);
        FillingMachine.Play("FillingMachineAnimation_Bottle");
        StartCoroutine(StartFillingMachineAgain());
    }
    public void RateUsButton()
    {
        TsAdsManager.RateUs();
    }
}
