/*
 * Fires missiles at a locked target. FireCoroutine checks that the player is alive, has ammo and
 * has a lock target, sends a tutorial notification for shoulder or back mounts, then fires
 * projectilePerShot rounds and spends one ammo. FireProjectile either cycles through the origins
 * one per call or fires from all of them, and the private overload spawns each Missile with random
 * spread and passes this component to it.
 */
using UnityEngine;
using System.Collections;

public class WeaponProjectileBurstMissile : WeaponProjectile
{
    public enum EquipLocation {Shoulder, Arm, Back};
    public enum MissileType {None, Arc, Linear, Hybrid};

    [Header("Tutorial Identifier")]
    public EquipLocation equipLocation;

    [Header("Burst Missile")]
    public int burstsPerShot;
    public float burstInterval;
    public float spread;
    public string triggerAnim;

    [Header("Missile Movement")]
    public float missileMaxDistance;
    public float missileAccelRate;
    public float missileLifeTime;
    public MissileType missileType;

    [Header("Missile Proximity")]
    public bool missileIsProximity;
    public float missileProximityDistance;
    public float missileProximityTime;

    [Header("Missile Blast")]
    public bool missileIsBlast;
    public float missileBlastRadius;
    public float missileBlastHealthDamage;
    public float missileBlastStabilityDamage;
    public float missileBlastKnockback;

    [Header("Missile Wave")]
    public bool missileIsWaveX;
    public bool missileIsWaveY;
    public float missileWaveLength;
    public float missileWaveFrequency;

    [Header("Missile Targeting")]
    public bool missileIsBombard;

    [Header("Missile Tracking")]
    public float missileTrackingStrength;
    public float missileTrackingTime;
    public bool missileTrackStep;
    public float missileTrackStepTime;

    protected PlayerWeapon playerWeapon;
    protected PlayerAnimation playerAnimation;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        playerWeapon = Utility.GetComponent<PlayerWeapon>(playerRoot);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);
    }

    public override void FireStop()
    {
        if (isFiring)
            isFiring = false;
    }

    protected override IEnumerator FireCoroutine()
    {
        // End attack immediately if player is dead
        if (playerAnimation.isDead)
        {
            FireStop();
            yield break;
        }

        // End attack immediately if weapon is out of ammo
        if (Get<WeaponAmmunition>().Empty)
        {
            FireStop();
            yield break;
        }

        // Do not attack if player has no target
        if (playerWeapon.lockTarget == null)
            yield break;

        // Arm has no case and sends no notification.
        switch (equipLocation)
        {
            case EquipLocation.Shoulder:
                if (GlobalTutorialHandler.Instance != null)
                    GlobalTutorialHandler.Instance.OnShoulderShoot();
                break;

            case EquipLocation.Back:
                if (GlobalTutorialHandler.Instance != null)
                    GlobalTutorialHandler.Instance.OnRearShoot();
                break;
        }

        // Fire the weapon
        if (!(Get<WeaponAmmunition>().Empty))
        {
            for (int i = 0; i < projectilePerShot; i++)
                FireProjectile();

            // Consume ammo
            Get<WeaponAmmunition>().ConsumeAmmo();

            // if no blending, immediately end attack after one burst
            if (!playerAnimation.canBlendAnimations)
                FireStop();
        }
        else
        {
            FireStop();
        }

        yield return null;
    }

    public override void FireProjectile()
    {
        if (alternateBetweenOrigins)
        {
            // projectileParticle is indexed in step with projectileOrigin, so it needs at least as
            // many entries.
            FireProjectile(projectileOrigin[originIndex], projectileParticle[originIndex]);

            // Round-robin: with 3 origins, successive calls use 0, 1, 2, 0 and so on.
            originIndex++;
            if (originIndex >= projectileOrigin.Count) originIndex = 0;
        }
        else
        {
            for (int i = 0; i < projectileOrigin.Count; i++)
                FireProjectile(projectileOrigin[i], projectileParticle[i]);
        }
    }

    private void FireProjectile(Transform origin, ParticleSystem particleSystem)
    {
        particleSystem.Play();

        float randomX = Random.Range(-spread, spread);
        float randomY = Random.Range(-spread, spread);

        GameObject projectileObject = Instantiate(projectilePrefab,
                                                  origin.position, origin.rotation) as GameObject;

        Missile projectileComponent = projectileObject.GetComponent<Missile>();
        projectileComponent.Initialize(this, Get<WeaponLogic>());

        // Both offsets lie in [-spread, spread] and are applied after the Missile is initialized,
        // so Initialize sees the origin's unspread rotation. Assigning forward renormalizes it, so
        // a spread of 0.1 tilts each axis by up to about 5.7°.
        projectileObject.transform.forward += origin.right * randomX;
        projectileObject.transform.forward += origin.up * randomY;

        ColorizeProjectile(projectileObject);
    }
}
