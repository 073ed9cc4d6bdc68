/*
 * Drives a booster weapon. Fire spends ammo and, depending on boosterType, either asks
 * PlayerMovement for a quickboost or starts a charge-attack or dive-boost animation. Initialize
 * caches the player and weapon components and has to run before Fire or any animation-event
 * handler. During a charge attack, animation events passed on by the weapon logic call
 * QuickboostForward, EnableWeaponCollider and DisableWeaponCollider. Those calls switch the melee
 * collider carrying thrustDamage on and off, together with its effects and sounds.
 */
using UnityEngine;

// The Weapon component for boosters.
public class WeaponBooster : WeaponComponent
{
    // Constants
    public const string OnMeleeActiveEvent = "OnEnableCollider";
    public const string OnMeleeDisableEvent = "OnDisableCollider";
    /// <summary>
    /// The booster logic's animation-event handler matches this name and then calls
    /// QuickboostForward.
    /// </summary>
    public const string OnQuickboostFireEvent = "OnQuickboostFireEvent";

    /// <summary>
    /// Selects the branch taken in Fire. Each value maps to one PlayerMovement quickboost call,
    /// except that Forward with isChargeAttack and Down with isDiveBoost start animations instead.
    /// </summary>
    public enum BoosterType
    {
        Directional,
        Forward,
        Back,
        Left,
        Right,
        Up,
        Down
    }

    public enum BoosterLocation
    {
        Back,
        Shoulder
    }

    [Header("Thruster Use Type")]
    public BoosterType boosterType;
    /// <summary>
    /// Overwritten during Initialize when the aux slot is Back or Shoulder, and passed to every
    /// quickboost call.
    /// </summary>
    public BoosterLocation boosterLocation;
    public bool isChargeAttack;
    public bool isDiveBoost;

    [Header("Thruster Melee")]
    public ParticleSystem chargeFX;
    public ParticleSystem preChargeFX;
    public WeaponCollider weaponCollider;
    public WeaponDamage.Damage thrustDamage;

    [Header("Thrust Strength")]
    public float thrustLontitudinal = 1f;
    public float thrustLateral = 1f;
    public float thrustUp = 1f;

    [Header("Audio")]
    public AudioSource audioSource;
    [Tooltip("Played when using the equipment's free boost")]
    public AudioClip sfxBoost;
    [Tooltip("Played during boost charge startup")]
    public AudioClip sfxBoostCharge;
    [Tooltip("Played during boost charge launch")]
    public AudioClip sfxBoostLaunch;

    // References
    private PlayerAnimation playerAnim;
    private PlayerMovement playerMovement;
    private PlayerPhysics playerPhysics;
    private WeaponAmmunition weaponAmmo;
    private WeaponLogic weaponLogic;
    private BoosterParticle boosterParticle;

    /// <summary>
    /// Any other aux slot keeps the serialized inspector value.
    /// </summary>
    private void InitBoosterLocation()
    {
        if (weaponLogic.auxSlot == WeaponAuxSlot.Back)
        {
            boosterLocation = BoosterLocation.Back;
            return;
        }
        if (weaponLogic.auxSlot == WeaponAuxSlot.Shoulder)
        {
            boosterLocation = BoosterLocation.Shoulder;
            return;
        }
    }

    private void InitWeaponCollider(WeaponBase baseWeapon)
    {
        // A booster without a collider still works for plain quickboosts. The collider starts
        // disabled, so damage is dealt only between the enable and disable animation events.
        if (weaponCollider != null)
        {
            weaponCollider.Initialize(GetComponent<WeaponBase>());
            weaponCollider.SetDamage(thrustDamage);
            weaponCollider.DisableCollider();
        }
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        // The component lookups read from playerRoot after the base call. InitBoosterLocation
        // comes after the lookups because it reads weaponLogic.
        base.Initialize(baseWeapon);
        boosterParticle = playerRoot.GetComponent<BoosterParticle>();
        playerAnim = playerRoot.GetComponent<PlayerAnimation>();
        playerMovement = playerRoot.GetComponent<PlayerMovement>();
        playerPhysics = playerRoot.GetComponent<PlayerPhysics>();
        weaponAmmo = GetComponent<WeaponAmmunition>();
        weaponLogic = GetComponent<WeaponLogic>();

        InitBoosterLocation();
        InitWeaponCollider(baseWeapon);
    }

