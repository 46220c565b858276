/*
 * Turns a param's stored level into the hangar's names, prices and currency sprite; each call
 * reads the level fresh from PlayerInfo.
 */
using UnityEngine;

/// <summary>
/// The drone upgrades of the hangar; a level is the PlayerInfo value of its param.
/// </summary>
public static class HangarPrefs
{
    public static readonly PlayerInfo.Param[] Params =
    {
        PlayerInfo.Param.MaxHealth, PlayerInfo.Param.ShotSpeed, PlayerInfo.Param.SpecialShotSpeed
    };

    public static string GetName(int index)
    {
        // The key is the param's enum name in lower case, so MaxHealth gives hangar_maxhealth.
        return Localizator.s("hangar_" + Params[index].ToString().ToLower());
    }

    public static int GetProgress(PlayerInfo.Param p)
    {
        return (int)PlayerInfo.Get(p);
    }

    public static int GetMaxProgress(PlayerInfo.Param p)
    {
        return 5;
    }

    public static bool isPremium(PlayerInfo.Param p)
    {
        return p == PlayerInfo.Param.SpecialShotSpeed;
    }

    public static int GetPrice(PlayerInfo.Param p)
    {
        // The price is for the next level: premium params cost 10 a level and others 1000, so
        // ShotSpeed at level 2 costs 1000 * 3 = 3000.
        return (isPremium(p) ? 10 : 1000) * (GetProgress(p) + 1);
    }

    public static string GetPriceText(PlayerInfo.Param p)
    {
        return SFun.SetPrice(GetPrice(p));
    }

    public static string GetBuyText(PlayerInfo.Param p)
    {
        return Localizator.s("hangar_buy");
    }

    public static Sprite GetMoneySprite(PlayerInfo.Param p)
    {
        return Resources.Load<Sprite>(isPremium(p) ? "Sprites/Premium" : "Sprites/Money");
    }
}
