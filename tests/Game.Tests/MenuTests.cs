/*
 * Play-mode tests for the main menu: walking its stages, the mission map, the weapon and hangar
 * shops, a saved tutorial step, fuel and the start comic, the card album, settings, the header
 * balances and the map's return-time rewards. The helpers load only the menu scene, open the main
 * window, look up objects by name and capture console output. Tests set player data before
 * LoadMenu when the menu must read it on start, and advance time with Host.Run where animations or
 * timers must finish.
 */
using System;
using System.IO;
using System.Linq;
using Dordevel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests {
    /// <summary>Loads the menu scene; the mission scenes are empty here.</summary>
    internal static void LoadMenu(Constants.Window window = Constants.Window.MainMenu) {
        // defaultWindow picks the window that opens on load. Every scene except Menu reads as an
        // empty string, so loading a mission scene builds nothing.
        Constants.defaultWindow = window;
        Constants.currentScene = 0;
        Host.Scenes = name => name == "Menu" ? Scenes.Read(name) : "";
        SceneManager.LoadScene("Menu");
        Host.Run(0.1f);
    }

    /// <summary>What the start button does: the main window and the first stage, the map.</summary>
    internal static WindowsManager StartMenu() {
        var manager = UnityEngine.Object.FindObjectOfType<WindowsManager>();
        // Showing the Main window and then taking one stage forward is the same path the start
        // button takes.
        manager.ShowWindow(Constants.Window.Main);
        manager.ShowStage(true);
        Host.Run(0.1f);
        return manager;
    }

    internal static GameObject Find(string name) {
        // Searches every live Transform and returns the first object with that exact name, or null
        // if none is alive, which the Assert.Null checks rely on to tell that a window has been
        // destroyed.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    internal static GameObject Find(string parent, string child) {
        // Finds the parent by name first, then the named child under it through SFun.
        return SFun.getChildGameObject(Find(parent), child);
    }

    internal static string Log(Action act) {
        // Swaps Console.Out for a string buffer while the action runs. The finally block restores
        // the real writer even if the action throws, so later output is not lost in the buffer.
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try {
            act();
        } finally {
            Console.SetOut(stdout);
        }
        return log.ToString();
    }

    private static float Fuel => PlayerInfo.Get(PlayerInfo.Param.CurrentFuel);

    [Fact]
    public void StagesWalkForwardAndBackToTheStartScreen() {
        Host.Reset();
        LoadMenu();
        Assert.NotNull(Find("WindowStart"));
        Assert.Null(Find("WindowMain"));
        WindowsManager manager = StartMenu();
        Assert.NotNull(Find("StageFuel"));
        // From the fuel stage, forward goes to Weapon and then Hangar; each stage replaces the
        // previous one instead of stacking.
        manager.ShowStage(true);
        Assert.Equal(Constants.Stage.Weapon, manager.GetCurrentStage());
        Assert.Null(Find("StageFuel"));
        Assert.NotNull(Find("StageWeapon"));
        manager.ShowStage(true);
        Assert.NotNull(Find("StageHangar"));
        manager.ShowStage(false);
        manager.ShowStage(false);
        Assert.NotNull(Find("StageFuel"));
        // Going back from the fuel stage leaves the Main window and destroys it together with its
        // stage, returning to the start window.
        manager.ShowStage(false);
        Assert.NotNull(Find("WindowStart"));
        Assert.Null(Find("WindowMain"));
        Assert.Null(Find("StageFuel"));
    }

    [Fact]
    public void MapPicksMissionsDropsTheFlagAndLockedOnesHideStart() {
        Host.Reset();
        MissionList.SetComplete(0);
        LoadMenu();
        StartMenu();
        WindowMainController main = WindowMainController.instance;
        // With mission 0 complete, opening the map selects the first unfinished mission, index 1.
        Assert.Equal(1, Constants.currentScene);
        Assert.True(main.StartButton.activeSelf);
        // Four seconds let the tank icon travel to mission 2's marker and the completed mark
        // appear on mission 1.
        Host.Run(4f);
        Assert.True(Find("mission1", "Done").activeSelf);
        Assert.Equal(Find("mission2", "TankPosition").transform.position, Find("TankMapIcon").transform.position);
        Assert.Equal(Localizator.s("mission_fight"), main.GeneralStateText.GetComponent<Text>().text);

        // Picking a locked mission keeps scene 1 selected, hides the start button and shows the
        // locked text.
        Find("mission3").GetComponent<MapMissionButton>().ButtonClick();
        Host.Run(1f);
        Assert.Equal(1, Constants.currentScene);
        Assert.False(main.StartButton.activeSelf);
        Assert.Equal(Localizator.s("mission_lock"), main.GeneralStateText.GetComponent<Text>().text);

        // Picking a completed mission selects scene 0 and moves the tank back to mission 1's
        // marker.
        Find("mission1").GetComponent<MapMissionButton>().ButtonClick();
        Host.Run(3f);
        Assert.Equal(0, Constants.currentScene);
        Assert.Equal(Find("mission1", "TankPosition").transform.position, Find("TankMapIcon").transform.position);
        Assert.Equal(Localizator.s("mission_completed"), main.GeneralStateText.GetComponent<Text>().text);
    }

    [Fact]
    public void WeaponShopSellsAmmoAndShortMoneyShowsThePopupWithoutCharging() {
        Host.Reset();
        LoadMenu();
        StartMenu().ShowStage(true);
        PlayerInfo.Add(PlayerInfo.Param.Money, 600);
        // Buying weapon 0 with 600 gives its pack of rockets and charges its price. The buy button
        // hides, the bought label shows, and the counters and header follow.
        Host.Click(Find("weapon_num0", "weapon_cell_buy"));
        Host.Run(2f);
        Assert.Equal(WeaponList.GetMenuCount(0), PlayerInfo.GetWeaponAmmo(Constants.Weapons.RocketSimple));
        Assert.Equal(600f - WeaponList.GetPrice(0), PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.False(Find("weapon_num0", "weapon_cell_buy").activeSelf);
        Assert.True(Find("weapon_num0", "weapon_cell_buyed").GetComponent<Text>().enabled);
        Assert.Equal(WeaponList.GetMenuCount(0).ToString(), Find("WeaponShopBuyedCounter", "Counter").GetComponent<Text>().text);
        Assert.Equal(WeaponList.GetMenuCount(0).ToString(), Find("inv0", "AmmoCount").GetComponent<Text>().text);
        Assert.Equal(SFun.SetPrice((int)PlayerInfo.Get(PlayerInfo.Param.Money)), WindowMainController.instance.AllMoney.text);

        // Adds exactly weapon 2's price so that purchase succeeds.
        PlayerInfo.Add(PlayerInfo.Param.Money, WeaponList.GetPrice(2));
        Host.Click(Find("weapon_num2", "weapon_cell_buy"));
        Host.Run(4f);
        Assert.Equal(WeaponList.GetMenuCount(2).ToString(), Find("WeaponShopBuyedCounter", "Counter").GetComponent<Text>().text);

        // Weapon 1 cannot be paid with the balances left, so the no-money popup appears and no
        // ammo is given. Its first button closes it and opens the shop on the premium tab.
        Host.Click(Find("weapon_num1", "weapon_cell_buy"));
        Popup popup = UnityEngine.Object.FindObjectOfType<Popup>();
        Assert.Equal(Localizator.s("end_money_text"), popup.Message.text);
        Assert.Equal(0, PlayerInfo.GetWeaponAmmo(Constants.Weapons.RocketAuto));
        Assert.Equal(0f, PlayerInfo.Get(PlayerInfo.Param.PremiumMoney));
        Host.Click(popup.FirstButton);
        Assert.Null(UnityEngine.Object.FindObjectOfType<Popup>());
        Assert.Equal(Constants.ShopStages.Premium, Constants.shopStage);
        Assert.NotNull(Find("ShopScreen"));
    }

    [Fact]
    public void SavedTutorialStepRunsTheShopStepAndGivesItsPlacesBack() {
        Host.Reset();
        // A saved tutorial step of 3 makes the weapon stage start that step; ShowStage(1) opens
        // the weapon stage by index.
        PlayerPrefs.SetInt("tutor", 3);
        LoadMenu(Constants.Window.Main);
        WindowsManager manager = UnityEngine.Object.FindObjectOfType<WindowsManager>();
        Transform bottom = Find("main_left_bottom").transform;
        Transform inner = Find("main_left_inner").transform;
        Transform main = bottom.parent;
        int bottomIndex = bottom.GetSiblingIndex();
        manager.ShowStage(1);
        TutorController tutor = GameController.instance.tutor;
        Assert.Equal(3, tutor.GetCurrentTutor());
        // While the step runs, the tutor takes main_left_inner under itself and disables the
        // weapon scroll.
        Assert.Same(tutor.transform, inner.parent);
        Assert.False(Find("weapon_scroll").GetComponent<ScrollRect>().enabled);

        // Closing the tutor returns both panels to their old parent, with inner placed right after
        // bottom at their original order.
        tutor.Close();
        Assert.Same(main, bottom.parent);
        Assert.Equal(bottomIndex, bottom.GetSiblingIndex());
        Assert.Equal(bottomIndex + 1, inner.GetSiblingIndex());

        manager.ShowStage(1);
        // Buying weapon 3 in the step moves the tutorial to step 4 and turns scrolling and layout
        // back on.
        StageWeaponController.instance.BuyWeapon(3);
        Assert.Equal(4, tutor.GetCurrentTutor());
        Assert.True(Find("weapon_scroll").GetComponent<ScrollRect>().enabled);
        Assert.True(Find("weapon_inner").GetComponent<VerticalLayoutGroup>().enabled);
    }

    [Fact]
    public void HangarUpgradesUpToTheCapAndShortPremiumShowsThePopup() {
        Host.Reset();
        LoadMenu();
        WindowsManager manager = StartMenu();
        manager.ShowStage(true);
        manager.ShowStage(true);
        PlayerInfo.Add(PlayerInfo.Param.Money, 20000);
        // Six clicks on a pref capped at level 5: five are charged, 15000 in all from 20000, and
        // then the buy button hides, so the sixth does nothing.
        for (int i = 0; i < 6; i++)
            Host.Click(Find("hangar_pref0", "hangar_inner_buy"));
        Assert.Equal(5f, PlayerInfo.Get(PlayerInfo.Param.MaxHealth));
        Assert.Equal(20000f - 15000f, PlayerInfo.Get(PlayerInfo.Param.Money));
        Assert.Equal("5/5", Find("hangar_pref0", "hangar_inner_progress").GetComponent<Text>().text);
        Assert.False(Find("hangar_pref0", "hangar_inner_buy").activeSelf);

        // Pref 2 costs premium money and the balance is 0, so the popup appears and its level
        // stays at 0/5.
        Host.Click(Find("hangar_pref2", "hangar_inner_buy"));
        Assert.Equal(Localizator.s("end_money_text"), UnityEngine.Object.FindObjectOfType<Popup>().Message.text);
        Assert.Equal(0f, PlayerInfo.Get(PlayerInfo.Param.SpecialShotSpeed));
        Assert.Equal("0/5", Find("hangar_pref2", "hangar_inner_progress").GetComponent<Text>().text);
    }

    private static void Swipe(GameObject comic) {
        // A 200 px leftward drag, then one second for the page animation to finish.
        Host.Press(comic, new Vector2(600, 300));
        Host.Drag(comic, new Vector2(400, 300));
        Host.Release(comic, new Vector2(400, 300));
        Host.Run(1f);
    }

    [Fact]
    public void StartChargesFuelPlaysTheComicOnceAndLoadsTheMission() {
        Host.Reset();
        LoadMenu();
        WindowsManager manager = StartMenu();
        manager.ShowStage(true);
        manager.ShowStage(true);
        float fuel = Fuel;
        // The third forward step, from the hangar, charges fuelToStart and shows the comic. The
        // first swipe turns a page inside the menu, and the second loads Mission1.
        manager.ShowStage(true);
        Assert.Equal(fuel - Constants.fuelToStart, Fuel);
        GameObject comic = Find("Comic1");
        Swipe(comic);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Swipe(comic);
        Assert.Equal("Mission1", SceneManager.GetActiveScene().name);

        LoadMenu(Constants.Window.Main);
        // The comic plays only once: on a later start the mission loads straight away.
        UnityEngine.Object.FindObjectOfType<WindowsManager>().ShowStage(true);
        Assert.Equal("Mission1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TooLittleFuelCallsAndroidAndLoadsNothing() {
        Host.Reset();
        // Starting fuel is 120 here, so -120 leaves 0, less than the start cost.
        PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, -120);
        LoadMenu(Constants.Window.Main);
        // Starting without fuel writes the out-of-fuel call to the console, charges nothing and
        // stays in the menu.
        string log = Log(() => UnityEngine.Object.FindObjectOfType<WindowsManager>().ShowStage(true));
        Assert.Contains("android: com.u.p.out_of_fuel", log);
        Assert.Equal(0f, Fuel);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Host.Run(0.1f);
        // After one frame the fuel popup title shows the start cost in place of "$$"; OpenShop
        // closes the popup and opens the shop on the fuel tab.
        Assert.Equal(Localizator.s("fuel_head").Replace("$$", Constants.fuelToStart.ToString()), Find("FuelPopup", "Title").GetComponent<Text>().text);
        Find("FuelPopup").GetComponent<FuelWindow>().OpenShop();
        Assert.Null(Find("FuelPopup"));
        Assert.Equal(Constants.ShopStages.Fuel, Constants.shopStage);
        Assert.NotNull(Find("ShopScreen"));
    }

    [Fact]
    public void AlbumExchangesFiveDuplicatesForANewCard() {
        Host.Reset();
        // One owned card out of 24 shows as 4% (1/24 is about 4.2), and five duplicates fill the
        // exchange meter to 5/5.
        CardsList.SetCard(1, 1);
        CardsList.SetDuplicateCard(5);
        LoadMenu();
        StartMenu();
        CardsWindow.Show();
        Assert.Equal("4%", Find("cards_popup_inner_left_top_2").GetComponent<Text>().text);
        Assert.Equal(Localizator.s("duplicated_cards") + " 5/5", Find("cards_popup_inner_left_bottom_top_2").GetComponent<Text>().text);
        // The exchange gives card 2 of set 1, raising the total to 8% (2/24 is about 8.3), and
        // removes the exchange button.
        Host.Click(Find("cards_popup_inner_left_bottom_bottom"));
        NewCardWindow card = UnityEngine.Object.FindObjectOfType<NewCardWindow>();
        Assert.Equal(CardsList.GetCardName(0), card.SetName.text);
        Assert.Equal(CardsList.GetCardTwoName(0), card.CardName.text);
        Assert.Equal(1, CardsList.GetCard(1, 2));
        Assert.Equal("8%", Find("cards_popup_inner_left_top_2").GetComponent<Text>().text);
        Assert.Null(Find("cards_popup_inner_left_bottom_bottom"));
        Host.Click(card.gameObject);
        // Closing the album restores normal time and shows the card warning in the main window.
        Host.Click(Find("CardsScreen", "popup_close"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(WindowMainController.instance.CardWarning.gameObject.activeSelf);
    }

    [Fact]
    public void MenuSettingsTogglesPersist() {
        Host.Reset();
        LoadMenu();
        WindowPauseController.Show();
        var pause = UnityEngine.Object.FindObjectOfType<WindowPauseController>();
        Assert.True(pause.MenuWindow.activeSelf);
        Assert.False(pause.GameWindow.activeSelf);
        // Each toggle starts on, so one call turns inverse, accelerometer, music and sound off and
        // swaps in the off sprites.
        pause.OnToggleInverse();
        pause.OnToggleAccel();
        pause.OnMusicChanged();
        pause.OnSoundChanged();
        Assert.Equal(0, PlayerPrefs.GetInt("inverse", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("accel", 1));
        Assert.Same(pause.toggleOff, pause.inverseControl[0].image.sprite);
        Assert.Same(pause.musicOff, pause.MusicButton.sprite);
        Assert.Same(pause.soundOff, pause.SoundButton.sprite);
        Assert.Contains("OpenURL: market://search?q=pub:", Log(pause.MoreGames));
        pause.Hide();

        // A fresh menu load must read the saved off settings back into the toggles, the music
        // level and the sound sprite.
        LoadMenu();
        WindowPauseController.Show();
        pause = UnityEngine.Object.FindObjectOfType<WindowPauseController>();
        Assert.False(pause.inverseControl[0].isOn);
        Assert.False(pause.accelerometerControl[0].isOn);
        Assert.Equal(0f, SoundManager.GetMusicLevel());
        Assert.Same(pause.soundOff, pause.SoundButton.sprite);
    }

    [Fact]
    public void HeaderShowsTheBalancesAndFuelRegenerates() {
        Host.Reset();
        PlayerInfo.Add(PlayerInfo.Param.Money, 1500);
        PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, 20);
        PlayerInfo.Add(PlayerInfo.Param.CurrentFuel, -20);
        LoadMenu(Constants.Window.Main);
        WindowMainController main = WindowMainController.instance;
        // Money is shown with thousands separators, and fuel as current over the 120 cap: 120 - 20
        // reads "100/120".
        Assert.Equal("1,500", main.AllMoney.text);
        Assert.Equal("20", main.PremiumMoney.text);
        Assert.Equal("100/120", main.Fuel.text);
        // Three hundred seconds in the menu regenerate one unit of fuel.
        Host.Run(300f);
        Assert.Equal("101/120", main.Fuel.text);
        SceneManager.LoadScene("Mission1");
        // Two hundred seconds spent in the mission and one hundred more back in the menu
        // regenerate another unit, so time away from the menu counts too.
        Host.Run(200f);
        LoadMenu(Constants.Window.Main);
        Host.Run(100f);
        main = WindowMainController.instance;
        Assert.Equal("102/120", main.Fuel.text);
        // The float window hides itself after about two seconds.
        main.ShowFloatWindow();
        Assert.True(main.FloatWindow.activeSelf);
        Host.Run(2.1f);
        Assert.False(main.FloatWindow.activeSelf);
    }

    [Fact]
    public void BackOnTheMapTheDailyGiftComesOnceThenTheRatePrompt() {
        Host.Reset();
        MissionList.SetComplete(0);
        LoadMenu(Constants.Window.Main);
        WindowsManager manager = UnityEngine.Object.FindObjectOfType<WindowsManager>();
        // Two back steps from the Main window reach the map. With mission 0 done, the daily gift
        // adds fuelToStart even above the 120 cap and shows "+" with the amount.
        manager.ShowStage(false);
        manager.ShowStage(false);
        Host.Run(0.1f);
        Assert.Equal(120f + Constants.fuelToStart, Fuel);
        Assert.Equal("+" + Constants.fuelToStart, UnityEngine.Object.FindObjectOfType<PurchasesPopup>().Message.text);

        // Leaving the map and returning the same session gives no second gift.
        manager.ShowStage(true);
        manager.ShowStage(false);
        Host.Run(0.1f);
        Assert.Equal(120f + Constants.fuelToStart, Fuel);

        // After mission 1 is also done, returning to the map opens the store rating page and saves
        // "ratenow" as 1.
        MissionList.SetComplete(1);
        manager.ShowStage(true);
        string log = Log(() => {
            manager.ShowStage(false);
            Host.Run(0.1f);
        });
        Assert.Contains("OpenURL: market://details?id=" + Application.identifier, log);
        Assert.Equal(1, PlayerPrefs.GetInt("ratenow"));
    }
}
