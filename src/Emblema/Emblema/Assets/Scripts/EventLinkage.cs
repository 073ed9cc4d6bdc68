/*
 * Relays parameterless or single-argument calls to the player's movement, weapon, health, poise,
 * physics, animation and booster components. Weapon-related calls look up a WeaponAnimation
 * component and pass it a fixed event name through OnAnimationEvent, doing nothing when no such
 * component is found. ResetState and ClearStatus bundle many of these relays to restore a neutral
 * combat state in a fixed order. The class holds no state of its own beyond references to the
 * components it forwards to.
 */
using UnityEngine;
using Rewired;

public class EventLinkage : MonoBehaviour
{
    public PlayerAnimation playerAnimation;
    public PlayerMovement playerMovement;
    public PlayerWeapon playerWeapon;
    public PlayerHealth playerHealth;
    public PlayerPoise playerPoise;
    public PlayerPhysics playerPhysics;

    public BoosterParticle boostParticle;

    public void MeleeBackStep()
    {
        playerMovement.MeleeBackStep();
    }

    public void MeleeBackDash()
    {
        playerMovement.MeleeBackDash();
    }

    public void MeleeStep()
    {
        playerMovement.MeleeStep();
    }

    public void MeleeDash()
    {
        // The exposed name MeleeDash maps to PlayerMovement.MeleeQuickBoost, not a method named
        // MeleeDash.
        playerMovement.MeleeQuickBoost();
    }

    /// <summary>
    /// Pushes the player along this object's own forward axis, passing the distance straight to
    /// ForceInDirection.
    /// </summary>
    public void MoveForward(float distance)
    {
        playerPhysics.ForceInDirection(transform.forward, distance);
    }

    public void LeftDash()
    {
        // When the active weapon's WeaponLogic asks for mirrored animations, left and right swap,
        // so a left-dash call moves the player right.
        if(playerWeapon.GetActiveWeaponRoot().GetComponent<WeaponLogic>().shouldMirrorAnimations)
        {
            playerMovement.DashRight();
        }
        else
        {
            playerMovement.DashLeft();
        }
    }

    /// <summary>
    /// Mirror image of LeftDash: with mirroring on, a right-dash call performs DashLeft.
    /// </summary>
    public void RightDash()
    {
        if (playerWeapon.GetActiveWeaponRoot().GetComponent<WeaponLogic>().shouldMirrorAnimations)
        {
            playerMovement.DashLeft();
        }
        else
        {
            playerMovement.DashRight();
        }
    }

