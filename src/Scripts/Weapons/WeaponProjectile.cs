/*
 * Base for projectile weapons: it holds damage, timing, origin, colour and audio settings, and
 * supplies helpers for concrete shooters. Fire marks the weapon as firing and starts
 * FireCoroutine, which is empty here, so firing, stopping and per-projectile spawning come from
 * overrides. ColorizeProjectile and ApplyTracking prepare a spawned projectile, and tracking reads
 * the lock target from the WeaponLogic on the same weapon. The constants name animation events
 * that other components compare against, such as the throwing logic's fire event.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class WeaponProjectile : WeaponComponent
{
    [Header ("Damage Settings")]
    public float healthDamagePerProjectile;
    public float stabilityDamagePerProjectile;
    public float knockbackPerProjectile;

    [Header ("Shot Settings")]
    [Tooltip ("Time (in seconds) before the weapon is fired.")]
    public float shotDelay;
    [Tooltip ("Time (in seconds) between each shot.")]
    public float shotCooldown;
    [Tooltip ("Time (in seconds) before each projectile is fired.")]
    public float shotInterval;
    [Tooltip ("Toggle to track based on target velocity.")]
    public bool isTrackingProjectile;

    [Header ("Projectile Settings")]
    [Tooltip ("Number of projectiles fired on each shot.")]
    public int projectilePerShot;
    [Tooltip ("Force exerted to the projectile when it is fired.")]
    public float projectileForce;
    public float maxTrackingSpeed = 50;
    public float minRange = 20;

    [Tooltip ("Colorize the projectile using the firing weapon's color sceheme.")]
    public bool projectileUseWeaponColor = true;
    [Tooltip ("Colorize the projectile using this color scheme. Ignored if projectileUseWeaponColor is True")]
    public ColorProfile projectileColorScheme;

    [Header ("Animation")]
    [Tooltip ("Where the projectile will shoot out from.")]
    public List<Transform> projectileOrigin;
    [Tooltip ("Particle to play when the projectile is fired.")]
    public List<ParticleSystem> projectileParticle;
    [Tooltip ("Whether to alternate between origins or fire projectiles on all origins simultaneously.")]
    public bool alternateBetweenOrigins = false;
    [Tooltip ("The projectile to be fired.")]
    public GameObject projectilePrefab;

    [Header ("Audio")]
    [Tooltip ("AudioSource component.")]
    public AudioSource audioSource;
    [Tooltip ("Played whenever a projectile is fired.")]
    public AudioClip sfxShoot;
    [Tooltip ("Played whenever the whole clip is used.")]
    public AudioClip sfxEmpty;
    [Tooltip ("Played whenever the weapon is finished reloading.")]
    public AudioClip sfxReload;
    [Tooltip ("Played whenever the weapon starts reloading")]
    public AudioClip sfxUnload;

    [HideInInspector]
    public bool isFiring = false;

    /// <summary>
    /// Index into projectileOrigin that subclasses can use when alternating origins; nothing in
    /// this class advances it.
    /// </summary>
    protected int originIndex = 0;

    [HideInInspector]
    public Projectile lastFiredProjectile;

    public const string OnProjectileFireEvent = "OnProjectileFireEvent";
    public const string OnEmptyFireEvent = "OnEmptyFireEvent";
    public const string OnReload = "OnReload";
    public const string OnUnload = "OnUnload";

    public override void Initialize (WeaponBase baseWeapon)
    {
        base.Initialize (baseWeapon);
    }

    #region FIRE METHODS
    public virtual void Fire ()
    {
        isFiring = true;
        StartCoroutine (FireCoroutine ());
    }

    public virtual void ApplyBonus (float absoluteBonus, float relativeBonus)
    {
        // The relative bonus scales the current value and the flat bonus is added afterwards, so
        // 10 damage with relative 0.5 and absolute 2 becomes 10 + 5 + 2 = 17. A second call
        // compounds on the already boosted value.
        healthDamagePerProjectile = healthDamagePerProjectile + (healthDamagePerProjectile * relativeBonus) + absoluteBonus;
        stabilityDamagePerProjectile = stabilityDamagePerProjectile + (stabilityDamagePerProjectile * relativeBonus) + absoluteBonus;
    }

    public virtual void FireStop ()
    {

    }

    public virtual void FireProjectile ()
    {

    }

    protected virtual IEnumerator FireCoroutine ()
    {
        yield break;
    }

    protected virtual void ColorizeProjectile (GameObject projectileObject)
    {
        WeaponColor weaponColor = projectileObject.GetComponent<WeaponColor> ();
        // Nothing is coloured unless both the projectile and this weapon have a WeaponColor, even
        // when the separate projectileColorScheme is selected.
        if (weaponColor != null && this.Get<WeaponColor> () != null) {
            if (projectileUseWeaponColor) {
                if (this.Get<WeaponColor> () != null)
                    weaponColor.Colorize (this.Get<WeaponColor> ().colorScheme);
            } else
                weaponColor.Colorize (projectileColorScheme.asArray);
        }
    }

    /// <summary>
    /// When locked on within minRange, aiming is skipped entirely and the projectile keeps its
    /// spawn direction.
    /// </summary>
    protected virtual void ApplyTracking (Transform projectile)
    {
        if (IsWithinMinimumRange ())
            return;

        ApplyTracking (projectile, 0, 0);
    }

    /// <summary>
    /// xVar and yVar nudge the forward vector sideways and upward after any aiming; assigning
    /// forward keeps only the direction, so the nudge acts as a small angular spread.
    /// </summary>
    protected virtual void ApplyTracking (Transform projectile, float xVar, float yVar)
    {
        if (isTrackingProjectile) {
            WeaponLogic weaponLogic = this.Get<WeaponLogic> ();
            // When tracking is on but nothing is locked, neither aiming nor the xVar/yVar spread
            // is applied.
            if (weaponLogic != null && weaponLogic.isLockedOn) {
                Rigidbody playerRigid = playerRoot.GetComponent<Rigidbody> ();
                Rigidbody targetRigid = weaponLogic.lockTarget.GetComponent<Rigidbody> ();

                // Aims at a predicted point computed from both rigidbodies, the projectile force
                // and maxTrackingSpeed, rather than at the target's current position.
                Vector3 predictiveAim = Utility.GetPredictiveAim (playerRigid, projectileForce, targetRigid, maxTrackingSpeed);
                projectile.LookAt (predictiveAim);

                projectile.forward += projectile.right * xVar;
                projectile.forward += projectile.up * yVar;
            }
        } else {
            projectile.forward += projectile.right * xVar;
            projectile.forward += projectile.up * yVar;
        }
    }

    /// <summary>
    /// The clips play as one-shots, so overlapping calls layer over each other instead of cutting
    /// each other off.
    /// </summary>
    public void PlayEmptySFX ()
    {
        audioSource.PlayOneShot (sfxEmpty);
    }

    public void PlayReloadSFX ()
    {
        audioSource.PlayOneShot (sfxReload);
    }

    public void PlayUnloadSFX ()
    {
        audioSource.PlayOneShot (sfxUnload);
    }
    #endregion

    /// <summary>
    /// Measures from this weapon's transform, not the player root, and returns false when nothing
    /// is locked. With minRange 20, a target 15 units away counts as within range.
    /// </summary>
    protected bool IsWithinMinimumRange ()
    {
        bool isWithinRange = false;
        WeaponLogic weaponLogic = this.Get<WeaponLogic> ();
        if (weaponLogic != null && weaponLogic.isLockedOn) {
            Transform lockTarget = weaponLogic.lockTarget.transform;
            if (lockTarget != null) {
                float distance = Vector3.Distance (transform.position, lockTarget.position);
                if (distance <= minRange) {
                    isWithinRange = true;
                }
            }
        }
        return isWithinRange;
    }
}
