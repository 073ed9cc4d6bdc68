/*
 * A melee special attack that dashes the player forward and swings with the neutral attack's
 * damage, then locks itself out for a cooldown shown on a UI gauge. Animation events switch the
 * collider on and off. A connected hit sets hasHit, which each new dash clears.
 */
using UnityEngine;
using System.Collections;

public class WeaponLogicShieldDash : WeaponLogicMelee
{
    public float distanceFactor;
    [Header("Shield Dash")]
    public float cooldown = 1f;

    bool isOnCooldown;
    float cooldownTimer = 0f;
    WeaponDamage weaponDamage;

    [Header("User Interface")]
    public Color colorDefault = Color.white;
    public Color colorCooldown = Color.yellow;
    WeaponUIGauge uiGauge;

    PlayerPhysics playerPhysics;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        audioSource = Get<AudioSource>();
        weaponDamage = Get<WeaponDamage>();
        playerMovement = playerRoot.GetComponent<PlayerMovement>();
        playerPhysics = playerRoot.GetComponent<PlayerPhysics>();

        // Registers for hits and gives the collider a back-reference to this weapon; skipped when
        // no collider is present.
        var weaponCollider = Get<WeaponCollider>();
        if(weaponCollider != null)
        {
            weaponCollider.onAttackConnect += OnAttackConnect;
            weaponCollider.weaponMelee = this;
        }

        var weaponUI = Get<WeaponUI>();
        if (weaponUI != null)
        {
            uiGauge = weaponUI.GetElement<WeaponUIGauge>();
        }
    }

    public override void BindControls()
    {
        Get<WeaponControl>().onSpecialAttack += Trigger;
    }

    /// <summary>
    /// Rejected with a UI error while an animation cannot blend or the cooldown runs. Otherwise
    /// damage is set before the step and animation, so the swing deals the neutral attack's values.
    /// </summary>
    void Trigger()
    {
        if (!playerAnimation.canBlendAnimations)
        {
            TriggerUiError();
            return;
        }

        if (isOnCooldown)
        {
            TriggerUiError();
            return;
        }

        TriggerUi();

        hasHit = false;
        SetDamage();
        ToggleMirroring();
        // Steps along the player's current facing, scaled by distanceFactor.
        playerPhysics.StepInCustomDir(playerRoot.transform.forward, distanceFactor);
        playerAnimation.PlayAnimation(weaponDamage.neutralAttack.attackAnim);
        StartCoroutine( Cooldown());
    }

    void SetDamage()
    {
        WeaponCollider weaponCollider = Get<WeaponCollider>();
        weaponCollider.SetDamage(weaponDamage.neutralAttack);
    }

    protected virtual IEnumerator Cooldown()
    {
        // Progress runs from 0 to 1 as cooldownTimer / cooldown; e.g. a 1 s cooldown at 60 fps
        // ends after about 60 frames, each one updating the gauge.
        float progress = 0f;
        isOnCooldown = true;
        cooldownTimer = 0f;

        while (progress < 1f)
        {
            yield return new WaitForEndOfFrame();
            cooldownTimer += Time.deltaTime;
            progress = cooldownTimer / cooldown;
            UpdateCooldown(progress);
        }

        // The final call restores the default color, and only after it is the dash available
        // again.
        UpdateCooldown(1f);
        isOnCooldown = false;

    }

    /// <summary>
    /// Does nothing without a gauge; below 1 it shows the cooldown color and the partial fill.
    /// </summary>
    void UpdateCooldown(float progress)
    {
        if (uiGauge != null)
        {
            if (progress < 1f)
            {
                uiGauge.SetColor(colorCooldown);
                uiGauge.progress = progress;
            }
            else
            {
                uiGauge.SetColor(colorDefault);
            }
        }
    }

    public override void OnAnimationEvent(string eventName)
    {
        base.OnAnimationEvent(eventName);
        if(eventName == OnEnableCollider)
        {
            Get<WeaponCollider>().EnableCollider();
        }

        if(eventName == OnDisableCollider)
        {
            Get<WeaponCollider>().DisableCollider();
        }
    }

    /// <summary>
    /// The damage values are ignored; only the fact of a hit is recorded.
    /// </summary>
    void OnAttackConnect(float healtDamage, float stabDamage, float knockback)
    {
        hasHit = true;
    }
}
