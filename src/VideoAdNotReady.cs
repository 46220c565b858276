/*
 * Shows one popup on demand: Show reuses the cached or scene instance, or instantiates the
 * UI/VideoAdNotReady prefab once, then activates it; Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoAdNotReady : MonoBehaviour
{
    public Text HeadText;

    private static VideoAdNotReady instance = null;

    public static void Show()
    {
        if (instance == null) GenerateWindow();
        instance.gameObject.SetActive(true); 
    }

    static void GenerateWindow() 
    {
        instance = GameObject.FindObjectOfType<VideoAdNotReady> ();
        if (instance == null) 
        {
            var go = Instantiate (Resources.Load ("UI/VideoAdNotReady") as GameObject);
            instance = go.GetComponent<VideoAdNotReady> ();
        }
    }

    public void Hide() 
    {
        gameObject.SetActive(false);
    }
}
