using UnityEngine;
using DG.Tweening;

/// <summary>
/// Covers and uncovers the screen with a black sprite. It lives in the main scene and is kept
/// across scene loads; a second copy destroys itself.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public static ScreenFader instance;

    public SpriteRenderer blackOverlay;
    public float FadingSpeed = 1f;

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

    /// <summary>
    /// Fades the overlay to alpha a over FadingSpeed seconds: 1 covers the screen, 0 uncovers it.
    /// </summary>
    public void sceneLoaded(int a)
    {
        blackOverlay.DOColor(new Color(0, 0, 0, a), FadingSpeed);
    }
}
