/*
 * Controls the shop screen and its purchase callbacks. The first Awake instantiates the shop
 * screen into a static field and hides it one frame later. Every Awake takes the BuyerManager and
 * Purchaser from that shared screen. Show and its Money, Premium and Fuel variants store three
 * static callbacks; the variants also set Constants.shopStage and log an analytics event.
 * PackBuyed credits the pack chosen by BuyerManager.buyId, shows PurchasesPopup and runs the
 * success callback. Close hides the screen and runs the closed callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordevel;
using Dordevel.Purchasing;

[System.Serializable]
public class ShopWindow : MonoBehaviour {

    /// <summary>
    /// Each Show variant overwrites all three callbacks, so only the most recent caller is
    /// notified.
    /// </summary>
    static System.Action ShopClosed = null;
    static System.Action BuyFailed, BuySuccess;
    /// <summary>
    /// Static, so the screen made by the first Awake is shared. Later Awake calls skip
    /// instantiation while this field is set.
    /// </summary>
    static GameObject ShopScreen;

	public Purchaser purchaser;
    public BuyerManager buyer;

    public static string lastBuyedItem;
    public static ShopWindow instance;

    void Awake()
    {
		instance = this;
        if (ShopScreen == null)
        {
            var prefab = Resources.Load("UI/ShopScreen") as GameObject;
            ShopScreen = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
            ShopScreen.name = "ShopScreen";
            ShopScreen.GetComponent<WindowShopController>().Init();

            // The new screen is hidden one frame later through Wt, not in the same frame as Init.
            StartCoroutine(Wt());
        }
        // Runs on every Awake, so each new ShopWindow takes its buyer and purchaser from the
        // shared screen.
        buyer = ShopScreen.GetComponent<BuyerManager>();
		purchaser = ShopScreen.GetComponent<Purchaser>();
		InitAds();
    }

	public void InitAds()
	{
		AdData.Init ();
	}

    private IEnumerator Wt()
    {
        yield return null;
        ShopScreen.GetComponent<WindowShopController>().Hide();
    }



    public static void Show(System.Action onClosed = null, System.Action onBuySuccess = null, System.Action onBuyFail = null)
    {
        ShopClosed = onClosed;
        BuyFailed = onBuyFail;
        BuySuccess = onBuySuccess;
        // With no shop screen, the callbacks are still stored but nothing is shown.
        if (ShopScreen != null)
        {
            ShopScreen.GetComponent<WindowShopController>().Show();
        }
    }

    public static void ShowMoney(System.Action onClosed = null, System.Action onBuySuccess = null, System.Action onBuyFail = null)
    {
        ShopClosed = onClosed;
        BuyFailed = onBuyFail;
        BuySuccess = onBuySuccess;
        if (ShopScreen != null)
        {
            Constants.shopStage = Constants.ShopStages.Money;
            // The stage is written before Show runs, and Show stores the same callbacks again.
            ShopWindow.Show(onClosed, onBuySuccess, onBuyFail);
        }

        // Logged even when no screen exists. In that case it carries whatever stage was set
        // earlier.
        Dictionary<string, object> pair = new Dictionary<string, object>
        {
            {"shop_stage",Constants.shopStage.ToString()},
        };
        Analytics.LogEvent("shop_open_money", pair);
    }

    public static void ShowPremium(System.Action onClosed = null, System.Action onBuySuccess = null, System.Action onBuyFail = null)
    {
        ShopClosed = onClosed;
        BuyFailed = onBuyFail;
        BuySuccess = onBuySuccess;
        if (ShopScreen != null)
        {
            Constants.shopStage = Constants.ShopStages.Premium;
            ShopWindow.Show(onClosed, onBuySuccess, onBuyFail);
        }

        Dictionary<string, object> pair = new Dictionary<string, object>
        {
            {"shop_stage",Constants.shopStage.ToString()},
        };
        Analytics.LogEvent("shop_open_premium", pair);
    }
    public static void ShowFuel(System.Action onClosed = null, System.Action onBuySuccess = null, System.Action onBuyFail = null)
    {
        ShopClosed = onClosed;
        BuyFailed = onBuyFail;
        BuySuccess = onBuySuccess;
        if (ShopScreen != null)
        {
            Constants.shopStage = Constants.ShopStages.Fuel;
            ShopWindow.Show(onClosed, onBuySuccess, onBuyFail);
        }

        Dictionary<string, object> pair = new Dictionary<string, object>
        {
            {"shop_stage",Constants.shopStage.ToString()},
        };
        Analytics.LogEvent("shop_open_fuel", pair);
    }

    public static void InvalidateViews()
    {
        ShopScreen.GetComponent<WindowShopController>().InvalidateViews();
    }

    public static void Close()
    {
        // The screen is hidden first, then the closed callback runs.
        ShopScreen.GetComponent<WindowShopController>().Hide();
        if (ShopClosed != null) ShopClosed();
        SoundManager.Play("click");

        Analytics.LogEvent("shop_close");
    }

    public static void PackBuyed(PlayerInfo.Param param)
    {
        // BuyerManager.buyId must already name the bought pack. The same lookup gives the credited
        // amount, the popup count and the analytics value.
        PlayerInfo.Add(param, MoneyList.GetAdd(BuyerManager.buyId));
        // The argument is true only for fuel purchases.
        instance.buyer.SetValues(param == PlayerInfo.Param.CurrentFuel);
		PurchasesPopup.ShowComplete(MoneyList.GetAdd(BuyerManager.buyId), MoneyList.GetSprite(BuyerManager.buyId), null);
		if (BuySuccess != null) BuySuccess ();

        Dictionary<string, object> pair = new Dictionary<string, object>
        {
            {param.ToString() , MoneyList.GetAdd(BuyerManager.buyId).ToString()},
        };
        Analytics.LogEvent("shop_buy", pair);
    }

    public static void PackFail()
    {
        // On failure only this callback runs: no popup and no analytics event.
        if (BuyFailed != null) BuyFailed();
    }

}
