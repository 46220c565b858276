/*
 * Shows a reward text and a currency icon at the screen point of a world position for showTime
 * seconds, and then hides itself through Invoke. isActive tells callers whether the pop-up is in
 * use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A reward pop-up ("+50" and the currency icon) shown for a while where the object was destroyed.
/// </summary>
public class KillTextObject : MonoBehaviour
{
    public Text label;
    public Image icon;
    public Sprite moneySprite;
    public Sprite premiumSprite;
    public float showTime = 1.5f;

    public bool isActive { get; private set; }

    IFightUI ui;

    public void Init(IFightUI ui)
    {
        this.ui = ui;
        // Init hides it at once, so it starts inactive with isActive false.
        Hide();
    }

    public void Show(string text, PlayerInfo.Param paramType, Vector3 target)
    {
        label.text = text;
        // Any param other than PremiumMoney shows the money sprite.
        icon.sprite = paramType == PlayerInfo.Param.PremiumMoney ? premiumSprite : moneySprite;
        GetComponent<RectTransform>().anchoredPosition = ui.GetScreenPosition(target);
        isActive = true;
        gameObject.SetActive(true);
        Invoke("Hide", showTime);
    }

    void Hide()
    {
        isActive = false;
        gameObject.SetActive(false);
    }
}
