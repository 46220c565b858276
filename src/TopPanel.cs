using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fight's currency bar (view UI/TopPanel). Show(n) hides it again after n seconds of unscaled
/// time, so it also works while the game is paused.
/// </summary>
public class TopPanel : MonoBehaviour
{
    public Text Money;
    public Text Premium;

    private static TopPanel instance;
    private float hideAt;

    public static void Show(float hideAfterSeconds = 0)
    {
        if (instance == null)
            instance = Instantiate(Resources.Load("UI/TopPanel") as GameObject).GetComponent<TopPanel>();
        instance.Money.text = SFun.SetPrice((int)PlayerInfo.Get(PlayerInfo.Param.Money));
        instance.Premium.text = SFun.SetPrice((int)PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        instance.hideAt = hideAfterSeconds > 0 ? Time.unscaledTime + hideAfterSeconds : 0;
        instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        if (instance != null)
            instance.gameObject.SetActive(false);
    }

    void Update()
    {
        if (hideAt > 0 && Time.unscaledTime >= hideAt)
            Hide();
    }
}
