/*
 * Builds a mech's loadout from a profile: it creates weapon instances under the attachment
 * transforms, derives stats from the body parts and the weapon weights, and writes those stats to
 * the health, physics and poise components. It then adds up weapon passives by type and applies
 * the totals, colors the body and weapon parts, and can rescale bones in SD mode. Initialize is
 * the normal path, Initialize_Horde adds per-preset modifiers and a uniform scale, and
 * InitializeAsDummy creates display-only weapons. Each path caches component references first,
 * then fills mechProfile, builds weapons, and only then reads the weapon slots for stats, passives
 * and colors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerLoadout : MonoBehaviour
{
    [Header("Attachment Points")]
    public Transform weaponLeftRoot;
    public Transform weaponRightRoot;
    public Transform weaponBackRoot;
    public Transform weaponShoulderRoot;
    public Transform weaponShoulderRootLeft;
    public Transform weaponShoulderRootRight;
    public Transform weaponInternalRoot;

    [Header("SD Mode Modifiers")]
    public Transform neck;
    public Transform clavicleR;
    public Transform clavicleL;
    public Transform elbowR;
    public Transform elbowL;
    public Transform pelvisR;
    public Transform pelvisL;

    [Header("Dummy Weapons")]
    public GameObject dummyRightWeapon;
    public GameObject dummyLeftWeapon;
    public GameObject dummyBackWeapon;
    public GameObject dummyShoulderWeapon;

	/// <summary>
	/// Every WeaponColor passed through ColorizePart is recorded here so that Hit can reach it.
	/// ColorizeParts replaces the list, but ColorizeDummyParts appends to whatever list is already
	/// present.
	/// </summary>
	public List<WeaponColor> weaponColors;

    [Header("Debug")]
    public bool forceUsePreset;
    public MechProfilePreset preset;

    /// <summary>
    /// Recalculated as a group by CalculateStats; dummy initialization never sets them, so they
    /// keep their earlier values there.
    /// </summary>
    private float _baseHealth;
    private float _baseSpeed;
    private float _baseStrength;
    private float _totalWeight;

    private float _speed;
    private float _stability;
    private float _deflection;

    private MechProfile mechProfile;
    private PlayerBodyParts playerBody;
    private PlayerWeapon playerWeapon;
    private BoosterParticle playerParticles;

    /// <summary>
    /// Cleared at the start of ApplyPassives, filled by FindPassives, and summed by ApplyPassive.
    /// </summary>
    private List<WeaponPassive> allPassives = new List<WeaponPassive>();

    public float baseHealth
    {
        get { return _baseHealth; }
        private set { _baseHealth = value; }
    }

    public float baseSpeed
    {
        get { return _baseSpeed; }
        private set { _baseSpeed = value; }
    }

    public float baseStrength
    {
        get { return _baseStrength; }
        private set { _baseStrength = value; }
    }

    public float totalWeight
    {
        get { return _totalWeight; }
        private set { _totalWeight = value; }
    }

    public float speed
    {
        get { return _speed; }
        private set { _speed = value; }
    }

    public float stability
    {
        get { return _stability; }
        private set { _stability = value; }
    }

    public float deflection
    {
        get { return _deflection; }
        private set { _deflection = value; }
    }

    /// <summary>
    /// Uses a strict comparison: with strength 100 and weight 100 the mech is not overweight, but
    /// at 100.5 it is, and GetSpeed starts reducing speed.
    /// </summary>
    public bool overweight
    {
        get { return totalWeight > baseStrength; }
    }

    /// <summary>
    /// Horde setup: the profile comes from hordeData.basePreset, and the stat modifiers and the
    /// transform scale come from hordeData. Unlike Initialize, it does not call ListRenderers.
    /// </summary>
    public void Initialize_Horde(HordeMechPreset hordeData)
    {
        if (hordeData == null)
        {
            Debug.Log("Tried to initialize with null hordeData");
            return;
        }

        // These references are cached before anything else, because the loadout, passive and color
        // steps all read them.
        playerBody = Utility.GetComponent<PlayerBodyParts>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
        playerParticles = Utility.GetComponent<BoosterParticle>(gameObject);


        mechProfile = hordeData.basePreset.ToMechProfile();

        playerBody.Initialize(mechProfile);

        // The loadout must come before ApplyPassives and ColorizeParts, since both read the weapon
        // slots of playerWeapon that this call fills.
        ApplyLoadout();

        ApplyHordeModeStats(hordeData);

        // Passives run after the stats have been written, so the bonus handlers receive totals on
        // top of components that already hold their base values.
        ApplyPassives();

        ColorizeParts();
        // A uniform scale on the whole mech, for example scale 1.5 gives (1.5, 1.5, 1.5); the SD
        // bone scales set afterwards are local to their bones and do not combine with this value.
        this.transform.localScale = Vector3.one * hordeData.scale;

        ApplySDModeModifiers();
    }

    /// <summary>
    /// On a null profile it logs and returns before caching any component, which leaves the mech
    /// without weapons or stats.
    /// </summary>
    public void Initialize(MechProfile mechProfile)
    {
        if (mechProfile == null)
        {
            Debug.Log("Tried to initialize with null mechProfile");
            return;
        }

        playerBody = Utility.GetComponent<PlayerBodyParts>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
        playerParticles = Utility.GetComponent<BoosterParticle>(gameObject);

        // The replacement happens before the field is assigned, so every later step uses the
        // preset's profile rather than the argument.
        if (forceUsePreset)
            mechProfile = preset.ToMechProfile();

        playerBody.Initialize(mechProfile);

        this.mechProfile = mechProfile;

        ApplyLoadout();

        ApplyStats();

        ApplyPassives();

        ColorizeParts();

        // Only this path sets the afterimage color from the torso color.
        ListRenderers();

        ApplySDModeModifiers();
    }

    //Same as Initialize, but loads display-only weapons without stats or passives
    public void InitializeAsDummy(MechProfile mechProfile)
    {
        playerBody = Utility.GetComponent<PlayerBodyParts>(gameObject);
        playerParticles = Utility.GetComponent<BoosterParticle>(gameObject);
        playerBody.Initialize(mechProfile);

        this.mechProfile = mechProfile;

        ApplyDummyLoadout();

        ColorizeDummyParts();

        ApplySDModeModifiers();
    }

    /// <summary>
    /// Besides building the dummy, stores preset in the field that Initialize reads when
    /// forceUsePreset is set.
    /// </summary>
    public void InitializeAsDummy(MechProfile mechProfile, MechProfilePreset preset)
    {
        playerBody = Utility.GetComponent<PlayerBodyParts>(gameObject);
        playerParticles = Utility.GetComponent<BoosterParticle>(gameObject);
        playerBody.Initialize(mechProfile);

        this.mechProfile = mechProfile;
        this.preset = preset;

        ApplyDummyLoadout();

        ColorizeDummyParts();

        ApplySDModeModifiers();
    }


    /// <summary>
    /// Earlier dummy instances are removed before new ones are made. Shoulder objects sit under
    /// other roots, not under the shoulder weapon, so the mount must destroy them explicitly; this
    /// expects a WeaponShoulderMount on the previous shoulder dummy.
    /// </summary>
    public void ApplyDummyLoadout()
    {
        if (dummyRightWeapon != null)
            Destroy(dummyRightWeapon);
        if (dummyLeftWeapon != null)
            Destroy(dummyLeftWeapon);
        if (dummyBackWeapon != null)
            Destroy(dummyBackWeapon);
        if (dummyShoulderWeapon != null)
        {
            WeaponShoulderMount mount = dummyShoulderWeapon.GetComponent<WeaponShoulderMount>();
            mount.DestroyAllMountedObjects();
            Destroy(dummyShoulderWeapon);
        }
        // An empty slot yields null here: the default hand weapons that LoadWeapon uses are not
        // applied to dummies.
        dummyLeftWeapon = LoadDummyWeapon(mechProfile.weapons.left, weaponLeftRoot, WeaponHandSlot.LeftHand);
        dummyRightWeapon = LoadDummyWeapon(mechProfile.weapons.right, weaponRightRoot, WeaponHandSlot.RightHand);
        dummyBackWeapon = LoadDummyWeapon(mechProfile.weapons.back, weaponBackRoot);
        dummyShoulderWeapon = LoadDummyWeapon(mechProfile.weapons.shoulder, weaponShoulderRoot, weaponShoulderRootLeft, weaponShoulderRootRight);
    }

    /// <summary>
    /// Assigns new instances to every slot of playerWeapon. Empty hand slots get the defaults from
    /// Data.Instance, while back and shoulder stay null when they are empty.
    /// </summary>
    public void ApplyLoadout()
    {
        playerWeapon.weaponRight = LoadWeapon(mechProfile.weapons.right, weaponRightRoot, WeaponHandSlot.RightHand);
        playerWeapon.weaponLeft = LoadWeapon(mechProfile.weapons.left, weaponLeftRoot, WeaponHandSlot.LeftHand);
        playerWeapon.weaponBack = LoadWeapon(mechProfile.weapons.back, weaponBackRoot);
        playerWeapon.weaponShoulder = LoadWeapon(mechProfile.weapons.shoulder, weaponShoulderRoot, weaponShoulderRootLeft, weaponShoulderRootRight);
        playerWeapon.weaponInternal = new List<WeaponBase>();

        // Internal weapons skip Initialize and control binding, and a null entry is added to the
        // list as null, which FindPassives then ignores.
        foreach (EquippableWeapon internalWeapon in mechProfile.weapons.internals)
        {
            WeaponBase weapon = LoadWeaponInternal(internalWeapon, weaponInternalRoot);
            playerWeapon.weaponInternal.Add(weapon);
        }
    }

    /// <summary>
    /// Horde variant of ApplyStats. A nonzero hpOverride replaces the summed health (baseHealth
    /// 2000, override 500 gives 500), while zero keeps the sum. Acceleration is scaled by
    /// speedModifier but hoverAcceleration is not. The poise maximum is scaled, but its threshold
    /// is taken from the unscaled stability: stability 150 with modifier 2 gives max 300 and
    /// threshold 75.
    /// </summary>
    private void ApplyHordeModeStats(HordeMechPreset hordeData)
    {
        CalculateStats();

        var health = gameObject.GetComponent<PlayerHealth>();
        health.maxValue = baseHealth;
        if (hordeData.hpOverride != 0)
        {
            health.maxValue = hordeData.hpOverride;
        }
        health.deflection = deflection;

        var physics = gameObject.GetComponent<PlayerPhysics>();
        physics.acceleration = speed * hordeData.speedModifier;
        physics.hoverAcceleration = speed * physics.moveUpwardCoef;

        var poise = gameObject.GetComponent<PlayerPoise>();
        poise.maxValue = stability * hordeData.stabilityModifier;
        poise.threshold = GetStabilityThreshold(stability);
        poise.deflection = deflection;

        playerWeapon = gameObject.GetComponent<PlayerWeapon>();
        playerWeapon.meleeDamageScale = hordeData.meleeDamageModifier;
        playerWeapon.rangedDamageScale = hordeData.rangedDamageModifier;
    }

    /// <summary>
    /// Writes the computed stats to the components without any modifiers. The hover acceleration is
    /// speed times the physics component's own moveUpwardCoef.
    /// </summary>
    private void ApplyStats()
    {
        // now we can calculate stats

        CalculateStats();

        var health = gameObject.GetComponent<PlayerHealth>();
        health.maxValue = baseHealth;
        health.deflection = deflection;

        var physics = gameObject.GetComponent<PlayerPhysics>();
        physics.acceleration = speed;
        physics.hoverAcceleration = speed * physics.moveUpwardCoef;

        var poise = gameObject.GetComponent<PlayerPoise>();
        poise.maxValue = stability;
        poise.threshold = GetStabilityThreshold(stability);
        poise.deflection = deflection;
    }

    /// <summary>
    /// Collects the passives of all four slot weapons and every internal weapon, then runs one
    /// summing pass per passive type and sends each total to its component handler. The
    /// invulnerability and infinite-ammo types are applied only while GameSession is in attract
    /// mode.
    /// </summary>
    private void ApplyPassives()
    {
        allPassives.Clear();

        FindPassives(playerWeapon.weaponLeft);
        FindPassives(playerWeapon.weaponRight);
        FindPassives(playerWeapon.weaponShoulder);
        FindPassives(playerWeapon.weaponBack);
        for (int i = 0; i < playerWeapon.weaponInternal.Count; ++i)
        {
            FindPassives(playerWeapon.weaponInternal[i]);
        }

        ApplyPassive(WeaponPassive.Type.Health, GetComponent<PlayerHealth>().ApplyBonus);
        ApplyPassive(WeaponPassive.Type.Boost, GetComponent<PlayerBoost>().ApplyBonus);
        ApplyPassive(WeaponPassive.Type.Stability, GetComponent<PlayerPoise>().ApplyBonus);
        ApplyPassive(WeaponPassive.Type.Ammo, GetComponent<PlayerWeapon>().ApplyAmmoBonus);
        ApplyPassive(WeaponPassive.Type.ProjectileDamageBonus, GetComponent<PlayerWeapon>().ApplyProjectileDamageBonus);
        ApplyPassive(WeaponPassive.Type.FowardMovement, GetComponent<PlayerPhysics>().ApplyForwardMovementBonus);
        ApplyPassive(WeaponPassive.Type.BackwardMovement, GetComponent<PlayerPhysics>().ApplyBackwardMovementBonus);
        ApplyPassive(WeaponPassive.Type.SidewardMovement, GetComponent<PlayerPhysics>().ApplySidewardMovementBonus);
        ApplyPassive(WeaponPassive.Type.UpwardMovement, GetComponent<PlayerPhysics>().ApplyUpwardMovementBonus);
        ApplyPassive(WeaponPassive.Type.QuickBoostStrength, GetComponent<PlayerPhysics>().ApplyQuickBoostBonus);
        ApplyPassive(WeaponPassive.Type.JumpBoostStrength, GetComponent<PlayerPhysics>().ApplyJumpBoostBonus);
        ApplyPassive(WeaponPassive.Type.Hover, GetComponent<PlayerPhysics>().ApplyHoverBonus);
        if (GameSession.Instance.attractMode)
        {
            ApplyPassive(WeaponPassive.Type.Invulnerability, GetComponent<PlayerHealth>().ApplyInvulnerability);
            ApplyPassive(WeaponPassive.Type.InfiniteAmmo, GetComponent<PlayerWeapon>().ApplyAmmoCheat);
        }
    }

    /// <summary>
    /// Adds the absolute and the relative bonus of every collected passive of the given type and
    /// calls the handler once with both totals. For example, Health passives (100, 0.1) and (50,
    /// 0.05) give one call with (150, 0.15). With no passive of that type the handler is not called
    /// at all, but a single passive with zero values still causes a call.
    /// </summary>
    private void ApplyPassive(WeaponPassive.Type type, Action<float, float> applyValue)
    {
        if (applyValue == null)
            return;

        int count = 0;
        float absoluteBonus = 0.0f;
        float relativeBonus = 0.0f;
        foreach (WeaponPassive passive in allPassives)
        {
            if (passive.type == type)
            {
                absoluteBonus += passive.absoluteBonus;
                relativeBonus += passive.relativeBonus;
                count++;
            }
        }

        if(count > 0)
        {
            applyValue(absoluteBonus, relativeBonus);
        }

    }

    /// <summary>
    /// A transformable weapon is handled through its modes: each non-null mode is searched in turn,
    /// and passives on the transformable object itself are not collected. GetComponents only looks
    /// at the weapon's own GameObject, not its children.
    /// </summary>
    private void FindPassives(WeaponBase weapon)
    {
        if (weapon != null)
        {
            WeaponLogicTransformable transformable = weapon.GetComponent<WeaponLogicTransformable>();
            if (transformable != null)
            {
                foreach (var mode in transformable.modes)
                {
                    if (mode != null)
                        FindPassives(mode);
                }
            }
            else
            {
                WeaponPassive[] passives = weapon.GetComponents<WeaponPassive>();
                allPassives.AddRange(passives);
            }
        }
    }

    /// <summary>
    /// Sets absolute local scales instead of multiplying them, so calling it again gives the same
    /// pose. The neck, for example, always ends up at (2, 2, 2).
    /// </summary>
    private void ApplySDModeModifiers()
    {
        if (CheatSettings.SDMode)
        {
            Debug.Log("Apply SD Modifiers");

            Vector3 pelvisScale = new Vector3(0.8f, 0.5f, 0.8f);
            Vector3 clavicleScale = new Vector3(0.8f, 0.5f, 0.8f);
            Vector3 neckScale = Vector3.one * 2.0f;
            Vector3 elbowScale = new Vector3(1.0f, 2.0f, 1.5f);

            pelvisL.localScale = pelvisScale;
            pelvisR.localScale = pelvisScale;
            clavicleL.localScale = clavicleScale;
            clavicleR.localScale = clavicleScale;
            elbowL.localScale = elbowScale;
            elbowR.localScale = elbowScale;

            neck.localScale = neckScale;
        }
    }

	/// <summary>
	/// Passes WeaponHandSlot.None, which falls into the right-hand branches, so back weapons use
	/// the right-side overrides.
	/// </summary>
	private GameObject LoadDummyWeapon(EquippableWeapon equippableWeapon, Transform root)
	{
		return LoadDummyWeapon(equippableWeapon, root, WeaponHandSlot.None);
	}

	/// <summary>
	/// Each override flag is checked on its own. LeftHand picks the left values, and any other
	/// slot, None included, picks the right values. Unlike LoadWeapon there are no default hands,
	/// no naming, no Initialize and no control binding.
	/// </summary>
	private GameObject LoadDummyWeapon(EquippableWeapon equippableWeapon, Transform root, WeaponHandSlot handSlot)
    {
        if (equippableWeapon == null)
            return null;

        GameObject instance = (GameObject)Instantiate(equippableWeapon.equippablePrefab);

        instance.transform.SetParent(root, false);

        if (equippableWeapon.forceOverrideRotation)
        {
            if(handSlot == WeaponHandSlot.LeftHand)
                instance.transform.localEulerAngles = equippableWeapon.rotationLeft;
            else
                instance.transform.localEulerAngles = equippableWeapon.rotationRight;
        }
        if (equippableWeapon.forceOverridePosition)
        {
            if(handSlot == WeaponHandSlot.LeftHand)
                instance.transform.localPosition = equippableWeapon.positionLeft;
            else
                instance.transform.localPosition = equippableWeapon.positionRight;

        }
        if (equippableWeapon.forceOverrideScale)
        {
            if(handSlot == WeaponHandSlot.LeftHand)
                instance.transform.localScale = equippableWeapon.scaleLeft;
            else
                instance.transform.localScale = equippableWeapon.scaleRight;
        }
        return instance;
    }

    /// <summary>
    /// The main instance goes under root, and two separate shoulder objects go under the left and
    /// right roots. Both are registered with the WeaponShoulderMount on the main instance so that
    /// ApplyDummyLoadout can later destroy them through it. The prefab needs that mount, and both
    /// shoulder objects must be set.
    /// </summary>
    private GameObject LoadDummyWeapon(EquippableWeapon equippableWeapon, Transform root, Transform rootLeft, Transform rootRight)
    {
        if (equippableWeapon != null)
        {            
            GameObject left = LoadDummyWeapon(equippableWeapon, root);
            GameObject shoulderLeft = (GameObject)Instantiate(equippableWeapon.shoulderObjectLeft);
            shoulderLeft.transform.SetParent(rootLeft, false);
            GameObject shoulderRight = (GameObject)Instantiate(equippableWeapon.shoulderObjectRight);
            shoulderRight.transform.SetParent(rootRight, false);
            WeaponShoulderMount mount = left.GetComponent<WeaponShoulderMount>();
            mount.AddMountedObject(shoulderLeft);
            mount.AddMountedObject(shoulderRight);
            return left;
        }
        return null;
    }

    private WeaponBase LoadWeapon(EquippableWeapon equippableWeapon, Transform root)
	{
		return LoadWeapon(equippableWeapon, root, WeaponHandSlot.None);
	}

	/// <summary>
	/// A null weapon becomes the Data default only for the left or right hand, and any other slot
	/// returns null.
	/// </summary>
	private WeaponBase LoadWeapon(EquippableWeapon equippableWeapon, Transform root, WeaponHandSlot handSlot)
    {
        if (equippableWeapon == null)
        {
            if (handSlot == WeaponHandSlot.LeftHand)
            {
                equippableWeapon = Data.Instance.defaultLeftHand;
            }
            else if (handSlot == WeaponHandSlot.RightHand)
            {
                equippableWeapon = Data.Instance.defaultRightHand;
            }
        }

        if (equippableWeapon != null)
        {
            GameObject instance = (GameObject)Instantiate(equippableWeapon.equippablePrefab);

            instance.transform.SetParent(root, false);
            // For example, a mech object named Player1 carrying a weapon whose displayName is
            // Rifle gets an instance named (Player1)Rifle.
            instance.name = string.Format("({0}){1}", gameObject.name, equippableWeapon.displayName);

            if (equippableWeapon.forceOverrideRotation)
            {
                if (handSlot == WeaponHandSlot.LeftHand)
                    instance.transform.localEulerAngles = equippableWeapon.rotationLeft;
                else
                    instance.transform.localEulerAngles = equippableWeapon.rotationRight;
            }
            if (equippableWeapon.forceOverridePosition)
            {
                if (handSlot == WeaponHandSlot.LeftHand)
                    instance.transform.localPosition = equippableWeapon.positionLeft;
                else
                    instance.transform.localPosition = equippableWeapon.positionRight;

            }
            if (equippableWeapon.forceOverrideScale)
            {
                if (handSlot == WeaponHandSlot.LeftHand)
                    instance.transform.localScale = equippableWeapon.scaleLeft;
                else
                    instance.transform.localScale = equippableWeapon.scaleRight;
            }

            WeaponBase weapon = instance.GetComponent<WeaponBase>();
            // Hands the mech's GameObject to the weapon before its logic is configured.
            weapon.Initialize(gameObject);

            WeaponLogic logic = weapon.Get<WeaponLogic>();
            // The slot is assigned before BindControls runs, so binding happens with the hand
            // already known.
            logic.handSlot = handSlot;
            logic.BindControls();

            return weapon;
        }

        return null;
    }

    /// <summary>
    /// Loads the main weapon with no hand slot, so an empty shoulder never gets a default. The
    /// mounted shoulder objects are registered as in the dummy version, but the mount is found
    /// through the weapon's Get&lt;&gt; rather than GetComponent.
    /// </summary>
    private WeaponBase LoadWeapon(EquippableWeapon equippableWeapon, Transform root, Transform rootLeft, Transform rootRight)
    {
        if (equippableWeapon != null)
        {
            WeaponBase left = LoadWeapon(equippableWeapon, root);
            GameObject shoulderLeft = (GameObject)Instantiate(equippableWeapon.shoulderObjectLeft);
            shoulderLeft.transform.SetParent(rootLeft, false);
            GameObject shoulderRight = (GameObject)Instantiate(equippableWeapon.shoulderObjectRight);
            shoulderRight.transform.SetParent(rootRight, false);
            WeaponShoulderMount mount = left.Get<WeaponShoulderMount>();
            mount.AddMountedObject(shoulderLeft);
            mount.AddMountedObject(shoulderRight);
            return left;
        }
        return null;
    }
	

    /// <summary>
    /// Only instantiates, parents and names the weapon. There are no transform overrides,
    /// Initialize call, control binding or default weapon.
    /// </summary>
    private WeaponBase LoadWeaponInternal(EquippableWeapon equippableWeapon, Transform root)
    {
        if (equippableWeapon != null)
        {
            GameObject instance = (GameObject)Instantiate(equippableWeapon.equippablePrefab);

            instance.transform.SetParent(root, false);
            instance.name = string.Format("({0}){1}", gameObject.name, equippableWeapon.displayName);

            WeaponBase weapon = instance.GetComponent<WeaponBase>();

            return weapon;
        }
        return null;
    }


    /// <summary>
    /// Starts a new weaponColors list and colors the four body parts, then each occupied weapon
    /// slot with its matching color from the profile. Internal weapons are not colored.
    /// </summary>
    private void ColorizeParts()
    {
        weaponColors = new List<WeaponColor>();
        ColorizePart(playerBody.colorHead, mechProfile.body.headColor);
        ColorizePart(playerBody.colorTorso, mechProfile.body.torsoColor);
        ColorizePart(playerBody.colorArms, mechProfile.body.armsColor);
        ColorizePart(playerBody.colorLegs, mechProfile.body.legsColor);

        if (playerWeapon.weaponLeft != null)
        {
            ColorizePart(playerWeapon.weaponLeft.Get<WeaponColor>(), mechProfile.weapons.leftColor);
        }
        if (playerWeapon.weaponRight != null)
        {
            ColorizePart(playerWeapon.weaponRight.Get<WeaponColor>(), mechProfile.weapons.rightColor);
        }
        if (playerWeapon.weaponBack != null)
        {
            ColorizePart(playerWeapon.weaponBack.Get<WeaponColor>(), mechProfile.weapons.backColor);
        }
        if (playerWeapon.weaponShoulder != null)
        {
            ColorizePart(playerWeapon.weaponShoulder.Get<WeaponColor>(), mechProfile.weapons.shoulderColor);
        }
    }

    /// <summary>
    /// Same as ColorizeParts but works on the dummy GameObjects, and it adds to the existing
    /// weaponColors list.
    /// </summary>
    public void ColorizeDummyParts()
    {
        ColorizePart(playerBody.colorHead, mechProfile.body.headColor);
        ColorizePart(playerBody.colorTorso, mechProfile.body.torsoColor);
        ColorizePart(playerBody.colorArms, mechProfile.body.armsColor);
        ColorizePart(playerBody.colorLegs, mechProfile.body.legsColor);

        if (dummyLeftWeapon != null)
        {
            ColorizePart(dummyLeftWeapon.GetComponent<WeaponColor>(), mechProfile.weapons.leftColor);
        }
        if (dummyRightWeapon != null)
        {
            ColorizePart(dummyRightWeapon.GetComponent<WeaponColor>(), mechProfile.weapons.rightColor);
        }
        if (dummyBackWeapon != null)
        {
            ColorizePart(dummyBackWeapon.GetComponent<WeaponColor>(), mechProfile.weapons.backColor);
        }
        if (dummyShoulderWeapon != null)
        {
            ColorizePart(dummyShoulderWeapon.GetComponent<WeaponColor>(), mechProfile.weapons.shoulderColor);
        }
    }

    /// <summary>
    /// The component is recorded even when colorProfile is null, so Hit still reaches it. Boosters
    /// are applied to each renderer's GameObject together with the WeaponLogic found next to the
    /// WeaponColor, which is null for parts that have none.
    /// </summary>
    private void ColorizePart(WeaponColor weaponColor, ColorProfile colorProfile)
    {
        if (weaponColor != null)
        {
            WeaponLogic logic = weaponColor.gameObject.GetComponent<WeaponLogic>();
			weaponColors.Add(weaponColor);
			
            if (colorProfile != null)
            {
                weaponColor.Colorize(colorProfile.asArray);            
            }

            foreach(var r in weaponColor.renderers)
            {
                if(playerParticles != null)
                {
                    playerParticles.ApplyBoosters(r.gameObject, logic);
                }
            }

        }
    }

    /// <summary>
    /// The afterimage color is element 4 of the torso color array. A luminosity below 0.25, for
    /// example 0.2, marks it dark; this code only ever sets that flag to true. The alpha is forced
    /// to 0.1 only after the HSL check.
    /// </summary>
    private void ListRenderers()
    {
        playerParticles.ListRenderers();
        playerParticles.afterimageColor = mechProfile.body.torsoColor.asArray[4];
        ColorHSL color = ColorHSL.FromRGB(playerParticles.afterimageColor);
        if (color.luminosity < 0.25f)
        {
            playerParticles.afterimageIsDark = true;
        }
        playerParticles.afterimageColor.a = 0.1f;
    }

    /// <summary>
    /// The order is required: speed reads totalWeight and baseStrength through overweight,
    /// stability reads baseHealth and baseStrength, and deflection reads baseSpeed and baseHealth,
    /// so all base values must be set first.
    /// </summary>
    private void CalculateStats()
    {
        baseHealth = GetBaseHealth();
        baseSpeed = GetBaseSpeed();
        baseStrength = GetBaseStrength();
        totalWeight = GetTotalWeight();
        speed = GetSpeed();
        stability = GetStability();
        deflection = GetDeflection();
    }

    /// <summary>
    /// Sums over head, torso, arms and legs; each of the four parts must be non-null.
    /// </summary>
    private float GetBaseHealth()
    {
        float health = 0;
        health += mechProfile.body.head.baseHealth;
        health += mechProfile.body.torso.baseHealth;
        health += mechProfile.body.arms.baseHealth;
        health += mechProfile.body.legs.baseHealth;
        return health;
    }

    private float GetBaseSpeed()
    {
        float speed = 0;
        speed += mechProfile.body.head.baseSpeed;
        speed += mechProfile.body.torso.baseSpeed;
        speed += mechProfile.body.arms.baseSpeed;
        speed += mechProfile.body.legs.baseSpeed;
        return speed;
    }

    private float GetBaseStrength()
    {
        float strength = 0;
        strength += mechProfile.body.head.baseStrength;
        strength += mechProfile.body.torso.baseStrength;
        strength += mechProfile.body.arms.baseStrength;
        strength += mechProfile.body.legs.baseStrength;
        return strength;
    }

    // the total weight of all the equipped weapons
    private float GetTotalWeight()
    {
        float weight = 0;

        if (mechProfile.weapons.left != null)
        {
            weight += mechProfile.weapons.left.weight;
        }
        if (mechProfile.weapons.right != null)
        {
            weight += mechProfile.weapons.right.weight;
        }
        if (mechProfile.weapons.back != null)
        {
            weight += mechProfile.weapons.back.weight;
        }
        if (mechProfile.weapons.shoulder != null)
        {
            weight += mechProfile.weapons.shoulder.weight;
        }
        foreach (EquippableWeapon equippableWeapon in mechProfile.weapons.internals)
        {
            if (equippableWeapon != null)
            {
                weight += equippableWeapon.weight;
            }
        }

        return weight;
    }

    // return final speed based on base speed, based on how overweight the robot is.
    private float GetSpeed()
    {
        float over = Mathf.Clamp(totalWeight - baseStrength, 0.0f, float.PositiveInfinity);
        float speedModifer = overweight ? 1.0f - over / baseStrength : 1.0f;
        speedModifer = Mathf.Clamp(speedModifer, 0.0f, float.PositiveInfinity);

        float minSpeed = 0.1f;

        float speed = baseSpeed * speedModifer;
        speed = Mathf.Clamp(speed, baseSpeed * minSpeed, float.PositiveInfinity);

        return speed;
    }

    // return final stability
    private float GetStability()
    {
        float stability = ((baseHealth + baseStrength) * 0.5f) * 0.1f;
        return stability;
    }

    /// <summary>
    /// Half of the stability it is given, so 150 gives 75.
    /// </summary>
    private float GetStabilityThreshold(float baseStability)
    {
        return baseStability * 0.5f;
    }

    /// <summary>
    /// The average of base speed and base health divided by 25000, capped at 0.25. Speed 200 and
    /// health 2000 give 1100 / 25000 = 0.044, and the cap is reached once the average hits 6250.
    /// </summary>
    private float GetDeflection()
    {
        float maxDeflection = 0.25f;
        float maxPower = 25000.0f;
        float power = (baseSpeed + baseHealth) * 0.5f;
        float deflection = power / maxPower;
        deflection = Mathf.Clamp(deflection, 0.0f, maxDeflection);
        return deflection;
    }
	
	/// <summary>
	/// Passes the hit to every WeaponColor recorded by the last colorize pass, body parts included.
	/// </summary>
	public void Hit()
	{
		for (int i = 0; i < weaponColors.Count; ++i)
		{
			weaponColors[i].Hit();
		}
	}
	
}
