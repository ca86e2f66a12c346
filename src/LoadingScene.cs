using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by its build index and has the fader uncover it.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    public static void LoadScene(int sceneNumber)
    {
        SceneManager.LoadScene(sceneNumber);
        ScreenFader.instance.sceneLoaded(0);
    }
}