    public void ActiveWeapon_EnableCollider()
    {
        // The event is dropped quietly when there is no active weapon or it has no
        // WeaponAnimation.
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation anim = playerWeapon.GetActiveWeapon().Get<WeaponAnimation>();

            if (anim != null)
            {
                anim.OnAnimationEvent("OnEnableCollider");
            }
        }
    }

    public void ActiveWeapon_DisableCollider()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation anim = playerWeapon.GetActiveWeapon().Get<WeaponAnimation>();

            if (anim != null)
            {
                anim.OnAnimationEvent("OnDisableCollider");
            }
        }
    }

    /// <summary>
    /// Unlike the active-weapon collider events, this goes through PlayerMovement rather than
    /// sending an event to the weapon.
    /// </summary>
    public void DisableWeaponColliders()
    {
        playerMovement.DisableWeaponColliders();
    }

    public void ActiveWeapon_ReloadAmmo()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation anim = playerWeapon.GetActiveWeapon().Get<WeaponAnimation>();

            if (anim != null)
            {
                anim.OnAnimationEvent("OnReload");
            }
        }
    }

    public void ActiveWeapon_EmptyAmmo()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation anim = playerWeapon.GetActiveWeapon().Get<WeaponAnimation>();

            if (anim != null)
            {
                anim.OnAnimationEvent("OnUnload");
            }
        }
    }

    public void EnableInvincible()
    {
        playerHealth.EnableInvincible();
    }

    public void DisableInvincible()
    {
        playerHealth.DisableInvincible();
    }

    public void EnableAnimation()
    {
        playerAnimation.EnableAnimation();
    }

    public void DisableAnimation()
    {
        playerAnimation.DisableAnimation();
    }

    public void ActivateParry()
    {
        playerMovement.EnableParry();
    }

    public void DeactivateParry()
    {
        playerMovement.DisableParry();
    }

    public void DisableParries()
    {
        playerMovement.DisableParries();
    }

    public void DisableBlocks()
    {
        playerMovement.DisableBlocks();
    }

    public void DeactivateBlock()
    {
        playerMovement.DisableBlock();
    }

    public void EnableIsParried()
    {
        // Writes the isParried field directly instead of calling a PlayerMovement method.
        playerMovement.isParried = true;
    }

    public void DisableIsParried()
    {
        playerMovement.isParried = false;
    }

    public void CheckHit()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation anim = playerWeapon.GetActiveWeapon().Get<WeaponAnimation>();

            if (anim != null)
            {
                anim.OnAnimationEvent("OnCheckHit");
            }
        }
    }

    public void EnableTracking()
    {
        playerAnimation.EnableTracking();
    }

    public void DisableTracking()
    {
        playerAnimation.DisableTracking();
    }

    public void EnablePredicting()
    {
        playerAnimation.EnablePredicting();
    }

    public void DisablePredicting()
    {
        playerAnimation.DisablePredicting();
    }

    public void EnableGuard()
    {
        playerHealth.EnableGuard();
    }

    public void DisableGuard()
    {
        playerHealth.DisableGuard();
    }

    public void EnableHyperarmor()
    {
        playerPoise.EnableHyperarmor();
    }

    public void DisableHyperarmor()
    {
        playerPoise.DisableHyperarmor();
    }

    /// <summary>
    /// Restores defaults in order: animation and tracking back on, predicting and invincibility
    /// off, then ClearStatus. ResetState is therefore a superset of ClearStatus.
    /// </summary>
    public void ResetState()
    {
        EnableAnimation();
        EnableTracking();
        DisablePredicting();
        DisableInvincible();
        ClearStatus();
    }

    /// <summary>
    /// Clears combat flags only: hyperarmor, guard, parried state, weapon colliders, blocks and
    /// parries. It leaves animation, tracking, predicting and invincibility as they are.
    /// </summary>
    public void ClearStatus()
    {
        DisableHyperarmor();
        DisableGuard();
        DisableIsParried();
        DisableWeaponColliders();
        DisableBlocks();
        DisableParries();
    }

    public void ClearAnimationEvents()
    {
        playerAnimation.ClearAnimationEvents();
    }

    public void QuickboostSFXStart()
    {
        // PlayOneShot layers the clip over whatever the movement audio source is already playing,
        // so the start and end sounds can overlap other audio.
        playerMovement.audioSource.PlayOneShot(playerMovement.sfxBoostStart);
    }

    public void QuickboostSFXStop()
    {
        playerMovement.audioSource.PlayOneShot(playerMovement.sfxBoostEnd);
    }

    public void TransformWeapon()
    {
        // The transform events fetch WeaponAnimation with Unity's GetComponent on the active
        // weapon root, whereas the collider and ammo events use Get on GetActiveWeapon().
        if(playerWeapon.GetActiveWeaponRoot() != null)
        {
            WeaponAnimation a = playerWeapon.GetActiveWeaponRoot().GetComponent<WeaponAnimation>();

            if (a != null)
            {
                a.OnAnimationEvent("OnTransformEvent");
            }
        }
    }

    public void ForceTransformBaseMode()
    {
        if (playerWeapon.GetActiveWeaponRoot() != null)
        {
            WeaponAnimation a = playerWeapon.GetActiveWeaponRoot().GetComponent<WeaponAnimation>();

            if (a != null)
            {
                a.OnAnimationEvent("OnTransformBase");
            }
        }
    }

    public void ForceTransformAltMode()
    {
        if (playerWeapon.GetActiveWeaponRoot() != null)
        {
            WeaponAnimation a = playerWeapon.GetActiveWeaponRoot().GetComponent<WeaponAnimation>();

            if (a != null)
            {
                a.OnAnimationEvent("OnTransformAlt");
            }
        }
    }

    public void SpawnProjectile()
    {
        // Checks that an active weapon exists, then reads WeaponAnimation from the active weapon
        // root to send "OnProjectileFireEvent".
        if(playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation a = playerWeapon.GetActiveWeaponRoot().Get<WeaponAnimation>();

            if(a != null)
            {
                a.OnAnimationEvent("OnProjectileFireEvent");
            }
        }
    }

    /// <summary>
    /// Sends "OnEmptyFireEvent" through the same lookup path as SpawnProjectile.
    /// </summary>
    public void PlayEmptySFX()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation a = playerWeapon.GetActiveWeaponRoot().Get<WeaponAnimation>();

            if (a != null)
            {
                a.OnAnimationEvent("OnEmptyFireEvent");
            }
        }
    }

    /// <summary>
    /// Sends "OnQuickboostFireEvent" to the weapon, so firing during a forward quickboost is
    /// handled by the weapon's own event logic.
    /// </summary>
    public void QuickboostSpecial_Forward()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation a = playerWeapon.GetActiveWeaponRoot().Get<WeaponAnimation>();

            if (a != null)
            {
                a.OnAnimationEvent("OnQuickboostFireEvent");
            }
        }
    }

    public void FlareBackParticles()
    {
        boostParticle.FlareBackParticles();
    }

    public void FlareShoulderParticles()
    {
        boostParticle.FlareShoulderParticles();
    }

    /// <summary>
    /// The hand type is passed straight to PlayerAnimation for the left hand only.
    /// </summary>
    public void SetGesture_LeftHand(Gesture.HandType handType)
    {
        playerAnimation.SetLeftHandTo(handType);
    }

    public void SetGesture_RightHand(Gesture.HandType handType)
    {
        playerAnimation.SetRightHandTo(handType);
    }

    /// <summary>
    /// Sets the left hand, then the right, to the same hand type.
    /// </summary>
    public void SetGesture_BothHands(Gesture.HandType handType)
    {
        playerAnimation.SetLeftHandTo(handType);
        playerAnimation.SetRightHandTo(handType);
    }

    /// <summary>
    /// Every call passes the same fixed arguments, 0.25f and 5.0f, so the afterimage settings
    /// cannot vary per call from here.
    /// </summary>
    public void DeployAfterimages()
    {
        boostParticle.Afterimages(0.25f, 5.0f);
    }

}
