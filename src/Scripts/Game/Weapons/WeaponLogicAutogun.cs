using UnityEngine;

/// <summary>
/// 	This is a behavior for an Auto shoot weapons (usually, an Auto Gun or Bazooka).
///     When you hold the attack button, the weapon will automatically fire rounds off
///     once the animation's frame event gets called.
///     
///     A WeaponLogic Logic behavior determines how the IWeapon nteracts with the
///     WeaponProjectile and other WeaponLogic classes.
/// </summary>
[RequireComponent(typeof(WeaponProjectileAutogun))]
public class WeaponLogicAutogun : WeaponLogicGun
{
    [Header("Autogun Animations")]
    public string triggerAnimStart;
    public string triggerAnimEnd;

    private bool isInitialized = false;
    private bool isFiring = false;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        // playerWeapon is looked up here.
        playerWeapon = Utility.GetComponent<PlayerWeapon>(playerRoot);
            
        // The Weapon is now considered initialized
        isInitialized = true;
    }

    public override void ForceStop()
    {
        TriggerRelease();
        isIdle = true;
    }

    public override void BindControls()
    {
        Get<WeaponControl>().onHoldAttack += Trigger;
        Get<WeaponControl>().onReleaseAttack += TriggerRelease;
    }

    protected override void Trigger()
    {
        // Trigger on input, or continue firing
        if (CanTrigger())
        {
            Get<WeaponLogic>().ToggleMirroring();
            isFiring = true;
            isIdle = false;
            // Set only when a burst actually starts. TriggerRelease restores Neutral only if a
            // burst was running.
            playerMovement.SetMovementState_Firing();
        }
        else
        {
            TriggerUiError();
            return;
        }

        // NOTE: The actual weapon firing happens in a frame event in the animation!
    }

    protected override void TriggerRelease()
    {
        if (isFiring)
        {
            playerMovement.SetMovementState_Neutral();
            isFiring = false;
        }

        isIdle = true;
    }

    private void Update()
    {
        // Don't do anything else unless we are initialized
        if (!isInitialized)
        {
            return;
        }

        // Stop firing once the trigger is no longer active
        if (!isTriggerActive && isFiring)
        {
            TriggerRelease();
            playerAnimation.PlayAnimation(triggerAnimEnd);
            Get<WeaponProjectile>().FireStop();
        }

        // From just starting to fire
        if (!Get<WeaponProjectile>().isFiring && isFiring)
        {
            if (!playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(triggerAnimStart))
            {
                if (!playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(triggerAnim))
                {
                    playerAnimation.PlayAnimation(triggerAnimStart);
                }
            }
        }

        // From still firing to stopping
        if (Get<WeaponProjectile>().isFiring && !isFiring)
        {
            TriggerRelease();
            playerAnimation.PlayAnimation(triggerAnimEnd);
            Get<WeaponProjectile>().FireStop();
        }

        // If ever our target health gets depleted and we're firing, stop firing!
        if (lockTarget && lockTarget.GetComponent<PlayerHealth>().Depleted && isFiring)
        {
            TriggerRelease();
        }
        else
        {
            // Force stop firing if empty or going into stun recovery
            if (Get<WeaponAmmunition>().Empty || playerAnimation.isDead)
            {
                if (isFiring)
                {
                    TriggerRelease();
                    playerAnimation.PlayAnimation(triggerAnimEnd);
                    Get<WeaponProjectile>().FireStop();
                }
            }
        }
    }

    /// <summary>
    /// Unlike the missile logic, empty ammo is not rejected here. Update stops a running burst once
    /// ammo runs out.
    /// </summary>
    public override bool CanTrigger()
    {
        if (!playerAnimation.canBlendAnimations)
        {
            isFiring = false;
            return false;
        }

        if (isFiring)
        {
            return false;
        }

        // No firing if busy, in water, busy with UI, etc
        if (!base.CanTrigger())
        {
            return false;
        }

        return true;
    }
}
