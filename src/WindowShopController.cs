/*
 * Runs a shop popup with money, premium and fuel tabs. Init loads the ShopCell prefab from
 * Resources, caches components on that loaded prefab, and wires the tab, close and background
 * buttons. InvalidateViews destroys the old cells and highlights the active tab. For each
 * MoneyList index in the current range it writes that item's values into the cached prefab
 * components and then clones the prefab, so each cell copies the prefab as it was just set.
 * BuyPack either passes the index to the shop buyer or plays a rewarded video that credits the
 * item and logs analytics.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Dordevel;


public class WindowShopController : IWindow
{
    public Sprite ButtonNotActive;

    public Sprite ButtonMoneyActive;
    public Sprite ButtonPremiumActive;
    public Sprite ButtonFuelActive;
    public Sprite TopButtonNormal;
    public Sprite TopButtonActive;

    /// <summary>
    /// These images are found under this window, while the fields from ShopText down are found on
    /// the prefab itself.
    /// </summary>
    private Image ButtonMoney;
    private Image ButtonPremium;
    private Image ButtonFuel;

    private GameObject ShopObject;
    private GameObject ShopInner;
    private GameObject BMoney;
    private GameObject BPremium;
    private GameObject BFuel;
    private Text ShopText;
    private Text ShopPrice;
    private Text ShopPriceText;
    private Text ShopFreeText;
    private Image ShopImg;
    private Image ShopBestDeal;
    private Image ShopAdIcon;
    private GameObject CloseShop;
    private GameObject BgClose;
    private ScrollRect Scroll;


    private static UnityAction js;
    private static UnityAction jt;

    public override void Init()
    {
        // This is the loaded asset, not an instance. The cached Text and Image fields below point
        // into it, and InvalidateViews changes them before each clone.
        ShopObject = Resources.Load("UI/ShopCell") as GameObject;
        Scroll = SFun.getChildGameObject(gameObject, "shop_popup_scroll").GetComponent<ScrollRect>();
        ShopInner = SFun.getChildGameObject(gameObject, "shop_popup_inner_scroll");
        ShopText = SFun.getChildGameObject(ShopObject, "shop_popup_money_cell_text").GetComponent<Text>();
        ShopImg = SFun.getChildGameObject(ShopObject, "shop_popup_money_cell_icon").GetComponent<Image>();
        ShopBestDeal = SFun.getChildGameObject(ShopObject, "shop_popup_money_cell_bestdeal").GetComponent<Image>();
        ShopPriceText = SFun.getChildGameObject(ShopObject, "shop_popup_money_cell_buy_text").GetComponent<Text>();
        ShopPrice = SFun.getChildGameObject(ShopObject, "shop_popup_money_cell_buy_price").GetComponent<Text>();
        ShopFreeText = SFun.getChildGameObject(ShopObject, "shop_popup_money_cell_free").GetComponent<Text>();
        ShopAdIcon = SFun.getChildGameObject(ShopObject, "shop_popup_money_cell_buy_adicon").GetComponent<Image>();

        BMoney = SFun.getChildGameObject(gameObject, "shop_popup_button_money");
        ButtonMoney = BMoney.GetComponent<Image>();
        // Each tab sets its stage, rebuilds the list and plays a click through InitV.
        BMoney.GetComponent<Button>().onClick.AddListener(() =>
        {
            InitV(Constants.ShopStages.Money);
        });

        BPremium = SFun.getChildGameObject(gameObject, "shop_popup_button_premium");
        ButtonPremium = BPremium.GetComponent<Image>();
        BPremium.GetComponent<Button>().onClick.AddListener(() =>
        {
            InitV(Constants.ShopStages.Premium);
        });

        BFuel = SFun.getChildGameObject(gameObject, "shop_popup_button_fuel");
        ButtonFuel = BFuel.GetComponent<Image>();
        BFuel.GetComponent<Button>().onClick.AddListener(() =>
        {
            InitV(Constants.ShopStages.Fuel);
        });

        CloseShop = SFun.getChildGameObject(gameObject, "popup_close");
        CloseShop.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The close button and the background both close the shop the same way.
            ShopWindow.Close();
        });
        BgClose = SFun.getChildGameObject(gameObject, "bg");
        BgClose.GetComponent<Button>().onClick.AddListener(() =>
        {
            ShopWindow.Close();
        });

        SFun.getChildGameObject(gameObject, "shop_popup_button_money_text").GetComponent<Text>().text = Localizator.s("shop_money").ToUpper();
        SFun.getChildGameObject(gameObject, "shop_popup_button_premium_text").GetComponent<Text>().text = Localizator.s("shop_premium").ToUpper();
        SFun.getChildGameObject(gameObject, "shop_popup_button_fuel_text").GetComponent<Text>().text = Localizator.s("shop_fuel").ToUpper();
    }

    void InitV(Constants.ShopStages stage)
    {
        // The stage is set before the rebuild so that the rebuild reads the new tab's range.
        MoneyList.SetStage(stage);
        InvalidateViews();
        SoundManager.Play("click", false, true);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
        InvalidateViews();
    }

    public void InvalidateViews()
    {
        // Without this clear, each rebuild would add its cells after the old ones.
        SFun.DestroyChildren(ShopInner.transform);

        // Scrolls back to the left edge, so a new tab starts at its first cell.
        Scroll.horizontalNormalizedPosition = 0;

        // All three tabs are reset first and then one is marked. A stage outside the three cases
        // leaves all of them normal.
        ButtonMoney.sprite = TopButtonNormal;
        ButtonPremium.sprite = TopButtonNormal;
        ButtonFuel.sprite = TopButtonNormal;

        switch (Constants.shopStage)
        {
            case Constants.ShopStages.Money:
                ButtonMoney.sprite = TopButtonActive;
                break;
            case Constants.ShopStages.Premium:
                ButtonPremium.sprite = TopButtonActive;
                break;
            case Constants.ShopStages.Fuel:
                ButtonFuel.sprite = TopButtonActive;
                break;
        }

        // The range is half-open; a start of 0 and an end of 4 builds cells 0, 1, 2 and 3.
        for (int i = MoneyList.GetCountStart(); i < MoneyList.GetCountEnd(); i++)
        {
            // Cell names keep the MoneyList index, so when this index is skipped the cell names
            // have a gap.
            if (!AdData.IsEnabled && i == 6)
                continue;

            ShopImg.sprite = MoneyList.GetSprite(i);
            ShopText.text = MoneyList.GetCountText(i);
            // The best-deal image is turned off for every cell, and the free text is turned on for
            // every cell.
            ShopBestDeal.enabled = false;

            ShopFreeText.enabled = true;
            ShopFreeText.text = MoneyList.GetCellText(i);
            ShopPrice.text = MoneyList.GetPriceText(i);
            ShopPriceText.text = MoneyList.GetPriceTextBuy(i);
            ShopAdIcon.gameObject.SetActive(MoneyList.isVideoShow(i));

            // The clone takes the values just written into the prefab's children.
            GameObject Cell = Instantiate<GameObject>(ShopObject, ShopObject.transform.position, ShopObject.transform.rotation);
            Cell.transform.SetParent(ShopInner.transform);
            // SetParent keeps the world transform by default, so the scale is set back to 1 after
            // parenting.
            Cell.transform.localScale = new Vector3(1, 1, 1);
            Cell.name = "shop_cell" + i;
            // The listener needs its own copy of the index. A for-loop variable captured directly
            // is shared, so for a range of 0 to 4 every button would see the final value 4.
            int btnNum = i;
            Cell.transform.FindChild("shop_popup_money_cell_buy").GetComponent<Button>().onClick.AddListener(() =>
                {
                    BuyPack(btnNum);
                });
        }
    }

    public void BuyPack(int row)
    {
        SoundManager.Play("click", false, true);
        // MoneyList decides per item whether it is paid for by watching a video or by a purchase.
        if (MoneyList.isVideoShow(row))
        {
            ShowVideo(row);
        }
        else
        {
            // The buyer's static buyId is set before BuyMoney is called for the same row.
            BuyerManager.buyId = row;
            ShopWindow.instance.buyer.BuyMoney(row);
        }
    }

    void ShowVideo(int row)
    {
        if (AdData.isVideoAdReady)
        {
            // Only the Money and Fuel stages have a video reward. On any other stage a ready ad
            // leads to nothing.
            switch (Constants.shopStage)
            {
                case Constants.ShopStages.Money:
                    AdData.ShowVideoAd("add_money", (item) =>
                    {
                        // The reward is credited inside the callback, so nothing is added until
                        // AdData calls it.
                        PlayerInfo.Add(PlayerInfo.Param.Money, MoneyList.GetAdd(row));
                        ShopWindow.instance.buyer.SetValues(false);
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        // The current-level entry is added only when no GameController instance
                        // exists.
                        if (GameController.instance == null)
                            param.Add("current_level", Constants.missionScenes[Constants.currentScene]);
                        // Adds one entry per mission, keyed by its scene name, with the mission
                        // state as a string.
                        for (int l = 0; l < MissionList.GetCount(); l++)
                            param.Add(Constants.missionScenes[l], MissionList.GetState(l).ToString());
                        Analytics.LogEvent("shop_video_money", param);
                        PurchasesPopup.ShowComplete(MoneyList.GetAdd(row), MoneyList.GetSprite(row), null);
                    });
                    break;
                case Constants.ShopStages.Fuel:
                    AdData.ShowVideoAd("add_fuel", (item) =>
                    {
                        PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, MoneyList.GetAdd(row));
                        ShopWindow.instance.buyer.SetValues(true);
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        if (GameController.instance == null)
                            param.Add("current_level", Constants.missionScenes[Constants.currentScene]);
                        for (int l = 0; l < MissionList.GetCount(); l++)
                            param.Add(Constants.missionScenes[l], MissionList.GetState(l).ToString());
                        Analytics.LogEvent("shop_video_fuel", param);
                        PurchasesPopup.ShowComplete(MoneyList.GetAdd(row), MoneyList.GetSprite(row), null);
                    });
                    break;
            }

        }
        else
        {
            VideoAdNotReady.Show();
            Debug.Log("Not ready");
        }
    }

    public override void Hide()
    {
        // Refreshes the main window's warnings before deactivating, so it depends on
        // WindowMainController.Init having set instance.
        WindowMainController.instance.RefreshMissionWarnings();
        gameObject.SetActive(false);
    }

    public override void OnClose()
    {

    }
}
