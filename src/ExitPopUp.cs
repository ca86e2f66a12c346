using UnityEngine;

/// <summary>
/// Escape opens the confirmation and hides the main-page buttons. No restores them, and Yes quits.
/// </summary>
public class ExitPopUp : MonoBehaviour {
	public GameObject ExitPopBg;
    public GameObject playOfMainPage;
    public GameObject rateOfMainPage;
    public GameObject blackTexture;

    public AudioSource buttonAudioSource; // Audio Player Setting
    public AudioClip buttonClickSound;    // Sound when the player touch any button


    void Start()
    {
        ExitPopBg.SetActive(false);
        blackTexture.SetActive(false);
    }
	// Update is called once per frame
	void Update () {

        // if the player press the escape key then the Exit PopUp will open

        if (Input.GetKey(KeyCode.Escape) && ExitPopBg.activeSelf == false)
        {
            // GetKey is true every frame while held. The activeSelf check makes the popup open
            // only once per press.
            Debug.Log("Exit Button Pressed");
            ExitPopBg.SetActive(true);
            blackTexture.SetActive(true);
            // Both main-page buttons are optional, so scenes without them can still use this
            // popup.
            if (playOfMainPage != null)
            {
                playOfMainPage.SetActive(false);
            }
            if (rateOfMainPage != null)
            {
                rateOfMainPage.SetActive(false);
            }
        }
    }

    // if the player press the Yes button then the playroom will be closed

    public void YesButton()
    {
            buttonAudioSource.PlayOneShot(buttonClickSound);
            // Application.Quit is ignored in the Unity Editor.
            Application.Quit();
    }

    // if the player press the No button then the Exit Popup will be hidden and the player will be back at the main page

    public void NoButton()
    {
            buttonAudioSource.PlayOneShot(buttonClickSound);
            ExitPopBg.SetActive(false);
            blackTexture.SetActive(false);
            if (playOfMainPage != null)
            {
                playOfMainPage.SetActive(true);
            }
            if (rateOfMainPage != null)
            {
                rateOfMainPage.SetActive(true);
            }
    }




}
