/*
 * Tracks the money and premium earned per mission bonus type and credits each addition to
 * PlayerInfo at once. Calculate adds the end-of-mission health bonus. AddBonuses then sums every
 * type into result and resultPremium for display.
 */
using static Constants;
using System.Collections.Generic;

public class BonusesManager
{
    public enum MissionBonus
    {
        TARGETDESTROYED,
        GOLDENWINGS,
        ENEMY,
        CIVILIANS
    }

    /// <summary>
    /// TARGETDESTROYED, GOLDENWINGS and ENEMY are seeded with zero; any other type, such as
    /// CIVILIANS, is added the first time a bonus for it arrives.
    /// </summary>
    private Dictionary<MissionBonus, BonusValue> bonuses;

    public long result { get; private set; }

    public long resultPremium { get; private set; }

    public class BonusValue
    {
        public long money;
        public long premium;

        public BonusValue(long money, long premium = 0)
        {
            this.money = money;
            this.premium = premium;
        }
    }


    public BonusesManager()
    {
        bonuses = new Dictionary<MissionBonus, BonusValue>();
        bonuses.Add(MissionBonus.TARGETDESTROYED, new BonusValue(0));
        bonuses.Add(MissionBonus.GOLDENWINGS, new BonusValue(0));
        bonuses.Add(MissionBonus.ENEMY, new BonusValue(0));
    }

    /// <summary>
    /// Each call credits the player straight away, so adding the same bonus twice pays it twice.
    /// </summary>
    public void AddBonus(MissionBonus type,BonusValue val)
    {
        if (!bonuses.ContainsKey(type))
        {
            bonuses.Add(type, new BonusValue(0));
        }

        bonuses[type].money += val.money;
        bonuses[type].premium += val.premium;

        PlayerInfo.Add(PlayerInfo.Param.Money, val.money);
        PlayerInfo.Add(PlayerInfo.Param.PremiumMoney, val.premium);
    }
    
    /// <summary>
    /// A valType other than Money or PremiumMoney leaves the per-type totals unchanged but is still
    /// added to PlayerInfo.
    /// </summary>
    public void AddBonus(MissionBonus type, PlayerInfo.Param valType, long val)
    {
        if (!bonuses.ContainsKey(type))
        {
            bonuses.Add(type, new BonusValue(0));
        }

        if (valType == PlayerInfo.Param.Money)
        {
            bonuses[type].money += val;
        }
        else if (valType == PlayerInfo.Param.PremiumMoney)
        {
            bonuses[type].premium += val;
        }

        PlayerInfo.Add(valType, val);
    }

    /// <summary>
    /// Calling this more than once adds the health bonus, and credits it to the player, once per
    /// call.
    /// </summary>
    public void Calculate()
    {
        if (!WorldManager.isTutorial)
        {
            long unusedAmmoValue = 0;

            var ammo = WorldManager.instance.fightUI.GetAmmo();
            for (int i = 0; i < ammo.Length; i++)
            {
                var count = WeaponList.GetCountInPack((Weapons)i);
                var price = WeaponList.GetPrice((Weapons)i);

                if (count > 0 && price > 0 && ammo[i] > 0)
                {
                    unusedAmmoValue += (long)((float)ammo[i] / count * price);
                }
            }
        }

        if (WorldManager.instance.GetDrone() != null)
        {
            // The drone's share of its max health scales WorldManager.healthBonus, and the product
            // is truncated to a whole premium amount.
            long healthBonus = (long)(WorldManager.instance.GetDrone().GetParam(DroneParam.Health) / WorldManager.instance.GetDrone().GetParam(DroneParam.MaxHealth) * WorldManager.instance.healthBonus);
            AddBonus(MissionBonus.GOLDENWINGS, new BonusValue(0, healthBonus));
        }
    }

    /// <summary>
    /// For an unknown type this returns a new zero value that is not stored, so changes made to it
    /// are lost.
    /// </summary>
    public BonusValue GetBonus(MissionBonus type)
    {
        if(bonuses.ContainsKey(type))
        {
            return bonuses[type];
        }

        return new BonusValue(0, 0);
    }

    /// <summary>
    /// Lists only the types whose money or premium is non-zero, in dictionary order.
    /// </summary>
    public MissionBonus[] GetActiveBonuses()
    {
        var result = new List<MissionBonus>();
        foreach (var bonus in bonuses)
        {
            if (bonus.Value.money != 0 || bonus.Value.premium != 0)
            {
                result.Add(bonus.Key);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Only sums the totals and does not touch PlayerInfo. A negative total is shown as zero: money
    /// bonuses of -50 and 30 give -20, so result becomes 0.
    /// </summary>
    public void AddBonuses()
    {
        result = 0;
        resultPremium = 0;

        foreach (var bonus in bonuses)
        {   
            if (bonus.Value.money != 0)
            {
                result += bonus.Value.money;
            }

            if (bonus.Value.premium != 0)
            {
                resultPremium += bonus.Value.premium;
            }
        }

        if (result < 0)
        {
            result = 0;
        }

        if (resultPremium < 0)
        {
            resultPremium = 0;
        }
    }

    public void SetUserBonuses()
    {
    }
}
