/*
 * Shows a reward popup. ShowComplete finds or creates the single window, then fills its heading,
 * button label, amount and icon. It also stores a callback that Click runs once before playing a
 * sound and hiding the window.
 */
using UnityEngine;

using Dordevel;

public class PurchasesPopup : MonoBehaviour
{

    public UnityEngine.UI.Text HeadText, Message;
	public UnityEngine.UI.Text ButtonText;
	public UnityEngine.UI.Image Icon;

	/// <summary>
	/// Cleared after each Click, so a later click cannot repeat the previous reward callback.
	/// </summary>
	private System.Action OnClick;
    private static PurchasesPopup instance = null;

	private static void Show()
    {
        if (instance == null)
        {
            GenerateWindow();
        }
        instance.gameObject.SetActive(true);
    }

    private static void GenerateWindow()
    {
        // A window already in the scene takes precedence over loading the UI/PurchasesPopup
        // prefab.
        instance = FindObjectOfType<PurchasesPopup>();
        if (instance == null)
        {
			var popup = Instantiate(Resources.Load("UI/PurchasesPopup") as GameObject);
            instance = popup.GetComponent<PurchasesPopup>();
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Registering and then hiding lets a window placed in the scene serve later ShowComplete calls
    /// without appearing at start.
    /// </summary>
    public void Init()
    {
        instance = this;
        Hide();
    }

    public static void ShowComplete(float count, Sprite icon, System.Action onClose = null)
    {
        Show();
        instance.HeadText.text = Localizator.s("congratulations");
        instance.ButtonText.text = Localizator.s("take");
		instance.OnClick = onClose;
		// A count of zero or below hides the message. A count of 250 shows "+250".
		if(count>0)
		{
			instance.Message.text = "+"+count;
			instance.Message.gameObject.SetActive(true);
		}
		else
		{
			instance.Message.gameObject.SetActive(false);
		}
		instance.Icon.sprite = icon;
    }

	public void Click()
	{
		if (OnClick != null)
		{
			OnClick();
		}
		SoundManager.Play("money_cash");
		OnClick = null;
		Hide();
	}

}
