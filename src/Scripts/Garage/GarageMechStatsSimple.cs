/*
 * Shows the target mech's strength, armor, speed and load as grade letters from the LoadoutGrade
 * tables and colors each one by comparing its grade with a baseline saved by CacheStats. Calling
 * CacheStats before changes makes later UpdateStats calls show what got better or worse; without a
 * cache all values are neutral.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GarageMechStatsSimple : MonoBehaviour
{
    public GarageMechEquipEvaluator equipEvaluator;

    [Header("User Interface")]
    public Text textStrength;
    public Text textArmor;
    public Text textSpeed;
    public Text textLoad;

    [Header("Data objects")]
    public LoadoutGrade gradeStats;
    public LoadoutGrade gradeWeight;

    [Header("Colors")]
    public Color colorBetter = Color.green;
    public Color colorNeutral = Color.white;
    public Color colorWorse = Color.red;

    private MechStatsCalculator.CalculatedStats cachedStats;

    public void CacheStats()
    {
        cachedStats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);
    }

    public void UpdateStats()
    {
        MechStatsCalculator.CalculatedStats stats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);

        textStrength.text = GetRank(ref gradeStats, stats.strengthBase);
        textArmor.text = GetRank(ref gradeStats, stats.armorTotal);
        textSpeed.text = GetRank(ref gradeStats, stats.speedTotal);
        // Load is weight divided by base strength, so weight 60 with strength 20 is graded as 3 on
        // the weight table.
        textLoad.text = GetRank(ref gradeWeight, stats.weight / stats.strengthBase);

        if (cachedStats != null)
        {
            Compare(ref gradeStats, textStrength, cachedStats.strengthBase, stats.strengthBase);
            Compare(ref gradeStats, textArmor, cachedStats.armorTotal, stats.armorTotal);
            Compare(ref gradeStats, textSpeed, cachedStats.speedTotal, stats.speedTotal);
            Compare(ref gradeWeight, textLoad, cachedStats.weight / cachedStats.strengthBase, stats.weight / stats.strengthBase);
        }
        else
        {
            textStrength.color = colorNeutral;
            textArmor.color = colorNeutral;
            textSpeed.color = colorNeutral;
            textLoad.color = colorNeutral;
        }
    }

    private string GetRank(ref LoadoutGrade grade, float val)
    {
        return grade.GetGradeLetter(val);
    }

    /// <summary>
    /// The comparison is made on grade numbers, not raw values, so a change that stays within the
    /// same grade shows as neutral; a higher grade number gets colorBetter.
    /// </summary>
    private void Compare(ref LoadoutGrade grade, Text text, float val1, float val2)
    {
        int grade1 = grade.GetGradeNumber(val1);
        int grade2 = grade.GetGradeNumber(val2);

        if (grade2 > grade1)
        {
            text.color = colorBetter;
        }
        else if (grade2 < grade1)
        {
            text.color = colorWorse;
        }
        else
        {
            text.color = colorNeutral;
        }
    }
}
