using System.Collections.Generic;
using Dordevel.Purchasing;
using UnityEngine;
using Xunit;

public class DataTests {
    private static BuyerManager Buyer() {
        UnityEngine.Host.Reset();
        return new GameObject("buyer").AddComponent<BuyerManager>();
    }

    [Fact]
    public void CheckMoneyChargesOnlyAnAffordablePrice() {
        var buyer = Buyer();
        PlayerInfo.Add(PlayerInfo.Param.Money, 100);
        Assert.False(buyer.CheckMoney(PlayerInfo.Param.Money, 101));
        Assert.Equal(100f, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.True(buyer.CheckMoney(PlayerInfo.Param.Money, 100));
        Assert.Equal(0f, PlayerInfo.Get(PlayerInfo.Param.Money));
    }

    [Fact]
    public void UpgradesRiseInPriceAndStopAtTheCapWithoutCharging() {
        var buyer = Buyer();
        PlayerInfo.Add(PlayerInfo.Param.Money, 100000);
        int price = HangarPrefs.GetPrice(PlayerInfo.Param.MaxHealth);
        Assert.True(buyer.BuyPrefs(PlayerInfo.Param.MaxHealth));
        Assert.Equal(100000f - price, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.True(HangarPrefs.GetPrice(PlayerInfo.Param.MaxHealth) > price);
        while (HangarPrefs.GetProgress(PlayerInfo.Param.MaxHealth) < HangarPrefs.GetMaxProgress(PlayerInfo.Param.MaxHealth))
            Assert.True(buyer.BuyPrefs(PlayerInfo.Param.MaxHealth));
        float money = PlayerInfo.Get(PlayerInfo.Param.Money);
        Assert.False(buyer.BuyPrefs(PlayerInfo.Param.MaxHealth));
        Assert.Equal(money, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(5, HangarPrefs.GetProgress(PlayerInfo.Param.MaxHealth));
        Assert.Equal(200f, PlayerInfo.GetDroneInfo(false)[DroneParam.MaxHealth]);
        Assert.Equal(100f, PlayerInfo.GetDroneInfo(true)[DroneParam.MaxHealth]);
    }

    [Fact]
    public void PremiumItemsChargePremiumAndOthersMoney() {
        var buyer = Buyer();
        PlayerInfo.Add(PlayerInfo.Param.Money, 5000);
        PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, 100);
        int price = HangarPrefs.GetPrice(PlayerInfo.Param.SpecialShotSpeed);
        Assert.True(buyer.BuyPrefs(PlayerInfo.Param.SpecialShotSpeed));
        Assert.Equal(5000f, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(100f - price, PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        for (int i = 0; i < WeaponList.GetCount(); i++) {
            float money = PlayerInfo.Get(PlayerInfo.Param.Money), premium = PlayerInfo.Get(PlayerInfo.Param.PremiumMoney);
            Assert.True(buyer.BuyWeapon(i));
            var paid = WeaponList.isPremuim(i) ? premium - PlayerInfo.Get(PlayerInfo.Param.PremiumMoney) : money - PlayerInfo.Get(PlayerInfo.Param.Money);
            Assert.Equal((float)WeaponList.GetPrice(i), paid);
            Assert.Equal(WeaponList.GetMenuCount(i), PlayerInfo.GetWeaponAmmo(WeaponList.GeCurrentWeapon(i)));
        }
        Assert.True(WeaponList.isPremuim(1) && WeaponList.isPremuim(4) && WeaponList.isPremuim(6) && !WeaponList.isPremuim(3));
        Assert.True(WeaponList.GetPrice(3) <= WeaponList.GetPrice(Constants.Weapons.RocketSimple));
    }

    [Fact]
    public void CardsCountCopiesDuplicatesAndSets() {
        UnityEngine.Host.Reset();
        Assert.Equal(new KeyValuePair<int, int>(1, 1), CardsWindow.CreateCard(true));
        Assert.Equal(new KeyValuePair<int, int>(1, 2), CardsWindow.CreateCard(true));
        Assert.True(CardsList.NewCard);
        Assert.True(CardsWindow.AddCard(1, 1));
        Assert.Equal(2, CardsList.GetCard(1, 1));
        Assert.Equal(1, CardsList.GetDuplicateCard());
        Assert.Equal(2, CardsList.GetFoundCards());
        Assert.False(CardsList.IsCardOpened(1));

        CardsWindow.AddCard(7, 1);
        CardsWindow.AddCard(7, 2);
        Assert.False(PlayerInfo.Get("currentdrone").Equals(7f));
        CardsWindow.AddCard(7, 3);
        Assert.True(CardsList.IsCardOpened(7));
        Assert.True(PlayerInfo.Get("currentdrone").Equals(7f));

        while (!CardsList.IsAllCardOpened())
            CardsWindow.CreateCard(true);
        Assert.Equal(24, CardsList.GetFoundCards());
        Assert.Equal(new KeyValuePair<int, int>(-1, -1), CardsWindow.CreateCard(true));
    }

    [Fact]
    public void MissionsOpenInTurnAndReportACompletionOnce() {
        UnityEngine.Host.Reset();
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
        MissionList.LastComplete = -1;
        MissionList.SetComplete(0);
        Assert.Equal(-1, MissionList.LastComplete);

        for (int i = 0; i < MissionList.GetCount(); i++)
            MissionList.SetComplete(i);
        Assert.Equal(MissionList.GetCount() - 1, MissionList.FirstNotDone());
        Assert.Equal(0, MissionList.GetObjectiveComplete(2, 0));
        MissionList.SetObjectiveComplete(2, 0);
        Assert.True(MissionList.GetObjectiveComplete(2, 0) > 0);
        MissionList.LastComplete = -1;
    }

    [Fact]
    public void ShopRowsFollowTheStageAndMapToTheirProducts() {
        UnityEngine.Host.Reset();
        MoneyList.SetStage(Constants.ShopStages.Premium);
        Assert.Equal(Constants.ShopStages.Premium, Constants.shopStage);
        Assert.Equal((7, 12), (MoneyList.GetCountStart(), MoneyList.GetCountEnd()));
        Assert.Equal("premium_pack_10k", Purchases.list[MoneyList.GetId(7)].title);
        Assert.Equal(10000, MoneyList.GetAdd(7));

        MoneyList.SetStage(Constants.ShopStages.Money);
        Assert.Equal((0, 7), (MoneyList.GetCountStart(), MoneyList.GetCountEnd()));
        Assert.Equal("no_ads", Purchases.list[MoneyList.GetId(5)].title);
        Assert.True(MoneyList.isVideoShow(6));

        MoneyList.SetStage(Constants.ShopStages.Fuel);
        Assert.Equal((12, 18), (MoneyList.GetCountStart(), MoneyList.GetCountEnd()));
        Assert.Equal("fuel_pack_10", Purchases.list[MoneyList.GetId(16)].title);
        Assert.Equal(10, MoneyList.GetAdd(16));
        Assert.True(MoneyList.isVideoShow(17));
        Assert.Equal(Constants.fuelToStart, MoneyList.GetAdd(17));
        Constants.shopStage = Constants.ShopStages.Money;
    }

    [Fact]
    public void DefaultsFillOnlyWhatIsUnset() {
        UnityEngine.Host.Reset();
        Assert.Equal(120f, PlayerInfo.Get(PlayerInfo.Param.CurrentFuel));
        PlayerInfo.Add(PlayerInfo.Param.Money, 50);
        PlayerInfo.Ded(PlayerInfo.Param.CurrentFuel, 117);
        PlayerInfo.SetWeaponAmmo(Constants.Weapons.Bomb, 4);
        PlayerInfo.SetDefaults();
        Assert.Equal(50f, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal(3f, PlayerInfo.Get(PlayerInfo.Param.CurrentFuel));
        Assert.Equal(4, PlayerInfo.GetWeaponAmmo(Constants.Weapons.Bomb, false));
        PlayerInfo.ResetAmmo();
        Assert.Equal(0, PlayerInfo.GetWeaponAmmo(Constants.Weapons.Bomb));
    }
}
