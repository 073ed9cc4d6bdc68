/*
 * Fills a detailed stats panel for the mech the shared equip evaluator targets and colours each
 * value against a snapshot taken earlier. CacheStats stores the baseline. UpdateStats recalculates
 * from the current profile, writes the texts and, once a baseline exists, tints each one by how it
 * moved. Without a prior CacheStats call every value stays neutral.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageMechStatsDetailed : MonoBehaviour
{
    public GarageMechEquipEvaluator equipEvaluator;

    [Header("User Interface")]
    public Text textBaseSpeed;
    public Text textEffectiveSpeed;
    public Text textBaseArmor;
    public Text textBonusArmor;
    public Text textDamageDeflection;
    public Text textBaseStrength;
    public Text textWeight;
    public Text textMeleeBonusDamage;

    [Header("Colors")]
    public Color colorBetter = Color.green;
    public Color colorNeutral = Color.white;
    public Color colorWorse = Color.red;

    /// <summary>
    /// Baseline for the comparison; null until CacheStats runs.
    /// </summary>
    MechStatsCalculator.CalculatedStats cachedStats;

    /// <summary>
    /// Call this before changes are previewed so UpdateStats has something to compare against;
    /// UpdateStats never refreshes it.
    /// </summary>
    public void CacheStats()
    {
        cachedStats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);
    }

    public void UpdateStats()
    {
        MechStatsCalculator.CalculatedStats stats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);
        textBaseSpeed.text = string.Format("{0:0}", stats.speedBase);
        textEffectiveSpeed.text = string.Format("{0:0}", stats.speedTotal);
        textBaseArmor.text = string.Format("{0:0}", stats.armorBase);
        textBonusArmor.text = string.Format("{0:0}", stats.armorTotal);
        // The percent format multiplies by 100 and rounds, so a deflection of 0.25 shows as 25%.
        textDamageDeflection.text = string.Format("{0:0%}", stats.deflection);
        textBaseStrength.text = string.Format("{0:0}", stats.strengthBase);
        textWeight.text = stats.weightPercentString;
        textMeleeBonusDamage.text = "+" + stats.meleeDamageBonusRelativeString;

        if(cachedStats != null)
        {
            Compare(textBaseSpeed, cachedStats.speedBase, stats.speedBase);
            Compare(textEffectiveSpeed, cachedStats.speedTotal, stats.speedTotal);
            Compare(textBaseArmor, cachedStats.armorBase, stats.armorBase);
            Compare(textBonusArmor, cachedStats.armorTotal, stats.armorTotal);
            Compare(textDamageDeflection, cachedStats.deflection, stats.deflection);
            Compare(textBaseStrength, cachedStats.strengthBase, stats.strengthBase);
            // The arguments are swapped relative to the other rows so that a lighter mech counts
            // as better. A cached weight of 80 and a new weight of 70 give val2 80 > val1 70,
            // hence colorBetter.
            Compare(textWeight, stats.weight, cachedStats.weight);
            Compare(textMeleeBonusDamage, cachedStats.meleeDamageBonusRelative, stats.meleeDamageBonusRelative);
        }
        else
        {
            textBaseSpeed.color = colorNeutral;
            textEffectiveSpeed.color = colorNeutral;
            textBaseArmor.color = colorNeutral;
            textBonusArmor.color = colorNeutral;
            textDamageDeflection.color = colorNeutral;
            textBaseStrength.color = colorNeutral;
            textWeight.color = colorNeutral;
            textMeleeBonusDamage.color = colorNeutral;
        }

    }

    /// <summary>
    /// val1 is the baseline and val2 the new value. A rise is better, a drop is worse, and only
    /// exact float equality is neutral; speed going from 10 to 12 turns the text colorBetter.
    /// </summary>
    private void Compare(Text text, float val1, float val2)
    {
        if (val2 > val1)
        {
            text.color = colorBetter;
        }
        else if (val2 < val1)
        {
            text.color = colorWorse;
        }
        else
        {
            text.color = colorNeutral;
        }
    }

}
