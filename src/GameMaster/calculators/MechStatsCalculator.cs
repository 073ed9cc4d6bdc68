/*
 * Derives a mech's combat figures from its equipped body parts and weapons. CalculateStats fills
 * one CalculatedStats object by running its steps in a fixed order. Base armor, speed and strength
 * are summed from the four body parts, and weight is summed from the equipped weapons; later steps
 * read those sums. Weapon passives found on each weapon prefab add armor and stability bonuses.
 * Armor total, weight share, the overweight flag and the percent strings are computed on demand
 * from the stored fields.
 */
using System;
using UnityEngine;

public static class MechStatsCalculator
{
    /// <summary>
    /// Holds raw sums and derived figures; fields start at zero, so a missing part or a step that
    /// does not apply simply leaves a zero.
    /// </summary>
    public class CalculatedStats
    {
        public float speedBase;
        public float speedTotal;
        public float armorBase;
        public float armorBonusAbsolute;
        public float armorBonusRelative;
        public float stability;
        public float stabilityBonusAbsolute;
        public float stabilityBonusRelative;
        public float stabilityThreshold;
        public float strengthBase;
        public float meleeDamageBonusAbsolute;
        public float meleeDamageBonusRelative;
        public float deflection;
        public float weight;

        public float armorTotal
        {
            get
            {
                // The relative armor bonus starts at zero and is a fraction of base: base 400,
                // relative 0.1 and absolute 20 give 400 + 40 + 20 = 460.
                return this.armorBase + this.armorBase * this.armorBonusRelative + this.armorBonusAbsolute;
            }
        }

        public string meleeDamageBonusRelativeString
        {
            get {
                // The P2 format multiplies by 100 and keeps two decimals, so 0.25 shows as 25.00
                // percent in the current culture's style.
                return string.Format("{0:P2}", this.meleeDamageBonusRelative);
            }
        }

        public string deflectionPercentString
        {
            get {
                return string.Format("{0:P2}", this.deflection);
            }
        }

        public float weightPercent
        {
            get
            {
                // Share of strength taken by weapon weight, e.g. weight 150 over strength 200
                // gives 0.75.
                return Utility.RoundTo2DecimalPlaces(weight / strengthBase);
            }
        }

        public string weightPercentString
        {
            get
            {
                return string.Format("{0:P2}", weightPercent);
            }
        }

        public bool overweight
        {
            get
            {
                // Strictly greater: weight equal to strength is not overweight, so speed and melee
                // bonus are unaffected at exactly full load.
                return weight > strengthBase;
            }
        }
    }

    /// <summary>
    /// Speed never drops below this fraction of base speed; CalculateStability also reuses it as a
    /// scale factor.
    /// </summary>
    public const float SPEED_MIN_FACTOR = 0.1f; 
    public const float DEFLECTION_MAX = 0.25f;
    public const float DEFLECTION_CONSTANT = 25000f;
    /// <summary>
    /// Halves the summed inputs in stability and deflection, and halves stability again to get the
    /// threshold.
    /// </summary>
    public const float STAB_THRESHOLD_FACTOR = 0.5f;

    public static CalculatedStats CalculateStats(MechProfile mechProfile)
    {
        CalculatedStats calculatedStats = new CalculatedStats();
        CalculateBaseArmor(mechProfile, ref calculatedStats);
        CalculateBaseSpeed(mechProfile, ref calculatedStats);
        CalculateBaseStrength(mechProfile, ref calculatedStats);
        CalculateWeight(mechProfile, ref calculatedStats);
        // Order matters: speed and melee bonus read weight and strengthBase, stability needs
        // armorBase and strengthBase, deflection needs speedBase and armorBase, and
        // CalculateBonusStability scales the stability set by CalculateStability.
        CalculateSpeed(mechProfile, ref calculatedStats);
        CalculateStability(mechProfile, ref calculatedStats);
        CalculateDeflection(mechProfile, ref calculatedStats);
        CalculateBonusArmor(mechProfile, ref calculatedStats);
        CalculateBonusStability(mechProfile, ref calculatedStats);
        CalculateMeleeDamageBonus(mechProfile, ref calculatedStats);
        return calculatedStats;
    }

    private static void CalculateBaseArmor(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        // Missing body parts contribute nothing; with no parts armorBase stays 0.
        if (mechProfile.body.head != null)
        {
            calculatedStats.armorBase += mechProfile.body.head.baseHealth;
        }
        if (mechProfile.body.torso != null)
        {
            calculatedStats.armorBase += mechProfile.body.torso.baseHealth;
        }
        if (mechProfile.body.arms != null)
        {
            calculatedStats.armorBase += mechProfile.body.arms.baseHealth;
        }
        if (mechProfile.body.legs != null)
        {
            calculatedStats.armorBase += mechProfile.body.legs.baseHealth;
        }
    }

