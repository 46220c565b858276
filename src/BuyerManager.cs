/*
 * Lets the player buy upgrade levels and weapons with in-game soft or premium currency, and passes
 * real-money pack purchases to the store purchaser. Both in-game buy paths pick the currency from
 * the item's premium flag and call CheckMoney. CheckMoney deducts the price and refreshes the
 * currency labels before the item is granted. When funds are short, a popup offers the matching
 * shop tab and the method returns false. SetValues keeps the main window's currency or fuel text
 * in step with PlayerInfo.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuyerManager : MonoBehaviour
{
    public static int buyId = 0;

    /// <summary>
    /// The level cap is checked before any money is touched, so a maxed item costs nothing and
    /// shows no popup. For example, current 5 with max 5 returns false at once. Returns true only
    /// when the price was paid and the level raised by one.
    /// </summary>
    public bool BuyPrefs(PlayerInfo.Param param)
    {
        Debug.Log("BuyPref");
        var curValue = PlayerInfo.Get(param);
        if (curValue >= HangarPrefs.GetMaxProgress(param))
        {
            return false;
        }

        if (HangarPrefs.isPremium(param))
        {
            // CheckMoney has already deducted the price when it returns true, so PlayerInfo.Add
            // below only grants the level.
            if (!this.CheckMoney(PlayerInfo.Param.PremiumMoney, HangarPrefs.GetPrice(param)))
            {
                Dordevel.Popup.Show(Dordevel.PopupBuilder.Create()
                    .SetText(Localizator.s("end_money_text"))
                    .SetTitle(Localizator.s("end_money_head"))
                    .SetFirstButton(Localizator.s("go_shop"), () => { ShopWindow.ShowPremium(); })
                    .SetSecondButton(Localizator.s("no"), () => { })
                    .SetCloseButton());
            }
            else
            {
                PlayerInfo.Add(param, 1);
                return true;
            }
        }
        else
        {
            if (!this.CheckMoney(PlayerInfo.Param.Money, HangarPrefs.GetPrice(param)))
            {
                Dordevel.Popup.Show(Dordevel.PopupBuilder.Create()
                    .SetText(Localizator.s("end_money_text"))
                    .SetTitle(Localizator.s("end_money_head"))
                    .SetFirstButton(Localizator.s("go_shop"), () => { ShopWindow.ShowMoney(); })
                    .SetSecondButton(Localizator.s("no"), () => { })
                    .SetCloseButton());
            }
            else
            {
                PlayerInfo.Add(param, 1);
                return true;
            }
        }

        // Reached only after an insufficient-funds popup has been shown.
        return false;
    }


    /// <summary>
    /// Checks and pays in one step. With 100 held, price 30 leaves 70 and returns true. Price 100
    /// leaves 0 and is allowed. Price 120 would give -20, so it returns false and deducts nothing.
    /// </summary>
    public bool CheckMoney(PlayerInfo.Param money, int price)
    {
        var curMoney = PlayerInfo.Get(money);
        if (curMoney - price < 0)
        {
            return false;
        }
        else
        {
            PlayerInfo.Ded(money, price);
            this.SetValues();
            return true;
        }
    }

    /// <summary>
    /// Unlike BuyPrefs, there is no cap check, so this can be bought again whenever the price is
    /// affordable.
    /// </summary>
    public bool BuyWeapon(int weapon)
    {
        var isPremuim = WeaponList.isPremuim(weapon);
        var price = WeaponList.GetPrice(weapon);

        if (isPremuim)
        {
            if (!this.CheckMoney(PlayerInfo.Param.PremiumMoney, price))
            {
                Dordevel.Popup.Show(Dordevel.PopupBuilder.Create()
                    .SetText(Localizator.s("end_money_text"))
                    .SetTitle(Localizator.s("end_money_head"))
                    .SetFirstButton(Localizator.s("go_shop"), () => { ShopWindow.ShowPremium(); })
                    .SetSecondButton(Localizator.s("no"), () => { })
                    .SetCloseButton());
            }
            else
            {
                // The weapon id is mapped to its current weapon, and the menu count is passed as
                // its ammo.
                PlayerInfo.SetWeaponAmmo(WeaponList.GeCurrentWeapon(weapon), WeaponList.GetMenuCount(weapon));
                return true;
            }
        }
        else
        {
            if (!this.CheckMoney(PlayerInfo.Param.Money, price))
            {
                Dordevel.Popup.Show(Dordevel.PopupBuilder.Create()
                    .SetText(Localizator.s("end_money_text"))
                    .SetTitle(Localizator.s("end_money_head"))
                    .SetFirstButton(Localizator.s("go_shop"), () => { ShopWindow.ShowMoney(); })
                    .SetSecondButton(Localizator.s("no"), () => { })
                    .SetCloseButton());
            }
            else
            {
                PlayerInfo.SetWeaponAmmo(WeaponList.GeCurrentWeapon(weapon), WeaponList.GetMenuCount(weapon));
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The shop id is mapped through MoneyList to an index in Purchases.list. That entry's title is
    /// the product id registered with the store, and the result comes back later through
    /// Purchaser.ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyMoney(int id)
    {
        var moneyId = MoneyList.GetId(id);
        string productID = Dordevel.Purchasing.Purchases.list[moneyId].title;
        ShopWindow.instance.purchaser.BuyProductID(productID);
    }


    /// <summary>
    /// Does nothing when no main window exists. With fuel true, only the fuel text is refreshed and
    /// the currency labels are left alone.
    /// </summary>
    public void SetValues(bool fuel = false)
    {
        if (WindowMainController.instance == null)
        {
            return;
        }

        if (!fuel)
        {
            // The stored values are cast to int before formatting.
            WindowMainController.instance.AllMoney.text =
                SFun.SetPrice((int) PlayerInfo.Get(PlayerInfo.Param.Money));
            WindowMainController.instance.PremiumMoney.text =
                SFun.SetPrice((int) PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        }
        else
        {
            WindowMainController.instance.RefreshFuelText();
        }
    }

    public void Start()
    {
        // Writes 1 under SpecialShotTutorial each time this component starts.
        PlayerPrefs.SetInt("SpecialShotTutorial", 1);
    }
}
