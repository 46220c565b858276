/*
 * Drives the menu shop through its buy buttons and checks balances, header labels and confirmation
 * popups, then covers video rewards both in the shop and in a loaded mission. Each test starts
 * with Host.Reset and, for the menu, OpenMenu; the store and ad switches are set just before the
 * purchases that need them. The helpers read the open tab's rows in child order, press one row's
 * buy button and fetch the open PurchasesPopup, whose absence shows that nothing was credited.
 */
using System;
using System.Linq;
using Dordevel;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop and the video rewards. The store pays and an ad is ready only where a test says so;
/// Host.Reset puts both switches back.
/// </summary>
public class ShopTests {
    private static Transform Rows() {
        return MenuTests.Find("shop_popup_inner_scroll").transform;
    }

    /// <summary>
    /// Child names come in sibling order, so the assertions check the order of the rows as well as
    /// which rows are present.
    /// </summary>
    private static string[] RowNames() {
        return Enumerable.Range(0, Rows().childCount).Select(i => Rows().GetChild(i).name).ToArray();
    }

    /// <summary>
    /// Row numbers run on across the tabs (money 0-6, premium 7-11, fuel 12-17), so the row's tab
    /// must be open for its button to be found.
    /// </summary>
    private static void Buy(int row) {
        Host.Click(MenuTests.Find("shop_cell" + row, "shop_popup_money_cell_buy"));
    }

    private static float Get(PlayerInfo.Param param) {
        return PlayerInfo.Get(param);
    }

    /// <summary>
    /// Null when no purchase popup is open, which the tests use to show that a purchase paid
    /// nothing.
    /// </summary>
    private static PurchasesPopup Complete() {
        return UnityEngine.Object.FindObjectOfType<PurchasesPopup>();
    }

    /// <summary>The menu with the daily gift already taken, so only the shop changes the balances.</summary>
    private static void OpenMenu() {
        // Set before LoadMenu so the menu finds today's gift already taken; otherwise a gift could
        // change the balances that are compared exactly.
        PlayerPrefs.SetString("gift_day", DateTime.Now.ToString("yyyy-MM-dd"));
        MenuTests.LoadMenu();
        MenuTests.StartMenu();
    }

    [Fact]
    public void TabsListTheirRowsPaidPacksAndWatchedVideosAreCredited() {
        Host.Reset();
        OpenMenu();
        ShopWindow.ShowMoney();
        Assert.Equal(Enumerable.Range(0, 7).Select(i => "shop_cell" + i), RowNames());
        Host.Click(MenuTests.Find("shop_popup_button_premium"));
        Assert.Equal(Enumerable.Range(7, 5).Select(i => "shop_cell" + i), RowNames());
        Host.Click(MenuTests.Find("shop_popup_button_fuel"));
        Assert.Equal(Enumerable.Range(12, 6).Select(i => "shop_cell" + i), RowNames());

        // Row 15 adds 20 fuel, and the header label shows the new amount over 120.
        UnityPurchasing.pays = true;
        float fuel = Get(PlayerInfo.Param.CurrentFuel);
        Buy(15);
        Assert.Equal(fuel + 20, Get(PlayerInfo.Param.CurrentFuel));
        Assert.Equal((fuel + 20) + "/120", WindowMainController.instance.Fuel.text);
        Assert.Equal("+20", Complete().Message.text);
        // Clicked before the next purchase so that Complete() then finds that purchase's popup
        // rather than this one.
        Complete().Click();
        Host.Click(MenuTests.Find("shop_popup_button_money"));
        Buy(4);
        // The balance is compared exactly, so the check depends on the money Host.Reset leaves;
        // the label groups thousands with a comma.
        Assert.Equal(50000f, Get(PlayerInfo.Param.Money));
        Assert.Equal("50,000", WindowMainController.instance.AllMoney.text);
        Complete().Click();

        // Row 6 is the video reward: with an ad ready it adds 1000, which takes 50000 to 51000.
        Advertisement.ready = true;
        Buy(6);
        Assert.Equal(51000f, Get(PlayerInfo.Param.Money));
        Assert.Equal("+1000", Complete().Message.text);
    }