    private static void CalculateBonusArmor(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        // Every occupied slot and each non-null internal is visited, so a weapon sitting in two
        // slots has its passives counted twice.
        if (mechProfile.weapons.left != null)
        {
            CalculateBonusArmor(mechProfile.weapons.left, ref calculatedStats);
        }
        if (mechProfile.weapons.right != null)
        {
            CalculateBonusArmor(mechProfile.weapons.right, ref calculatedStats);
        }
        if (mechProfile.weapons.back != null)
        {
            CalculateBonusArmor(mechProfile.weapons.back, ref calculatedStats);
        }
        if (mechProfile.weapons.shoulder != null)
        {
            CalculateBonusArmor(mechProfile.weapons.shoulder, ref calculatedStats);
        }
        foreach (EquippableWeapon equippableWeapon in mechProfile.weapons.internals)
        {
            if (equippableWeapon != null)
            {
                CalculateBonusArmor(equippableWeapon, ref calculatedStats);
            }
        }
    }

    private static void CalculateBonusArmor(EquippableWeapon equippableWeapon, ref CalculatedStats calculatedStats)
    {
        // Unity's GetComponentsInChildren searches the prefab and its children, by default
        // skipping inactive ones; only Health passives count here.
        WeaponPassive[] weaponPassives = equippableWeapon.equippablePrefab.GetComponentsInChildren<WeaponPassive>();
        foreach (WeaponPassive weaponPassive in weaponPassives)
        {
            if (weaponPassive.type == WeaponPassive.Type.Health)
            {
                calculatedStats.armorBonusAbsolute += weaponPassive.absoluteBonus;
                calculatedStats.armorBonusRelative += weaponPassive.relativeBonus;
            }
        }
    }

    private static void CalculateBaseSpeed(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        if (mechProfile.body.head != null)
        {
            calculatedStats.speedBase += mechProfile.body.head.baseSpeed;
        }
        if (mechProfile.body.torso != null)
        {
            calculatedStats.speedBase += mechProfile.body.torso.baseSpeed;
        }
        if (mechProfile.body.arms != null)
        {
            calculatedStats.speedBase += mechProfile.body.arms.baseSpeed;
        }
        if (mechProfile.body.legs != null)
        {
            calculatedStats.speedBase += mechProfile.body.legs.baseSpeed;
        }
    }

    private static void CalculateBaseStrength(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        if (mechProfile.body.head != null)
        {
            calculatedStats.strengthBase += mechProfile.body.head.baseStrength;
        }
        if (mechProfile.body.torso != null)
        {
            calculatedStats.strengthBase += mechProfile.body.torso.baseStrength;
        }
        if (mechProfile.body.arms != null)
        {
            calculatedStats.strengthBase += mechProfile.body.arms.baseStrength;
        }
        if (mechProfile.body.legs != null)
        {
            calculatedStats.strengthBase += mechProfile.body.legs.baseStrength;
        }
    }

    private static void CalculateWeight(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        // Only weapons add weight; body parts supply strength instead.
        if (mechProfile.weapons.left != null)
        {
            calculatedStats.weight += mechProfile.weapons.left.weight;
        }
        if (mechProfile.weapons.right != null)
        {
            calculatedStats.weight += mechProfile.weapons.right.weight;
        }
        if (mechProfile.weapons.back != null)
        {
            calculatedStats.weight += mechProfile.weapons.back.weight;
        }
        if (mechProfile.weapons.shoulder != null)
        {
            calculatedStats.weight += mechProfile.weapons.shoulder.weight;
        }
        foreach(EquippableWeapon equippableWeapon in mechProfile.weapons.internals)
        {
            if (equippableWeapon != null)
            {
                calculatedStats.weight += equippableWeapon.weight;
            }
        }
    }

    private static void CalculateSpeed(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        // Amount of weight above strength, never negative.
        float overweight = Mathf.Clamp(calculatedStats.weight - calculatedStats.strengthBase, 0, Mathf.Infinity);
        // Speed factor falls by the overweight share: strength 100 and weight 150 give 1 - 50/100
        // = 0.5.
        float stat = calculatedStats.overweight ? 1 - (overweight / calculatedStats.strengthBase) : 1;
        stat = Mathf.Clamp(stat, 0, Mathf.Infinity);
        float MIN_FACTOR = SPEED_MIN_FACTOR;
        float value = calculatedStats.speedBase * stat;
        // Floor at SPEED_MIN_FACTOR of base: with base 40 and weight 250 the factor clamps to 0,
        // yet speed ends at 4 rather than 0.
        calculatedStats.speedTotal = Mathf.Clamp(value, calculatedStats.speedBase * MIN_FACTOR, Mathf.Infinity);
    }

