/*
 * Builds and refreshes the garage's stat panels: an overall card with derived, base and movement
 * pages, and a part card that describes one selected equippable. Start creates every page's rows
 * from prefabs first, parents them under each card's parentTransform and hands them to the card as
 * ordered card sets. Later, UpdateStatsCard asks the Eval and Get helpers for fresh rows or
 * components based on which weapon components sit on the item's prefab, then passes them to the
 * part card before it rebuilds. The damage lookups all treat an item with any shield-melee
 * component as having no melee damage. They also look first inside the modes of a transformable
 * weapon, falling back to the prefab root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class GarageStatsDisplay : MonoBehaviour 
{
    /// <summary>
    /// Row templates. CreateStatDisplay uses prefabStatDisplay and CreatePartStatDisplay uses the
    /// expanded variant, and both read a PartStatDisplay component from the copy. The header prefab
    /// needs a PartHeader, and the multiline prefab needs a Text somewhere in its children.
    /// </summary>
    [Header("Instantiation")]
    public GameObject prefabStatDisplay;
    public GameObject prefabStatDisplay_Expanded;
    public GameObject prefabSeperator;
    public GameObject prefabHeader;
    public GameObject prefabMultiline;


    /// <summary>
    /// Start dereferences both cards straight away, so these must already be assigned when the
    /// component starts.
    /// </summary>
    [Header("Stat Cards")]
    public GarageStatCardOverall overallStatCard;
    public GarageStatCardPart partStatsCard;

    #region Unity Lifecycle
    // Use this for initialization
    void Start () 
    {
        // The part card's six card sets are built before the overall card, so each card's set
        // indices follow the order of the Create calls in its initializer.
        InitializePartStatsCard();
        InitializeOverallStatsCard();
        
    }

    #endregion

    #region Prefab Instantiation
    /// <summary>
    /// The label is upper-cased before PartHeader gets it, so callers may pass any case. The
    /// instance is activated whatever the prefab's own active state.
    /// </summary>
    private GameObject CreateHeader(string label, Transform parent)
    {
        label = label.ToUpper();
        GameObject g = GameObject.Instantiate(prefabHeader, parent);
        g.GetComponent<PartHeader>().Initialize(label);
        g.SetActive(true);
        return g;
    }

    /// <summary>
    /// Uses the expanded prefab. Label and value are both upper-cased, so "Damage Reduction: " is
    /// shown as "DAMAGE REDUCTION: ".
    /// </summary>
    private GameObject CreatePartStatDisplay(string label, string value, Transform parent)
    {
        label = label.ToUpper();
        value = value.ToUpper();
        GameObject g = GameObject.Instantiate(prefabStatDisplay_Expanded, parent);
        g.GetComponent<PartStatDisplay>().Initialize(label, value);
        g.SetActive(true);
        return g;
    }

    /// <summary>
    /// Same as CreatePartStatDisplay but instantiates the compact prefabStatDisplay. Most rows on
    /// the overall card come from this one.
    /// </summary>
    private GameObject CreateStatDisplay(string label, string value, Transform parent)
    {
        label = label.ToUpper();
        value = value.ToUpper();
        GameObject g = GameObject.Instantiate(prefabStatDisplay, parent);
        g.GetComponent<PartStatDisplay>().Initialize(label, value);
        g.SetActive(true);
        return g;
    }

    /// <summary>
    /// Variant that also tints the value text. The colour is applied after Initialize, so
    /// Initialize cannot overwrite it.
    /// </summary>
    private GameObject CreateStatDisplay(Color valueColor, string label, string value, Transform parent)
    {
        label = label.ToUpper();
        value = value.ToUpper();
        GameObject g = GameObject.Instantiate(prefabStatDisplay, parent);
        g.GetComponent<PartStatDisplay>().Initialize(label, value);
        g.GetComponent<PartStatDisplay>().SetValueColor(valueColor);
        g.SetActive(true);
        return g;
    }

    private GameObject CreateSeperator(Transform parent)
    {
        GameObject g = GameObject.Instantiate(prefabSeperator, parent);
        g.SetActive(true);
        return g;
    }

    /// <summary>
    /// The text is written only after SetActive(true), because GetComponentInChildren without
    /// includeInactive skips inactive objects and could miss the Text on an inactive instance.
    /// </summary>
    private GameObject CreateMultiline(string value, Transform parent)
    {
        value = value.ToUpper();
        GameObject g = GameObject.Instantiate(prefabMultiline, parent);
        g.SetActive(true);
        g.GetComponentInChildren<Text>().text = value;
        return g;
    }
    #endregion

    /// <summary>
    /// Only toggles the part card's GameObject, so its rows and card sets survive a hide and show.
    /// </summary>
    public void HidePartWindow()
    {
        this.partStatsCard.gameObject.SetActive(false);
    }

    public void ShowPartWindow()
    {
        this.partStatsCard.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only asks the overall card to recompute its stats. No comparison state is cleared here.
    /// </summary>
    public void TurnOffComparisons()
    {
        this.overallStatCard.UpdateStats();
    }

    #region Part Card Updating

    /// <summary>
    /// A null item returns before anything is touched, so the part card keeps whatever it last
    /// showed.
    /// </summary>
    public void UpdateStatsCard(Equippable eq)
    {
        if (eq == null)
            return;
        
        // Every lookup below reads components from this prefab, not from the Equippable itself.
        // Body parts go through the same calls and get null melee and dominus data when the prefab
        // lacks those components.
        GameObject weaponPrfab = eq.equippablePrefab;

        EquippableBody equippableBody = eq as EquippableBody;
        EquippableWeapon equippableWeapon = eq as EquippableWeapon;

        // UpdateSimpleDisplay instantiates fresh rows each time this runs and returns them as a
        // list. It does not add them as a card set itself on this path; the part card receives
        // them here.
        partStatsCard.UpdateSimpleDisplayWith(UpdateSimpleDisplay(eq));
        partStatsCard.UpdateMainMeleeCard(GetPrimaryWeaponDamageComponent(weaponPrfab));
        // The secondary lookup runs on its own and calls the primary lookup internally, so it can
        // never return the same WeaponDamage as the line above.
        partStatsCard.UpdateSecondaryMeleeCard(GetSecondaryWeaponDamageComponent(weaponPrfab));
        partStatsCard.UpdateDominusCard(GetDominusLogic(weaponPrfab));
        partStatsCard.UpdateLoreCard(eq);
        // Rebuild happens after every card has its new data, and then the first set, index 0, is
        // shown.
        partStatsCard.RebuildCardSets();
        partStatsCard.ShowCardSet(0);

        

    }


    /// <summary>
    /// Only clears the part card's objects and does not rebuild anything.
    /// </summary>
    public void LoadPartStats(Equippable eq)
    {
        this.partStatsCard.ClearObjects();

        

    }
    #endregion


    #region Initialization
    /// <summary>
    /// Pages are added in the order derived, base, movement, so ShowCardSet(0) opens the derived
    /// page. Initialize runs only after all three sets are added.
    /// </summary>
    public void InitializeOverallStatsCard()
    {
        this.overallStatCard.ClearObjects();
        CreateDerivedStatsPage();
        CreateBaseStatsPage();
        CreateMovementStatsPage();
        Debug.Log("Initialized Overall Stats Card");
        this.overallStatCard.Initialize();
        this.overallStatCard.ShowCardSet(0);

        // The card is given a null preview profile before the first UpdateStats, so the first
        // stats shown have no preview applied.
        this.overallStatCard.UpdatePreviewProfile(null);
        this.overallStatCard.UpdateStats();
    }

    /// <summary>
    /// The rows created here are stored on the overall card's fields so it can write their values
    /// later. The same objects are also collected, with their headers, into one ordered page.
    /// Values start empty.
    /// </summary>
    private void CreateDerivedStatsPage()
    {
        List<GameObject> cardSet = new List<GameObject>();

        GameObject durablityHeader = null;
        GameObject mobilityHeader = null;
        GameObject offenseHeader = null;

        //Durability
        durablityHeader = CreateHeader("DURABILITY", this.overallStatCard.parentTransform);
        this.overallStatCard.totalArmorDisplay = CreateStatDisplay("ARMOR ", string.Empty, this.overallStatCard.parentTransform);
        this.overallStatCard.stabilityDisplay = CreateStatDisplay("STABILITY ", string.Empty, this.overallStatCard.parentTransform);
        this.overallStatCard.deflectionDisplay = CreateStatDisplay("DAMAGE DEFLECTION  ", string.Empty, this.overallStatCard.parentTransform);

        //Mobility
        mobilityHeader = CreateHeader("MOBILITY", this.overallStatCard.parentTransform);
        this.overallStatCard.loadDisplay = CreateStatDisplay("LOAD ", string.Empty, this.overallStatCard.parentTransform);
        this.overallStatCard.totalSpeedDisplay = CreateStatDisplay("MOBILITY ", string.Empty, this.overallStatCard.parentTransform);

        //Offense
        offenseHeader = CreateHeader("OFFENSE", this.overallStatCard.parentTransform);
        this.overallStatCard.meleeBonusRelativeDisplay = CreateStatDisplay("MELEE DAMAGE BONUS ", string.Empty, this.overallStatCard.parentTransform);

        //Finishing the card
        cardSet.Add(durablityHeader);
        // The list order sets the on-screen order of the page: durability, then mobility, then
        // offense, each header followed by its rows.
        cardSet.Add(this.overallStatCard.totalArmorDisplay);
        cardSet.Add(this.overallStatCard.stabilityDisplay);
        cardSet.Add(this.overallStatCard.deflectionDisplay);

        cardSet.Add(mobilityHeader);
        cardSet.Add(this.overallStatCard.loadDisplay);
        cardSet.Add(this.overallStatCard.totalSpeedDisplay);

        cardSet.Add(offenseHeader);
        cardSet.Add(this.overallStatCard.meleeBonusRelativeDisplay);

        this.overallStatCard.AddCardSet(cardSet);
    }

    /// <summary>
    /// Same pattern as the derived page: one header and three rows whose references are also stored
    /// on the card.
    /// </summary>
    private void CreateBaseStatsPage()
    {
        List<GameObject> cardSet = new List<GameObject>();

        GameObject header = null;

        header = CreateHeader("BASE STATS", this.overallStatCard.parentTransform);
        this.overallStatCard.armorDisplay = CreateStatDisplay("Armor ", string.Empty, this.overallStatCard.parentTransform);
        this.overallStatCard.speedDisplay = CreateStatDisplay("Speed ", string.Empty, this.overallStatCard.parentTransform);
        this.overallStatCard.strengthDisplay = CreateStatDisplay("Strength ", string.Empty, this.overallStatCard.parentTransform);

        cardSet.Add(header);
        cardSet.Add(this.overallStatCard.armorDisplay);
        cardSet.Add(this.overallStatCard.speedDisplay);
        cardSet.Add(this.overallStatCard.strengthDisplay);

        this.overallStatCard.AddCardSet(cardSet);
    }

    /// <summary>
    /// These five rows are not stored on the card and carry a fixed "100%" value. Nothing in this
    /// class changes them after creation.
    /// </summary>
    private void CreateMovementStatsPage()
    {
        List<GameObject> cardSet = new List<GameObject>();

        GameObject header = null;

        header = CreateHeader("MOVEMENT STATS", this.overallStatCard.parentTransform);

        cardSet.Add(header);
        cardSet.Add(CreateStatDisplay("DOWNWARD MOVEMENT", "100%", this.overallStatCard.parentTransform));
        cardSet.Add(CreateStatDisplay("UPWARD MOVEMENT", "100%", this.overallStatCard.parentTransform));
        cardSet.Add(CreateStatDisplay("SIDEWARD MOVEMENT", "100%", this.overallStatCard.parentTransform));
        cardSet.Add(CreateStatDisplay("BACKWARD MOVEMENT", "100%", this.overallStatCard.parentTransform));
        cardSet.Add(CreateStatDisplay("FORWARD MOVEMENT", "100%", this.overallStatCard.parentTransform));

        this.overallStatCard.AddCardSet(cardSet);
    }

    /// <summary>
    /// Adds six card sets in order: simple, ranged, main melee, secondary melee, dominus and lore.
    /// The simple display is index 0, which UpdateStatsCard shows after a rebuild.
    /// </summary>
    public void InitializePartStatsCard()
    {
        CreateSimpleDisplay();
        CreateRangedCard();
        CreateMainMeleeCard();
        CreateSecondaryMeleeCard();
        CreateDominusCard();
        CreateLoreCard();
    }

    /// <summary>
    /// Registers a manufacturer row and an empty multiline block, so UpdateLoreCard has fixed row
    /// objects to fill.
    /// </summary>
    private void CreateLoreCard()
    {
        List<GameObject> cardSet = new List<GameObject>();

        cardSet.Add(CreateStatDisplay("MANUFACTURER: ", string.Empty, this.partStatsCard.parentTransform));        
        cardSet.Add(CreateMultiline(string.Empty, this.partStatsCard.parentTransform));

        this.partStatsCard.AddCardSet(cardSet);
        this.partStatsCard.RegisterLoreCard(cardSet);
    }

    /// <summary>
    /// Header plus one row per attack direction. The row order matches the five directions
    /// WeaponDamage exposes, neutral, forward, back, left and right.
    /// </summary>
    private void CreateMainMeleeCard()
    {
        List<GameObject> cardSet = new List<GameObject>();

        cardSet.Add(CreateHeader("MELEE FORM 1", this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("NEUTRAL DAMAGE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("FORWARD DAMAGE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("BACK DAMAGE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("LEFT DAMAGE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("RIGHT DAMAGE", string.Empty, this.partStatsCard.parentTransform));

        this.partStatsCard.AddCardSet(cardSet);
        this.partStatsCard.RegisterMainMeleeCard(cardSet);
    }

    /// <summary>
    /// Built identically to the main melee card but registered as the secondary one, so the two
    /// sets stay separate objects.
    /// </summary>
    private void CreateSecondaryMeleeCard()
    {
        List<GameObject> cardSet = new List<GameObject>();

        cardSet.Add(CreateHeader("MELEE FORM 2", this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("NEUTRAL DAMAGE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("FORWARD DAMAGE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("BACK DAMAGE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("LEFT DAMAGE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("RIGHT DAMAGE", string.Empty, this.partStatsCard.parentTransform));

        this.partStatsCard.AddCardSet(cardSet);
        this.partStatsCard.RegisterSecondaryMeleeCard(cardSet);
    }

    /// <summary>
    /// The three level rows use the expanded prefab, unlike the melee cards, which use the compact
    /// one.
    /// </summary>
    private void CreateDominusCard()
    {
        List<GameObject> cardSet = new List<GameObject>();

        cardSet.Add(CreateHeader("DOMINUS", this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("LEVEL 1 SHOT", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("LEVEL 2 BEAM", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("LEVEL 3 BLADE WAVE", string.Empty, this.partStatsCard.parentTransform));

        this.partStatsCard.AddCardSet(cardSet);
        this.partStatsCard.RegisterDominusCard(cardSet);
    }

    private void CreateSimpleDisplay()
    {
        List<GameObject> cardSet = new List<GameObject>();

        cardSet.Add(CreateHeader("SIMPLE DISPLAY", this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("PARTS SHOULD GO HERE", string.Empty, this.partStatsCard.parentTransform));

        this.partStatsCard.AddCardSet(cardSet);
        this.partStatsCard.RegisterSimpleCard(cardSet);
    }

    /// <summary>
    /// Two groups in one set, ranged damage followed by ammo, each introduced by its own header.
    /// </summary>
    private void CreateRangedCard()
    {
        List<GameObject> cardSet = new List<GameObject>();

        cardSet.Add(CreateHeader("RANGED ", this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("DAMAGE PER PROJECTILE", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("PROJECTILES PER SHOT", string.Empty, this.partStatsCard.parentTransform));

        cardSet.Add(CreateHeader("AMMO ", this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("MAX AMMO", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("AMMO PER RELOAD", string.Empty, this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("AMMO PER RECHARGE", string.Empty, this.partStatsCard.parentTransform));

        this.partStatsCard.AddCardSet(cardSet);
        this.partStatsCard.RegisterRangedCard(cardSet);
    }

    /// <summary>
    /// Builds a one-row card set holding the weapon's weight and adds it to the part card straight
    /// away. A null or non-weapon item adds nothing.
    /// </summary>
    private void EvalWeight(EquippableWeapon eq)
    {
        if (eq == null)
            return;


        List<GameObject> cardSet = new List<GameObject>();

        cardSet.Add(CreatePartStatDisplay("WEIGHT: ", eq.weight.ToString(), this.partStatsCard.parentTransform));

        this.partStatsCard.AddCardSet(cardSet);
    }

    /// <summary>
    /// A card set is added even when the prefab has no WeaponChargeGauge; in that case it is empty.
    /// With a gauge, maxCharge is shown as seconds, for example 8 gives "8 SECONDS".
    /// </summary>
    private void EvalAltFormTimer(GameObject eqPrefab)
    {
        WeaponChargeGauge chargeTimer = eqPrefab.GetComponent<WeaponChargeGauge>();
        List<GameObject> cardSet = new List<GameObject>();

        if (chargeTimer != null)
        {
            cardSet.Add(CreateHeader("TIMED ALTERNATE FORM", this.partStatsCard.parentTransform));
            cardSet.Add(CreatePartStatDisplay("DURATION: ", chargeTimer.maxCharge + " SECONDS", this.partStatsCard.parentTransform));
        }

        this.partStatsCard.AddCardSet(cardSet);
    }

    /// <summary>
    /// damageReduction is a fraction scaled to a percentage, so 0.5 becomes "50%". The result is
    /// null when there is no WeaponBlocking, and UpdateSimpleDisplay skips nulls.
    /// </summary>
    private GameObject EvalBlock(GameObject eqPrefab)
    {
        GameObject g = null;
        WeaponBlocking blocking = eqPrefab.GetComponent<WeaponBlocking>();
        if (blocking != null)
        {
            g = CreatePartStatDisplay("Damage Reduction: ", ((blocking.damageReduction * 100.0f))+ "%", this.partStatsCard.parentTransform);
        }

        return g;
    }

    /// <summary>
    /// Shows WeaponDurability.maxValue as is. The result is null when the component is absent.
    /// </summary>
    private GameObject EvalDurability(GameObject eqPrefab)
    {
        GameObject g = null;
        WeaponDurability shieldDurability = eqPrefab.GetComponent<WeaponDurability>();
        if (shieldDurability != null)
        {
            g = CreatePartStatDisplay("Shield Durability ", shieldDurability.maxValue.ToString(), this.partStatsCard.parentTransform);
        }

        return g;
    }

    /// <summary>
    /// Builds the summary list in a fixed order: name, type, special, weight, body stats, a
    /// separator, then melee, ranged, ammo, reload, recharge, block, durability, bash, parry and
    /// bonus type. Each Eval step returns null or an empty list when its component is missing, so
    /// only matching rows appear.
    /// </summary>
    private List<GameObject> UpdateSimpleDisplay(Equippable eq)
    {
        List<GameObject> cardSet = new List<GameObject>();

        // Unlike the normal path, this branch adds its placeholder row to the part card as a card
        // set before returning it.
        if (eq == null)
        {
            cardSet.Add(CreateStatDisplay("EMPTY FIELD. : ", "SOMETHIG MUST HAVE GONE WRONG!", this.partStatsCard.parentTransform));
            this.partStatsCard.AddCardSet(cardSet);
            return cardSet;
        }

        cardSet.Add(CreatePartStatDisplay("NAME: ", eq.displayName, this.partStatsCard.parentTransform));
        cardSet.Add(CreatePartStatDisplay("TYPE: ", eq.equipClass.GetDisplayString(), this.partStatsCard.parentTransform));
      
        // Passing the cast result means non-weapons arrive as null and EvalSpecialType returns
        // null.
        var specialG = EvalSpecialType(eq as EquippableWeapon);
        if(specialG != null)
            cardSet.Add(specialG);

        EquippableWeapon equippableWeapon = eq as EquippableWeapon;
        if (equippableWeapon != null)
        {
            cardSet.Add(CreatePartStatDisplay("WEIGHT: ", equippableWeapon.weight.ToString(), this.partStatsCard.parentTransform));
        }

        // Armour, strength, speed and melee bonus rows appear only for EquippableBody items; for
        // anything else the helper returns null.
        List<GameObject> _armorStats = GetBodyPartStats(eq as EquippableBody);
        if (_armorStats != null)
        {
            foreach (var armorStat in _armorStats)
                cardSet.Add(armorStat);
        }

        // The separator is always added, even when no melee, ranged or shield rows follow it.
        cardSet.Add(CreateSeperator(this.partStatsCard.parentTransform));
        // Null here means the prefab has shield-melee components, because the bash row shows that
        // damage further down. An empty list means the prefab has no WeaponDamage at all.
        List<GameObject> meleeAtk = EvalMeleeSimple(eq.equippablePrefab);
        if (meleeAtk != null)
        {
            foreach(var meleeAtkStats in meleeAtk)
                cardSet.Add(meleeAtkStats);
        }

        GameObject ranged = EvalRanged(eq.equippablePrefab);
        if (ranged != null)
            cardSet.Add(ranged);

        GameObject ammo = EvalAmmo(eq.equippablePrefab);
        if (ammo != null)
            cardSet.Add(ammo);

        GameObject reload = EvalReloadable(eq.equippablePrefab);
        if (reload != null)
            cardSet.Add(reload);

        GameObject recharge = EvalRechargeTime(eq.equippablePrefab);
        if (recharge != null)
            cardSet.Add(recharge);


        GameObject blcok = EvalBlock(eq.equippablePrefab);
        if (blcok != null)
            cardSet.Add(blcok);

        GameObject durability = EvalDurability(eq.equippablePrefab);
        if (durability != null)
            cardSet.Add(durability);

        GameObject shieldBash = EvalBash(eq.equippablePrefab);
        if (shieldBash != null)
            cardSet.Add(shieldBash);

        GameObject parry = EvalParry(eq.equippablePrefab);
        if (parry != null)
            cardSet.Add(parry);

        // Lists the distinct passive types, for example "ARMOR, SPEED", and only when
        // WeaponPassives is present.
        GameObject _internalType = GetInternalType(eq.equippablePrefab);
        if (_internalType != null)
            cardSet.Add(_internalType);

        return cardSet;
    }

    /// <summary>
    /// For each passive, adds a header naming its type plus absolute and relative bonus rows, then
    /// adds the whole list as one card set. The relative bonus is scaled by 100, so 0.1 appears as
    /// "+ 10%".
    /// </summary>
    private void EvalInternalProperty(GameObject eqPrefab)
    {
        List<GameObject> cardSet = new List<GameObject>();

        WeaponPassives weaponPassive = eqPrefab.GetComponent<WeaponPassives>();

        if (weaponPassive != null)
        {
            for (int i = 0; i < weaponPassive.passives.Count; i++)
            {
                cardSet.Add(CreateHeader(weaponPassive.passives[i].type.ToString(), this.partStatsCard.parentTransform));
                cardSet.Add(CreateStatDisplay("Absolute Bonus: ", "+ "+ weaponPassive.passives[i].absoluteBonus.ToString(), this.partStatsCard.parentTransform));
                cardSet.Add(CreateStatDisplay("Relative Bonus: ", "+ " + (weaponPassive.passives[i].relativeBonus*100.0f).ToString() + "%", this.partStatsCard.parentTransform));
            }
        }

        this.partStatsCard.AddCardSet(cardSet);
    }

    /// <summary>
    /// Null input returns null, not an empty list, which UpdateSimpleDisplay checks for. The header
    /// text is the body part's equipType.
    /// </summary>
    private List<GameObject> GetBodyPartStats(EquippableBody equippable)
    {
        if (equippable == null)
            return null;

        List<GameObject> cardSet = new List<GameObject>();
        
        cardSet.Add(CreateHeader(equippable.equipType.ToString(), this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("ARMOR: ", equippable.baseHealth.ToString(), this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("STRENGTH: ", equippable.baseStrength.ToString(), this.partStatsCard.parentTransform));
        cardSet.Add(CreateStatDisplay("SPEED: ", equippable.baseSpeed.ToString(), this.partStatsCard.parentTransform));
        // The melee bonus is derived from baseStrength rather than stored; see GetPartMeleeBonus.
        cardSet.Add(CreateStatDisplay("MELEE BONUS : ", GetPartMeleeBonus(equippable), this.partStatsCard.parentTransform));

        return (cardSet);
    }
    
    /// <summary>
    /// The type string is computed before the component check, but a row is only created when
    /// WeaponPassives exists, so an empty string is never shown.
    /// </summary>
    private GameObject GetInternalType(GameObject eqPrefab)
    {
        WeaponPassives weaponPassive = eqPrefab.GetComponent<WeaponPassives>();
        string type = this.GetPassiveBonusTypes(eqPrefab);

        GameObject g = null;

        if (weaponPassive != null)
            g = CreatePartStatDisplay("BONUS TYPE ", type, this.partStatsCard.parentTransform);

        return g;
    }

    /// <summary>
    /// Each passive with one zero bonus creates a row showing the other bonus, and each newer row
    /// replaces the returned one. When both bonuses are 0, the absolute check runs second, so its
    /// "+0" row is the one kept.
    /// </summary>
    private GameObject GetInternalBonus(GameObject eqPrefab)
    {
        WeaponPassives weaponPassive = eqPrefab.GetComponent<WeaponPassives>();
        GameObject g = null;

        // Eval Weapon Bonus as Relative First:
        if (weaponPassive != null)
        {
            for (int i = 0; i < weaponPassive.passives.Count; i++)
            {
                // Relative values are fractions, so 0.25 is shown as "+25%".
                if (weaponPassive.passives[i].absoluteBonus == 0.0f)
                {
                    g = CreateStatDisplay("BONUS VALUE ", "+" + ((weaponPassive.passives[i].relativeBonus) * 100.0f).ToString() + "%", this.partStatsCard.parentTransform);
                }

                if (weaponPassive.passives[i].relativeBonus== 0.0f)
                {
                    g = CreateStatDisplay("BONUS VALUE ", "+" + weaponPassive.passives[i].absoluteBonus.ToString(), this.partStatsCard.parentTransform);
                }
            }
        }
        return g;
    }

    /// <summary>
    /// The shield check comes after the damage lookup, but that lookup already returns null for
    /// shields. For other items the result is either an empty list or an armour row and a stability
    /// row.
    /// </summary>
    private List<GameObject> EvalMeleeSimple(GameObject eqPrefab)
    {
        List<GameObject> cardSet = new List<GameObject>();
        
        WeaponDamage damage = GetAnyWeaponDamageComponent(eqPrefab);

        if (DoesHaveAnyShieldMelee(eqPrefab))
        {
            return null;
        }

        if (damage != null)
        {
            // Each row shows min-max across the five attack directions. With healthDamage 10, 20,
            // 15, 12 and 30, the text is "10-30".
            cardSet.Add(CreateStatDisplay("MELEE ARMOR DAMAGE ", GetMeleeDamageRange_Armor(damage), this.partStatsCard.parentTransform));
            cardSet.Add(CreateStatDisplay("MELEE STABILITY DAMAGE ", GetMeleeDamageRange_Stability(damage), this.partStatsCard.parentTransform));
        }

        return cardSet;
    }

    /// <summary>
    /// The parry row shows the parryTiming value's ToString, upper-cased by CreatePartStatDisplay.
    /// </summary>
    private GameObject EvalParry(GameObject eqPrefab)
    {
        GameObject g = null;
        WeaponParrying shieldParry = eqPrefab.GetComponent<WeaponParrying>();
        if (shieldParry != null)
        {
            g = CreatePartStatDisplay("Parry type:", shieldParry.parryTiming.ToString(), this.partStatsCard.parentTransform);
        }

        return g;
    }

    /// <summary>
    /// Bash damage is read from the WeaponDamage on the prefab root, and only its neutral attack is
    /// shown. For example, 40 health and 5 stability damage give "A:40 : S:5".
    /// </summary>
    private GameObject EvalBash(GameObject eqPrefab)
    {
        GameObject g = null;
        if (DoesHaveAnyShieldMelee(eqPrefab))
        {
            WeaponDamage shieldBashDamage = eqPrefab.GetComponent<WeaponDamage>();
            g = CreatePartStatDisplay("BASH DAMAGE", GetDamageDisplayString(shieldBashDamage.neutralAttack.healthDamage,shieldBashDamage.neutralAttack.stabilityDamage), this.partStatsCard.parentTransform);
        }

        return g;
    }

    /// <summary>
    /// Shows rechargeCooldown with no unit text appended.
    /// </summary>
    private GameObject EvalRechargeTime(GameObject eqPrefab)
    {
        GameObject g = null;

        WeaponAmmunitionRechargeable rechargeableTime = eqPrefab.GetComponent<WeaponAmmunitionRechargeable>();
        if (rechargeableTime != null)
        {
            g = CreatePartStatDisplay("RECHARGE TIME", rechargeableTime.rechargeCooldown.ToString(), this.partStatsCard.parentTransform);
        }

        return g;
    }

    /// <summary>
    /// When both ammo components exist, the reloadable row is created second and is the only one
    /// returned. The recharge row uses the compact prefab and the reload row the expanded one.
    /// </summary>
    private GameObject EvalReloadable(GameObject eqPrefab)
    {
        GameObject g = null;

        WeaponAmmunitionRechargeable rechargeable = eqPrefab.GetComponent<WeaponAmmunitionRechargeable>();
        WeaponAmmunitionReloadable reloadable = eqPrefab.GetComponent<WeaponAmmunitionReloadable>();

        if (rechargeable != null)
        {
            string maxString = string.Empty;
            // useMaxAmmoOnReload replaces the numeric gain with the word "MAX".
            if (rechargeable.useMaxAmmoOnReload)
                maxString = "MAX";
            else
                maxString = rechargeable.ammoGain.ToString();

            g = CreateStatDisplay("AMMO PER CYCLE", maxString, this.partStatsCard.parentTransform);
        }
        if (reloadable != null)
        {
            string maxString = string.Empty;
            if (reloadable.useMaxAmmoOnReload)
                maxString = "MAX";
            else
                maxString = reloadable.ammoGain.ToString();

            g = CreatePartStatDisplay("AMMO PER RELOAD", maxString, this.partStatsCard.parentTransform);
        }
       

        
        return g;
    }

    /// <summary>
    /// Shows only ammoMax from WeaponAmmunition. Null when the component is absent.
    /// </summary>
    private GameObject EvalAmmo(GameObject eqPrefab)
    {
        GameObject g = null;

        WeaponAmmunition ammunition = eqPrefab.GetComponent<WeaponAmmunition>();
        if (ammunition != null)
        {
            g = CreatePartStatDisplay("AMMO ", ammunition.ammoMax.ToString(), this.partStatsCard.parentTransform);
        }

        return g;
    }

    /// <summary>
    /// Hitscan is checked first and fully handed off, so a hitscan prefab never reaches the
    /// projectile branch. Dominus weapons get no ranged row here because the dominus card covers
    /// them.
    /// </summary>
    private GameObject EvalRanged(GameObject eqPrefab)
    {
        GameObject g = null;

        if (IsHitscan(eqPrefab))
        {
            return EvalRangedHitscan(eqPrefab);
        }

        if (DoesHaveDominus(eqPrefab))
        {
            return null;
        }

        List<GameObject> cardSet = new List<GameObject>();
        WeaponProjectile projectile = eqPrefab.GetComponent<WeaponProjectile>();

        if (projectile != null)
        {
            // The text combines per-projectile damage with the projectile count. Health 6,
            // stability 2 and 8 projectiles give "A:6 : S:2 x 8".
            g = CreatePartStatDisplay(
                "DAMAGE PER PROJECTILE", 
                GetDamageDisplayString(projectile.healthDamagePerProjectile,projectile.stabilityDamagePerProjectile) 
                    + " x "
                    + projectile.projectilePerShot, 
                this.partStatsCard.parentTransform
                );
        }

        return g;
    }

    /// <summary>
    /// Repeats the dominus and hitscan checks so the method gives the same answer when called
    /// directly. The row has no projectile multiplier and uses the compact prefab.
    /// </summary>
    private GameObject EvalRangedHitscan(GameObject eqPrefab)
    {
        GameObject g = null;

        if (DoesHaveDominus(eqPrefab))
        {
            return null;
        }

        if (!IsHitscan(eqPrefab))
        {
            return null;
        }

        List<GameObject> cardSet = new List<GameObject>();

        WeaponProjectileHitscan hitscan = eqPrefab.GetComponent<WeaponProjectileHitscan>();

            g= CreateStatDisplay(
                "DAMAGE PER BLAST", 
                GetDamageDisplayString(hitscan.healthDamagePerProjectile, hitscan.stabilityDamagePerProjectile), 
                this.partStatsCard.parentTransform
                );

        return g;
    }

    /// <summary>
    /// Shows specialType as is for every weapon, even when that string is empty. Non-weapons get
    /// null.
    /// </summary>
    private GameObject EvalSpecialType(EquippableWeapon eq)
    {
        GameObject g = null;

        if (eq == null)
            return null;

        g = CreatePartStatDisplay("SPECIAL", eq.specialType, partStatsCard.parentTransform);

        return g;
    }

    /// <summary>
    /// True if any one of the three bash or dash components is present. Every melee damage lookup
    /// in this class uses this to give up on shields.
    /// </summary>
    private bool DoesHaveAnyShieldMelee(GameObject eqPrefab)
    {
        WeaponBashing bashing = eqPrefab.GetComponent<WeaponBashing>();
        WeaponLogicShieldBash shieldbash = eqPrefab.GetComponent<WeaponLogicShieldBash>();
        WeaponLogicShieldDash shieldDash = eqPrefab.GetComponent<WeaponLogicShieldDash>();

        if (shieldbash != null || shieldDash != null || bashing != null)
        {
            return true;
        }

        return false;
    }

    private bool DoesHaveDominus(GameObject eqPrefab)
    {
        WeaponLogicDominus dominus = eqPrefab.GetComponent<WeaponLogicDominus>();

        if (dominus != null)
        {
            return true;
        }

        return false;
    }
 

    private bool IsHitscan(GameObject eqPrefab)
    {
        WeaponProjectileHitscan hitscan = eqPrefab.GetComponent<WeaponProjectileHitscan>();

        if (hitscan != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Formats armour and stability damage as one string; 12 and 3 give "A:12 : S:3".
    /// </summary>
    private string GetDamageDisplayString(float armorDamage, float stabDamage)
    {
        return "A:" + armorDamage.ToString() + " : S:" + stabDamage.ToString();
    }

    #endregion
    #region New Functions

    /// <summary>
    /// Collects distinct type strings in first-seen order and joins them with ", ". Passives typed
    /// A, B, A give "A, B". Without WeaponPassives the result is empty.
    /// </summary>
    private string GetPassiveBonusTypes(GameObject eqPrefab)
    {
        WeaponPassives weaponPassive = eqPrefab.GetComponent<WeaponPassives>();
        List<string> typeContainer = new List<string>();
        string types = string.Empty;
        int typeCount = 0;

        if (weaponPassive != null)
        {
            for (int i = 0; i < weaponPassive.passives.Count; i++)
            {
                if (typeContainer.Contains(weaponPassive.passives[i].GetTypeString()) == false)
                {
                    typeCount++;
                    typeContainer.Add(weaponPassive.passives[i].GetTypeString());
                }
            }

            // typeCount always equals typeContainer.Count, so the loop visits every collected type
            // and adds the separator between entries only.
            for (int i = 0; i < typeCount; i++)
            {
                types += typeContainer[i];
                if (i < typeCount - 1)
                    types += ", ";
            }
        }

        return types;
    }

    

    /// <summary>
    /// Formats the lowest and highest armour damage over the five directions as "min-max"; see the
    /// Eval helpers below for how each bound is found.
    /// </summary>
    private string GetMeleeDamageRange_Armor(WeaponDamage damage)
    {
        float max = EvalHighestMeleeArmorDamage(damage);
        float min = EvalLowestMeleeArmorDamage(damage);
        string s = string.Empty;

        s += min.ToString();
        s += "-";
        s += max.ToString();

        return s;
    }

    private string GetMeleeDamageRange_Stability(WeaponDamage damage)
    {
        float max = EvalHighestMeleeStabilityDamage(damage);
        float min = EvalLowestMeleeStabilityDamage(damage);
        string s = string.Empty;

        s += min.ToString();
        s += "-";
        s += max.ToString();

        return s;
    }

    /// <summary>
    /// Combines both ranges into one string, for example "(A: 10-30) : (S: 2-6)".
    /// </summary>
    private string GetMeleeDamageRange(WeaponDamage damage)
    {
        float maxArmor = EvalHighestMeleeArmorDamage(damage);
        float minArmor = EvalLowestMeleeArmorDamage(damage);
        float maxStab = EvalHighestMeleeStabilityDamage(damage);
        float minStab = EvalLowestMeleeStabilityDamage(damage);
        string s = "(A: ";

        s += minArmor.ToString();
        s += "-";
        s += maxArmor.ToString();
        s += ")";
        s += " : ";
        s += "(S: ";
        s += minStab.ToString();
        s += "-";
        s += maxStab.ToString();
        s += ")";

        return s;
    }
    /// <summary>
    /// Strength is scaled by 0.01 and then truncated toward zero by the int cast. So 250 gives "2",
    /// 99 gives "0" and -150 gives "-1".
    /// </summary>
    private string GetPartMeleeBonus(EquippableBody eq)
    {
        return ((int)(eq.baseStrength * 0.01f)).ToString();
    }

    #region Damage Evaluation
    /// <summary>
    /// Starting from 0 means the result is never negative: if every direction deals 0 or less, 0 is
    /// returned.
    /// </summary>
    private float EvalHighestMeleeArmorDamage(WeaponDamage damage)
    {
        float highestDamage = 0;

        if (damage.neutralAttack.healthDamage > highestDamage)
            highestDamage = damage.neutralAttack.healthDamage;
        if (damage.forwardAttack.healthDamage > highestDamage)
            highestDamage = damage.forwardAttack.healthDamage;
        if (damage.backAttack.healthDamage > highestDamage)
            highestDamage = damage.backAttack.healthDamage;
        if (damage.leftAttack.healthDamage > highestDamage)
            highestDamage = damage.leftAttack.healthDamage;
        if (damage.rightAttack.healthDamage > highestDamage)
            highestDamage = damage.rightAttack.healthDamage;

        return highestDamage;
    }

    private float EvalHighestMeleeStabilityDamage(WeaponDamage damage)
    {
        float highestStabilityDamage = 0;

        if (damage.neutralAttack.stabilityDamage > highestStabilityDamage)
            highestStabilityDamage = damage.neutralAttack.stabilityDamage;
        if (damage.forwardAttack.stabilityDamage > highestStabilityDamage)
            highestStabilityDamage = damage.forwardAttack.stabilityDamage;
        if (damage.backAttack.stabilityDamage > highestStabilityDamage)
            highestStabilityDamage = damage.backAttack.stabilityDamage;
        if (damage.leftAttack.stabilityDamage > highestStabilityDamage)
            highestStabilityDamage = damage.leftAttack.stabilityDamage;
        if (damage.rightAttack.stabilityDamage > highestStabilityDamage)
            highestStabilityDamage = damage.rightAttack.stabilityDamage;

        return highestStabilityDamage;
    }


        /// <summary>
        /// The start value of 9001 is replaced by any direction lower than it. Only when all five
        /// directions are 9001 or higher does 9001 itself come back.
        /// </summary>
        private float EvalLowestMeleeArmorDamage(WeaponDamage damage)
    {
        float lowestDamage = 9001;

        if (damage.neutralAttack.healthDamage < lowestDamage)
            lowestDamage = damage.neutralAttack.healthDamage;
        if (damage.forwardAttack.healthDamage < lowestDamage)
            lowestDamage = damage.forwardAttack.healthDamage;
        if (damage.backAttack.healthDamage < lowestDamage)
            lowestDamage = damage.backAttack.healthDamage;
        if (damage.leftAttack.healthDamage < lowestDamage)
            lowestDamage = damage.leftAttack.healthDamage;
        if (damage.rightAttack.healthDamage < lowestDamage)
            lowestDamage = damage.rightAttack.healthDamage;

        return lowestDamage;
    }

    /// <summary>
    /// Same scan as the armour minimum, applied to stabilityDamage.
    /// </summary>
    private float EvalLowestMeleeStabilityDamage(WeaponDamage damage)
    {
        float lowestStabilityDamage = 9001;

        if (damage.neutralAttack.stabilityDamage < lowestStabilityDamage)
            lowestStabilityDamage = damage.neutralAttack.stabilityDamage;
        if (damage.forwardAttack.stabilityDamage < lowestStabilityDamage)
            lowestStabilityDamage = damage.forwardAttack.stabilityDamage;
        if (damage.backAttack.stabilityDamage < lowestStabilityDamage)
            lowestStabilityDamage = damage.backAttack.stabilityDamage;
        if (damage.leftAttack.stabilityDamage < lowestStabilityDamage)
            lowestStabilityDamage = damage.leftAttack.stabilityDamage;
        if (damage.rightAttack.stabilityDamage < lowestStabilityDamage)
            lowestStabilityDamage = damage.rightAttack.stabilityDamage;

        return lowestStabilityDamage;
    }
    #endregion
    #endregion

    #region Reapeated Evaluations
    /// <summary>
    /// A plain mean of the melee and ranged averages. Melee 20 and ranged 10 give 15, whatever the
    /// number of samples behind each.
    /// </summary>
    private float GetWeaponAR(GameObject eqPrefab)
    {
        float melee = GetWeaponMeleeAR(eqPrefab);
        float ranged = GetWeaponRangedAR(eqPrefab);

        return (melee + ranged) / 2.0f;
    }

    /// <summary>
    /// Averages healthDamagePerProjectile over the projectile and hitscan components that are
    /// present, so count is 1 or 2.
    /// </summary>
    private float GetWeaponRangedAR(GameObject eqPrefab)
    {
        float ar = 0.0f;
        int count = 0;

        WeaponProjectile p = eqPrefab.GetComponent<WeaponProjectile>();
        WeaponProjectileHitscan ph = eqPrefab.GetComponent<WeaponProjectileHitscan>();

        if (p != null)
        {
            ar += p.healthDamagePerProjectile;
            count++;
        }

        if (ph != null)
        {
            ar += ph.healthDamagePerProjectile;
            count++;
        }

        return ar / count;
    }

    /// <summary>
    /// Each damage component adds its five directional health values. With only a primary
    /// component, neutral 10, forward 20, back 10, left 10 and right 0 give 50 / 5 = 10. With a
    /// secondary as well, the divisor becomes 10.
    /// </summary>
    private float GetWeaponMeleeAR(GameObject eqPrefab)
    {
        float ar = 0;
        int count = 0;

        WeaponDamage d1 = GetPrimaryWeaponDamageComponent(eqPrefab);
        WeaponDamage d2 = GetSecondaryWeaponDamageComponent(eqPrefab);

        if (d1 != null)
        {
            ar += d1.neutralAttack.healthDamage;
            count++;
            ar += d1.forwardAttack.healthDamage;
            count++;
            ar += d1.backAttack.healthDamage;
            count++;
            ar += d1.leftAttack.healthDamage;
            count++;
            ar += d1.rightAttack.healthDamage;
            count++;
        }

        if (d2 != null)
        {
            ar += d2.neutralAttack.healthDamage;
            count++;
            ar += d2.forwardAttack.healthDamage;
            count++;
            ar += d2.backAttack.healthDamage;
            count++;
            ar += d2.leftAttack.healthDamage;
            count++;
            ar += d2.rightAttack.healthDamage;
            count++;
        }

        return ar / count;
    }

    private WeaponAmmunition GetWeaponAmmo(GameObject eqPrefab)
    {
        return eqPrefab.GetComponent<WeaponAmmunition>();
    }

    private WeaponProjectile GetWeaponProjectile(GameObject eqPrefab)
    {
        return eqPrefab.GetComponent<WeaponProjectile>();
    }

    private WeaponProjectileHitscan GetWeaponHitscan(GameObject eqPrefab)
    {
        return eqPrefab.GetComponent<WeaponProjectileHitscan>();
    }

    /// <summary>
    /// Shields return null. Otherwise the first of the three transformable component types that is
    /// found supplies its modes, and the first mode with a WeaponDamage wins. Failing that, the
    /// root's WeaponDamage is used, which may also be null.
    /// </summary>
    private WeaponDamage GetAnyWeaponDamageComponent(GameObject eqPrefab)
    {
        WeaponDamage d = null;

        WeaponLogicTransformable t = null;

        if (DoesHaveAnyShieldMelee(eqPrefab))
        {
            return null;
        }

        // The Timed and Boomerang variants are assigned to the same WeaponLogicTransformable
        // variable, so they must be assignable to that type. Lookup stops at the first kind
        // present.
        t = eqPrefab.GetComponent<WeaponLogicTransformable>();
        if(t == null)
            t = eqPrefab.GetComponent<WeaponLogicTransformableTimed>();
        if (t == null)
            t = eqPrefab.GetComponent<WeaponLogicTransformableBoomerang>();

        if (t != null)
        {
            // modes[1] is read whenever a transformable exists, so its modes list needs at least
            // two entries.
            if (t.modes[0].GetComponent<WeaponDamage>() != null && d == null)
            {
                d = t.modes[0].GetComponent<WeaponDamage>();
            }
            if (t.modes[1].GetComponent<WeaponDamage>() != null && d == null)
            {
                d = t.modes[1].GetComponent<WeaponDamage>();
            }
        }

        if (d == null)
            d = eqPrefab.GetComponent<WeaponDamage>();

        return d;
    }

    /// <summary>
    /// Gives the same choice as GetAnyWeaponDamageComponent but returns as soon as a match is
    /// found. Mode 0 is preferred, then mode 1, then the root.
    /// </summary>
    private WeaponDamage GetPrimaryWeaponDamageComponent(GameObject eqPrefab)
    {
        WeaponDamage d = null;
        WeaponLogicTransformable t = null;

        if (DoesHaveAnyShieldMelee(eqPrefab))
        {
            return null;
        }

        t = eqPrefab.GetComponent<WeaponLogicTransformable>();
        if (t == null)
            t = eqPrefab.GetComponent<WeaponLogicTransformableTimed>();
        if (t == null)
            t = eqPrefab.GetComponent<WeaponLogicTransformableBoomerang>();

        if (t != null)
        {
            if (t.modes[0].GetComponent<WeaponDamage>() != null && d == null)
            {
                d = t.modes[0].GetComponent<WeaponDamage>();
                return d;
            }
            if (t.modes[1].GetComponent<WeaponDamage>() != null && d == null)
            {
                d = t.modes[1].GetComponent<WeaponDamage>();
                return d;
            }
        }

        if (d == null)
        {
            d = eqPrefab.GetComponent<WeaponDamage>();
            return d;
        }

        return d;
    }

    private WeaponDamage GetSecondaryWeaponDamageComponent(GameObject eqPrefab)
    {
        WeaponDamage d = null;

        WeaponLogicTransformable t = null;

        // The primary is computed first because every later step uses it. Whatever it returns is
        // treated as the one WeaponDamage the secondary must differ from.
        WeaponDamage primaryD = GetPrimaryWeaponDamageComponent(eqPrefab);

        if (DoesHaveAnyShieldMelee(eqPrefab))
        {
            return null;
        }

        // With no primary there is no secondary, so items without any melee damage stop here.
        if (primaryD == null)
            return null;
        
        t = eqPrefab.GetComponent<WeaponLogicTransformable>();
        if (t == null)
            t = eqPrefab.GetComponent<WeaponLogicTransformableTimed>();
        if (t == null)
            t = eqPrefab.GetComponent<WeaponLogicTransformableBoomerang>();

        if (t != null)
        {
            if (t.modes[0].GetComponent<WeaponDamage>() != null && t.modes[1].GetComponent<WeaponDamage>() != primaryD)
            {
                d = t.modes[0].GetComponent<WeaponDamage>();
            }
            // Mode 1 is checked last, so it replaces a mode 0 choice when both conditions hold.
            if (t.modes[1].GetComponent<WeaponDamage>() != null && t.modes[1].GetComponent<WeaponDamage>() != primaryD)
            {
                d = t.modes[1].GetComponent<WeaponDamage>();
            }
        }

        // The root's WeaponDamage is used only when no mode gave one and it differs from the
        // primary.
        if (d == null  && eqPrefab.GetComponent<WeaponDamage>() != primaryD)
            d = eqPrefab.GetComponent<WeaponDamage>();

        // The final guard makes sure the secondary never equals the primary, so a weapon with a
        // single damage component gets null here.
        if (d == primaryD)
            d = null;

        return d;
    }

    /// <summary>
    /// Null when the prefab has no WeaponLogicDominus; UpdateDominusCard receives that null
    /// unchanged.
    /// </summary>
    private WeaponLogicDominus GetDominusLogic(GameObject eqPrefab)
    {
        return eqPrefab.GetComponent < WeaponLogicDominus>();
    }
    #endregion
}
