/*
 * Runs the main menu screen. Init stores this component in the static instance, fills the
 * localized headings and hooks RefreshFuelText to the fuel timer, so the fuel label follows every
 * change to the value. Show and RefreshMissionWarnings both refresh the shop buyer's values.
 * RefreshMissionWarnings also switches the card and hangar warning badges on or off. A floating
 * window closes itself two seconds after each ShowFloatWindow, and Hide closes it at once. Init
 * must run before any other code reads instance.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Dordevel;

public class WindowMainController : IWindow
{
    /// <summary>
    /// Stays null until Init runs. WindowShopController.Hide calls through it, so the shop must not
    /// hide before this screen has initialised.
    /// </summary>
    public static WindowMainController instance = null;
    public GameObject GeneralText;
    public GameObject GeneralTextMission;
    public UnityEngine.UI.Text TopHangar;
    public UnityEngine.UI.Text TopWeapon;
    public UnityEngine.UI.Text TopMission;
    public Color TopColorActive;
    public Color TopColorNotActive;
    public int TopSizeActive;
    public int TopSizeNotActive;
    public Font TopFontActive;
    public Font TopFontNotActive;
    public Sprite ButtonOrigImg;
    public Sprite ButtonNextImg;
    public Color ButtonOrigColor;
    public Color ButtonNextColor;
    public Color MissionLockColor;
    public Color MissionOpenColor;
    public Color MissionCompletedColor;
    public GameObject ButtonBack;
    public GameObject ButtonNext;
    public UnityEngine.UI.Text AllMoney, PremiumMoney, Fuel, FuelTime, FloatWindowTime;
    public GameObject ButtonNextText;
    public GameObject ButtonNextIcon;
    public GameObject ButtonNextPrice;
    public GameObject ButtonNextArrow;
    public GameObject FloatWindow;
    public UnityEngine.UI.Text GeneralMissionHead;
    public UnityEngine.UI.Text GeneralStateHead;
    public UnityEngine.UI.Text GeneraTaskHead;
    public AutoText GeneralMissionText;
    public AutoText GeneralStateText;
    public AutoText GeneraTaskText;
    public GameObject GeneralWindow, BackButton, StartButton;
    public UnityEngine.UI.Image CardWarning, HungarWarning;
    public StageHangarController StageHangarController;
    public UnityEngine.UI.Text StartButtonText;
    public FuelTimer FuelTimer;
    public UnityEngine.UI.Text DebugText;
    private float timer;
    private int timerSec = 300;
	public override void Init()
    {
        instance = this;
        RefreshFuelText();
        // Plain assignment replaces any handler that was set earlier instead of adding to it.
        FuelTimer.OnValueChange = RefreshFuelText;
        GeneralMissionHead.text = Localizator.s("head_mission")+":";
        GeneralStateHead.text = Localizator.s("mission_state") + ":";
        GeneraTaskHead.text = Localizator.s("mission_task") + ":";
        TopHangar.text = Localizator.s("head_hangar");
        TopWeapon.text = Localizator.s("head_weapon");
        TopMission.text = Localizator.s("head_mission");
        DebugText.text += "WindowMainController.Init - end" + '\n';
    }

    public void RefreshFuelText()
    {
        // Shows the current fuel against a fixed 120; for example, 45 fuel reads "45/120".
        Fuel.text = PlayerInfo.Get(PlayerInfo.Param.CurrentFuel) + "/" + 120f;
    }
    
    public override void Show()
    {
		gameObject.SetActive(true);
        ShopWindow.instance.buyer.SetValues(false);
    }

	public override void Hide()
    {
		gameObject.SetActive (false);
        // Deactivating the GameObject stops its coroutines, so a pending CloseFloatW would never
        // run; closing here keeps the float window from still being open the next time the screen
        // appears.
        CloseFloatWindow();
    }

    public override void OnClose()
    {

    }

    public void ShowFloatWindow()
    {
        FloatWindow.SetActive(true);
        // Each call cancels the earlier timer and starts a new two-second one.
        StopAllCoroutines();
        // The delay counts from the latest call, so repeated taps keep the window open two seconds
        // after the last one.
        StartCoroutine(CloseFloatW(2f));
    }

    public void CloseFloatWindow()
    {
        FloatWindow.SetActive(false);
    }

    IEnumerator CloseFloatW(float time)
    {
        yield return new WaitForSeconds(time);
        CloseFloatWindow();
    }

    public void RefreshMissionWarnings()
    {
        // Each badge is optional; a missing reference is skipped instead of throwing.
        if (CardWarning != null)
            CardWarning.gameObject.SetActive(CardsList.NewCard);
        if (HungarWarning != null)
            HungarWarning.gameObject.SetActive(StageHangarController.AvaiableBuy());

        ShopWindow.instance.buyer.SetValues(false);
    }
}
