/*
 * Shows a "not enough currency" popup. SetValues builds the title and icon from the static type
 * and amount fields. Hide deactivates the popup, runs the stored close callback and plays a click.
 * Both Show overloads create an Android Java object of the named class and call its static
 * show_info method.
 */
using UnityEngine;
using Dordevel;
using UnityEngine.UI;

public class NoMoneyPopup : MonoBehaviour {

	private static NoMoneyPopup instance = null;
	public Text Title, Message;
	public Image Icon;
	public Sprite Money, Premium;

	static System.Action _onClosed;
	static PlayerInfo.Param _paramType;
	static int _paramValue;

	void Awake(){
		instance = this;
	}

	private static void Show()
	{
		AndroidJavaObject activity = new AndroidJavaObject("com.u.p");
		activity.CallStatic("show_info");
	}

	private static void GenerateWindow()
	{
		// A popup already in the scene is reused; the UI/NoMoneyPopup prefab is loaded and
		// instantiated only when none is found.
		instance = FindObjectOfType<NoMoneyPopup>();
		if (instance == null)
		{
			var popup = Instantiate(Resources.Load("UI/NoMoneyPopup") as GameObject);
			instance = popup.GetComponent<NoMoneyPopup>();
		}
	}



	public static void Show(PlayerInfo.Param paramType, int paramValue = 0, System.Action onClosed = null)
	{
		AndroidJavaObject activity = new AndroidJavaObject("com.u.p");
		activity.CallStatic("show_info");
	}

	public void OpenShop()
	{
		Hide();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		// The callback runs after the popup is deactivated, so it sees the window already hidden.
		if (_onClosed != null) _onClosed();
		SoundManager.Play("click");
	}

	public void SetValues()
	{
		Title.text = Localizator.s("not_enough") +'\n';
		// The amount appears only when it is positive. With 50 and Money, the title is the
		// localized not_enough text, a newline, "50 ", then the localized not_enough_money text.
		if(_paramValue > 0)
		{
			Title.text += _paramValue + " ";
		}

		Icon.gameObject.SetActive(true);
        switch (_paramType)
        {
            case PlayerInfo.Param.Money :
                Title.text += Localizator.s("not_enough_money");
                Icon.sprite = Money;
                break;
            case PlayerInfo.Param.PremiumMoney :
                Title.text += Localizator.s("not_enough_premium");
                Icon.sprite = Premium;
                break;
            // Any other parameter type keeps only the generic title and hides the icon.
            default :
                    Icon.gameObject.SetActive(false);
                break;
        }
        Message.text = "Click on the screen to back!";
    }
}
