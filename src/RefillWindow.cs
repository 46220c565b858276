/*
 * A confirm window for paying a given amount of money or premium currency. Show fills in the text
 * and icon and keeps the callbacks. Accept runs the success callback and closes if the player has
 * enough, otherwise it opens NoMoneyPopup with the amount still missing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;

public class RefillWindow : MonoBehaviour 
{
    private Action _onClose;
    private Action _onSucces;
    private PlayerInfo.Param _paramType;
    private int _paramValue;

    public Text Title;
    public Text Value;
    public Image Icon;
    public Sprite Money;
    public Sprite Premium;

    public void Hide()
    {
        gameObject.SetActive(false);

        if(_onClose != null)
        {
            _onClose();
        }

        SoundManager.Play("click");
    }
	
    public void Show(PlayerInfo.Param paramType, int paramValue, Action onSucces, Action onClose = null)
    {
        _paramType = paramType;
        _paramValue = paramValue;
        _onSucces = onSucces;
        _onClose = onClose;

        Title.text = Localizator.s("refill_title");
        // The localized title is split onto two lines after its first dot; a title with no dot stays
        // on one line.
        int dotIndex = Title.text.IndexOf(".");
        if (dotIndex >= 0)
        {
            Title.text = Title.text.Insert(dotIndex + 1, "\n");
        }
        Value.text = _paramValue.ToString();
        // For any other parameter type the icon keeps its previous sprite.
        switch (_paramType)
        {
            case PlayerInfo.Param.Money:
                Icon.sprite = Money;
                break;
            case PlayerInfo.Param.PremiumMoney:
                Icon.sprite = Premium;
                break;
        }

        gameObject.SetActive(true);
    }

    public void Accept()
    {
        // Only the balance is compared here; nothing is deducted in this class. The success
        // callback runs before Hide, so onClose follows it.
        if (PlayerInfo.Get(_paramType) >= _paramValue)
        {
            if (_onSucces != null)
            {
                _onSucces();
            }
            
            SoundManager.Play("tank_reload");
            Hide();
        }
        else
        {
            // Example: a price of 500 with a balance of 320 asks for 180 more.
            NoMoneyPopup.Show(_paramType, _paramValue - (int)PlayerInfo.Get(_paramType));
            SoundManager.Play("click");
        }
    }
}
