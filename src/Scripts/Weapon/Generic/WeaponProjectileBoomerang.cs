/*
 * Fires boomerang projectiles and handles their return. Fire plays the shot sound and particles
 * and completes in one call, spawning projectilePerShot × origin-count projectiles, e.g. 2 shots
 * from 3 origins give 6. OnBoomerangReturn notifies WeaponThrowing, asks a
 * WeaponLogicTransformableBoomerang on this object to ForceBaseMode, and when blending is allowed
 * toggles mirroring and plays the return animation.
 */
using UnityEngine;

public class WeaponProjectileBoomerang : WeaponProjectile
{
    [Header("Boomerang")]
    public string boomerangReturnAnim;
    public AudioClip boomerangReturnSFX;

    private PlayerAnimation playerAnimation;
    private WeaponThrowing weaponThrowing;
    private WeaponLogicTransformableBoomerang weaponLogic;

    public override void Fire()
    {
        base.Fire();

        audioSource.PlayOneShot(sfxShoot);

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
            GameObject projectileObject = Instantiate(projectilePrefab,
                            projectileOrigin[i].position, projectileOrigin[i].rotation) as GameObject;

            ProjectileBoomerang projectileComponent = projectileObject.GetComponent<ProjectileBoomerang>();
            projectileComponent.Initialize(Get<WeaponLogic>(), this);

            ColorizeProjectile(projectileObject);

            // Overwritten on each iteration, so it ends as the last projectile spawned.
            lastFiredProjectile = projectileComponent;
        }
    }

    public void OnBoomerangReturn()
    {
        audioSource.PlayOneShot(boomerangReturnSFX);

        weaponThrowing = Get<WeaponThrowing>();
        if (weaponThrowing != null)
            weaponThrowing.OnReturn();
        else
            Debug.Log("Could not find WeaponThrowing on " + gameObject.name);

        // Found with GetComponent on this GameObject rather than through Get like WeaponThrowing.
        weaponLogic = GetComponent<WeaponLogicTransformableBoomerang>();
        if (weaponLogic != null)
            weaponLogic.ForceBaseMode();

        playerAnimation = playerRoot.GetComponent<PlayerAnimation>();
        if (playerAnimation != null && playerAnimation.canBlendAnimations)
        {
            Get<WeaponLogic>().ToggleMirroring();
            playerAnimation.PlayAnimation(boomerangReturnAnim);
        }
    }
}
