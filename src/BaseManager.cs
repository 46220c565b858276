using UnityEngine;
using UnityEngine.SceneManagement;

using Dordevel;

/// <summary>
/// Scene switching shared by the menu (WindowsManager) and the fight (WorldManager).
/// </summary>
public class BaseManager : MonoBehaviour
{
    public enum Mission { Destroy }

    /// <summary>
    /// Opens the menu on the given window; WindowsManager.Awake reads it from Constants.defaultWindow.
    /// </summary>
    protected void GoToScene(Constants.Window window, Constants.Stage stage)
    {
        Constants.defaultWindow = window;
        Load("Menu");
    }

    /// <summary>
    /// The loading scene is not here: the chosen mission's scene is loaded directly.
    /// </summary>
    protected void GoFight(string loadingScene)
    {
        Load(Constants.missionScenes[Constants.currentScene]);
    }

    protected void RestartScene()
    {
        Load(SceneManager.GetActiveScene().name);
    }

    private static void Load(string scene)
    {
        Time.timeScale = 1;
        SoundManager.StopAll();
        SceneManager.LoadScene(scene);
    }
}
