/*
 * Runs a weapon's parry move: the special-attack control starts a parry animation and a cooldown,
 * and animation events open and close the parry window and check for a hit. Trigger refuses with a
 * UI error while the player animation cannot blend or the cooldown is still running. Otherwise it
 * clears hasHit, flashes the UI, sets mirroring and starts the Cooldown coroutine, which fills the
 * optional gauge over cooldown seconds. isParrying is true only between the enable and disable
 * events, and OnHit lets the player animation override its restriction when hasHit is true.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class WeaponParrying : WeaponComponent
{
    public enum ParryTiming
    {
        Exact,
        Delayed,
        Late
    }

    public ParryTiming parryTiming;

    public const string OnParryEnable = "OnParryEnable";
    public const string OnParryDisable = "OnParryDisable";
    public const string OnCheckHit = "OnCheckHit";

    public string animTrigger;
    public float cooldown = 1f;

    bool _isParrying = false;

    [Header ("User Interface")]
    public Color colorDefault = Color.white;
    public Color colorCooldown = Color.yellow;

    public bool hasHit = false;

    private bool isOnCooldown = false;
    private float cooldownTimer;

    private WeaponUIGauge uiGauge;
    private WeaponAnimation weaponAnimation;
    private PlayerAnimation playerAnimation;

    public bool isParrying { get { return _isParrying; } private set { _isParrying = value; } }

    public override void Initialize (WeaponBase baseWeapon)
    {
        base.Initialize (baseWeapon);

        weaponAnimation = Utility.GetComponent<WeaponAnimation> (gameObject);
        playerAnimation = Utility.GetComponent<PlayerAnimation> (playerRoot);
        weaponAnimation.onAnimationEvent += OnAnimationEvent;

        WeaponUI weaponUI = this.Get<WeaponUI> ();
        if (weaponUI != null)
            uiGauge = weaponUI.GetElement<WeaponUIGauge> ();

        BindControls ();
    }

    public void Stop ()
    {
        isParrying = false;
    }

    private void BindControls ()
    {
        this.Get<WeaponControl> ().onSpecialAttack += Trigger;
    }

    private void Trigger ()
    {
        if (!playerAnimation.canBlendAnimations) {
            TriggerUiError ();
            return;
        }

        if (isOnCooldown) {
            TriggerUiError ();
            return;
        }

        hasHit = false;

        TriggerUi ();

        this.Get<WeaponLogic> ().ToggleMirroring ();
        playerAnimation.PlayAnimation (animTrigger);
        // The coroutine's first step, which sets isOnCooldown, runs inside StartCoroutine before
        // it returns, so a second Trigger in the same frame is already refused.
        StartCoroutine (Cooldown ());
    }

    protected virtual IEnumerator Cooldown ()
    {
        float progress = 0;
        isOnCooldown = true;

        cooldownTimer = 0;

        // With cooldown 1 at 60 frames per second, progress rises by about 0.0167 a frame and the
        // loop ends after about 60 frames. With cooldown 0 the first division gives infinity, so
        // the loop ends after one frame.
        while (progress < 1) {
            yield return new WaitForEndOfFrame ();
            cooldownTimer += Time.deltaTime;
            progress = cooldownTimer / cooldown;
            UpdateCooldown (progress);
        }

        UpdateCooldown (1);
        isOnCooldown = false;
    }

    /// <summary>
    /// Below 1 the gauge shows the cooldown colour and the current fill; at 1 or more only the
    /// colour returns to default, and the fill keeps its last value.
    /// </summary>
    private void UpdateCooldown (float progress)
    {
        if (uiGauge != null) {
            if (progress < 1) {
                uiGauge.SetColor (colorCooldown);
                uiGauge.progress = progress;
            } else {
                uiGauge.SetColor (colorDefault);
            }
        }
    }

    private void OnAnimationEvent (string eventName)
    {
        if (eventName == OnParryEnable)
            isParrying = true;

        if (eventName == OnParryDisable)
            isParrying = false;

        if (eventName == OnCheckHit) {
            OnHit ();
        }
    }

    public void OnHit ()
    {
        if (hasHit) {
            playerAnimation.OverrideAnimationRestriction ();
        }
    }
}