    private static void CalculateStability(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        // Stability is 5 percent of armor plus strength: 400 and 200 give 600 * 0.5 * 0.1 = 30,
        // and the threshold below becomes 15.
        calculatedStats.stability = (calculatedStats.armorBase + calculatedStats.strengthBase) * STAB_THRESHOLD_FACTOR * SPEED_MIN_FACTOR;
        // The threshold is fixed here, before CalculateBonusStability runs, so weapon stability
        // bonuses raise stability but not the threshold.
        calculatedStats.stabilityThreshold = calculatedStats.stability * STAB_THRESHOLD_FACTOR;
    }

    private static void CalculateBonusStability(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        // The relative bonus starts at 1 as a multiplier, unlike the armor relative bonus, which
        // starts at 0 and is added as a fraction.
        calculatedStats.stabilityBonusRelative = 1;
        calculatedStats.stabilityBonusAbsolute = 0;
        if (mechProfile.weapons.left != null)
        {
            CalculateBonusStability(mechProfile.weapons.left, ref calculatedStats);
        }
        if (mechProfile.weapons.right != null)
        {
            CalculateBonusStability(mechProfile.weapons.right, ref calculatedStats);
        }
        if (mechProfile.weapons.back != null)
        {
            CalculateBonusStability(mechProfile.weapons.back, ref calculatedStats);
        }
        if (mechProfile.weapons.shoulder != null)
        {
            CalculateBonusStability(mechProfile.weapons.shoulder, ref calculatedStats);
        }
        foreach (EquippableWeapon equippableWeapon in mechProfile.weapons.internals)
        {
            if (equippableWeapon != null)
            {
                CalculateBonusStability(equippableWeapon, ref calculatedStats);
            }
        }
        // These clamps keep bonuses from lowering stability: negative passives can at most cancel
        // out to no change.
        calculatedStats.stabilityBonusAbsolute = Mathf.Clamp(calculatedStats.stabilityBonusAbsolute, 0, 9001);
        calculatedStats.stabilityBonusRelative = Mathf.Clamp(calculatedStats.stabilityBonusRelative, 1, 9001);
        // Multiply first, then add: relative passives of 0.2 and 0.1 give 1.3, so 30 becomes 39,
        // and an absolute 5 makes 44.
        calculatedStats.stability *= calculatedStats.stabilityBonusRelative;
        calculatedStats.stability += calculatedStats.stabilityBonusAbsolute;
    }

    private static void CalculateBonusStability(EquippableWeapon equippableWeapon, ref CalculatedStats calculatedStats)
    {
        WeaponPassive[] weaponPassives = equippableWeapon.equippablePrefab.GetComponentsInChildren<WeaponPassive>();
        foreach (WeaponPassive weaponPassive in weaponPassives)
        {
            if (weaponPassive.type == WeaponPassive.Type.Stability)
            {
                calculatedStats.stabilityBonusAbsolute += weaponPassive.absoluteBonus;
                calculatedStats.stabilityBonusRelative += weaponPassive.relativeBonus;
            }
        }
    }

    private static void CalculateDeflection(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        // Speed 100 plus armor 400 gives 500 * 0.5 / 25000 = 0.01, shown as 1.00 percent; the 0.25
        // cap is reached at a sum of 12500.
        float value = (calculatedStats.speedBase + calculatedStats.armorBase) * STAB_THRESHOLD_FACTOR / DEFLECTION_CONSTANT;
        value = Mathf.Clamp(value, 0, DEFLECTION_MAX);
        calculatedStats.deflection = value;
    }

    private static void CalculateMeleeDamageBonus(MechProfile mechProfile, ref CalculatedStats calculatedStats)
    {
        // Overweight mechs keep both melee bonuses at their default 0.
        if (!calculatedStats.overweight)
        {
            // Strength 200 gives an absolute bonus of 2.
            calculatedStats.meleeDamageBonusAbsolute = calculatedStats.strengthBase / 100;
            // Unused capacity becomes the relative bonus: weight 150 over strength 200 gives 1 -
            // 0.75 = 0.25.
            calculatedStats.meleeDamageBonusRelative = Utility.RoundTo2DecimalPlaces(1 - (calculatedStats.weight / calculatedStats.strengthBase));
        }
    }
}
