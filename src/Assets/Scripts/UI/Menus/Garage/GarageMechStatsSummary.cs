/*
 * Builds the overall stats card in the garage and previews how a pending change would alter it.
 * UpdateStats refreshes the card, then snapshots the stats of the evaluator's target mech as a
 * baseline. CompareStats recalculates from the preview mech and rebuilds the card's derived-stat
 * rows, colouring each against that baseline. Rows are instantiated from prefabs under the card's
 * parent transform and handed to the card as one card set, replacing whatever it held. UpdateStats
 * must therefore run before CompareStats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GarageMechStatsSummary : MonoBehaviour {
    public GarageMechPreview mechPreview;
    public GarageMechEquipEvaluator equipEvaluator;
    public GarageStatsDisplay statsDisplay;
    public GarageStatCardOverall overallStatsCard;
    public bool isInitialized;

    public GameObject[] derivedStats;
    public GameObject[] baseStats;

    public GameObject prefabStatDisplay;
    public GameObject prefabHeader;

    /// <summary>
    /// Baseline set by CacheStats. PreviewDerivedStats reads its fields directly, so it must be set
    /// before CompareStats runs.
    /// </summary>
    MechStatsCalculator.CalculatedStats cachedStats;
    MechProfile targetProfile;

    [Header("Colors")]
    public Color colorDefault = Color.white;
    public Color colorOverweight = Color.red;
    public Color colorBetter = Color.green;
    public Color colorWorse = Color.red;

    /// <summary>
    /// Snapshots the evaluator's target, while CompareStats reads the preview mech. The colours
    /// therefore show the preview mech against the evaluator's mech as it was when this last ran.
    /// </summary>
    public void CacheStats()
    {
        cachedStats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile);
    }

    /// <summary>
    /// Passes null so the overall card shows plain stats rather than a preview, and marks the
    /// summary initialized. The baseline is refreshed last, so later comparisons start from this
    /// state.
    /// </summary>
    public void UpdateStats()
    {
        MechStatsCalculator.CalculatedStats stats = MechStatsCalculator.CalculateStats(mechPreview.targetProfile);

        overallStatsCard.UpdatePreviewProfile(null);
        overallStatsCard.UpdateStats();
        isInitialized = true;

        CacheStats();
    }

    /// <summary>
    /// Recalculates from the preview mech and rebuilds the card's rows, colour-coded against
    /// cachedStats.
    /// </summary>
    public void CompareStats()
    {
        MechStatsCalculator.CalculatedStats stats = MechStatsCalculator.CalculateStats(mechPreview.targetProfile);

        Debug.Log("Initializing Derived Stats Preview");

        PreviewDerivedStats(stats, cachedStats);
        PreviewBaseStats(stats, cachedStats);
        PreviewMovementStats(stats, cachedStats);
    }

    #region Card Based Stats Stuff
    
    
    private void ShowDerivedStats(MechStatsCalculator.CalculatedStats previewStats)
    {
        Color color = Color.white;
        if (previewStats.overweight)
        {
            color = colorOverweight;
        }

        overallStatsCard.ClearObjects();
        List<GameObject> shownObjects = new List<GameObject>();

        shownObjects.Add(CreateHeader("DURABILITY", overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("ARMOR ", Utility.GetGarageStatString(previewStats.armorTotal), overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("STABILITY ", Utility.GetGarageStatString(previewStats.stability), overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("DAMAGE DEFLECTION  ", Utility.GetGaragePercentString(previewStats.deflection), overallStatsCard.parentTransform));

        shownObjects.Add(CreateHeader("MOBILITY", overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay(color, "LOAD ", previewStats.weightPercentString, overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay(color, "MOBILITY ", Utility.GetGarageStatString(previewStats.speedTotal), overallStatsCard.parentTransform));

        shownObjects.Add(CreateHeader("OFFENSE", overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay(color, "MELEE DAMAGE BONUS ", Utility.GetGaragePercentString(previewStats.meleeDamageBonusRelative), overallStatsCard.parentTransform));
        
        overallStatsCard.AddCardSet(shownObjects);
    }

    private void ShowBaseStats(MechStatsCalculator.CalculatedStats previewStats)
    {
        List<GameObject> shownObjects = new List<GameObject>();
        shownObjects.Add(CreateStatDisplay("Armor ", previewStats.armorBase.ToString(), overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("Speed ", previewStats.speedBase.ToString(), overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("Strength ", previewStats.strengthBase.ToString(), overallStatsCard.parentTransform));
        overallStatsCard.AddCardSet(shownObjects);
    }

    private void ShowMovementStats(MechStatsCalculator.CalculatedStats previewStats)
    {
        List<GameObject> shownObjects = new List<GameObject>();
        shownObjects.Add(CreateStatDisplay("DOWNWARD MOVEMENT", "100%", overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("UPWARD MOVEMENT", "100%", overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("SIDEWARD MOVEMENT", "100%", overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("BACKWARD MOVEMENT", "100%", overallStatsCard.parentTransform));
        shownObjects.Add(CreateStatDisplay("FORWARD MOVEMENT", "100%", overallStatsCard.parentTransform));

        overallStatsCard.AddCardSet(shownObjects);
    }

    /// <summary>
    /// ClearObjects destroys every row the card held, so each preview builds one fresh card set.
    /// Each value's colour comes from comparing the preview with the baseline; higher is better for
    /// armour, stability, deflection, mobility and melee bonus.
    /// </summary>
    private void PreviewDerivedStats(MechStatsCalculator.CalculatedStats previewStats, MechStatsCalculator.CalculatedStats oldStats)
    {
        Color color = Color.white;
        if (previewStats.overweight)
        {
            color = colorOverweight;
        }

        overallStatsCard.ClearObjects();
        List<GameObject> shownObjects = new List<GameObject>();

        shownObjects.Add(CreateHeader("DURABILITY", overallStatsCard.parentTransform));

        color = GetPreviewColor(previewStats.armorTotal, oldStats.armorTotal);
        shownObjects.Add(CreateStatDisplay(color, "ARMOR ", Utility.GetGarageStatString(previewStats.armorTotal), overallStatsCard.parentTransform));
        color = GetPreviewColor(previewStats.stability, oldStats.stability);
        shownObjects.Add(CreateStatDisplay(color, "STABILITY ", Utility.GetGarageStatString(previewStats.stability), overallStatsCard.parentTransform));
        color = GetPreviewColor(previewStats.deflection, oldStats.deflection);
        shownObjects.Add(CreateStatDisplay(color, "DAMAGE DEFLECTION  ", Utility.GetGaragePercentString(previewStats.deflection), overallStatsCard.parentTransform));

        shownObjects.Add(CreateHeader("MOBILITY", overallStatsCard.parentTransform));

        // Load uses the inverse comparison because a lower load is better: 0.8 previewed against
        // 0.9 before gives colorBetter.
        color = GetPreviewColor_Inverse(previewStats.weightPercent, oldStats.weightPercent);
        shownObjects.Add(CreateStatDisplay(color, "LOAD ", previewStats.weightPercentString, overallStatsCard.parentTransform));
        color = GetPreviewColor(previewStats.speedTotal, oldStats.speedTotal);
        shownObjects.Add(CreateStatDisplay(color, "MOBILITY ", Utility.GetGarageStatString(previewStats.speedTotal), overallStatsCard.parentTransform));

        shownObjects.Add(CreateHeader("OFFENSE", overallStatsCard.parentTransform));

        color = GetPreviewColor(previewStats.meleeDamageBonusRelative, oldStats.meleeDamageBonusRelative);
        shownObjects.Add(CreateStatDisplay(color, "MELEE DAMAGE BONUS ", Utility.GetGaragePercentString(previewStats.meleeDamageBonusRelative), overallStatsCard.parentTransform));
        // AddCardSet clamps the card's index and shows the current set, which deactivates every
        // row not in that set.
        overallStatsCard.AddCardSet(shownObjects);
    }

    private void PreviewBaseStats(MechStatsCalculator.CalculatedStats previewStats, MechStatsCalculator.CalculatedStats oldStats)
    {
    }

    private void PreviewMovementStats(MechStatsCalculator.CalculatedStats previewStats, MechStatsCalculator.CalculatedStats oldStats)
    {
    }

    /// <summary>
    /// Rows are created active under parent; the card later decides which sets stay visible.
    /// </summary>
    private GameObject CreateHeader(string label, Transform parent)
    {
        label = label.ToUpper();
        GameObject go = Instantiate(prefabHeader, parent);
        go.GetComponent<PartHeader>().Initialize(label);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Label and value are both upper-cased before display; this overload sets no value colour.
    /// </summary>
    private GameObject CreateStatDisplay(string label, string value, Transform parent)
    {
        label = label.ToUpper();
        value = value.ToUpper();
        GameObject go = Instantiate(prefabStatDisplay, parent);
        go.GetComponent<PartStatDisplay>().Initialize(label, value);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Same as the plain overload, but it also tints the value text.
    /// </summary>
    private GameObject CreateStatDisplay(Color valueColor, string label, string value, Transform parent)
    {
        label = label.ToUpper();
        value = value.ToUpper();
        GameObject go = Instantiate(prefabStatDisplay, parent);
        go.GetComponent<PartStatDisplay>().Initialize(label, value);
        go.GetComponent<PartStatDisplay>().SetValueColor(valueColor);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// arg1 is the new value and arg2 the old one. 120 armour against 100 gives colorBetter, 90
    /// against 100 gives colorWorse, and only exact float equality gives colorDefault.
    /// </summary>
    private Color GetPreviewColor(float arg1, float arg2)
    {
        Color color = Color.white;
        if (arg1 > arg2)
        {
            color = colorBetter;
        }
        else if (arg1 == arg2)
        {
            color = colorDefault;
        }
        else
        {
            color = colorWorse;
        }
        return color;
    }

    /// <summary>
    /// Mirror of GetPreviewColor for stats where lower is better; equal values still map to
    /// colorDefault.
    /// </summary>
    private Color GetPreviewColor_Inverse(float arg1, float arg2)
    {
        Color color = Color.white;
        if (arg1 < arg2)
        {
            color = colorBetter;
        }
        else if (arg1 == arg2)
        {
            color = colorDefault;
        }
        else
        {
            color = colorWorse;
        }
        return color;
    }
    
    #endregion
}
