/*
 * Fires a shotgun spread in one call: Fire spends one ammo, plays sound and particles, fires
 * projectilePerShot rounds and clears isFiring immediately. Each round spawns one pellet per
 * origin, e.g. 4 rounds from 2 origins give 8 pellets.
 */
using UnityEngine;

public class WeaponProjectileShotgun : WeaponProjectile
{
    [Header("Shotgun Settings")]
    public float spread;

    public override void Fire()
    {
        base.Fire();

        audioSource.PlayOneShot(sfxShoot);

        Get<WeaponAmmunition>().ConsumeAmmo();

        for (int i = 0; i < projectileParticle.Count; i++)
            projectileParticle[i].Play();

        for (int i = 0; i < projectilePerShot; i++)
            FireProjectile();

        isFiring = false;
    }

    public override void FireProjectile()
    {
        for (int i = 0; i < projectileOrigin.Count; i++)
        {
            // Unlocked pellets spawn at their origin but aim along the player root's forward.
            Transform origin = playerRoot.transform;
            float randomX = Random.Range(-spread, spread);
            float randomY = Random.Range(-spread, spread);

            if (Get<WeaponLogic>().isLockedOn)
            {
                // Beyond 15 units the origin aims at the target and the random offsets go to
                // ApplyTracking instead of bending the pellet; closer in, the origin resets to its
                // local rest rotation and normal spread applies.
                if (Get<WeaponLogic>().lockTargetDistance > 15.0f)
                    projectileOrigin[i].LookAt(Get<WeaponLogic>().lockTarget.position);
                else
                    projectileOrigin[i].localRotation = Quaternion.identity;

                origin = projectileOrigin[i];
            }

            GameObject projectileObject = Instantiate(projectilePrefab,
                                                      projectileOrigin[i].position, projectileOrigin[i].rotation) as GameObject;

            projectileObject.transform.forward = origin.forward;

            if (Get<WeaponLogic>().isLockedOn && Get<WeaponLogic>().lockTargetDistance > 15.0f)
                ApplyTracking(projectileObject.transform, randomX, randomY);
            else
            {
                projectileObject.transform.forward += origin.right * randomX;
                projectileObject.transform.forward += origin.up * randomY;
            }

            Projectile projectileComponent = projectileObject.GetComponent<Projectile>();
            // Initialize runs after orientation, so the pellet starts with its final aim.
            projectileComponent.Initialize(Get<WeaponLogic>(), this);

            ColorizeProjectile(projectileObject);
        }
    }
}
