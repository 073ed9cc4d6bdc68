using UnityEngine;

/// <summary>
/// 	This is a behavior for an Auto shoot weapons (usually, an Auto Gun or Bazooka).
///     When you hold the attack button, the weapon will automatically fire rounds off
///     once the animation's frame event gets called.
///     
///     A WeaponLogic Logic behavior determines how the IWeapon nteracts with the
///     WeaponProjectile and other WeaponLogic classes.
/// </summary>
[RequireComponent(typeof(WeaponProjectileBurstMissile))]
public class WeaponLogicAutoMissile : WeaponLogicGun
{
    [Header("Autogun Animations")]
    public string triggerAnimStart;
    public string triggerAnimEnd;

    [Header("Mesh Animations")]
    public Animator meshAnimator;
    public string meshTriggerAnimStart;
    public string meshTriggerAnimEnd;
    
    public bool isInitialized = false;
    public bool isFiring = false;
    
    /// <summary>
    /// Update checks isInitialized because it can run before Initialize.
    /// </summary>
    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        // The Weapon is now considered initialized
        isInitialized = true;
    }

    /// <summary>
    /// Only clears the flags. If the projectile is still firing, the next Update plays the end
    /// animation and calls FireStop.
    /// </summary>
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

    /// <summary>
    /// Trigger only raises isFiring. Update starts and stops the animations, and rounds leave on
    /// the "Fire" animation event.
    /// </summary>
    protected override void Trigger()
    {
        // Trigger on input, or continue firing
        if (CanTrigger())
        {
            Get<WeaponLogic>().ToggleMirroring();
            isFiring = true;
            isIdle = false;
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

        // From just starting to fire
        if (!Get<WeaponProjectile>().isFiring && isFiring)
        {
            // The start animation is skipped while already in the start or loop state, so it is
            // not restarted every frame.
            if (!playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(triggerAnimStart))
            {
                if (!playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(triggerAnim))
                {
                    playerAnimation.PlayAnimation(triggerAnimStart);
                    if (meshAnimator != null)
                    {
                        meshAnimator.Play(meshTriggerAnimStart);
                    }
                }
            }
        }

        // From still firing to stopping
        if (Get<WeaponProjectile>().isFiring && !isFiring)
        {
            TriggerRelease();
            playerAnimation.PlayAnimation(triggerAnimEnd);
            if (meshAnimator != null)
            {
                meshAnimator.Play(meshTriggerAnimEnd);
            }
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
                    if (meshAnimator != null)
                    {
                        meshAnimator.Play(meshTriggerAnimEnd);
                    }
                    Get<WeaponProjectile>().FireStop();
                }
            }
        }
    }

    /// <summary>
    /// Clearing isFiring when animations cannot blend ends a held burst. Returning false while
    /// firing means ToggleMirroring runs once per burst, not once per hold event.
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

        // No firing if empty
        if (Get<WeaponAmmunition>().Empty)
        {
            OnEmptyFire();
            return false;
        }

        // No firing if busy, in water, busy with UI, etc
        if (!base.CanTrigger())
        {
            return false;
        }

        return true;
    }

    public override void OnAnimationEvent(string eventName)
    {
        // The base class handles its events before the ones below.
        base.OnAnimationEvent(eventName);

        // From starting to fire until stopping
        if (eventName == "Fire")
        {
            Get<WeaponProjectile>().Fire();
        }

        // Do even if we're not actively shooting, since it's a 'release' event
        if (eventName == "OnEmptyFireEvent")
        {
            Get<WeaponProjectile>().PlayEmptySFX();
        }
    }
}
