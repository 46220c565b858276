/*
 * Holds the shop's seven weapon rows in a static array built by Create and answers the shop and
 * hangar views by row index or by weapon. The index getters read items[i] directly, so an index
 * outside 0..GetCount()-1 throws. The weapon getters go through Find and give 0 for a weapon that
 * has no row. Names and descriptions come from localization keys built from the weapon name, and
 * Buy only raises a per-weapon PlayerPrefs counter.
 */
using UnityEngine;

/// <summary>
/// The weapon shop catalogue. The list index is also the icon index of the hangar inventory.
/// </summary>
public static class WeaponList
{
    /// <summary>
    /// Built when the class is first used; the rows' fields are public and mutable, and SetDefaults
    /// swaps in a fresh array, dropping any changes made to them.
    /// </summary>
    public static WeaponItem[] items = Create();

    private static WeaponItem[] Create()
    {
        // Arguments run weapon, premium, price, menuCount, flightPrice, flightCount: the Shotgun
        // row sells 20 shots for 1000 in the shop and 10 shots for 10 in flight.
        return new WeaponItem[]
        {
            new WeaponItem(Constants.Weapons.RocketSimple, false, 500, 10, 10, 5),
            new WeaponItem(Constants.Weapons.RocketAuto, true, 20, 10, 20, 5),
            new WeaponItem(Constants.Weapons.Shotgun, false, 1000, 20, 10, 10),
            new WeaponItem(Constants.Weapons.Explosive, false, 500, 10, 10, 5),
            new WeaponItem(Constants.Weapons.AirSupport, true, 30, 3, 30, 1),
            new WeaponItem(Constants.Weapons.Bomb, false, 1500, 5, 20, 2),
            new WeaponItem(Constants.Weapons.Electromagnet, true, 30, 3, 30, 1)
        };
    }

    /// <summary>
    /// Linear scan that returns the first row for the weapon, or null; the getters below turn null
    /// into 0.
    /// </summary>
    private static WeaponItem Find(Constants.Weapons w)
    {
        foreach (WeaponItem item in items)
            if (item.currentWeapon == w)
                return item;
        return null;
    }

    public static void SetDefaults()
    {
        items = Create();
    }

    public static int GetCount()
    {
        return items.Length;
    }

    private static string Key(int i)
    {
        // For Shotgun the key is "weapon_shotgun", and GetDescr appends "_descr" to it.
        return "weapon_" + items[i].currentWeapon.ToString().ToLower();
    }

    public static string GetName(int i)
    {
        return Localizator.s(Key(i));
    }

    public static string GetDescr(int i)
    {
        return Localizator.s(Key(i) + "_descr");
    }

    public static string GetCountText(int i)
    {
        return items[i].menuCount + " " + Localizator.s("weapon_shots");
    }

    /// <summary>
    /// The index is not used, so every row shows the same text.
    /// </summary>
    public static string GetBuyedText(int i)
    {
        return Localizator.s("weapon_bought");
    }

    public static string GetPriceText(int i)
    {
        return SFun.SetPrice(items[i].price);
    }

    public static Sprite GetSprite(int i)
    {
        // Uses the enum name as written, for example Sprites/Weapons/RocketAuto, unlike the
        // lowercased text keys.
        return Resources.Load<Sprite>("Sprites/Weapons/" + items[i].currentWeapon);
    }

    public static Sprite GetMoneySprite(int i)
    {
        return Resources.Load<Sprite>(items[i].premium ? "Sprites/Premium" : "Sprites/Money");
    }

    public static bool isPremuim(int i)
    {
        return items[i].premium;
    }

    public static int GetPrice(int i)
    {
        return items[i].price;
    }

    public static int GetPrice(Constants.Weapons w)
    {
        WeaponItem item = Find(w);
        return item == null ? 0 : item.price;
    }

    public static int GetMenuCount(int i)
    {
        return items[i].menuCount;
    }

    public static int GetCountInPack(Constants.Weapons w)
    {
        WeaponItem item = Find(w);
        return item == null ? 0 : item.menuCount;
    }

    public static Constants.Weapons GeCurrentWeapon(int i)
    {
        return items[i].currentWeapon;
    }

    public static int GetFlightPrice(Constants.Weapons w)
    {
        WeaponItem item = Find(w);
        return item == null ? 0 : item.flightPrice;
    }

    public static int GetFlightCount(Constants.Weapons w)
    {
        WeaponItem item = Find(w);
        return item == null ? 0 : item.flightCount;
    }

    public static void Buy(int i)
    {
        // Keyed by the enum name without lowercasing, such as weapon_buyed_Bomb; GetInt gives 0
        // for an unset key, so the first purchase stores 1.
        string key = "weapon_buyed_" + items[i].currentWeapon;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
    }
}
