using UnityEngine;

/// <summary>
/// Shared enums and the state that lives across the menu and the fight scenes.
/// </summary>
public static class Constants {
    public enum Weapons { None, RocketSimple, RocketAuto, Shotgun, Explosive, AirSupport, Bomb, Electromagnet }

    public enum Window { MainMenu, Start, Main, Game }

    public enum Stage { Fuel, Weapon, Hangar, Mission }

    public enum ShopStages { Money, Premium, Fuel }

    public static int currentScene = 0;
    public static int fuelToStart = 5;
    public static Window defaultWindow = Window.MainMenu;
    public static ShopStages shopStage = ShopStages.Money;
    public static string[] missionScenes = { "Mission1", "Mission2", "Mission3", "Mission4", "Mission5", "Mission6", "Mission7", "Mission8" };
}