    [Fact]
    public void UnpaidPurchaseCreditsNothing() {
        Host.Reset();
        OpenMenu();
        ShopWindow.ShowPremium();
        // The store switch stays off, so the premium pack in row 7 neither credits anything nor
        // opens a popup.
        Buy(7);
        Assert.Equal(0f, Get(PlayerInfo.Param.PremiumMoney));
        Assert.Null(Complete());
    }

    [Fact]
    public void VideoNotReadyOrSkippedCreditsNothing() {
        Host.Reset();
        OpenMenu();
        ShopWindow.ShowFuel();
        float fuel = Get(PlayerInfo.Param.CurrentFuel);
        // Row 17 is the fuel video; with no ad ready it only shows the not-ready notice.
        Buy(17);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<VideoAdNotReady>());
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Skipped;
        Buy(17);
        // A skipped ad credits nothing and opens no popup; the finished ad below adds
        // Constants.fuelToStart.
        Assert.Equal(fuel, Get(PlayerInfo.Param.CurrentFuel));
        Assert.Null(Complete());
        Advertisement.result = ShowResult.Finished;
        Buy(17);
        Assert.Equal(fuel + Constants.fuelToStart, Get(PlayerInfo.Param.CurrentFuel));
        Assert.Equal((fuel + Constants.fuelToStart) + "/120", WindowMainController.instance.Fuel.text);
    }

    [Fact]
    public void NoAdsHidesTheVideoRowAndStaysOffAfterARestart() {
        Host.Reset();
        OpenMenu();
        ShopWindow.ShowMoney();
        UnityPurchasing.pays = true;
        // Row 5 is the no-ads pack: once it is paid, ads are off and the money tab drops video row
        // 6.
        Buy(5);
        Assert.False(AdData.IsEnabled);
        ShopWindow.ShowMoney();
        Assert.DoesNotContain("shop_cell6", RowNames());

        // Reloading the menu checks that the setting persists and that the tab keeps only rows 0
        // to 5.
        MenuTests.LoadMenu();
        Assert.False(AdData.IsEnabled);
        ShopWindow.ShowMoney();
        Assert.Equal(Enumerable.Range(0, 6).Select(i => "shop_cell" + i), RowNames());
    }

    [Fact]
    public void FailedMissionRestartsThroughAWatchedVideoOnly() {
        Host.Reset();
        Host.Scenes = Scenes.Read;
        // Scene index 7 goes with the Mission8 scene; Run lets the scene's objects start before
        // WorldManager.instance is read.
        Constants.currentScene = 7;
        SceneManager.LoadScene("Mission8");
        Host.Run(0.5f);
        WorldManager world = WorldManager.instance;
        world.fightUI.ShowMissionFail();
        Popup popup = UnityEngine.Object.FindObjectOfType<Popup>();
        Assert.True(popup.AdsIcon.activeSelf);
        Host.Click(popup.FirstButton);
        // With no ad ready, the restart only shows the notice, so the old world stays alive.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<VideoAdNotReady>());
        Assert.True(world != null);

        Advertisement.ready = true;
        world.fightUI.ShowMissionFail();
        // The popup reference from the first failure is clicked again.
        Host.Click(popup.FirstButton);
        Host.Run(0.1f);
        // Unity's == reports the old WorldManager as destroyed after the reload, while a new
        // instance runs in Mission8.
        Assert.True(world == null);
        Assert.Equal("Mission8", SceneManager.GetActiveScene().name);
        Assert.NotNull(WorldManager.instance);
    }

    [Fact]
    public void RestartFromThePauseWithNoVideoClosesThePause() {
        Host.Reset();
        Host.Scenes = Scenes.Read;
        Constants.currentScene = 7;
        WindowsManager.currentWindow = Constants.Window.Game;
        SceneManager.LoadScene("Mission8");
        Host.Run(0.5f);
        UnityEngine.Object.FindObjectOfType<FightUIController>().ShowPause();
        // With no ad ready, the restart shows the not-ready notice and removes the pause window.
        UnityEngine.Object.FindObjectOfType<WindowPauseController>().RestoreRestart();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<VideoAdNotReady>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<WindowPauseController>());
    }
}
