/*
 * Unit tests for the player-data layer: buying with money or premium currency, drone stats by
 * upgrade level, card collecting and mission progress. Each test starts from
 * UnityEngine.Host.Reset(), and later asserts depend on balances and counters starting empty. Most
 * calls go straight to the static stores (PlayerInfo, CardsList, MissionList); only the purchase
 * tests need a live BuyerManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataTests {
    /// <summary>
    /// Resets the host first so the new buyer starts with empty balances, then attaches the buyer
    /// component to a fresh GameObject.
    /// </summary>
    private static BuyerManager Buyer() {
        UnityEngine.Host.Reset();
        return new GameObject("buyer").AddComponent<BuyerManager>();
    }

    [Fact]
    public void CheckMoneyChargesOnlyAnAffordablePrice() {
        var buyer = Buyer();
        PlayerInfo.Add(PlayerInfo.Param.Money, 100);
        // Worked case: a balance of 100 cannot pay 101, so CheckMoney returns false and leaves the
        // 100 untouched; paying exactly 100 succeeds and leaves 0.
        Assert.False(buyer.CheckMoney(PlayerInfo.Param.Money, 101));
        Assert.Equal(100f, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.True(buyer.CheckMoney(PlayerInfo.Param.Money, 100));
        Assert.Equal(0f, PlayerInfo.Get(PlayerInfo.Param.Money));
    }

    [Fact]
    public void DroneStatsFollowTheUpgradeLevelOutsideATutorial() {
        UnityEngine.Host.Reset();
        PlayerInfo.Add(PlayerInfo.Param.MaxHealth, 5);
        // At upgrade level 5, passing false gives a max health of 200, while passing true gives
        // the base 100 whatever the level.
        Assert.Equal(200f, PlayerInfo.GetDroneInfo(false)[DroneParam.MaxHealth]);
        Assert.Equal(100f, PlayerInfo.GetDroneInfo(true)[DroneParam.MaxHealth]);
    }

    [Fact]
    public void PremiumItemsChargePremiumAndOthersMoney() {
        var buyer = Buyer();
        PlayerInfo.Add(PlayerInfo.Param.Money, 5000);
        PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, 100);
        int price = HangarPrefs.GetPrice(PlayerInfo.Param.SpecialShotSpeed);
        // SpecialShotSpeed is paid from PremiumMoney, so Money must stay at 5000 while premium
        // drops by the hangar price.
        Assert.True(buyer.BuyPrefs(PlayerInfo.Param.SpecialShotSpeed));
        Assert.Equal(5000f, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(100f - price, PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        for (int i = 0; i < WeaponList.GetCount(); i++) {
            float money = PlayerInfo.Get(PlayerInfo.Param.Money), premium = PlayerInfo.Get(PlayerInfo.Param.PremiumMoney);
            Assert.True(buyer.BuyWeapon(i));
            // The amount paid is measured on whichever balance isPremuim picks for this weapon, so
            // one assert covers both currencies.
            var paid = WeaponList.isPremuim(i) ? premium - PlayerInfo.Get(PlayerInfo.Param.PremiumMoney) : money - PlayerInfo.Get(PlayerInfo.Param.Money);
            Assert.Equal((float)WeaponList.GetPrice(i), paid);
            // Each purchase must set the weapon's ammo to its menu pack size.
            Assert.Equal(WeaponList.GetMenuCount(i), PlayerInfo.GetWeaponAmmo(WeaponList.GeCurrentWeapon(i)));
        }
    }

    [Fact]
    public void CardsCountCopiesDuplicatesAndSets() {
        UnityEngine.Host.Reset();
        // The pair is (set, card): the first draw is card 1 of set 1 and the second draw is card 2
        // of set 1.
        Assert.Equal(new KeyValuePair<int, int>(1, 1), CardsWindow.CreateCard(true));
        Assert.Equal(new KeyValuePair<int, int>(1, 2), CardsWindow.CreateCard(true));
        Assert.True(CardsList.NewCard);
        // Adding a card that is already owned returns true, raises its copy count to 2 and counts
        // one duplicate, but the found count stays at 2 distinct cards.
        Assert.True(CardsWindow.AddCard(1, 1));
        Assert.Equal(2, CardsList.GetCard(1, 1));
        Assert.Equal(1, CardsList.GetDuplicateCard());
        Assert.Equal(2, CardsList.GetFoundCards());
        Assert.False(CardsList.IsCardOpened(1));

        CardsWindow.AddCard(7, 1);
        CardsWindow.AddCard(7, 2);
        // Owning two of the three cards in set 7 does not yet switch the current drone; the third
        // card opens the set and sets currentdrone to 7.
        Assert.False(PlayerInfo.Get("currentdrone").Equals(7f));
        CardsWindow.AddCard(7, 3);
        Assert.True(CardsList.IsCardOpened(7));
        Assert.True(PlayerInfo.Get("currentdrone").Equals(7f));

        // Draws until every set is open; after that 24 cards are found and a further draw returns
        // (-1, -1).
        while (!CardsList.IsAllCardOpened())
            CardsWindow.CreateCard(true);
        Assert.Equal(24, CardsList.GetFoundCards());
        Assert.Equal(new KeyValuePair<int, int>(-1, -1), CardsWindow.CreateCard(true));
    }

    [Fact]
    public void MissionsOpenInTurnAndReportACompletionOnce() {
        UnityEngine.Host.Reset();
        // LastComplete is static, so it is cleared before the test checks that only a first
        // completion sets it.
        MissionList.LastComplete = -1;
        Assert.Equal("Mission 1", MissionList.GetName(0));
        Assert.Equal(MissionList.MissionState.Open, MissionList.GetState(0));
        Assert.Equal(MissionList.MissionState.Locked, MissionList.GetState(1));
        MissionList.SetComplete(0);
        Assert.Equal(MissionList.MissionState.Completed, MissionList.GetState(0));
        Assert.Equal(MissionList.MissionState.Open, MissionList.GetState(1));
        Assert.Equal(MissionList.MissionState.Locked, MissionList.GetState(2));
        Assert.Equal(0, MissionList.LastComplete);
        Assert.Equal(1, MissionList.FirstNotDone());
        // Completing mission 0 a second time must leave LastComplete at -1.
        MissionList.LastComplete = -1;
        MissionList.SetComplete(0);
        Assert.Equal(-1, MissionList.LastComplete);

        for (int i = 0; i < MissionList.GetCount(); i++)
            MissionList.SetComplete(i);
        // With every mission done, FirstNotDone gives the last index rather than a value past the
        // end.
        Assert.Equal(MissionList.GetCount() - 1, MissionList.FirstNotDone());
        Assert.Equal(0, MissionList.GetObjectiveComplete(2, 0));
        MissionList.SetObjectiveComplete(2, 0);
        Assert.True(MissionList.GetObjectiveComplete(2, 0) > 0);
        // Puts the static back to -1 so later tests do not inherit this test's completion.
        MissionList.LastComplete = -1;
    }
}
