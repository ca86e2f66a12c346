/*
 * Runs the decoration round, in which each bottle or can on the conveyor gets a printed cover.
 * SelectionScene.itemNumber picks the item type (0 means bottles, anything else means cans). Those
 * items form a queue in arrayOfItems, and the front entry is the one printed. A cover pick stores
 * the texture index and clears stop, which lets a tap on the machine button start the print
 * sequence. When a print finishes, the item leaves the queue and the belt advances, and the next
 * button appears once the queue is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DecorationScene : MonoBehaviour
{
    [Header("For Panel")]
    public GameObject gridPanel;
    /// <summary>
    /// Position the panel was placed at in the scene; the panel is slid 5 units left of it and back
    /// again.
    /// </summary>
    private Vector3 gridPanelOriginalPos;

    public GameObject[] arrayOfPanels = new GameObject[0];
    public Sprite[] arrayOfButtonTextures = new Sprite[0];
    public GameObject ColaButton;

    [Header("For Bottles")]
    public Sprite[] arrayOfBottleCoverTextures = new Sprite[0];
    public List<GameObject> arrayOfBottles = new List<GameObject>();

    [Header("For Cans")]
    public Sprite[] arrayOfCanCoverTextures = new Sprite[0];
    public List<GameObject> arrayOfCans = new List<GameObject>();
    private List<GameObject> arrayOfItems = new List<GameObject>();


    [Header("Sounds")]
    public AudioClip PrintingSound;
    public AudioClip ConveyBeltSound;

    [Header("Particle System")]
    public ParticleSystem Fireworks;

    [Space(10f)]
    public GameObject ScanningMachine;
    public GameObject conveyBelt;
    public GameObject nextButton;
    public SpriteRenderer MachineButton;
    public GameObject indicator;

    /// <summary>
    /// Starts true, so taps on the machine button are ignored until a cover has been picked.
    /// </summary>
    private bool stop = true;

    /// <summary>
    /// Item type from the selection scene, also used as the index into arrayOfButtonTextures and
    /// arrayOfPanels.
    /// </summary>
    private int previousSelectedItem;
    private GameObject currentProcessingItem;

    /// <summary>
    /// Cover sprite of the front queued item; a print writes the chosen texture into it.
    /// </summary>
    private SpriteRenderer selectedItemTexturePosition;

    private Camera myCamera;
    private Vector3 location;
    /// <summary>
    /// Static, so it survives the load of the carbonation scene. Start clears it, so each round
    /// holds only its own picks, repeats included.
    /// </summary>
    public static List<int> selectedTextureNo = new List<int>();
    /// <summary>
    /// Texture index of the latest pick, read only when the print tween reaches the item.
    /// </summary>
    private int currentselectedTextureNo;

    void Start()
    {
        myCamera = Camera.main;
        selectedTextureNo.Clear();
        previousSelectedItem = SelectionScene.itemNumber;
        // arrayOfButtonTextures and arrayOfPanels both need an entry at the item type's index.
        ColaButton.GetComponent<Image>().sprite = arrayOfButtonTextures[previousSelectedItem];
        gridPanelOriginalPos = gridPanel.transform.position;

        // The panel starts 5 units left of its placed position, and openDesiredPanel slides it
        // back.
        gridPanel.transform.position = new Vector3(gridPanelOriginalPos.x - 5f, gridPanelOriginalPos.y, gridPanelOriginalPos.z);

        // The belt moves to local x 17.16 over one second, and its loop sound plays only while
        // that tween runs.
        conveyBelt.transform.DOLocalMoveX(17.16f, 1f).OnStart(() =>
        {
            SoundManager.instance.PlayLoop(ConveyBeltSound);
        }).OnComplete(() =>
        {
            SoundManager.instance.StopLoop(ConveyBeltSound);
        });

        // Only one of the two lists is activated and queued, and it must not be empty, because the
        // front item is read right after.
        if (previousSelectedItem == 0)
        {
            for (int i = 0; i < arrayOfBottles.Count; i++)
            {
                arrayOfBottles[i].SetActive(true);
                arrayOfItems.Add(arrayOfBottles[i]);
            }
        }
        else
        {
            for (int i = 0; i < arrayOfCans.Count; i++)
            {
                arrayOfCans[i].SetActive(true);
                arrayOfItems.Add(arrayOfCans[i]);
            }
        }

        selectedItemTexturePosition = arrayOfItems[0].transform.Find("Cover").gameObject.GetComponent<SpriteRenderer>();
        currentProcessingItem = arrayOfItems[0];
        SoundManager.instance.PlayEffect(SoundManager.instance.LetsGetCreative);
        indicator.SetActive(false);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            onTouchBegin();
        }
    }

    void onTouchBegin()
    {
        location = myCamera.ScreenToWorldPoint(Input.mousePosition);
        location.z = 0f;
        // stop stays set from the press until the next cover pick, so taps during the roughly
        // seven-second sequence (3 s move, 1 s delay, 3 s return) do nothing.
        if (!stop)
        {
            if (MachineButton.bounds.Contains(location))
            {
                stop = true;
                // The flipped sprite marks the button as pressed; it is flipped back only if
                // another item remains.
                MachineButton.flipY = true;
                indicator.SetActive(false);
                if (SelectionScene.itemNumber == 0)
                {
                    // On arrival the cover sprite is switched on with the picked bottle texture,
                    // then after a 1 s delay the machine moves back to local y 0.64.
                    ScanningMachine.transform.DOLocalMoveY(3.36f, 3f).OnComplete(() =>
                    {
                        selectedItemTexturePosition.enabled = true;
                        selectedItemTexturePosition.sprite = arrayOfBottleCoverTextures[currentselectedTextureNo];
                        SoundManager.instance.PlayEffect(PrintingSound);
                        ScanningMachine.transform.DOLocalMoveY(0.64f, 3f).SetDelay(1f).OnComplete(() =>
                        {

                            // The item leaves the queue but stays in the scene, and the next front
                            // item becomes the print target.
                            arrayOfItems.Remove(currentProcessingItem);
                            SoundManager.instance.PlayEffect(SoundManager.instance.PSCompletionEffect);
                            Fireworks.Play();
                            if (arrayOfItems.Count != 0)
                            {
                                currentProcessingItem = arrayOfItems[0];
                                selectedItemTexturePosition = arrayOfItems[0].transform.Find("Cover").gameObject.GetComponent<SpriteRenderer>();


                                // Each advance adds 8.5 to the belt's current local x, so 17.16
                                // becomes 25.66 after the first item.
                                conveyBelt.transform.DOLocalMoveX(conveyBelt.transform.localPosition.x + 8.5f, 1.5f).OnStart(() =>
                                {
                                    SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[UnityEngine.Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                                    SoundManager.instance.PlayLoop(ConveyBeltSound);
                                }).OnComplete(() =>
                                {
                                    SoundManager.instance.StopLoop(ConveyBeltSound);
                                });

                                // The cola button comes back so the next cover can be picked; no
                                // other path re-arms the machine.
                                ColaButton.SetActive(true);
                                MachineButton.flipY = false;
                            }
                            else
                            {
                                // After the last item, the machine button stays flipped and stop
                                // stays true.
                                nextButton.SetActive(true);
                            }
                        });
                    });
                }
                else
                {
                    // Same sequence as the bottle branch, but with can cover textures and without
                    // the completion sound, fireworks or cheer-up.
                    ScanningMachine.transform.DOLocalMoveY(3.36f, 3f).OnComplete(() =>
                    {
                        selectedItemTexturePosition.enabled = true;
                        selectedItemTexturePosition.sprite = arrayOfCanCoverTextures[currentselectedTextureNo];
                        SoundManager.instance.PlayEffect(PrintingSound);
                        ScanningMachine.transform.DOLocalMoveY(0.64f, 3f).SetDelay(1f).OnComplete(() =>
                        {

                            arrayOfItems.Remove(currentProcessingItem);

                            if (arrayOfItems.Count != 0)
                            {
                                currentProcessingItem = arrayOfItems[0];
                                selectedItemTexturePosition = arrayOfItems[0].transform.Find("Cover").gameObject.GetComponent<SpriteRenderer>();


                                conveyBelt.transform.DOLocalMoveX(conveyBelt.transform.localPosition.x + 8.5f, 1.5f).OnStart(() =>
                                {
                                    SoundManager.instance.PlayLoop(ConveyBeltSound);
                                }).OnComplete(() =>
                                {
                                    SoundManager.instance.StopLoop(ConveyBeltSound);
                                });

                                ColaButton.SetActive(true);
                                MachineButton.flipY = false;
                            }
                            else
                            {
                                nextButton.SetActive(true);
                            }
                        });
                    });
                }
            }
        }
    }

    /// <summary>
    /// Hides the cola button and slides the panel out. While the panel is out, only the item type's
    /// panel is shown, and then the panel slides back in over 0.5 s.
    /// </summary>
    public void openDesiredPanel()
    {
        ColaButton.SetActive(false);
        gridPanel.transform.DOMoveX(gridPanelOriginalPos.x - 5f, 0.5f).OnComplete(() =>
        {
            for (int i = 0; i < arrayOfPanels.Length; i++)
            {
                arrayOfPanels[i].SetActive(false);
            }

            arrayOfPanels[previousSelectedItem].SetActive(true);
            gridPanel.transform.DOMoveX(gridPanelOriginalPos.x, 0.5f);
        });
    }

    /// <summary>
    /// this is used on inspector button click
    /// </summary>
    public void setCurrentBottleTextureTo(int x)
    {
        // Each pick is appended, so the list follows the order of picks.
        selectedTextureNo.Add(x);
        currentselectedTextureNo = x;
        // The panel slides out and is not brought back here; openDesiredPanel brings it back for
        // the next item.
        gridPanel.transform.DOMoveX(gridPanelOriginalPos.x - 5f, 0.5f).OnComplete(() =>
        {
            for (int i = 0; i < arrayOfPanels.Length; i++)
            {
                arrayOfPanels[i].SetActive(false);
            }

            arrayOfPanels[previousSelectedItem].SetActive(true);
        });

        // Arms the machine button for one press and shows the indicator.
        stop = false;
        indicator.SetActive(true);
    }

    /// <summary>
    /// this is used on inspector button click
    /// </summary>
    public void setCurrentCanTextureTo(int x)
    {
        // Same steps as setCurrentBottleTextureTo. Both write the shared list and index, and the
        // print picks the bottle or can texture array from itemNumber.
        selectedTextureNo.Add(x);
        currentselectedTextureNo = x;
        gridPanel.transform.DOMoveX(gridPanelOriginalPos.x - 5f, 0.5f).OnComplete(() =>
        {
            for (int i = 0; i < arrayOfPanels.Length; i++)
            {
                arrayOfPanels[i].SetActive(false);
            }

            arrayOfPanels[previousSelectedItem].SetActive(true);
        });

        stop = false;
        indicator.SetActive(true);
    }
}
