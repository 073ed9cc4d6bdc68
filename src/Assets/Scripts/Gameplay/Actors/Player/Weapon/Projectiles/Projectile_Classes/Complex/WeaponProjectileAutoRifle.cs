/*
 * Fires an automatic burst: each trigger consumes one round, then spawns projectilePerShot volleys
 * spaced by shotInterval, and each volley puts one projectile at every origin. Aim comes from the
 * player's facing or, while locked on, from the origin itself. Random spread or target tracking is
 * then applied to each projectile.
 */
using UnityEngine;
using System.Collections;

public class WeaponProjectileAutoRifle : WeaponProjectile
{
    public float spread;

    protected override IEnumerator FireCoroutine()
    {
        if (Get<WeaponAmmunition>() != null)
        {
            Get<WeaponAmmunition>().ConsumeAmmo();
        }

        if (GlobalTutorialHandler.Instance != null)
        {
            GlobalTutorialHandler.Instance.OnHandShoot();
        }

        // The wait comes before each shot, so the first volley is delayed too; e.g. 3 shots at 0.1
        // s with two origins spawn 6 projectiles over 0.3 s for one round of ammo.
        for (int i = 0; i < projectilePerShot; i++)
        {
            yield return new WaitForSeconds(shotInterval);
            FireProjectile();
        }

        // Cleared only once every volley of the burst has spawned.
        isFiring = false;
    }

    public override void FireProjectile()
    {
        audioSource.PlayOneShot(sfxShoot);

        for (int i = 0; i < projectileOrigin.Count; i++)
        {
            projectileParticle[i].Play();

            Transform shootDir = playerRoot.transform;
            float rand1 = Random.Range(-spread, spread);
            float rand2 = Random.Range(-spread, spread);

            // Past 15 units the origin is turned to face the target; closer, it is reset to its
            // rest rotation. In both cases the origin then becomes the aim reference.
            if (Get<WeaponLogic>().isLockedOn)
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

            // Inside the minimum range the aim falls back to the player's facing; spread or
            // tracking is still applied afterwards.
            if (IsWithinMinimumRange())
            {
                projectile.transform.forward = playerRoot.transform.forward;
            }

            if (Get<WeaponLogic>().isLockedOn && Get<WeaponLogic>().lockTargetDistance > 15)
            {
                ApplyTracking(projectile.transform, rand1, rand2);
            }
            else
            {
                // rand1 and rand2 lie in [-spread, spread] and tilt the direction sideways and
                // vertically; e.g. spread 0.1 and rand1 0.05 add 0.05 of the right axis before the
                // forward is renormalised.
                projectile.transform.forward += shootDir.right * rand1;
                projectile.transform.forward += shootDir.up * rand2;
            }


            Projectile projectileController = projectile.GetComponent<Projectile>();
            projectileController.Initialize(Get<WeaponLogic>(), this);

            ColorizeProjectile(projectile);
        }
    }
}
