using UnityEngine;

/// <summary>
/// The hub of the menu scene: the tutorial overlay, the daily gift, the interstitial and the store
/// links. It lives in the menu scene only, so <see cref="instance"/> is null in a fight.
/// </summary>
public class GameController : MonoBehaviour
{
    private static GameController _instance;

    public TutorController tutor;
    public Gifts gifts;

    /// <summary>
    /// Looked up on first use, so scene objects that wake before this one can reach it.
    /// </summary>
    public static GameController instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<GameController>();
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void ShowAd()
    {
        AdData.ShowAd();
    }

    public void ShowRate()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void MoreGames()
    {
        Application.OpenURL("market://search?q=pub:" + Application.companyName);
    }
}
