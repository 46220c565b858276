using UnityEngine;

/// <summary>
/// One row of the weapon shop: the weapon it sells, its price and the ammo it grants.
/// </summary>
public class WeaponItem
{
    public Constants.Weapons currentWeapon;
    public bool premium;
    public int price;
    public int menuCount;
    public int flightPrice;
    public int flightCount;

    public WeaponItem(Constants.Weapons weapon, bool premium, int price, int menuCount, int flightPrice, int flightCount)
    {
        currentWeapon = weapon;
        this.premium = premium;
        this.price = price;
        this.menuCount = menuCount;
        this.flightPrice = flightPrice;
        this.flightCount = flightCount;
    }
}
