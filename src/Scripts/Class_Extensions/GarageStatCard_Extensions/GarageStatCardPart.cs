/*
 * Fills the pages of a part's detail card in the garage and builds the list of pages the player
 * can flip through. The Register methods and UpdateSimpleDisplayWith decide which GameObjects
 * belong to each page, and the Update methods write values into them and set the has flags.
 * RebuildCardSets then adds the simple page, then the ranged, main melee, secondary melee and
 * dominus pages whose flags are set, and the lore page last. The Update calls therefore belong
 * before RebuildCardSets, since each flag keeps its last value. Page lists are indexed by
 * position, so each needs enough entries for the indices its Update method writes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Rewired;

public class GarageStatCardPart : GarageStatCard 
{	
	[Header("Part Stat References")]
    public List<GameObject> simpleStatCard;
	public List<GameObject> mainMeleeStatCard;
    public List<GameObject> secondaryMeleeStatCard;
    public List<GameObject> dominusStatCard;
    public List<GameObject> loreCard; 
    public List<GameObject> rangedCard; 

    /// <summary>
    /// Read by RebuildCardSets; each is set true by its Update method on success and false when
    /// that method's input is null.
    /// </summary>
    [Header("Detailed Page Availability")]
    public bool hasMeleeMain; 
    public bool hasMeleeSecondary; 
    public bool hasDominus;
    public bool hasRangedCard;

    private Text textName; 
    private Text textDescription;
    private Text textDamage;
    private Text textAmmo;
    private Text textDurability; 
    private Text textWeight;
    private Text textStrength;
    private Text textArmor;
    private Text textSpeed;

    /// <summary>
    /// The Register methods only swap the list reference; unlike UpdateSimpleDisplayWith, they
    /// neither destroy old objects nor activate new ones.
    /// </summary>
    public void RegisterSimpleCard(List<GameObject> simpleDisplayCard)
    {
        simpleStatCard = simpleDisplayCard; 
    }

    public void RegisterDominusCard(List<GameObject> dominusStatCard)
    {
        this.dominusStatCard = dominusStatCard;
    }

    public void RegisterMainMeleeCard(List<GameObject> mainMeleeStatCard)
    {
        this.mainMeleeStatCard = mainMeleeStatCard; 
    }

    public void RegisterSecondaryMeleeCard(List<GameObject> secondaryMeleeStatCard)
    {
        this.secondaryMeleeStatCard = secondaryMeleeStatCard; 
    }

    public void RegisterLoreCard(List<GameObject> loreCard)
    {
        this.loreCard = loreCard;
    }

    public void RegisterRangedCard(List<GameObject> rangedCard)
    {
        this.rangedCard = rangedCard;
    }

    /// <summary>
    /// Destroys the objects of the previous simple card before adopting the new list, then
    /// activates each new entry.
    /// </summary>
    public void UpdateSimpleDisplayWith(List<GameObject> newSimpleDisplay)
    {
        ClearSimpleStatCard();
        simpleStatCard = newSimpleDisplay; 

        foreach (GameObject part in newSimpleDisplay)
        {
            part.SetActive(true);
        }
    }

    
    /// <summary>
    /// Index 0 is not written; entries 1 to 5 get the neutral, forward, back, left and right
    /// attacks, so the list needs at least six elements.
    /// </summary>
    public void UpdateMainMeleeCard(WeaponDamage wepDamage)
    {
        if (wepDamage == null)
        {
            hasMeleeMain = false;
            return; 
        }

        string neutral = GetDamageDisplayString(wepDamage.neutralAttack.healthDamage, wepDamage.neutralAttack.stabilityDamage);
        string forward = GetDamageDisplayString(wepDamage.forwardAttack.healthDamage, wepDamage.forwardAttack.stabilityDamage);
        string back = GetDamageDisplayString(wepDamage.backAttack.healthDamage, wepDamage.backAttack.stabilityDamage);
        string left = GetDamageDisplayString(wepDamage.leftAttack.healthDamage, wepDamage.leftAttack.stabilityDamage);
        string right = GetDamageDisplayString(wepDamage.rightAttack.healthDamage, wepDamage.rightAttack.stabilityDamage);
        
            mainMeleeStatCard[1].GetComponent<PartStatDisplay>().SetValue(neutral);
            mainMeleeStatCard[2].GetComponent<PartStatDisplay>().SetValue(forward);
            mainMeleeStatCard[3].GetComponent<PartStatDisplay>().SetValue(back);
            mainMeleeStatCard[4].GetComponent<PartStatDisplay>().SetValue(left);
            mainMeleeStatCard[5].GetComponent<PartStatDisplay>().SetValue(right);
        
        mainMeleeStatCard[1].name = "MainMelee_Neutral";
        mainMeleeStatCard[2].name = "MainMelee_Forward";
        mainMeleeStatCard[3].name = "MainMelee_Back";
        mainMeleeStatCard[4].name = "MainMelee_Left";
        mainMeleeStatCard[5].name = "MainMelee_Right";

        hasMeleeMain = true; 
    }

    /// <summary>
    /// Uses the same layout, index rules and null handling as UpdateMainMeleeCard, applied to the
    /// secondary list.
    /// </summary>
    public void UpdateSecondaryMeleeCard(WeaponDamage wepDamage)
    {
        if (wepDamage == null)
        {
            hasMeleeSecondary = false;
            return; 
        }
        // store, since referenced 5x 
        string neutral = GetDamageDisplayString(wepDamage.neutralAttack.healthDamage, wepDamage.neutralAttack.stabilityDamage);
        string forward = GetDamageDisplayString(wepDamage.forwardAttack.healthDamage, wepDamage.forwardAttack.stabilityDamage);
        string back = GetDamageDisplayString(wepDamage.backAttack.healthDamage, wepDamage.backAttack.stabilityDamage);
        string left = GetDamageDisplayString(wepDamage.leftAttack.healthDamage, wepDamage.leftAttack.stabilityDamage);
        string right = GetDamageDisplayString(wepDamage.rightAttack.healthDamage, wepDamage.rightAttack.stabilityDamage);
        
            secondaryMeleeStatCard[1].GetComponent<PartStatDisplay>().SetValue(neutral);  
            secondaryMeleeStatCard[2].GetComponent<PartStatDisplay>().SetValue(forward);  
            secondaryMeleeStatCard[3].GetComponent<PartStatDisplay>().SetValue(back);  
            secondaryMeleeStatCard[4].GetComponent<PartStatDisplay>().SetValue(left); 
            secondaryMeleeStatCard[5].GetComponent<PartStatDisplay>().SetValue(right); 
        
        secondaryMeleeStatCard[1].name = "MainMelee_Neutral";
        secondaryMeleeStatCard[2].name = "MainMelee_Forward";
        secondaryMeleeStatCard[3].name = "MainMelee_Back";
        secondaryMeleeStatCard[4].name = "MainMelee_Left";
        secondaryMeleeStatCard[5].name = "MainMelee_Right";

        hasMeleeSecondary = true; 
    }

    /// <summary>
    /// Reads three damage sources: a WeaponProjectile on the dominus object itself and hitscan
    /// projectiles on its children named 2 and 3. List entries 1 to 3 take them in that order, so
    /// the list needs at least four elements.
    /// </summary>
    public void UpdateDominusCard(WeaponLogicDominus wepDominus)
    {
        if (wepDominus == null)
        {
            hasDominus = false; 
            return; 
        }

        WeaponProjectile projectile = wepDominus.gameObject.GetComponent<WeaponProjectile>();
        WeaponProjectileHitscan hitscanProjectile = wepDominus.gameObject.transform.FindChild("2").GetComponent<WeaponProjectileHitscan>(); 
        WeaponProjectileHitscan hitscanProjectile_smoke = wepDominus.gameObject.transform.FindChild("3").GetComponent<WeaponProjectileHitscan>();

        string blue = GetDamageDisplayString(projectile.healthDamagePerProjectile, projectile.stabilityDamagePerProjectile);
        string red = GetDamageDisplayString(hitscanProjectile.healthDamagePerProjectile, hitscanProjectile.stabilityDamagePerProjectile);
        string smoke = GetDamageDisplayString(hitscanProjectile_smoke.healthDamagePerProjectile, hitscanProjectile_smoke.stabilityDamagePerProjectile);

        // set blue 
        dominusStatCard[1].GetComponent<PartStatDisplay>().SetValue(blue);
        // set red 
        dominusStatCard[2].GetComponent<PartStatDisplay>().SetValue(red);
        // set smoke 
        dominusStatCard[3].GetComponent<PartStatDisplay>().SetValue(smoke);

        hasDominus = true;
    }

    /// <summary>
    /// Entry 0 shows the manufacturer and entry 1 the flavor text. There is no has flag because
    /// RebuildCardSets always adds the lore page, and eq must not be null.
    /// </summary>
    public void UpdateLoreCard(Equippable eq)
    {
        // Manufacturer 
        loreCard[0].GetComponent<PartStatDisplay>().SetValue(eq.manufacturer.ToString());

        // Flavor Text
        loreCard[1].GetComponent<PartHeader>().Initialize(eq.flavorText);
    }

    /// <summary>
    /// Projectile version: entry 1 shows damage per projectile and entry 2 shows projectilePerShot,
    /// while entry 3 is not touched; the list needs at least seven elements.
    /// </summary>
    public void UpdateRangedCard(WeaponProjectile wl_G, WeaponAmmunition ammo)
    {
        if (wl_G == null || ammo == null)
        {
            hasRangedCard = false; 
            return; 
        }
        // Both ammo kinds are looked up on the ammunition object, and either or both may be
        // absent.
        WeaponAmmunitionRechargeable rechargeable = ammo.gameObject.GetComponent<WeaponAmmunitionRechargeable>();
        WeaponAmmunitionReloadable reloadable = ammo.gameObject.GetComponent<WeaponAmmunitionReloadable>();

        // damage
        rangedCard[1].GetComponent<PartStatDisplay>().SetValue(GetDamageDisplayString(wl_G.healthDamagePerProjectile, wl_G.stabilityDamagePerProjectile)); 

        // projectile count   
        rangedCard[2].GetComponent<PartStatDisplay>().SetValue(wl_G.projectilePerShot.ToString()); 

        //ammo - clear then set 
        rangedCard[4].SetActive(false);
        rangedCard[5].SetActive(false);
        rangedCard[6].SetActive(false);

        // Rows 4 to 6 were hidden just above, so a row left over from a previous weapon stays
        // hidden when this one lacks that ammo kind.
        if (ammo != null)
        {
            rangedCard[4].SetActive(true);
            rangedCard[4].GetComponent<PartStatDisplay>().SetValue(ammo.ammoMax.ToString()); 
        }

        if (reloadable != null)
        {
            rangedCard[5].SetActive(true);
            // Reloads that refill completely show MAX instead of a number.
            if (reloadable.useMaxAmmoOnReload)
            {
                rangedCard[5].GetComponent<PartStatDisplay>().SetValue("MAX"); 
            }
            else 
            {
                rangedCard[5].GetComponent<PartStatDisplay>().SetValue(reloadable.ammoGain.ToString()); 
            }
        }

        if (rechargeable != null)
        {
            rangedCard[6].SetActive(true);
            rangedCard[6].GetComponent<PartStatDisplay>().SetValue(rechargeable.ammoGain.ToString()); 
        }

        hasRangedCard = true;
    }

    /// <summary>
    /// Hitscan version: it always reports one projectile per shot and shows reloadable.ammoGain
    /// without the MAX case.
    /// </summary>
    public void UpdateRangedCard(WeaponProjectileHitscan wl_HS, WeaponAmmunition ammo)
    {
        if (wl_HS == null || ammo == null)
        {
            hasRangedCard = false; 
            return; 
        }
        WeaponAmmunitionRechargeable rechargeable = ammo.gameObject.GetComponent<WeaponAmmunitionRechargeable>();
        WeaponAmmunitionReloadable reloadable = ammo.gameObject.GetComponent<WeaponAmmunitionReloadable>();

        // damage
        rangedCard[1].GetComponent<PartStatDisplay>().SetValue(GetDamageDisplayString(wl_HS.healthDamagePerProjectile, wl_HS.stabilityDamagePerProjectile)); 

        // projectile count   
        rangedCard[2].GetComponent<PartStatDisplay>().SetValue("1"); 

        //ammo - clear then set 
        rangedCard[4].SetActive(false);
        rangedCard[5].SetActive(false);
        rangedCard[6].SetActive(false);

        if (ammo != null)
        {
            rangedCard[4].SetActive(true);
            rangedCard[4].GetComponent<PartStatDisplay>().SetValue(ammo.ammoMax.ToString()); 
        }

        if (reloadable != null)
        {
            rangedCard[5].SetActive(true);
            rangedCard[5].GetComponent<PartStatDisplay>().SetValue(reloadable.ammoGain.ToString()); 
        }

        if (rechargeable != null)
        {
            rangedCard[6].SetActive(true);
            rangedCard[6].GetComponent<PartStatDisplay>().SetValue(rechargeable.ammoGain.ToString()); 
        }

        hasRangedCard = true;
    }

    /// <summary>
    /// Pages are rebuilt from scratch each time; index 0 is the simple page, so the card reopens on
    /// it.
    /// </summary>
    public void RebuildCardSets()
    {
        HideAllCardSets();
        cardSets.Clear();

        GarageStatCard.CardSet simpleCardSet = new GarageStatCard.CardSet();
        simpleCardSet.cardSetContents = simpleStatCard; 
        cardSets.Add(simpleCardSet);

        if (hasRangedCard) 
        {
            GarageStatCard.CardSet rangedCardSet = new GarageStatCard.CardSet();
            rangedCardSet.cardSetContents = rangedCard; 
            cardSets.Add(rangedCardSet);
        }

        if (hasMeleeMain)
        {
            GarageStatCard.CardSet mainMeleeCardSet = new GarageStatCard.CardSet();
            mainMeleeCardSet.cardSetContents = mainMeleeStatCard; 
            cardSets.Add(mainMeleeCardSet);
        }

        if (hasMeleeSecondary)
        {
            GarageStatCard.CardSet secondaryMeleeCardSet = new GarageStatCard.CardSet();
            secondaryMeleeCardSet.cardSetContents = secondaryMeleeStatCard; 
            cardSets.Add(secondaryMeleeCardSet);
        }

        if (hasDominus)
        {
            GarageStatCard.CardSet dominusCardSet = new GarageStatCard.CardSet();
            dominusCardSet.cardSetContents = dominusStatCard; 
            cardSets.Add(dominusCardSet);
        }

        // The lore page is always last and always present, so with no flags set there are exactly
        // two pages.
        GarageStatCard.CardSet loreCardSet = new GarageStatCard.CardSet();
        loreCardSet.cardSetContents = loreCard; 
        cardSets.Add(loreCardSet);

        ClampCardSetIndex();
        cardSetIndex = 0;
        ShowCardSet(); 
    }

    /// <summary>
    /// Destroys every GameObject in the current simple list, then empties that same list object.
    /// </summary>
    private void ClearSimpleStatCard()
    {
        for (int i = 0; i < simpleStatCard.Count; i++)
        {
            Destroy(simpleStatCard[i]);
        }

        simpleStatCard.Clear();
    }

    /// <summary>
    /// The first value follows A: and the second follows S:, so 25 and 10 give A:25 : S:10.
    /// </summary>
    private string GetDamageDisplayString(float armorDamage, float stabDamage)
    {
        return "A:" + armorDamage.ToString() + " : " + "S:" + stabDamage.ToString();
    }
}
