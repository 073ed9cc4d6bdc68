/*
 * Builds every weapon prefab the equipment data refers to, along with the shared projectiles,
 * effects, shoulder pods and the HUD weapon plate. Register runs the builders in dependency order.
 * It makes the plate and the named prefabs first, because later parts store the plate or look
 * those prefabs up by name. Each weapon is assembled from small helpers that add components and
 * fill their fields: Part, Melee, Ammo, Shots or Beam, Gun, and Cue. Finish then records each
 * weapon's component list. At runtime, WeaponCues copies a weapon's animation cues onto the mech's
 * AnimationEvents, and WeaponEventRelay forwards the weapon-only cue messages to the active
 * weapon's WeaponAnimation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Type = WeaponBase.WeaponType;
using Control = WeaponControl.Type;

// The weapons the equipment data names (hands, shoulder, back, internals), their projectiles, effects and HUD plates.
// Clip names follow the mech animator's kinds (attack*, bash*, fire*, empty*, reload*, transform*, guard*); other clips carry their own cues.
public static class WeaponPrefabs
{
    /// <summary>
    /// Set once by Plate and handed to every Part as its WeaponUI display prefab. If a Part were
    /// built before Plate ran, it would get null.
    /// </summary>
    static GameObject plate;

    /// <summary>
    /// Entry point. The order of the calls matters: effects, plate, projectiles and the boomerang
    /// anchor come before any weapon that stores them or fetches them through EngineHost.GetPrefab.
    /// </summary>
    public static void Register()
    {
        // These effect prefabs are fetched by name later, for example "FX_Hit" in Shell and Melee
        // and "FX_Beam" in Beam, so they are created before any weapon.
        foreach (string fx in new[] { "FX_Hit", "FX_Block", "FX_Parry", "FX_Explosion", "FX_Beam" }) Build.Prefab(fx, typeof(ParticleSystem));
        Plate();
        Projectiles();
        Pod("Shoulder_Pod_Left");
        Pod("Shoulder_Pod_Right");
        HandWeapons();
        Transformables();
        ShoulderWeapons();
        BackWeapons();
        // Internals take either a flat bonus or a relative one; here armor adds 200 health and the
        // stabilizer adds 0.5 relative stability.
        Internal("Internal_Armor", WeaponPassive.Type.Health, 200, 0);
        Internal("Internal_Stabilizer", WeaponPassive.Type.Stability, 0, 0.5f);
        Internal("Internal_AmmoPack", WeaponPassive.Type.Ammo, 0, 0.5f);
        Internal("Internal_BoostCell", WeaponPassive.Type.Boost, 30, 0);
    }

    // The weapon plate under the HUD's weapon root: flash, gauge and ammo text.
    static void Plate()
    {
        // Kept in the static field so each later Part can point its WeaponUI at this same plate.
        plate = Build.Prefab("WeaponPlate");
        plate.AddComponent<RectTransform>();
        WeaponUIAnimation flash = plate.AddComponent<WeaponUIAnimation>();
        flash.animShake = plate.AddComponent<LeanShake>();
        // The flash image gets its own CanvasGroup so the flash can be faded as a group.
        flash.imageFlash = Build.Image("Flash", plate.transform);
        flash.canvasFlash = flash.imageFlash.gameObject.AddComponent<CanvasGroup>();
        WeaponUIGauge gauge = Build.Add<WeaponUIGauge>("Gauge", plate.transform);
        gauge.imageFill = Build.Image("GaugeFill", gauge.transform);
        WeaponUIText text = Build.Add<WeaponUIText>("Ammo", plate.transform);
        text.text = Build.Text("AmmoText", text.transform, "0");
    }

    /// <summary>
    /// Builds the runtime projectile prefabs that the weapons fetch by name: "Projectile" for most
    /// guns, "ProjectileBoomerang", "BoomerangAnchor" for the thrown boomerang, and "Missile".
    /// </summary>
    static void Projectiles()
    {
        GameObject shot = Build.Prefab("Projectile", typeof(Rigidbody), typeof(Projectile), typeof(WeaponColor), typeof(SphereCollider));
        Projectile projectile = shot.GetComponent<Projectile>();
        Shell(shot, projectile);
        // The collider is a trigger and the layer is Ignore Raycast, so shots report overlaps
        // without pushing bodies and are left out of raycasts.
        shot.GetComponent<SphereCollider>().isTrigger = true;
        shot.layer = LayerMask.NameToLayer("Ignore Raycast");

        GameObject boomerang = Build.Prefab("ProjectileBoomerang", typeof(Rigidbody), typeof(ProjectileBoomerang), typeof(WeaponColor));
        Shell(boomerang, boomerang.GetComponent<ProjectileBoomerang>());
        // The boomerang is kinematic, so its motion is not driven by physics forces. Its
        // 1.5-radius trigger sphere acts as the blade's hit area.
        boomerang.GetComponent<Rigidbody>().isKinematic = true;
        SphereCollider blade = boomerang.AddComponent<SphereCollider>();
        blade.isTrigger = true;
        blade.radius = 1.5f;

        GameObject anchor = Build.Prefab("BoomerangAnchor", typeof(BoxCollider));
        anchor.GetComponent<BoxCollider>().isTrigger = true;
        // A 4x4x4 trigger box; WeaponThrowing places it with anchorOffset when the boomerang is
        // thrown.
        anchor.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);

        // The missile does not go through Shell, so its gravity, colors and effects are set up
        // here instead.
        GameObject missileObject = Build.Prefab("Missile", typeof(Rigidbody), typeof(Missile), typeof(WeaponColor), typeof(SphereCollider));
        missileObject.GetComponent<Rigidbody>().useGravity = false;
        missileObject.GetComponent<SphereCollider>().isTrigger = true;
        missileObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        Rig.Colors(missileObject.GetComponent<WeaponColor>());
        Missile missile = missileObject.GetComponent<Missile>();
        missile.missileExplosion = EngineHost.GetPrefab("FX_Explosion");
        missile.missileParticle = Rig.Particle(missileObject, "Flame").gameObject;
        // The flame particle starts inactive and is left for the Missile component to switch on.
        missile.missileParticle.SetActive(false);
        missile.missileTrail = Rig.Particle(missileObject, "Trail").transform;
    }

    /// <summary>
    /// Setup shared by the plain and boomerang projectiles: no gravity, a colorizer fed by
    /// Rig.Colors, and "FX_Hit" as the impact effect.
    /// </summary>
    static void Shell(GameObject go, Projectile projectile)
    {
        go.GetComponent<Rigidbody>().useGravity = false;
        projectile.colorizer = go.GetComponent<WeaponColor>();
        Rig.Colors(projectile.colorizer);
        projectile.damageFX = EngineHost.GetPrefab("FX_Hit");
    }

    /// <summary>
    /// A shoulder pod that carries the firing port and the muzzle flash. Both the left and right
    /// pods are built the same way.
    /// </summary>
    static void Pod(string name)
    {
        GameObject pod = Build.Prefab(name, typeof(WeaponShoulderObject), typeof(WeaponColor));
        Rig.Colors(pod.GetComponent<WeaponColor>());
        WeaponShoulderObject mount = pod.GetComponent<WeaponShoulderObject>();
        mount.firingPort = Rig.Child(pod, "Port", 0, 2, 1).transform;
        mount.firingParticle = Rig.Particle(mount.firingPort.gameObject, "MuzzleFlash");
    }

    static void HandWeapons()
    {
        // Melee<T> adds the damage table, a hitbox and the logic. For example, the fist's 8/10/5
        // gives neutral attacks of 8 health, 10 stability and 5 knockback, and a forward attack of
        // 12, 10 and 10 that is always a power attack.
        GameObject fist = Part("Weapon_Fist", null, Type.Melee, Type.Null, Control.Directional);
        Melee<WeaponLogicMelee>(fist, "attackFist", 8, 10, 5);
        Finish(fist);

        GameObject blade = Part("Weapon_Blade", null, Type.Melee, Type.Parrying, Control.Directional);
        Melee<WeaponLogicMelee>(blade, "attackBlade", 15, 20, 8);
        WeaponParrying parry = blade.AddComponent<WeaponParrying>();
        parry.animTrigger = "parryBlade";
        // The parry window opens at 0.05 of the parryBlade clip and closes at 0.6, and the hit
        // check follows at 0.7. These cues sit on the root, which is where Part put the
        // WeaponCues.
        Cue(blade, "parryBlade", "ActivateParry", 0.05f);
        Cue(blade, "parryBlade", "DeactivateParry", 0.6f);
        Cue(blade, "parryBlade", "CheckHit", 0.7f);
        Finish(blade);

        GameObject shield = Part("Weapon_Shield", null, Type.Blocking, Type.Bash, Control.HoldAndRelease);
        // Guard sets the triggers "guardShieldUp" and "guardShieldDown" and a durability pool of
        // 60. Blocking reduces damage by 0.75.
        Guard(shield, "Shield", 0.75f, 60);
        Melee<WeaponLogicShieldBash>(shield, "bashShield", 20, 40, 20);
        Finish(shield);

        GameObject dash = Part("Weapon_DashShield", null, Type.Blocking, Type.Bash, Control.HoldAndRelease);
        Guard(dash, "DashShield", 0.6f, 80);
        // The dash shield's logic comes back from Melee, so its distanceFactor can be set in the
        // same statement.
        Melee<WeaponLogicShieldDash>(dash, "bashDashShield", 25, 40, 30).distanceFactor = 1;
        Finish(dash);

        GameObject rifle = Part("Weapon_Rifle", null, Type.Ranged, Type.Reloading, Control.OneShot);
        // The reloadable ammo gets a "reloadRifle" clip of length 1, plus reload and unload
        // particles.
        Ammo<WeaponAmmunitionReloadable>(rifle, "Rifle", 6);
        // One pellet per shot, force 200 and a 0.5 cooldown. The shotgun component below differs
        // only in firing six pellets with spread.
        Shots<WeaponProjectileShotgun>(rifle, "Projectile", 30, 20, 10, 200, 1, 0.5f);
        Gun<WeaponLogicGun>(rifle, "Rifle");
        Finish(rifle);

        GameObject shotgun = Part("Weapon_Shotgun", null, Type.Ranged, Type.Reloading, Control.OneShot);
        Ammo<WeaponAmmunitionReloadable>(shotgun, "Shotgun", 4);
        Shots<WeaponProjectileShotgun>(shotgun, "Projectile", 10, 8, 4, 200, 6, 0.8f).spread = 0.04f;
        Gun<WeaponLogicGun>(shotgun, "Shotgun");
        Finish(shotgun);

        GameObject autoRifle = Part("Weapon_AutoRifle", null, Type.Ranged, Type.Null, Control.OneShot);
        // Rechargeable ammo returns one round per recharge, as Ammo sets ammoPerRecharge to 1.
        // Here the recharge cooldown is 0.3.
        Ammo<WeaponAmmunitionRechargeable>(autoRifle, "AutoRifle", 30).rechargeCooldown = 0.3f;
        WeaponProjectileAutoRifle burst = Shots<WeaponProjectileAutoRifle>(autoRifle, "Projectile", 8, 5, 2, 220, 3, 0.5f);
        burst.shotInterval = 0.08f;
        burst.spread = 0.01f;
        Gun<WeaponLogicGun>(autoRifle, "AutoRifle");
        Finish(autoRifle);

        GameObject autogun = Part("Weapon_Autogun", null, Type.Ranged, Type.Reloading, Control.HoldAndRelease);
        Ammo<WeaponAmmunitionReloadable>(autogun, "Autogun", 60);
        WeaponProjectileAutogun spinning = Shots<WeaponProjectileAutogun>(autogun, "Projectile", 5, 3, 1, 220, 1, 0.1f);
        spinning.spread = 0.02f;
        spinning.triggerAnim = "loopAutogun";
        WeaponLogicAutogun autogunLogic = Gun<WeaponLogicAutogun>(autogun, "Autogun");
        autogunLogic.triggerAnimStart = "spinAutogun";
        autogunLogic.triggerAnim = "loopAutogun";
        autogunLogic.triggerAnimEnd = "stopAutogun";
        // Forty SpawnProjectile cues on spinAutogun, spaced by 0.5: 0.3, 0.8, 1.3 and so on up to
        // 0.3 + 39 × 0.5 = 19.8.
        Cue(autogun, "spinAutogun", "SpawnProjectile", 0.3f, 0.5f, 40);
        Finish(autogun);

        GameObject pistol = Part("Weapon_BeamPistol", null, Type.Ranged, Type.Null, Control.HoldAndRelease);
        Ammo<WeaponAmmunitionRechargeable>(pistol, "BeamPistol", 5).rechargeCooldown = 1.5f;
        // Beam keeps the hitscan free of a projectile prefab. The pistol fires three rays per
        // shot, 0.1 apart.
        WeaponProjectileHitscan beam = Beam(pistol, 15, 10, 5, false);
        beam.projectilePerShot = 3;
        beam.shotInterval = 0.1f;
        WeaponLogicHitscan hitscan = Gun<WeaponLogicHitscan>(pistol, "BeamPistol");
        hitscan.triggerAnimStart = "aimBeamPistol";
        hitscan.triggerAnimEnd = "stowBeamPistol";
        hitscan.animWeaponStart = "BeamPistol_Open";
        hitscan.animWeaponLoop = "BeamPistol_Fire";
        hitscan.animWeaponEnd = "BeamPistol_Close";
        hitscan.prefireFX = Rig.Particle(pistol, "Prefire");
        // The pistol's own clips and the WeaponAnimation that plays them sit on its model, out of reach of the mech's collider resets, which look at a weapon's root.
        Object.DestroyImmediate(pistol.GetComponent<WeaponAnimation>());
        GameObject model = Rig.Child(pistol, "Model");
        Animation own = model.AddComponent<Animation>();
        model.AddComponent<WeaponAnimation>().animation = own;
        // Each of the three state names gets a 0.2-long clip added to the model's own Animation,
        // under the same name that the hitscan logic refers to.
        foreach (string clip in new[] { hitscan.animWeaponStart, hitscan.animWeaponLoop, hitscan.animWeaponEnd }) own.AddClip(new AnimationClip { name = clip, length = 0.2f }, clip);
        // FireOne is one of the messages that WeaponEventRelay forwards to the weapon.
        Cue(pistol, "aimBeamPistol", "FireOne", 0.8f);
        Finish(pistol);

        GameObject dominus = Part("Weapon_Dominus", null, Type.Melee, Type.Trick, Control.Directional);
        // A single ammo slot with ammoDrain 0.
        Ammo<WeaponAmmunition>(dominus, "Dominus", 1).ammoDrain = 0;
        WeaponLogicDominus charge = Melee<WeaponLogicDominus>(dominus, "attackDominus", 20, 15, 10);
        charge.meleeForm = Rig.Child(dominus, "MeleeForm");
        charge.gunForm = Rig.Child(dominus, "GunForm");
        // The three charge tiers run in parallel with the three arrays below, filled at index i in
        // the loop, and with the projectiles built for each tier.
        charge.chargeThresholds = new[] { 20f, 40f, 60f };
        charge.chargeColors = new[] { Color.cyan, Color.yellow, Color.red };
        charge.chargeProjectiles = new WeaponProjectile[3];
        charge.chargePreFireFX = new ParticleSystem[3];
        charge.triggerAnims = new string[3];
        for (int i = 0; i < 3; i++)
        {
            // Each tier gets its own "ShotN" child. For i = 0, 1, 2, health is 30, 45 and 60 and
            // pellets are 1, 3 and 5, while stability stays 20 and knockback 10.
            WeaponProjectileShotgun shot = Shots<WeaponProjectileShotgun>(Rig.Child(dominus, "Shot" + (i + 1)), "Projectile", 30 + 15 * i, 20, 10, 200, 1 + 2 * i, 0.5f);
            // Spread rises with the tier: 0, 0.03 and 0.06.
            shot.spread = 0.03f * i;
            charge.chargeProjectiles[i] = shot;
            charge.chargePreFireFX[i] = Rig.Particle(charge.gunForm, "PrefireFX" + (i + 1));
            charge.triggerAnims[i] = "shotDominus" + (i + 1);
            // Both cues go on the root's WeaponCues for the tier's state, shotDominus1 to
            // shotDominus3: transform at 0.2, then fire at 0.6.
            Cue(dominus, charge.triggerAnims[i], "TransformWeapon", 0.2f);
            Cue(dominus, charge.triggerAnims[i], "SpawnProjectile", 0.6f);
        }
        charge.maxChargeDamage = Rig.Child(dominus, "MaxCharge").AddComponent<WeaponDamage>();
        // Only a neutral attack is set for the fully charged hit: 80/60/40, a power attack, using
        // the clip "attackDominusMax".
        charge.maxChargeDamage.neutralAttack = Hit(WeaponDamage.DamageType.NeutralAttack, 80, 60, 40, true, "attackDominusMax");
        Finish(dominus);

        GameObject spinner = Part("Weapon_Spinner", null, Type.Melee, Type.Trick, Control.Directional);
        WeaponLogicTieredSpinner spin = Melee<WeaponLogicTieredSpinner>(spinner, "attackSpinner", 12, 8, 4);
        // Melee built a single hitbox, so colliders[0] is that one.
        spin.weaponCollider = spin.colliders[0];
        spin.weaponUI = spinner.GetComponent<WeaponUI>();
        // Each of these arrays has four entries, one for each intensity level 0 to 3, with
        // spinIntensityMax at 3. For example, level 2 allows 3 × 2 = 6 hits and multiplies damage
        // by 2.
        spin.maxHitMultipliers = new[] { 1, 1, 2, 3 };
        spin.baseMaxHits = new[] { 3, 3, 3, 3 };
        spin.spinSpeedMultipliers = new[] { 1f, 1.25f, 1.5f, 2f };
        spin.spinDamageMultipliers = new[] { 1f, 1.5f, 2f, 3f };
        spin.intensityFXEmissionCount = new[] { 0, 5, 10, 20 };
        spin.rotationSpeeds = new[] { 0f, 360f, 720f, 1440f };
        spin.spinAnimationNames = new[] { "spinSpinner0", "spinSpinner1", "spinSpinner2", "spinSpinner3" };
        spin.spinIntensityMax = 3;
        spin.spinUpFX = Rig.Particle(spinner, "SpinUpFX");
        spin.spinDownFX = Rig.Particle(spinner, "SpinDownFX");
        spin.spinIntensityFX1 = Rig.Particle(spinner, "SpinFX1");
        spin.spinIntensityFX2 = Rig.Particle(spinner, "SpinFX2");
        spin.maxIntensityFX = Rig.Particle(spinner, "MaxSpinFX");
        spin.rotatingObject = Rig.Child(spinner, "Rotor").AddComponent<Autorotate>();
        spin.sfxSpinUp = Build.Clip("SFX_SpinUp");
        spin.sfxSpinDown = Build.Clip("SFX_SpinDown");
        // Every spin state gets the same pair of cues: spin-up at 0.5 and hit-count reset at 0.6.
        // Both are relayed messages.
        foreach (string state in spin.spinAnimationNames)
        {
            Cue(spinner, state, "OnSpinUp", 0.5f);
            Cue(spinner, state, "OnResetCurrentHits", 0.6f);
        }
        Finish(spinner);
    }

    /// <summary>
    /// Each transformable is a root built by Transformable&lt;T&gt;, with its modes as Part
    /// children; Modes finishes them and links them up. Cues must go on the root, because only the
    /// root has a WeaponCues; calling Cue on a mode child would fail.
    /// </summary>
    static void Transformables()
    {
        WeaponLogicSwitchblade switchblade = Transformable<WeaponLogicSwitchblade>("Weapon_Switchblade", "Switchblade");
        GameObject knife = Part("Blade", switchblade.transform, Type.Melee, Type.TrickToRanged, Control.Directional);
        Melee<WeaponLogicMelee>(knife, "attackSwitchblade", 12, 15, 6);
        GameObject pistol = Part("Gun", switchblade.transform, Type.Ranged, Type.TrickToMelee, Control.OneShot);
        switchblade.gunAmmunition = Ammo<WeaponAmmunition>(pistol, "Switchblade", 6);
        Shots<WeaponProjectileShotgun>(pistol, "Projectile", 20, 10, 5, 200, 1, 0.4f);
        switchblade.gunLogic = Gun<WeaponLogicGun>(pistol, "Switchblade");
        // While in gun mode the switchblade drains 70 boost.
        pistol.AddComponent<WeaponBoostDrain>().drain = 70;
        // Index 1 matches the pistol's position in the Modes call below, where the knife is 0.
        switchblade.gunIndex = 1;
        Modes(switchblade, knife, pistol);

        WeaponLogicPilebunker pile = Transformable<WeaponLogicPilebunker>("Weapon_Pilebunker", "Pilebunker");
        GameObject punch = Part("Punch", pile.transform, Type.Melee, Type.Trick, Control.Directional);
        Melee<WeaponLogicMelee>(punch, "attackPilebunker", 10, 10, 5);
        GameObject loaded = Part("Loaded", pile.transform, Type.Melee, Type.Null, Control.Directional);
        // The stake mode passes power = true, so its neutral, back and side attacks are power
        // attacks too. Its single hitbox becomes the lockedModeCollider.
        pile.lockedModeCollider = Melee<WeaponLogicMelee>(loaded, "attackPilebunkerStake", 80, 60, 40, true).colliders[0];
        pile.hitFX = Rig.Particle(pile.gameObject, "StakeFX");
        pile.audioHitSFX = Build.Clip("SFX_Stake");
        Modes(pile, punch, loaded);

        WeaponLogicTransformableBoomerang boomerang = Transformable<WeaponLogicTransformableBoomerang>("Weapon_Boomerang", "Boomerang");
        // Fill is used here instead of Shots because this component is read from the object, not
        // added.
        WeaponProjectileBoomerang toss = boomerang.GetComponent<WeaponProjectileBoomerang>();
        // This uses the boomerang projectile prefab with force 60, one per shot and a cooldown of
        // 1. Fill also adds a Muzzle child as the throw's origin.
        Fill(toss, "ProjectileBoomerang", 40, 30, 15, 60, 1, 1);
        toss.boomerangReturnAnim = "catchBoomerang";
        toss.boomerangReturnSFX = Build.Clip("SFX_Catch");
        WeaponThrowing throwing = boomerang.gameObject.AddComponent<WeaponThrowing>();
        throwing.anchorPrefab = EngineHost.GetPrefab("BoomerangAnchor");
        throwing.anchorOffset = new Vector3(0, 6, 40);
        throwing.triggerAnim = "throwBoomerang";
        Cue(boomerang.gameObject, "throwBoomerang", "SpawnProjectile", 0.4f);
        // The projectile spawns at 0.4 and the weapon is forced into its alternate mode at 0.5.
        // That mode is Thrown, index 1.
        Cue(boomerang.gameObject, "throwBoomerang", "ForceTransformAltMode", 0.5f);
        GameObject held = Part("Held", boomerang.transform, Type.Melee, Type.Trick, Control.Directional);
        Melee<WeaponLogicMelee>(held, "attackBoomerang", 12, 10, 5);
        // The thrown mode has no weapon type and only WeaponLogicDefault.
        GameObject thrown = Part("Thrown", boomerang.transform, Type.Null, Type.Null, Control.OneShot);
        thrown.AddComponent<WeaponLogicDefault>();
        Modes(boomerang, held, thrown);

        WeaponLogicTransformableTimed timed = Transformable<WeaponLogicTransformableTimed>("Weapon_TimedBlade", "TimedBlade");
        WeaponChargeGauge gauge = timed.gameObject.AddComponent<WeaponChargeGauge>();
        // The charge gauge has a maximum of 3.
        gauge.maxCharge = 3;
        GameObject edge = Part("Blade", timed.transform, Type.Melee, Type.Trick, Control.Directional);
        Melee<WeaponLogicMelee>(edge, "attackTimedBlade", 12, 15, 6);
        GameObject great = Part("Greatblade", timed.transform, Type.Melee, Type.Null, Control.Directional);
        // In the greatblade mode every attack is a power attack, at 30/30/15.
        Melee<WeaponLogicMelee>(great, "attackTimedGreatblade", 30, 30, 15, true);
        Modes(timed, edge, great);
    }

    static void ShoulderWeapons()
    {
        GameObject auto = Part("Weapon_AutoMissile", null, Type.Missile, Type.Null, Control.HoldAndRelease);
        Ammo<WeaponAmmunitionRechargeable>(auto, "AutoMissile", 8);
        // Missiles adds a shoulder mount and gives the missiles no origin of their own, because
        // Fill skips the muzzle for the "Missile" prefab.
        Missiles(auto, 25, 20, 10, WeaponProjectileBurstMissile.MissileType.Linear);
        WeaponLogicAutoMissile autoLogic = Gun<WeaponLogicAutoMissile>(auto, "AutoMissile");
        autoLogic.triggerAnimStart = "launchAutoMissile";
        autoLogic.triggerAnim = "loopAutoMissile";
        autoLogic.triggerAnimEnd = "stopAutoMissile";
        autoLogic.auxSlot = WeaponAuxSlot.Shoulder;
        // Twenty launch cues spaced 1 apart: 0.5, 1.5, and so on up to 19.5.
        Cue(auto, "launchAutoMissile", "SpawnProjectile", 0.5f, 1, 20);
        Finish(auto);

        GameObject launcher = Part("Weapon_MissileLauncher", null, Type.Missile, Type.Null, Control.OneShot);
        Ammo<WeaponAmmunitionRechargeable>(launcher, "MissileLauncher", 2).rechargeCooldown = 3;
        WeaponProjectileBurstMissile heavy = Missiles(launcher, 40, 40, 30, WeaponProjectileBurstMissile.MissileType.Hybrid);
        // Apart from its direct hit, each heavy missile deals blast damage: radius 10, 30 health,
        // 30 stability and 20 knockback.
        heavy.missileIsBlast = true;
        heavy.missileBlastRadius = 10;
        heavy.missileBlastHealthDamage = 30;
        heavy.missileBlastStabilityDamage = 30;
        heavy.missileBlastKnockback = 20;
        Gun<WeaponLogicMissileLauncher>(launcher, "MissileLauncher").auxSlot = WeaponAuxSlot.Shoulder;
        Finish(launcher);

        BurstMissile("Weapon_BurstMissile", WeaponAuxSlot.Shoulder);
    }

    // Burst missiles: on the shoulder they fire from the pods, on the back from their own port.
    static void BurstMissile(string name, WeaponAuxSlot slot)
    {
        // Both the shoulder and back versions use the label "BurstMissile". They therefore share
        // the reload, empty and cue names, and WeaponCues skips the duplicate cues.
        GameObject burst = Part(name, null, Type.Missile, Type.Null, Control.OneShot);
        Ammo<WeaponAmmunitionRechargeable>(burst, "BurstMissile", 3).rechargeCooldown = 2;
        WeaponProjectileBurstMissile volley = Missiles(burst, 15, 10, 5, WeaponProjectileBurstMissile.MissileType.Arc);
        volley.projectilePerShot = 2;
        volley.spread = 0.2f;
        // Fill left projectileOrigin empty for missiles, so on the back this port is the only
        // origin, and its flash is the matching particle.
        if (slot == WeaponAuxSlot.Back)
        {
            volley.equipLocation = WeaponProjectileBurstMissile.EquipLocation.Back;
            GameObject port = Rig.Child(burst, "Port", 0, 1, 0);
            volley.projectileOrigin.Add(port.transform);
            volley.projectileParticle.Add(Rig.Particle(port, "Flash"));
        }
        WeaponLogicGun burstLogic = Gun<WeaponLogicGun>(burst, "BurstMissile");
        // This replaces the "fireBurstMissile" name set by Gun; the empty trigger stays
        // "emptyBurstMissile".
        burstLogic.triggerAnim = "burstMissile";
        burstLogic.auxSlot = slot;
        // Three cues spaced 0.3 apart: 0.2, 0.5 and 0.8.
        Cue(burst, "burstMissile", "SpawnProjectile", 0.2f, 0.3f, 3);
        Finish(burst);
    }

    static void BackWeapons()
    {
        GameObject booster = Part("Weapon_Booster", null, Type.Dodge, Type.Buff, Control.OneShot);
        Ammo<WeaponAmmunitionRechargeable>(booster, "Booster", 3).rechargeCooldown = 2;
        WeaponBooster thrust = booster.AddComponent<WeaponBooster>();
        thrust.boosterType = WeaponBooster.BoosterType.Directional;
        thrust.audioSource = booster.GetComponent<AudioSource>();
        thrust.sfxBoost = Build.Clip("SFX_Booster");
        // The booster goes through Melee with zero damage to get the melee logic fields. The
        // hitbox list is then emptied, so the logic refers to no collider.
        WeaponLogicBooster boostLogic = Melee<WeaponLogicBooster>(booster, "attackBooster", 0, 0, 0);
        boostLogic.colliders = new WeaponCollider[0];
        boostLogic.auxSlot = WeaponAuxSlot.Back;
        Passive(booster, WeaponPassive.Type.Boost, 0, 0.2f);
        Finish(booster);
        BurstMissile("Weapon_RearMissile", WeaponAuxSlot.Back);

        GameObject laser = Part("Weapon_MegaLaser", null, Type.Ranged, Type.Null, Control.HoldAndRelease);
        Ammo<WeaponAmmunitionRechargeable>(laser, "MegaLaser", 10);
        // A continuous beam of 2/1/1 that lasts 0.5.
        WeaponProjectileHitscan ray = Beam(laser, 2, 1, 1, true);
        ray.duration = 0.5f;
        // This replaces the "null" trigger that Beam set.
        ray.triggerAnim = "beamMegaLaser";
        WeaponLogicMegaLaser mega = Gun<WeaponLogicMegaLaser>(laser, "MegaLaser");
        mega.triggerAnimStart = "chargeMegaLaser";
        mega.triggerAnim = "beamMegaLaser";
        mega.triggerAnimEnd = "stopMegaLaser";
        mega.heatPerTick = 40;
        mega.auxSlot = WeaponAuxSlot.Back;
        Cue(laser, "chargeMegaLaser", "SpawnProjectile", 0.6f);
        Finish(laser);

        GameObject rail = Part("Weapon_Railgun", null, Type.Ranged, Type.Null, Control.HoldAndRelease);
        Ammo<WeaponAmmunitionRechargeable>(rail, "Railgun", 2).rechargeCooldown = 3;
        WeaponProjectileHitscan slug = Beam(rail, 120, 80, 50, false);
        // Each target is hit at most once, at 120/80/50.
        slug.hitOnlyOnce = true;
        WeaponLogicRailgun railLogic = Gun<WeaponLogicRailgun>(rail, "Railgun");
        railLogic.triggerAnimStart = "chargeRailgun";
        railLogic.triggerAnim = "holdRailgun";
        railLogic.triggerAnimEnd = "stopRailgun";
        railLogic.prefireFX = Rig.Particle(rail, "Prefire");
        railLogic.prefireSFX = Build.Clip("SFX_Prefire");
        railLogic.auxSlot = WeaponAuxSlot.Back;
        // These two arrays run in parallel. The charge clip plays the prefire at 0.1, freezes the
        // player at 0.2, fires at 0.5, recoils at 0.7 and unfreezes at 0.9. Every one of these
        // except SpawnProjectile is forwarded by WeaponEventRelay.
        string[] steps = { "PlayPrefire", "FreezePlayer", "SpawnProjectile", "Recoil", "UnfreezePlayer" };
        float[] times = { 0.1f, 0.2f, 0.5f, 0.7f, 0.9f };
        for (int i = 0; i < steps.Length; i++) Cue(rail, "chargeRailgun", steps[i], times[i]);
        Finish(rail);
    }

    /// <summary>
    /// An internal is a WeaponBase with passives only. It has no plate, control, colors or cues,
    /// because it does not go through Part.
    /// </summary>
    static void Internal(string name, WeaponPassive.Type type, float absolute, float relative)
    {
        GameObject go = EngineHost.CreatePrefab(name);
        go.AddComponent<WeaponBase>();
        Passive(go, type, absolute, relative);
        // The list is built after Passive has run, so it includes the passive just added.
        go.AddComponent<WeaponPassives>().passives = new List<WeaponPassive>(go.GetComponents<WeaponPassive>());
        Finish(go);
    }

    /// <summary>
    /// absolute is a flat bonus and relative a fractional one; Internal and the booster pass values
    /// to one or the other, such as 200 flat or 0.2 relative.
    /// </summary>
    static void Passive(GameObject go, WeaponPassive.Type type, float absolute, float relative)
    {
        WeaponPassive passive = go.AddComponent<WeaponPassive>();
        passive.type = type;
        passive.absoluteBonus = absolute;
        passive.relativeBonus = relative;
    }

    // A weapon (or a transformable's mode): its base, HUD plate, animation hook, colours, control and audio.
    static GameObject Part(string name, Transform parent, Type main, Type secondary, Control control)
    {
        // A null parent makes a top-level prefab. Otherwise the result is a plain child object,
        // used for a transformable's modes.
        GameObject go = parent == null ? EngineHost.CreatePrefab(name) : Build.Object(name, parent);
        WeaponBase weapon = go.AddComponent<WeaponBase>();
        weapon.name = name;
        weapon.icon = Build.Sprite("Icon_" + name);
        weapon.mainWeaponType = main;
        weapon.secondaryWeaponType = secondary;
        go.AddComponent<WeaponUI>().displayPrefab = plate;
        go.AddComponent<WeaponAnimation>();
        Rig.Colors(go.AddComponent<WeaponColor>());
        // Sets the control type through the field named "_controlType" using Rig.Set, not through
        // a public setter.
        Rig.Set(go.AddComponent<WeaponControl>(), "_controlType", control);
        go.AddComponent<AudioSource>();
        // Only top-level weapons get a WeaponCues. A mode child therefore cannot be passed to Cue.
        if (parent == null) go.AddComponent<WeaponCues>();
        return go;
    }

    // The base initializes its components in order: the plate first, the child weapons' parts only for the ones that fire from children.
    static void Finish(GameObject go)
    {
        // Weapons with Dominus logic also gather components from children, including inactive
        // ones, so the ShotN projectiles and the MaxCharge damage are part of the list. Other
        // weapons list only the components on their own object.
        go.GetComponent<WeaponBase>().components = go.GetComponent<WeaponLogicDominus>() != null ? go.GetComponentsInChildren<WeaponComponent>(true) : go.GetComponents<WeaponComponent>();
    }

    /// <summary>
    /// Builds the root of a transformable: base, transformable UI, colors, animation, WeaponCues
    /// and audio. The logic's animTransform pair is named from the label, for example
    /// "transformPilebunker" and "transformPilebunkerBack".
    /// </summary>
    static T Transformable<T>(string name, string label) where T : WeaponLogicTransformable
    {
        GameObject go = EngineHost.CreatePrefab(name);
        WeaponBase weapon = go.AddComponent<WeaponBase>();
        weapon.name = name;
        weapon.icon = Build.Sprite("Icon_" + name);
        go.AddComponent<WeaponUITransformable>();
        T logic = go.AddComponent<T>();
        Object.DestroyImmediate(go.GetComponent<WeaponColor>());
        Rig.Colors(go.AddComponent<WeaponColorTransformable>());
        go.AddComponent<WeaponAnimationTransformable>();
        go.AddComponent<WeaponCues>();
        logic.audioSource = go.AddComponent<AudioSource>();
        logic.transformSFX = Build.Clip("SFX_Transform");
        logic.transformParticles = new ParticleSystem[0];
        logic.animTransform = new[] { "transform" + label, "transform" + label + "Back" };
        return logic;
    }

    /// <summary>
    /// Each mode is finished before its WeaponBase is stored, and the root is finished last. The
    /// first mode becomes baseMode, so at least one mode is required or modes[0] throws.
    /// </summary>
    static void Modes(WeaponLogicTransformable logic, params GameObject[] modes)
    {
        logic.modes = new WeaponBase[modes.Length];
        for (int i = 0; i < modes.Length; i++)
        {
            Finish(modes[i]);
            logic.modes[i] = modes[i].GetComponent<WeaponBase>();
        }
        logic.baseMode = logic.modes[0];
        Finish(logic.gameObject);
    }

    /// <summary>
    /// Adds the five directional attacks, a disabled trigger hitbox and the logic of type T, and
    /// returns the logic for callers to tune further.
    /// </summary>
    static T Melee<T>(GameObject go, string anim, float health, float stability, float knockback, bool power = false) where T : WeaponLogicMelee
    {
        WeaponDamage damage = go.AddComponent<WeaponDamage>();
        damage.neutralAttack = Hit(WeaponDamage.DamageType.NeutralAttack, health, stability, knockback, power, anim + "1", anim + "2", anim + "3");
        // The forward attack scales from the base values: health × 1.5, knockback × 2, and always
        // a power attack. Its clip is anim + "F".
        damage.forwardAttack = Hit(WeaponDamage.DamageType.ForwardAttack, health * 1.5f, stability, knockback * 2, true, anim + "F");
        damage.backAttack = Hit(WeaponDamage.DamageType.BackAttack, health, stability, knockback, power, anim + "B");
        damage.leftAttack = Hit(WeaponDamage.DamageType.LeftAttack, health, stability, knockback, power, anim + "L");
        damage.rightAttack = Hit(WeaponDamage.DamageType.RightAttack, health, stability, knockback, power, anim + "R");

        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.enabled = false;
        // With center z = 4 and depth 8, the box reaches from the weapon to 8 units in front. It
        // starts disabled.
        box.center = new Vector3(0, 0, 4);
        box.size = new Vector3(4, 6, 8);
        WeaponCollider hitbox = go.AddComponent<WeaponCollider>();
        hitbox.collider = box;
        hitbox.particleHit = EngineHost.GetPrefab("FX_Hit");
        hitbox.particleBlock = EngineHost.GetPrefab("FX_Block");
        hitbox.particleParry = EngineHost.GetPrefab("FX_Parry");
        hitbox.animBlocked = "deflectBlocked";
        hitbox.animParried = "deflectParried";

        T logic = go.AddComponent<T>();
        logic.attackResetTime = 1;
        logic.colliders = new[] { hitbox };
        logic.weaponTrail = go.AddComponent<MeleeWeaponTrail>();
        // Relies on the WeaponColor that Part added, so that the trail is colored along with the
        // weapon.
        go.GetComponent<WeaponColor>().trails.Add(logic.weaponTrail);
        logic.audioSource = go.GetComponent<AudioSource>();
        logic.sfxSwing = new[] { Build.Clip("SFX_Swing") };
        logic.sfxHitLight = new[] { Build.Clip("SFX_HitLight") };
        logic.sfxHitHeavy = new[] { Build.Clip("SFX_HitHeavy") };
        logic.sfxHitBlock = new[] { Build.Clip("SFX_HitBlock") };
        return logic;
    }

    static WeaponDamage.Damage Hit(WeaponDamage.DamageType type, float health, float stability, float knockback, bool power, params string[] anims)
    {
        // anims lists the clip names for this attack. The neutral attack gets three, ending in 1
        // to 3, and each other direction gets one.
        return new WeaponDamage.Damage { damageType = type, attackAnims = anims, healthDamage = health, stabilityDamage = stability, knockback = knockback, isPowerAttack = power };
    }

    static void Guard(GameObject go, string label, float reduction, float durability)
    {
        WeaponBlocking block = go.AddComponent<WeaponBlocking>();
        block.damageReduction = reduction;
        // A power guard lasts 6 frames and durability regenerates at 10, the same for every guard.
        block.powerGuardFrames = 6;
        block.animTriggerStart = "guard" + label + "Up";
        block.animTriggerEnd = "guard" + label + "Down";
        WeaponDurability guard = go.AddComponent<WeaponDurability>();
        guard.maxValue = durability;
        guard.regenRate = 10;
    }

    /// <summary>
    /// Each ammo type gets the shared setup. The reloadable and rechargeable extras are added by
    /// type checks, and both would apply to a type that matches both.
    /// </summary>
    static T Ammo<T>(GameObject go, string label, int max) where T : WeaponAmmunition
    {
        T ammo = go.AddComponent<T>();
        ammo.ammoMax = max;
        ammo.useMaxAmmoOnReload = true;
        if (ammo is WeaponAmmunitionReloadable reload)
        {
            // The reload clip is named "reload" + label to match the animator's reload* kinds.
            reload.reloadAnimation = new AnimationClip { name = "reload" + label, length = 1 };
            reload.reloadFX = Rig.Particle(go, "ReloadFX");
            reload.unloadFX = Rig.Particle(go, "UnloadFX");
        }
        if (ammo is WeaponAmmunitionRechargeable recharge)
        {
            recharge.ammoPerRecharge = 1;
            recharge.onRechargeSFX = Build.Clip("SFX_Recharge");
        }
        return ammo;
    }

    static T Shots<T>(GameObject go, string prefab, float health, float stability, float knockback, float force, int perShot, float cooldown) where T : WeaponProjectile
    {
        T shots = go.AddComponent<T>();
        Fill(shots, prefab, health, stability, knockback, force, perShot, cooldown);
        return shots;
    }

    /// <summary>
    /// Fills a projectile component whether it was just added by Shots or already present, as with
    /// the boomerang.
    /// </summary>
    static void Fill(WeaponProjectile shots, string prefab, float health, float stability, float knockback, float force, int perShot, float cooldown)
    {
        shots.healthDamagePerProjectile = health;
        shots.stabilityDamagePerProjectile = stability;
        shots.knockbackPerProjectile = knockback;
        shots.projectileForce = force;
        shots.projectilePerShot = perShot;
        shots.shotCooldown = cooldown;
        shots.projectilePrefab = EngineHost.GetPrefab(prefab);
        // The origin and particle lists are replaced with new ones. Anything added to them must
        // come after Fill, as BurstMissile does.
        shots.projectileOrigin = new List<Transform>();
        shots.projectileParticle = new List<ParticleSystem>();
        // Missiles fire from pods or from a port added later, so only the other projectiles get a
        // Muzzle child at local offset (0, 0, 3).
        if (prefab != "Missile")
        {
            GameObject muzzle = Rig.Child(shots.gameObject, "Muzzle", 0, 0, 3);
            shots.projectileOrigin.Add(muzzle.transform);
            shots.projectileParticle.Add(Rig.Particle(muzzle, "MuzzleFlash"));
        }
        // Searches up the hierarchy so that child shooters, such as the Dominus ShotN objects, use
        // the root's AudioSource.
        shots.audioSource = shots.GetComponentInParent<AudioSource>();
        shots.sfxShoot = Build.Clip("SFX_Shoot");
        shots.sfxEmpty = Build.Clip("SFX_Empty");
        shots.sfxReload = Build.Clip("SFX_Reload");
        shots.sfxUnload = Build.Clip("SFX_Unload");
    }

    static WeaponProjectileHitscan Beam(GameObject go, float health, float stability, float knockback, bool continuous)
    {
        // Goes through Shots for the damage and sounds, then clears the prefab, since a hitscan
        // shot spawns no object. Force 0, one per shot and a 0.5 cooldown.
        WeaponProjectileHitscan beam = Shots<WeaponProjectileHitscan>(go, "Projectile", health, stability, knockback, 0, 1, 0.5f);
        beam.projectilePrefab = null;
        // true gives a beam that runs for a duration, as the mega laser does; false gives discrete
        // shots, as the pistol and railgun do.
        beam.durationBased = continuous;
        beam.triggerAnim = "null";
        beam.distanceMax = 300;
        beam.distanceUntilFalloff = 1;
        beam.spherecastRadius = 0.1f;
        beam.shotDelay = 0.1f;
        beam.projectileUseWeaponColor = false;
        beam.lineMaterial = new Material(Shader.Find("Particles/Additive")) { name = "BeamLine" };
        beam.damageFX = EngineHost.GetPrefab("FX_Beam");
        return beam;
    }

    // Shoulder missiles fire from the pods the loadout mounts.
    static WeaponProjectileBurstMissile Missiles(GameObject go, float health, float stability, float knockback, WeaponProjectileBurstMissile.MissileType type)
    {
        go.AddComponent<WeaponShoulderMount>().mountedObjects = new List<GameObject>();
        // Missiles all use force 2000, one per shot and a 0.5 cooldown. Callers can then change
        // per-shot count and spread.
        WeaponProjectileBurstMissile missiles = Shots<WeaponProjectileBurstMissile>(go, "Missile", health, stability, knockback, 2000, 1, 0.5f);
        missiles.equipLocation = WeaponProjectileBurstMissile.EquipLocation.Shoulder;
        missiles.missileType = type;
        // With alternateBetweenOrigins set, successive missiles cycle through the available
        // origins.
        missiles.alternateBetweenOrigins = true;
        missiles.missileAccelRate = 80;
        missiles.missileLifeTime = 5;
        missiles.missileMaxDistance = 5;
        missiles.missileTrackingStrength = 5;
        missiles.missileTrackingTime = 3;
        return missiles;
    }

    /// <summary>
    /// Names the fire and empty triggers from the label; for example, "Rifle" gives "fireRifle" and
    /// "emptyRifle".
    /// </summary>
    static T Gun<T>(GameObject go, string label) where T : WeaponLogicGun
    {
        T gun = go.AddComponent<T>();
        gun.triggerAnim = "fire" + label;
        gun.triggerAnimEmpty = "empty" + label;
        return gun;
    }

    // An animation event the weapon's clip sends at the given normalized time (repeated each period, count times).
    static void Cue(GameObject go, string state, string message, float time, float period = 0, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            // Cue i fires at time + i × period. With the defaults, period 0 and count 1, that is a
            // single cue at time.
            go.GetComponent<WeaponCues>().cues.Add(new AnimationEvents.Cue { state = state, time = time + i * period, message = message });
        }
    }
}

// The mech's animator gets the events of the weapon's own clips once the weapon is loaded; messages meant for the weapon go through a relay.
public class WeaponCues : MonoBehaviour
{
    /// <summary>
    /// Filled by the Cue calls while the prefab is built, and read once in Start.
    /// </summary>
    public List<AnimationEvents.Cue> cues = new List<AnimationEvents.Cue>();

    /// <summary>
    /// Does nothing until the weapon belongs to a player, that is, while playerRoot is null.
    /// </summary>
    void Start()
    {
        WeaponBase weapon = GetComponent<WeaponBase>();
        if (weapon.playerRoot == null) return;
        GameObject mech = weapon.playerRoot.GetComponent<PlayerAnimation>().animator.gameObject;
        // A mech needs only one relay, however many weapons it loads.
        if (mech.GetComponent<WeaponEventRelay>() == null) mech.AddComponent<WeaponEventRelay>();
        AnimationEvents events = mech.GetComponent<AnimationEvents>();
        foreach (AnimationEvents.Cue cue in cues)
        {
            // A cue is skipped when an identical state, time and message is already present. This
            // keeps weapons that share names, such as the two burst missiles, or a weapon loaded
            // twice, from adding the event again.
            if (!events.cues.Exists(c => c.state == cue.state && c.time == cue.time && c.message == cue.message)) events.Add(cue.state, cue.time, cue.message);
        }
    }
}

// Clip events that only a weapon listens for: the relay hands them to the active weapon's WeaponAnimation.
public class WeaponEventRelay : MonoBehaviour
{
    /// <summary>
    /// Each method name matches a cue message, so the event sent to the animator's object reaches
    /// the matching method here.
    /// </summary>
    public void FireOne() { Send("FireOne"); }
    public void PlayPrefire() { Send("PlayPrefire"); }
    public void FreezePlayer() { Send("FreezePlayer"); }
    public void UnfreezePlayer() { Send("UnfreezePlayer"); }
    public void Recoil() { Send("Recoil"); }
    public void OnSpinUp() { Send("OnSpinUp"); }
    public void OnResetCurrentHits() { Send("OnResetCurrentHits"); }

    /// <summary>
    /// The event goes to the currently active weapon's root. If there is no active weapon it is
    /// dropped. Otherwise it is passed to the first WeaponAnimation found in that weapon's
    /// children, which for the beam pistol is the one on its Model.
    /// </summary>
    void Send(string eventName)
    {
        WeaponBase active = GetComponentInParent<PlayerWeapon>().GetActiveWeaponRoot();
        if (active != null) active.GetComponentInChildren<WeaponAnimation>().OnAnimationEvent(eventName);
    }
}