    public virtual void Fire()
    {
        // Empty ammo shows a UI error and returns, so the player does not move and no ammo is
        // consumed.
        if (weaponAmmo.Empty)
        {
            TriggerUiError();
            return;
        }

        switch (boosterType)
        {
            case BoosterType.Back:
                playerMovement.SpecialQuickboost_Back(boosterLocation);
                break;

            case BoosterType.Forward:
                if (isChargeAttack)
                {
                    PlayChargeAnimation();
                }
                else
                {
                    playerMovement.SpecialQuickboost_Forward(boosterLocation);
                }
                break;

            case BoosterType.Left:
                playerMovement.SpecialQuickboost_Left(boosterLocation);
                break;

            case BoosterType.Right:
                playerMovement.SpecialQuickboost_Right(boosterLocation);
                break;

            case BoosterType.Up:
                playerMovement.SpecialQuickboost_Up(boosterLocation);
                break;

            case BoosterType.Down:
                if (isDiveBoost)
                {
                    PlayDiveBoostAnimation();
                }
                else
                {
                    playerMovement.SpecialQuickboost_Down(boosterLocation);
                }
                break;

            case BoosterType.Directional:
                playerMovement.SpecialQuickboost_Directional(boosterLocation);
                break;
        }

        // Every branch reaches this line, so ConsumeAmmo runs once per successful Fire, even when
        // that Fire only starts an animation.
        weaponAmmo.ConsumeAmmo();
    }

    private void PlayChargeAnimation()
    {
        // Events in this animation later drive QuickboostForward and the collider toggles.
        playerAnim.PlayAnimation("thrusterChargeAttack");
        preChargeFX.Play();
        if (audioSource != null)
        {
            audioSource.PlayOneShot(sfxBoostCharge);
        }
    }

    private void PlayDiveBoostAnimation()
    {
        // On the ground the boost uses JumpBoost(false) with qbCancelUp. In the air JumpBoost gets
        // an extra -1 argument and qbCancelDown plays.
        if (playerMovement.groundCollider.isGrounded)
        {
            playerPhysics.JumpBoost(false);
            playerAnim.PlayAnimation("qbCancelUp");
        }
        else
        {
            playerPhysics.JumpBoost(false, -1);
            playerAnim.PlayAnimation("qbCancelDown");
        }

        boosterParticle.FlareBoosters(false);

        if (audioSource != null)
        {
            audioSource.PlayOneShot(playerMovement.sfxBoostQuick);
        }
    }

    /// <summary>
    /// Called from the quickboost animation event. It moves the player through
    /// PlayerMovement.MeleeQuickBoost and plays sfxBoost when an audio source is set.
    /// </summary>
    public void QuickboostForward()
    {
        playerMovement.MeleeQuickBoost();
        if (audioSource != null)
        {
            audioSource.PlayOneShot(sfxBoost);
        }
    }

    public void EnableWeaponCollider()
    {
        // The charge effects and back-particle flare play only when a collider exists, while the
        // launch sound plays either way.
        if (weaponCollider != null)
        {
            weaponCollider.EnableCollider();
            chargeFX.Play();
            boosterParticle.FlareBackParticles();
        }
        if (audioSource != null)
        {
            audioSource.PlayOneShot(sfxBoostLaunch);
        }
    }

    public void DisableWeaponCollider()
    {
        if (weaponCollider != null)
        {
            weaponCollider.DisableCollider();
        }
    }
}
