using System;
using UnityEngine;

/// <summary>
/// The daily gift: once a calendar day the player gets the fuel of one mission start.
/// </summary>
public class Gifts : MonoBehaviour
{
    private const string DayKey = "gift_day";

    public void GetGift()
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        if (PlayerPrefs.GetString(DayKey, "") == today)
            return;
        PlayerPrefs.SetString(DayKey, today);
        PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, Constants.fuelToStart);
        if (WindowMainController.instance != null)
            WindowMainController.instance.RefreshFuelText();
        PurchasesPopup.ShowComplete(Constants.fuelToStart, Resources.Load<Sprite>("Sprites/Fuel"));
    }
}
