/*
 * Runs the last scene, where the player drags a box into the car's back door and then drives the
 * car off. A grab sets stop, and a release before the drop returns the box and clears it. A drop
 * into the back door's collider parents the box to the car, slides the door, pans the camera and
 * shows the car controller button. StartCarButton sets moveCar, and Update then advances the car,
 * camera and tyres each frame until the car reaches x 5.83. There StopCarButton ends the drive and
 * the button panel appears.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LastScene : MonoBehaviour
{
    [Header("For Buttons")]
    public GameObject buttonPanel;

    [Header("For Car")]
    public GameObject car;
    private Transform FTyre;
    private Transform BTyre;
    private GameObject BGate;

    [Range(0f, 1f)]
    public float carSpeed;
    [Range(0f, 10f)]
    public float TyreRotationSpeed;

    public GameObject carControllerButton;
    private bool moveCar;

    [Header("For Box")]
    public GameObject box;

    [Header("Sounds")]
    public AudioClip CarSound;


    [Header("Particle System")]
    public ParticleSystem Fireworks;
    public ParticleSystem heart;
    public ParticleSystem star;
    public ParticleSystem CarFogPS;


    [Space(10f)]
    public GameObject indicator;

    private Camera myCamera;
    private Vector3 location;
    private GameObject selectedItem;
    private bool stop;

    private Vector3 previousPosition;
    private Vector3 offset;
    private Vector3 curScreenPoint;
    private Vector3 curPosition;

    void Start()
    {
        myCamera = Camera.main;
        // The car needs tyres at child indices 2 and 3 and a child named backDoor.
        FTyre = car.transform.GetChild(2);
        BTyre = car.transform.GetChild(3);
        BGate = car.transform.Find("backDoor").gameObject;

        // The rotation to z 25 repeats from the start; StartCarButton pauses it and StopCarButton
        // restarts it.
        carControllerButton.transform.DORotate(new Vector3(0f, 0f, 25f), 0.5f).SetLoops(-1);

        SoundManager.instance.PlayEffect(SoundManager.instance.LetsPlay);
    }

    void Update()
    {

        // Steps are per frame and not scaled by deltaTime, so the speed depends on frame rate; the
        // camera moves 0.08 per frame whatever carSpeed is.
        if (moveCar)
        {
            myCamera.transform.position = new Vector3(myCamera.transform.position.x + 0.08f, 0f, -10f);
            car.transform.position = new Vector3(car.transform.position.x + carSpeed, car.transform.position.y, 0f);
            // Subtracting TyreRotationSpeed from z each frame turns both tyres clockwise.
            FTyre.rotation = Quaternion.Euler(new Vector3(0f, 0f, FTyre.rotation.eulerAngles.z - TyreRotationSpeed));
            BTyre.rotation = Quaternion.Euler(new Vector3(0f, 0f, BTyre.rotation.eulerAngles.z - TyreRotationSpeed));

            // StopCarButton clears moveCar, so this finish block runs once.
            if (car.transform.position.x >= 5.83f)
            {
                SoundManager.instance.PlayEffect(SoundManager.instance.PSCompletionEffect);
                Fireworks.transform.position = new Vector3(9.32f, 0f, 0f);
                Fireworks.Play();
                SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                buttonPanel.SetActive(true);
                carControllerButton.SetActive(false);
                StopCarButton();
            }
        }

        // Because of the else-if chain, the drag step is skipped on frames that report a press or
        // a release.
        if (Input.GetMouseButtonDown(0))
        {
            OnTouchBegin();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnTouchEnded();
        }
        else if (Input.GetMouseButton(0))
        {
            OnTouchMoved();
        }
    }

    void OnTouchBegin()
    {
        location = myCamera.ScreenToWorldPoint(Input.mousePosition);
        location.z = 0f;
        // stop blocks a second grab; after a successful drop it stays set, so the box cannot be
        // grabbed again.
        if (!stop)
        {
            if (box.GetComponent<SpriteRenderer>().bounds.Contains(location))
            {
                selectedItem = box;
                previousPosition = selectedItem.transform.position;
                stop = true;
                SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                star.transform.position = location;
                star.Play();
                indicator.SetActive(true);
                // The hint tween moves the indicator from y -0.14 down to -0.49, repeating until
                // it is paused.
                indicator.transform.position = new Vector3(-8.23f, -0.14f, 0f);
                indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 130f));
                indicator.transform.DOMove(new Vector3(-8.23f, -0.49f, 0f), 0.5f).SetLoops(-1);
                // The offset from the touch to the box keeps the grab point under the finger while
                // dragging.
                offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));

            }
        }
    }

    void OnTouchMoved()
    {
        if (selectedItem != null)
        {
            curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
            curPosition = myCamera.ScreenToWorldPoint(curScreenPoint) + offset;
            selectedItem.transform.position = curPosition;
        }

        if (selectedItem != null)
        {
            // The test uses the box's position point, not its bounds, so the box's pivot must
            // enter the door's collider.
            if (BGate.GetComponent<BoxCollider2D>().bounds.Contains(selectedItem.transform.position))
            {
                GameObject tempObj = selectedItem;
                // Clearing selectedItem ends the drag and keeps OnTouchEnded from snapping the box
                // back.
                selectedItem = null;
                indicator.SetActive(false);
                indicator.transform.DOPause();
                SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                heart.transform.position = tempObj.transform.position;
                heart.Play();
                // Parented to the car so the box travels with it; the jump target is in the car's
                // local space.
                tempObj.transform.parent = car.transform;
                tempObj.transform.DOScale(0.5f, 1f);
                tempObj.transform.DOLocalJump(new Vector3(-0.27f, -0.62f, 0f), 1f, 1, 1f).OnComplete(() =>
                {
                    // The raised sorting order draws the door over sprites with a lower order.
                    BGate.GetComponent<SpriteRenderer>().sortingOrder = 15;
                    BGate.transform.DOLocalMoveX(-0.29f, 1f);
                    myCamera.transform.DOMoveX(-3.19f, 1f).OnComplete(() =>
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.PSCompletionEffect);
                        Fireworks.Play();
                        SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                        carControllerButton.SetActive(true);
                    });
                });

            }
        }
    }


    void OnTouchEnded()
    {
        if (selectedItem != null)
        {
            // A release before the drop returns the box to where it was grabbed and allows a new
            // grab.
            selectedItem.transform.position = previousPosition;
            selectedItem = null;
            stop = false;
            indicator.SetActive(false);
            indicator.transform.DOPause();
        }
    }



    /// <summary>
    /// Starts the drive that Update performs; fog and the engine loop run until StopCarButton.
    /// </summary>
    public void StartCarButton()
    {
        moveCar = true;
        carControllerButton.transform.DOPause();
        CarFogPS.Play();
        SoundManager.instance.PlayLoop(CarSound);

    }

    public void StopCarButton()
    {
        moveCar = false;
        carControllerButton.transform.DORestart();
        CarFogPS.Stop();
        SoundManager.instance.StopLoop(CarSound);
    }

    public void RateUsButton()
    {
        TsAdsManager.RateUs();
    }
}
