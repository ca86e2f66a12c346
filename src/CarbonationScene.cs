/*
 * Runs a carbonation step in which each touch on the machine handle gasses the current bottle or
 * can, moves it along the belt to the sealing machine and plays the sealing animation. Start
 * chooses bottles or cans from SelectionScene.itemNumber, skins them from
 * DecorationScene.selectedTextureNo and queues them in arrayOfItems. OnTouchBegin handles the
 * handle press, and the turnOffGass coroutine, started when the belt stops, finishes the item. The
 * stop flag blocks touches from the handle press until turnOffGass either moves on to the next
 * queued item or, when none remain, moves the belt once more and shows nextButton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CarbonationScene : MonoBehaviour
{
    public GameObject bottleSealingMachine;
    public string AnimationClipName_Bottle;
    public GameObject canSealingMachine;
    public string AnimationClipName_Can;

    [Header("For Bottles")]
    public GameObject[] arrayOfBottles = new GameObject[] { };
    public Sprite[] arrayOfBottleTextures = new Sprite[] { };

    [Header("For Cans")]
    public GameObject[] arrayOfCans = new GameObject[] { };
    public Sprite[] arrayOfCanTextures = new Sprite[] { };

    [Header("For Carbonation")]
    public GameObject carbonationMachine;
    public GameObject CMHandle;
    public GameObject carbonPS;

    /// <summary>
    /// Items still to be carbonated, front first; an item is removed as soon as its handle press is
    /// accepted.
    /// </summary>
    private List<GameObject> arrayOfItems = new List<GameObject>();
    private GameObject currentItem;
    private GameObject SealingMachine;
    private string AnimationClipName;

    [Header("Sounds")]
    public AudioClip ConveyBeltSound;
    public AudioClip waterFillingSound;
    public AudioClip machineWorkingSound;


    [Header("Particle System")]
    public ParticleSystem Fireworks;
    public ParticleSystem heart;

    [Space(10f)]
    public GameObject ConveyBeltLines;

    public GameObject nextButton;
    public GameObject indicator;



    Camera myCamera;
    int prevoiousSelectedItemNo;
    Vector3 location;

    GameObject selectedItem;

    /// <summary>
    /// While true, touches are ignored; it is set on a handle press and cleared only in turnOffGass
    /// when items remain.
    /// </summary>
    bool stop;

    Vector3 previousPosition;


    void Start()
    {

        myCamera = Camera.main;
        prevoiousSelectedItemNo = SelectionScene.itemNumber;

        int no = 0;


        // Item number 0 selects bottles; any other value selects cans.
        if (prevoiousSelectedItemNo == 0)
        {
            for (int i = 0; i < arrayOfBottles.Length; i++)
            {
                // Integer division pairs items onto one texture slot: items 0 and 1 use
                // selectedTextureNo[0], and items 2 and 3 use selectedTextureNo[1].
                no = i / 2;
                arrayOfBottles[i].SetActive(true);
                arrayOfBottles[i].transform.Find("Cover").gameObject.GetComponent<SpriteRenderer>().sprite = arrayOfBottleTextures[DecorationScene.selectedTextureNo[no]];
                arrayOfItems.Add(arrayOfBottles[i]);
            }
            SealingMachine = bottleSealingMachine;
            AnimationClipName = AnimationClipName_Bottle;
        }
        else
        {
            for (int j = 0; j < arrayOfCans.Length; j++)
            {
                no = j / 2;
                arrayOfCans[j].SetActive(true);
                arrayOfCans[j].transform.Find("Cover").gameObject.GetComponent<SpriteRenderer>().sprite = arrayOfCanTextures[DecorationScene.selectedTextureNo[no]];
                arrayOfItems.Add(arrayOfCans[j]);
            }
            SealingMachine = canSealingMachine;
            AnimationClipName = AnimationClipName_Can;

        }



        // Slides the belt to local x 13.35 over one second, with the belt loop sound playing only
        // while it moves.
        ConveyBeltLines.transform.DOLocalMoveX(13.35f, 1f).OnStart(() =>
        {
            SoundManager.instance.PlayLoop(ConveyBeltSound);
        }).OnComplete(() =>
        {
            SoundManager.instance.StopLoop(ConveyBeltSound);
        });


        // The first queued item is the one gassed by the first handle press.
        currentItem = arrayOfItems[0];
        SealingMachine.SetActive(true);

        SoundManager.instance.PlayEffect(SoundManager.instance.LetsPlay);

        indicator.SetActive(true);
        indicator.transform.position = new Vector3(-2.63f, 1.73f, 0f);
        indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 128.278f));
        // Bobs the hint arrow between two points forever; OnTouchBegin pauses it and turnOffGass
        // restarts it.
        indicator.transform.DOMove(new Vector3(-2.63f, 1.52f, 0f), 0.5f).SetLoops(-1);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnTouchBegin();
        }

    }

    void OnTouchBegin()
    {
        location = myCamera.ScreenToWorldPoint(Input.mousePosition);
        location.z = 0;

        if (!stop)
        {
            if (CMHandle.GetComponent<SpriteRenderer>().bounds.Contains(location))
            {
                stop = true;
                arrayOfItems.Remove(currentItem);
                indicator.SetActive(false);
                indicator.transform.DOPause();
                SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

                heart.Play();
                CMHandle.transform.DORotate(new Vector3(0, 0, 90), 1);
                carbonationMachine.transform.Find("CarbonationPS").gameObject.GetComponent<ParticleSystem>().Play();
                SoundManager.instance.PlayLoop(waterFillingSound);
                currentItem.transform.Find("GassPS").gameObject.GetComponent<ParticleSystem>().Play();

                // After a 3 second delay for the gas effect, the belt advances 4.25 units over 1.5
                // seconds; when it stops, the sealing animation plays and turnOffGass starts with
                // the current item's GassPS.
                ConveyBeltLines.transform.DOLocalMoveX(ConveyBeltLines.transform.localPosition.x + 4.25f, 1.5f).SetDelay(3f).OnStart(() =>
                {
                    SoundManager.instance.StopLoop(waterFillingSound);
                    SoundManager.instance.PlayLoop(ConveyBeltSound);
                }).OnComplete(() =>
                {
                    SoundManager.instance.StopLoop(ConveyBeltSound);
                    SoundManager.instance.PlayEffect(machineWorkingSound);
                    SealingMachine.GetComponent<Animator>().Play(AnimationClipName);
                    // currentItem still refers to the item being sealed here, because it is only
                    // reassigned inside turnOffGass.
                    StartCoroutine(turnOffGass(currentItem.transform.Find("GassPS").gameObject));
                });
            }

        }


    }

    /// <summary>
    /// Waits 1.4 seconds after the sealing animation starts, then stops the item's gas and returns
    /// the handle to 0 degrees; once that rotation ends, it plays the rewards and decides what
    /// comes next.
    /// </summary>
    IEnumerator turnOffGass(GameObject x)
    {
        yield return new WaitForSeconds(1.4f);
        x.GetComponent<ParticleSystem>().Stop();
        CMHandle.transform.DORotate(new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
        {
            SoundManager.instance.PlayEffect(SoundManager.instance.PSCompletionEffect);
            Fireworks.Play();
            SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
            // With items left, the next one becomes current and touches are enabled again;
            // otherwise the last item is carried off by one more 4.25 belt step, stop stays true
            // so the handle no longer responds, and nextButton appears.
            if (arrayOfItems.Count != 0)
            {
                currentItem = arrayOfItems[0];
                stop = false;
                indicator.SetActive(true);
                indicator.transform.DORestart();
            }
            else
            {
                ConveyBeltLines.transform.DOLocalMoveX(ConveyBeltLines.transform.localPosition.x + 4.25f, 1.5f).OnStart(() =>
            {
                SoundManager.instance.PlayLoop(ConveyBeltSound);
            }).OnComplete(() =>
            {
                SoundManager.instance.StopLoop(ConveyBeltSound);
            });
                stop = true;
                nextButton.SetActive(true);
            }
        });
    }

}
