using UnityEngine;

/// <summary>
/// Plays the sounds every scene shares. It lives in the main scene and is kept across scene loads;
/// a second copy, made when the main scene loads again, destroys itself.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    [Header("Audio Sources")]
    public AudioSource effectSource;
    public AudioSource loopSource;

    [Header("Sounds")]
    public AudioClip PSCompletionEffect;
    public AudioClip buttonClick;
    public AudioClip hitPSEffect;
    public AudioClip LetsPlay;
    public AudioClip LetsGetCreative;
    public AudioClip[] arrayOfCheerUps = new AudioClip[0];

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayEffect(AudioClip clip)
    {
        effectSource.PlayOneShot(clip);
    }

    public void PlayLoop(AudioClip clip)
    {
        loopSource.clip = clip;
        loopSource.loop = true;
        loopSource.Play();
    }

    /// <summary>
    /// Stops the loop only while it is still this clip's, so a later loop keeps playing.
    /// </summary>
    public void StopLoop(AudioClip clip)
    {
        if (loopSource.clip == clip)
        {
            loopSource.Stop();
        }
    }
}
