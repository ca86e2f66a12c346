/*
 * Drives a cola making sequence in touch stages chosen by state: the water valve fills the small
 * and large tanks, each ingredient is tapped to pour, the handle mixes the cola, and then each
 * bottle or can is dragged onto the filling machine. Start activates the ingredient set for
 * SelectionScene.itemNumber, collects its children into arrayOfIngredients and queues bottles or
 * cans in arrayOfItemsToFill. Update routes mouse down, held and up to OnTouchBegin, OnTouchMoved
 * and OnTouchEnded, and it also grows the liquid sprite of a bottle being filled. The stop flag
 * blocks new touches while an animation runs; tween completions and the StopPouringMaterial
 * coroutine clear it again.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ColaMakingScene : MonoBehaviour {

	[Header("Small Tank Part")]
	public SpriteRenderer handle;
	public GameObject waterValv;
	public ParticleSystem[] arrayOfCandleFire = new ParticleSystem[] { };
	public ParticleSystem waterInSmallTankPS;
	public Transform waterInSmallTank;


	/// <summary>
	/// One ingredient group per selectable item, indexed by SelectionScene.itemNumber; each child
	/// of the chosen group becomes one tappable ingredient.
	/// </summary>
	public GameObject[] setOfItemIngredients = new GameObject[] { };
	/// <summary>
	/// Ingredients not yet poured; a tapped one is removed from this list.
	/// </summary>
	List<GameObject> arrayOfIngredients = new List<GameObject>();



	[Header("Large Tank Part")]
	public GameObject LargeTank;

	public Transform waterInLargeTank;

	public SpriteRenderer colaTextureInLargeTank;


	[Header("Bottle Filling Part")]
	public GameObject[] ArrayOfBottles = new GameObject[] { };
	public GameObject[] ArrayOfCans = new GameObject[] { };
	/// <summary>
	/// Items waiting to be filled, front first; index 0 is the one moved into view and pulsed as
	/// the next to drag.
	/// </summary>
	public List<GameObject> arrayOfItemsToFill = new List<GameObject>();
	public GameObject fillingMachine;
	public GameObject ConveyBelt;

	[Header("Sounds")]
	public AudioClip waterSound;
	public AudioClip pouringSound;
	public AudioClip fillingBottleSound;


	[Header("Particle System")]
	public ParticleSystem Fireworks;
	public ParticleSystem heart;
	public ParticleSystem oneStar;

	[Space(10f)]
	public GameObject nextButton;
	public GameObject indicator;



	Camera myCamera;
	GameObject selectedItem;
	bool stop;
	Vector3 location;
	Vector3 previousPosition;
	/// <summary>
	/// Sorting order of the held item before it was raised to 100; it is restored on drop or on
	/// release.
	/// </summary>
	int prevoiousSortingOrder;
	Vector3 offset;
	Vector3 curScreenPoint, curPosition;



	/// <summary>
	/// When true, Update grows bottleToBeFilled each frame until its height passes 4.
	/// </summary>
	bool isBottleFilleOpen;
	SpriteRenderer bottleToBeFilled;

	void Start()
	{
		myCamera = Camera.main;
		setOfItemIngredients[SelectionScene.itemNumber].SetActive(true);
		int totalchilds = setOfItemIngredients[SelectionScene.itemNumber].transform.childCount;
		for (int i = 0; i < totalchilds; i++)
		{
			arrayOfIngredients.Add(setOfItemIngredients[SelectionScene.itemNumber].transform.GetChild(i).gameObject);
		}

		if (SelectionScene.itemNumber == 0)
		{
			for (int i = 0; i < ArrayOfBottles.Length; i++)
			{
				arrayOfItemsToFill.Add(ArrayOfBottles[i]);
			}
		}
		else
		{
			for (int i = 0; i < ArrayOfCans.Length; i++)
			{
				arrayOfItemsToFill.Add(ArrayOfCans[i]);
			}

		}

		indicator.SetActive(true);
		indicator.transform.position = new Vector3(-6.51f, 1.44f, 0f);
		indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130.317f));
		indicator.transform.DOMove(new Vector3(-6.51f, 1.2f, 0f), 0.5f).SetLoops(-1);

	}

	void Update()
	{
		if (isBottleFilleOpen)
		{
			// Adds 0.02 to the sprite's height each frame until it exceeds 4, then clears the flag
			// and the reference; starting from a height of 3, this takes about 50 frames.
			if (bottleToBeFilled.size.y <= 4)
			{
				bottleToBeFilled.size = new Vector2(bottleToBeFilled.size.x, bottleToBeFilled.size.y + 0.02f);
			}
			else
			{
				isBottleFilleOpen = false;
				bottleToBeFilled = null;
			}

		}

		// Only one handler runs per frame, so OnTouchMoved does not run on the frame the button
		// goes down or up.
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
		location.z = 0;

		if (!stop)
		{
			// A non-null waterValv marks the first stage; it is set to null once the water
			// sequence finishes, which moves later touches on to the ingredients.
			if (waterValv != null)
			{
				if (waterValv.GetComponent<SpriteRenderer>().bounds.Contains(location))
				{
					stop = true;

					indicator.SetActive(false);
					indicator.transform.DOKill();
					SoundManager.instance.PlayEffect(SoundManager.instance.PSCompletionEffect);

					Fireworks.transform.position = location;
					Fireworks.Play();
					waterValv.transform.DORotate(new Vector3(0, 0, 360 * 4), 3, RotateMode.WorldAxisAdd);
					SoundManager.instance.PlayLoop(waterSound);
					waterInSmallTankPS.Play();
					// Drains the small tank to 0.25 in one second, then loops it up to 0.29 eight
					// times while the large tank fills over 8.5 seconds; after that, the small
					// tank refills to full over three seconds, the camera pans to x 0 and touches
					// are enabled again.
					waterInSmallTank.DOScaleY(0.25f, 1).OnComplete(() =>
					{
						LargeTank.transform.Find("WaterPS").GetComponent<ParticleSystem>().Play();
						waterInSmallTank.DOScaleY(0.29f, 1).SetLoops(8).OnStart(() =>
						{
							waterInLargeTank.DOScaleY(1, 8.5f).OnComplete(() =>
							{
								LargeTank.transform.Find("WaterPS").GetComponent<ParticleSystem>().Stop();
								waterInSmallTank.DOScaleY(1, 3f).OnComplete(() =>
								{
									SoundManager.instance.StopLoop(waterSound);
									waterInSmallTankPS.Stop();
									myCamera.transform.DOMoveX(0f, 1f);
									stop = false;
									waterValv = null;
									SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
									indicator.SetActive(true);
									indicator.transform.position = new Vector3(-1.11f, 0.25f, 0f);
									indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -13.828f));
									indicator.transform.DOMove(new Vector3(1.69f, 0.25f, 0f), 1f).SetLoops(-1);
								});
							});
						});
					});

				}
			}
			else if (arrayOfIngredients.Count != 0)
			{
				// An ingredient whose sprite contains the touch is removed and poured, and
				// StopPouringMaterial enables touches again two seconds later.
				for (int i = 0; i < arrayOfIngredients.Count; i++)
				{
					GameObject temp = arrayOfIngredients[i];
					if (temp.GetComponent<SpriteRenderer>().bounds.Contains(location))
					{
						stop = true;
						arrayOfIngredients.Remove(temp);
						SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

						indicator.SetActive(false);
						indicator.transform.DOKill();

						oneStar.transform.position = location;
						oneStar.Play();

						SoundManager.instance.PlayLoop(pouringSound);
						temp.transform.Find("Text").gameObject.GetComponent<Animator>().enabled = false;
						temp.transform.Find("PouringPS").gameObject.GetComponent<ParticleSystem>().Play();

						StartCoroutine(StopPouringMaterial(temp));

					}
				}

			}
			else if (handle.bounds.Contains(location))
			{
				stop = true;

				indicator.SetActive(false);
				indicator.transform.DOKill();
				SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
				SoundManager.instance.PlayEffect(SoundManager.instance.PSCompletionEffect);

				Fireworks.transform.position = location;
				Fireworks.Play();
				handle.flipY = true;
				LargeTank.transform.DOShakeRotation(0.5f, new Vector3(0, 0, 1.25f), 4, 90).SetLoops(8);
				// The cola texture fades to opaque white over six seconds while the tank shakes
				// eight times for half a second each; afterwards the camera pans to x 7.3, and the
				// first item to fill is moved into place and pulsed.
				colaTextureInLargeTank.DOColor(new Color(1, 1, 1, 1), 6).OnComplete(() =>
				{
					SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
					myCamera.transform.DOMoveX(7.3f, 1f).OnComplete(() =>
				    {
						stop = false;
						arrayOfItemsToFill[0].transform.DOMove(new Vector3(11.13f, 0.97f, 0f), 0.5f);
						arrayOfItemsToFill[0].transform.DOScale(0.9f, 1f).SetLoops(-1);
					});
				});


			}


			//displaying filling part
			for (int i = 0; i < arrayOfItemsToFill.Count; i++)
			{
				// Every waiting item is checked against the touch start; the picked one has its
				// pulse tween killed and its sorting order raised to 100 so it draws on top.
				GameObject temp = arrayOfItemsToFill[i];
				if (temp.GetComponent<SpriteRenderer>().bounds.Contains(location))
				{
					selectedItem = temp;
					previousPosition = selectedItem.transform.position;
					stop = true;

					selectedItem.transform.DOKill();

					SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
					oneStar.transform.position = location;
					oneStar.Play();
					prevoiousSortingOrder = selectedItem.GetComponent<SpriteRenderer>().sortingOrder;
					selectedItem.GetComponent<SpriteRenderer>().sortingOrder = 100;
					// offset is the item's position minus the touch point, which keeps the grab
					// point under the finger instead of snapping the item's centre to it.
					offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

					indicator.SetActive(true);
					indicator.transform.position = new Vector3(5.3f, -1.86f, 0f);
					indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 126.746f));
					indicator.transform.DOMove(new Vector3(5.3f, -1.57f, 0f), 0.5f).SetLoops(-1);

				}
			}


		}

	}

	void OnTouchMoved()
	{
		//if item is being dragged
		if (selectedItem != null)
		{

			curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
			curPosition = myCamera.ScreenToWorldPoint(curScreenPoint) + offset;
			selectedItem.transform.position = curPosition;

			// The drop is accepted as soon as the dragged item's position enters the BottlePlace
			// collider, without waiting for release; clearing selectedItem stops OnTouchEnded from
			// sending it back.
			if (GameObject.Find("BottlePlace").GetComponent<BoxCollider2D>().bounds.Contains(selectedItem.transform.position))
			{
				GameObject temp = selectedItem;
				selectedItem = null;

				temp.GetComponent<SpriteRenderer>().sortingOrder = prevoiousSortingOrder;

				indicator.SetActive(false);
				indicator.transform.DOKill();
				SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

				heart.transform.position = temp.transform.position;
				heart.Play();

				// The object's name chooses the path: "Bottle" gets the bottle animation and a
				// visible liquid rise, and any other name is treated as a can.
				if (temp.name == "Bottle")
				{
					temp.transform.DOScale(0.8f, 1f);
					temp.transform.DOJump(new Vector3(4.839f, -1.628f, 0f), 1f, 1, 1f).OnComplete(() =>
					{
						temp.transform.DOShakeRotation(0.5f, new Vector3(0, 0, -3), 4, 50);
						fillingMachine.gameObject.GetComponent<Animator>().Play("FillingMachineAnimation_Bottle");

						// The liquid scale tween and the Update growth loop both start after a 0.8
						// second delay; setting isBottleFilleOpen here hands the sprite to Update.
						temp.transform.Find("BottleLiquid").DOScaleY(0.58f, 3f).SetDelay(.8f).OnStart(() =>
						{
							SoundManager.instance.PlayEffect(fillingBottleSound);
							bottleToBeFilled = temp.transform.Find("BottleLiquid").GetComponent<SpriteRenderer>();
							isBottleFilleOpen = true;
							fillingMachine.transform.Find("FillerPipeBase").Find("FillerPipeHandle")
												.Find("FillerPipe").Find("WaterPS").GetComponent<ParticleSystem>().Play();
						});

					});

				}
				else
				{
					temp.transform.DOScale(0.8f, 1f);
					temp.transform.DOJump(new Vector3(4.83f, -1.88f, 0f), 1f, 1, 1f).OnComplete(() =>
					{
						temp.transform.DOShakeRotation(0.5f, new Vector3(0, 0, -3), 4, 50);
						// Invoke finds the method by its name string, so renaming
						// BottleFillSoundForCan would stop the can filling sound.
						Invoke("BottleFillSoundForCan", 1f);
						fillingMachine.gameObject.GetComponent<Animator>().Play("FillingMachineAnimation_Can");

					});
				}

				// Parenting to the belt makes the item travel with it; the belt steps 3.61 units
				// after six seconds, then the item leaves the queue and either the next one is
				// presented or nextButton appears.
				temp.transform.parent = ConveyBelt.transform;
				ConveyBelt.transform.DOLocalMoveX(ConveyBelt.transform.localPosition.x + 3.61f, 1f).SetDelay(6f)
				.OnComplete(() =>
				{
					stop = false;
					arrayOfItemsToFill.Remove(temp);
					SoundManager.instance.PlayEffect(SoundManager.instance.PSCompletionEffect);
					Fireworks.transform.position = new Vector3(myCamera.transform.position.x, myCamera.transform.position.y, 0);
					Fireworks.Play();
					SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);

					if (arrayOfItemsToFill.Count == 0)
					{
						nextButton.SetActive(true);
					}
					else
					{
						arrayOfItemsToFill[0].transform.DOMove(new Vector3(11.13f, 0.97f, 0f), 0.5f);
						arrayOfItemsToFill[0].transform.DOScale(0.9f, 1f).SetLoops(-1);
					}
				});



			}

		}
	}

	void OnTouchEnded()
	{
		// A release before the item reaches BottlePlace restores its draw order, returns it and
		// enables touches again.
		if (selectedItem != null)
		{
			selectedItem.GetComponent<SpriteRenderer>().sortingOrder = prevoiousSortingOrder;
			// Back to the world position saved when the item was picked up, as LastScene does.
			selectedItem.transform.position = previousPosition;

			selectedItem = null;
			stop = false;

		}

	}

	/// <summary>
	/// Ends one pour after two seconds and enables touches again; it points the hint arrow back at
	/// the ingredients while some remain, or moves it to a different place once all are poured.
	/// </summary>
	IEnumerator StopPouringMaterial(GameObject x)
	{
		yield return new WaitForSeconds(2);
		SoundManager.instance.StopLoop(pouringSound);
		x.transform.Find("PouringPS").gameObject.GetComponent<ParticleSystem>().Stop();
		stop = false;

		if (arrayOfIngredients.Count != 0)
		{
			indicator.SetActive(true);
			indicator.transform.position = new Vector3(-1.11f, 0.25f, 0f);
			indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -13.828f));
			indicator.transform.DOMove(new Vector3(1.69f, 0.25f, 0f), 1f).SetLoops(-1);
		}
		else
		{
			indicator.SetActive(true);
			indicator.transform.position = new Vector3(0.019f, -2.087f, 0f);
			indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 126.746f));
			indicator.transform.DOMove(new Vector3(0.019f, -1.94f, 0f), 1f).SetLoops(-1);
		}



		SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);

	}

	/// <summary>
	/// Runs one second after a can lands on the filler, called through Invoke in OnTouchMoved.
	/// </summary>
	public void BottleFillSoundForCan()
	{
		SoundManager.instance.PlayEffect(fillingBottleSound);
	}

}
