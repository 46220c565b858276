/*
 * Each Param is a float stored under its enum name, and Add and Ded read the stored value and
 * write the sum back; ammo is stored under 'ammo_' plus the weapon name; GetDroneInfo turns
 * upgrade levels into drone stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's wallet, upgrade levels and weapon ammo, kept in PlayerPrefs (one float a key).
/// </summary>
public static class PlayerInfo
{
    public enum Param { Money, PremiumMoney, CurrentFuel, DestroyedTotal, MaxHealth, ShotSpeed, SpecialShotSpeed }

    private static float Default(Param p)
    {
        // Fuel starts full at 120, the cap FuelTimer refills to; every other param starts at 0.
        return p == Param.CurrentFuel ? 120f : 0f;
    }

    public static float Get(Param p)
    {
        return PlayerPrefs.GetFloat(p.ToString(), Default(p));
    }

    private static void Set(Param p, float value)
    {
        PlayerPrefs.SetFloat(p.ToString(), value);
    }

    public static void Add(Param p, float value)
    {
        Set(p, Get(p) + value);
    }

    public static void Ded(Param p, float value)
    {
        Add(p, -value);
    }

    public static float Get(string key)
    {
        return PlayerPrefs.GetFloat(key, 0f);
    }

    public static void Set(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static int GetWeaponAmmo(Constants.Weapons weapon, bool flag = true)
    {
        // The stored float is truncated to an int, and an unset weapon reads 0.
        return (int)Get("ammo_" + weapon);
    }

    public static void SetWeaponAmmo(Constants.Weapons weapon, int count)
    {
        Set("ammo_" + weapon, count);
    }

    public static void ResetAmmo()
    {
        foreach (Constants.Weapons w in Enum.GetValues(typeof(Constants.Weapons)))
            SetWeaponAmmo(w, 0);
    }

    public static void SetDefaults()
    {
        // Only missing keys are written, so stored progress is kept.
        foreach (Param p in Enum.GetValues(typeof(Param)))
            if (!PlayerPrefs.HasKey(p.ToString()))
                Set(p, Default(p));
    }

    public static Dictionary<DroneParam, float> GetDroneInfo(bool isTutorial)
    {
        // A tutorial uses level 0 for every upgrade, so its drone always has the base stats.
        float healthLevel = isTutorial ? 0 : Get(Param.MaxHealth);
        float shotSpeedLevel = isTutorial ? 0 : Get(Param.ShotSpeed);
        float specialShotSpeedLevel = isTutorial ? 0 : Get(Param.SpecialShotSpeed);
        // Each health level adds 20, and each speed level lowers its shot value: health level 2
        // gives 140, ShotSpeed level 3 gives 0.2 - 0.06 = 0.14, and SpecialShotSpeed level 5 gives
        // 1.
        return new Dictionary<DroneParam, float>
        {
            { DroneParam.Health, 100f + 20f * healthLevel },
            { DroneParam.MaxHealth, 100f + 20f * healthLevel },
            { DroneParam.ShotSpeed, 0.2f - 0.02f * shotSpeedLevel },
            { DroneParam.SpecialShotSpeed, 2f - 0.2f * specialShotSpeedLevel }
        };
    }
}
