/*
 * Shows a mech's stats in the garage and, beside each, how they would change if the highlighted
 * part were equipped. CacheStats stores the stats of the evaluator's current profile as the
 * baseline. UpdatePreviewProfile builds a separate profile with the candidate part toggled or
 * swapped in, and UpdateStats computes previewStats from it and writes the value labels.
 * CompareStats then colors and fills each compare label with the preview value minus the cached
 * value. Initialize must run first because every label reference comes from it, and UpdateStats
 * must come before CompareStats so that previewStats is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class GarageStatCardOverall : GarageStatCard 
{
	/// <summary>
	/// Each of these objects must carry a PartStatDisplay; Initialize reads both its statValue and
	/// compareValue labels.
	/// </summary>
	[Header("Overall Stat References")]
	public GameObject armorDisplay;
    public GameObject strengthDisplay;
    public GameObject speedDisplay;
    public GameObject totalArmorDisplay;
    public GameObject totalStrengthDisplay;
    public GameObject totalSpeedDisplay;
    public GameObject deflectionDisplay;
    public GameObject stabilityDisplay;
    public GameObject loadDisplay;
    public GameObject meleeBonusRelativeDisplay;

    /// <summary>
    /// Labels showing the previewed value of each stat, filled by UpdateStats.
    /// </summary>
    private Text textBaseSpeed;
    private Text textEffectiveSpeed;
    private Text textBaseArmor;
    private Text textBonusArmor;
    private Text textDamageDeflection;
    private Text textStability;
    private Text textBaseStrength;
    private Text textMeleeBonusDamage;
    private Text textWeight;

    /// <summary>
    /// Labels showing the signed change from cachedStats to previewStats, written by the Compare
    /// methods and emptied by ClearCompareText.
    /// </summary>
    private Text textBaseSpeed_COMP;
    private Text textEffectiveSpeed_COMP;
    private Text textBaseArmor_COMP;
    private Text textBonusArmor_COMP;
    private Text textDamageDeflection_COMP;
    private Text textStability_COMP;
    private Text textBaseStrength_COMP;
    private Text textMeleeBonusDamage_COMP;
    private Text textWeight_COMP;

    [Header("Evaluator")]
    public GarageMechEquipEvaluator equipEvaluator;
    public GarageMechEquipMenu equipMenu;
    /// <summary>
    /// Stats of the profile as it stands, set by CacheStats; while null, CompareStats only resets
    /// the compare label colors.
    /// </summary>
    private MechStatsCalculator.CalculatedStats cachedStats; 
    /// <summary>
    /// Stats of previewProfile, set only by UpdateStats.
    /// </summary>
    private MechStatsCalculator.CalculatedStats previewStats; 
    /// <summary>
    /// Profile with the candidate part applied, rebuilt on every UpdatePreviewProfile call.
    /// </summary>
    private MechProfile previewProfile; 

    [Header("Colors")]
    public Color colorBetter = Color.green;
	public Color colorNeutral = Color.white;
	public Color colorWorse = Color.red;

    /// <summary>
    /// Looks up every label once; a display without a PartStatDisplay fails here, and every other
    /// method relies on these references being set.
    /// </summary>
    public override void Initialize() 
    {
        textBaseSpeed = speedDisplay.GetComponent<PartStatDisplay>().statValue;
        textBaseArmor = armorDisplay.GetComponent<PartStatDisplay>().statValue;
        textBaseStrength = strengthDisplay.GetComponent<PartStatDisplay>().statValue;
        textBonusArmor = totalArmorDisplay.GetComponent<PartStatDisplay>().statValue;
        textEffectiveSpeed = totalSpeedDisplay.GetComponent<PartStatDisplay>().statValue;
        textDamageDeflection = deflectionDisplay.GetComponent<PartStatDisplay>().statValue;
        textWeight = loadDisplay.GetComponent<PartStatDisplay>().statValue;
        textMeleeBonusDamage = meleeBonusRelativeDisplay.GetComponent<PartStatDisplay>().statValue; 
        
        textStability = stabilityDisplay.GetComponent<PartStatDisplay>().statValue;

        textBaseSpeed_COMP = speedDisplay.GetComponent<PartStatDisplay>().compareValue;
        textBaseArmor_COMP = armorDisplay.GetComponent<PartStatDisplay>().compareValue;
        textBaseStrength_COMP = strengthDisplay.GetComponent<PartStatDisplay>().compareValue;
        textBonusArmor_COMP = totalArmorDisplay.GetComponent<PartStatDisplay>().compareValue;
        textEffectiveSpeed_COMP = totalSpeedDisplay.GetComponent<PartStatDisplay>().compareValue;
        textDamageDeflection_COMP = deflectionDisplay.GetComponent<PartStatDisplay>().compareValue;
        textWeight_COMP = loadDisplay.GetComponent<PartStatDisplay>().compareValue;
        textMeleeBonusDamage_COMP = meleeBonusRelativeDisplay.GetComponent<PartStatDisplay>().compareValue;
        textStability_COMP = stabilityDisplay.GetComponent<PartStatDisplay>().compareValue; 
    }

    public void CacheStats()
    {
        // Baseline that later comparisons measure against; it is only refreshed when this is
        // called again.
        cachedStats = MechStatsCalculator.CalculateStats(equipEvaluator.targetProfile); 
    }
    
    public void UpdatePreviewProfile(Equippable eq)
    {
        // Rebuilt from the target profile on every call, then changed in at most one slot below; a
        // null eq leaves it matching the target.
        previewProfile = new MechProfile(equipEvaluator.targetProfile); 

        if (eq != null)
        {
            // Both casts are tried, so a part that is neither a weapon nor a body part changes
            // nothing.
            var weapon = eq as EquippableWeapon; 
            var body = eq as EquippableBody; 

            if (weapon != null)    
            {
                switch (weapon.equipType)
                {
                    // Back and shoulder slots toggle: picking the weapon already equipped empties
                    // the slot, and any other weapon replaces the current one.
                    case WeaponEquipType.Back: 

                    if (previewProfile.weapons.IsEquipped(weapon)) 
                    { 
                    previewProfile.weapons.back = null; 
                    }

                    else 
                    { 
                    previewProfile.weapons.back = weapon;
                    }
                    break; 

                    case WeaponEquipType.Shoulder: 
                    if (previewProfile.weapons.IsEquipped(weapon)) 
                    { 
                    previewProfile.weapons.shoulder = null; 
                    }

                    else 
                    { 
                    previewProfile.weapons.shoulder = weapon;
                    }
                    break; 

                    case WeaponEquipType.Internal: 
                    // When three internals are already fitted nothing changes, not even the
                    // removal of one that is equipped; below three, the weapon is added or, if
                    // present, removed.
                    if (previewProfile.weapons.internalsCount < 3) 
                    {
                        if (!previewProfile.weapons.IsEquipped(weapon))  
                        { 
                        previewProfile.weapons.AddInternal(weapon);
                        }

                        else
                        {     
                        previewProfile.weapons.RemoveInternal(weapon); 
                        }
                    }
                    break; 

                    case WeaponEquipType.Hands: 
                    // Hand weapons go to the side the open menu is for; any other menu type leaves
                    // both hands as they are.
                    if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponRight)
                    {
                        if (!previewProfile.weapons.IsEquipped_Right(weapon))
                        {
                        previewProfile.weapons.right = weapon; 
                        }

                        else 
                        {
                        previewProfile.weapons.right = null; 
                        }
                    } 

                    else if (equipMenu.menuType == GarageMechEquipMenu.MenuType.WeaponLeft)
                    {
                        if (!previewProfile.weapons.IsEquipped_Left(weapon))
                        {
                        previewProfile.weapons.left = weapon; 
                        }  

                        else 
                        {
                        previewProfile.weapons.left = null; 
                        }
                    }
                    break; 
                }                 
            } 

            if (body != null)
            {
                // Body parts always replace their slot, with no toggle back to empty.
                switch (body.equipType)
                {
                    case BodyEquipType.Head: 
                    previewProfile.body.head = body; 
                    break; 

                    case BodyEquipType.Arms:
                    previewProfile.body.arms = body; 
                    break; 

                    case BodyEquipType.Legs:
                    previewProfile.body.legs = body; 
                    break; 

                    case BodyEquipType.Torso: 
                    previewProfile.body.torso = body; 
                    break; 
                 }  
            }
        }
    }

    public void CompareStats()
    {
        // Without a cached baseline, compare labels only go neutral and keep their text;
        // ClearCompareText is what empties them.
        if (cachedStats != null)
        {
            // Each call passes the cached value first and the preview second, so a positive delta
            // means the preview is higher.
            Compare (textBaseSpeed_COMP,cachedStats.speedBase, previewStats.speedBase);   
            Compare (textEffectiveSpeed_COMP,cachedStats.speedTotal, previewStats.speedTotal); 
            Compare (textBaseArmor_COMP, cachedStats.armorBase,previewStats.armorBase);    
            Compare (textBonusArmor_COMP, cachedStats.armorTotal,previewStats.armorTotal);     
            CompareDeflection (textDamageDeflection_COMP, cachedStats.deflection,previewStats.deflection);      
            Compare (textBaseStrength_COMP,cachedStats.strengthBase,previewStats.strengthBase);     
            CompareWeight(textWeight_COMP,cachedStats.weightPercent,previewStats.weightPercent);
            CompareMeleeDamageBonus(textMeleeBonusDamage_COMP,cachedStats.meleeDamageBonusRelative,previewStats.meleeDamageBonusRelative);
            Compare (textStability_COMP, cachedStats.stability,previewStats.stability);    
        }

        else 
        {
            // Clear results
            textBaseSpeed_COMP.color = colorNeutral;
            textEffectiveSpeed_COMP.color = colorNeutral;
            textBaseArmor_COMP.color = colorNeutral;
            textBonusArmor_COMP.color = colorNeutral;
            textDamageDeflection_COMP.color = colorNeutral;
            textBaseStrength_COMP.color = colorNeutral;
            textWeight_COMP.color = colorNeutral;
            textMeleeBonusDamage_COMP.color = colorNeutral;
            textStability_COMP.color = colorNeutral; 
        }
    }

    /// <summary>
    /// Needs previewProfile from UpdatePreviewProfile; the result is stored so that CompareStats
    /// can use it.
    /// </summary>
    public void UpdateStats()
    {
        previewStats = MechStatsCalculator.CalculateStats(previewProfile);

        // The {0:0} format rounds to a whole number, so 87.6 shows as 88.
        textBaseSpeed.text = string.Format("{0:0}", previewStats.speedBase);
        textEffectiveSpeed.text = string.Format("{0:0}", previewStats.speedTotal);
        textBaseArmor.text = string.Format("{0:0}", previewStats.armorBase);
        textBonusArmor.text = string.Format("{0:0}", previewStats.armorTotal);
        textDamageDeflection.text = previewStats.deflectionPercentString;
        textBaseStrength.text = string.Format("{0:0}", previewStats.strengthBase);
        textWeight.text = previewStats.weightPercentString;
        // The melee bonus always gets a leading plus, whatever its value.
        textMeleeBonusDamage.text = "+" + previewStats.meleeDamageBonusRelativeString;
        textStability.text = string.Format("{0:0}", previewStats.stability);
        // The overweight state recolors the melee, weight and effective speed value labels.
        EvalOverweight(previewStats);
    }

    public void ClearCompareText()
    {
        textBaseSpeed_COMP.text = string.Empty;
        textEffectiveSpeed_COMP.text = string.Empty;
        textBaseArmor_COMP.text = string.Empty;
        textBonusArmor_COMP.text = string.Empty;
        textDamageDeflection_COMP.text = string.Empty;
        textBaseStrength_COMP.text = string.Empty;
        textWeight_COMP.text = string.Empty;
        textMeleeBonusDamage_COMP.text = string.Empty;
        textStability_COMP.text = string.Empty; 
    }

    /// <summary>
    /// Works like Compare but uses the percent format and reversed colors, so more weight shows as
    /// worse. With 0.40 cached and 0.45 previewed, delta is 0.05 and the label reads +5.00% in
    /// colorWorse.
    /// </summary>
    void CompareWeight(Text text, float val1, float val2)
    {
        float delta = val2 - val1;
        string plusMinus = string.Empty;

        // A zero delta also gets a minus sign, but the zero branch below never displays it.
        if (delta > 0) { plusMinus = "+"; }
        else { plusMinus = "-"; }
        string printString = string.Empty;
        // P2 multiplies by 100 and keeps two decimals, so a delta of -0.012 reads -1.20%.
        printString = printString + plusMinus + "" + string.Format("{0:P2}", Mathf.Abs(delta));

        // BIAS REVERSED EVERYTHING HERE since more weight is BAD geting nto heavier weight class 

        if (delta > 0) // new minus cached, bad outcome 
        {
            text.color = colorWorse;    
            text.text = printString; 
        } 

        else if (delta < 0) // new minus cached, good outcome 
        {
            text.color = colorBetter;    
            text.text = printString; 
        }

        else
        {
            text.color = colorNeutral;   
            text.text = string.Empty; 
            text.color = colorNeutral;  
        }
    }


    /// <summary>
    /// Percent-formatted like CompareWeight, but a higher bonus counts as better. A NaN delta
    /// matches none of the three branches and leaves the label's previous text and color.
    /// </summary>
    void CompareMeleeDamageBonus(Text text, float val1, float val2)
    {
        float delta = val2 - val1;
        string plusMinus = string.Empty;

        if (delta > 0) { plusMinus = "+"; }
        else { plusMinus = "-"; }
        string printString = string.Empty;
        printString = printString + plusMinus + "" + string.Format("{0:P2}", Mathf.Abs(delta));

        if (delta > 0) // new minus cached, good outcome 
        {
            text.color = colorBetter;    
            text.text = printString; 
        } 

        else if (delta < 0) // new minus cached, bad outcome 
        {
            text.color = colorWorse;    
            text.text = printString; 
        }

        else if (delta == 0)
        {
            text.color = colorNeutral;    
            text.text = string.Empty; 
            text.color = colorNeutral;  
        }
    }

    /// <summary>
    /// Percent-formatted; a rise in deflection shows as better.
    /// </summary>
    void CompareDeflection(Text text, float val1, float val2)
    {
        float delta = val2 - val1;
        string plusMinus = string.Empty;

        if (delta > 0) { plusMinus = "+"; }
        else { plusMinus = "-"; }
        string printString = string.Empty;
        printString = printString + plusMinus + "" + string.Format("{0:P2}", Mathf.Abs(delta));

        if (delta > 0) // new minus cached, good outcome 
        {
            text.color = colorBetter;    
            text.text = printString; 
        } 

        else if (delta < 0) // new minus cached, bad outcome 
        {
            text.color = colorWorse;    
            text.text = printString; 
        }

        else
        {
            text.color = colorNeutral;   
            text.text = string.Empty; 
            text.color = colorNeutral;  
        }
    }

    /// <summary>
    /// Whole-number difference for plain stats, where higher is always better. The sign is chosen
    /// before rounding, so a delta of 0.4 reads +0 in colorBetter, while an exact zero blanks the
    /// label.
    /// </summary>
    void Compare(Text text, float val1, float val2)
    {
        float delta = val2 - val1;
        string plusMinus = string.Empty;

        if (delta > 0) { plusMinus = "+"; }
        else { plusMinus = "-"; }
        string printString = string.Empty;
        printString = printString + plusMinus + "" + string.Format("{0:0}", Mathf.Abs(delta));

        if (delta > 0) // new minus cached, good outcome 
        {
            text.color = colorBetter;    
            text.text = printString; 
        } 

        else if (delta < 0) // new minus cached, bad outcome 
        {
            text.color = colorWorse;    
            text.text = printString; 
        }

        else
        {
            text.color = colorNeutral;   
            text.text = string.Empty; 
            text.color = colorNeutral;  
        }
    }

    /// <summary>
    /// Uses fixed red and white rather than the color fields above.
    /// </summary>
    void EvalOverweight(MechStatsCalculator.CalculatedStats stats)
    {
        Color highlightColor = Color.white; 

        if (stats.overweight)
        {
            highlightColor = Color.red;
        }
        else 
        {
            highlightColor = Color.white;
        }

        textMeleeBonusDamage.color = highlightColor;
        textWeight.color = highlightColor;
        textEffectiveSpeed.color = highlightColor;
    }
}
