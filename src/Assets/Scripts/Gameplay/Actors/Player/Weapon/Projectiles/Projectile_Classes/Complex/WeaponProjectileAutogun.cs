/*
 * Fires one shot per fire cycle: the coroutine checks that the player is alive and has ammunition,
 * spawns projectilePerShot volleys in the same frame, then consumes a single round. Each volley
 * emits one muzzle particle and spawns a projectile at every origin. Each projectile is aimed from
 * the player's facing or, when locked on, from the origin, with spread or tracking added. Firing
 * stops when the player is dead, out of ammunition or in an animation that cannot blend.
 */
using UnityEngine;
using System.Collections;

public class WeaponProjectileAutogun : WeaponProjectile
{
    [Header("Autogun Settings")]
    public float spread;
    public string triggerAnim;

    WeaponLogic weaponLogic;
    PlayerWeapon playerWeapon;
    PlayerAnimation playerAnimation;

    /// <summary>
    /// Caches player components; playerAnimation is read at the start of every fire cycle, so
    /// Initialize must run before any firing.
    /// </summary>
    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        weaponLogic = Get<WeaponLogic>();
        playerWeapon = playerRoot.GetComponent<PlayerWeapon>();
        playerAnimation = playerRoot.GetComponent<PlayerAnimation>();
    }

    /// <summary>
    /// Only clears the isFiring flag; no other state is reset.
    /// </summary>
    public override void FireStop()
    {
        if (isFiring)
        {
            isFiring = false;
        }
    }

    protected override IEnumerator FireCoroutine()
    {
        // Death or an empty magazine ends the cycle before any projectile spawns or ammo is used.
        if (playerAnimation.isDead)
        {
            FireStop();
            yield break;
        }

        if (Get<WeaponAmmunition>().Empty)
        {
            FireStop();
            yield break;
        }

        if(!Get<WeaponAmmunition>().Empty)
        {
            // All volleys spawn within one frame and together cost a single round.
            for (int i = 0; i < projectilePerShot; i++)
            {
                FireProjectile();
            }
            Get<WeaponAmmunition>().ConsumeAmmo();
            // When the animation cannot blend, firing stops after this shot.
            if (!playerAnimation.canBlendAnimations)
            {
                FireStop();
            }
        }
        else
        {
            FireStop();
        }

        if (GlobalTutorialHandler.Instance != null)
        {
            GlobalTutorialHandler.Instance.OnHandShoot();
        }
        
        yield return null;
    }

    public override void FireProjectile()
    {
        TriggerUiAlt();
        audioSource.PlayOneShot(sfxShoot);

        for (int i = 0; i < projectileOrigin.Count; i++)
        {
            // Emits exactly one particle per origin per volley instead of playing the whole
            // system.
            projectileParticle[i].Emit(1);

            Transform shootDir = playerRoot.transform;
            float rand1 = Random.Range(-spread, spread);
            float rand2 = Random.Range(-spread, spread);

            if (Get<WeaponLogic>().isLockedOn )
            {
                if (Get<WeaponLogic>().lockTargetDistance > 15)
                {
                    projectileOrigin[i].LookAt(Get<WeaponLogic>().lockTarget.position);
                }
                else
                {
                    projectileOrigin[i].localRotation = Quaternion.identity;
                }
                shootDir = projectileOrigin[i];

            }

            GameObject projectile = Instantiate(
                projectilePrefab,
                projectileOrigin[i].position,
                projectileOrigin[i].rotation
            );

            projectile.transform.forward = shootDir.forward;

            // Tracking replaces spread only for lock targets beyond 15 units; the random offsets
            // are handed to ApplyTracking instead.
            if (Get<WeaponLogic>().isLockedOn && Get<WeaponLogic>().lockTargetDistance > 15)
            {
                ApplyTracking(projectile.transform, rand1, rand2);
            }
            else
            {
                projectile.transform.forward += shootDir.right * rand1;
                projectile.transform.forward += shootDir.up * rand2;
            }
            Projectile projectileController = projectile.GetComponent<Projectile>();
            projectileController.Initialize(Get<WeaponLogic>(), this);

            ColorizeProjectile(projectile);
        }
    }
}
