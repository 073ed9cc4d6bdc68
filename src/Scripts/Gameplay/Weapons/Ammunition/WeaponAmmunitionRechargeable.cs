/*
 * Refills ammo on a timer. Every consume or regenerate that leaves the count below ammoMax starts
 * a cooldown coroutine, or restarts one that is running. The coroutine animates the gauge and,
 * after rechargeCooldown seconds, grants ammoPerRecharge. That grant raises onRecharge, which
 * starts the next cooldown, so the chain repeats until the weapon is full. It relies on the base
 * Initialize to fill the count and find the UI.
 */
using UnityEngine;
using System.Collections;

public class WeaponAmmunitionRechargeable : WeaponAmmunition {

    [Header("Recharge Ammo")]
    public int ammoPerRecharge;
    public float rechargeCooldown = 1.0f;
    public Color colorCooldown = Color.yellow;
    public AudioClip onRechargeSFX;

    private float cooldownTimer;
    private float progress;

    private AudioSource audioSource;

    private bool isCoolingDown;
    private IEnumerator cooldownCoroutine;

    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);

        audioSource = Get<AudioSource>();

        var weaponUI = Get<WeaponUI>();
        if (weaponUI != null) {
            uiGauge = weaponUI.GetElement<WeaponUIGauge>();
        }

        cooldownCoroutine = Cooldown();

        // Hooking both callbacks is what chains the recharges: each RegenerateAmmo fires
        // onRecharge, which calls StartReloadCooldown again.
        onConsume += StartReloadCooldown;
        onRecharge += StartReloadCooldown;
    }
    public override void Refresh() {
        base.Refresh();
        // If a cooldown is running, setting the timer to the full duration makes its next frame's
        // progress exceed 1, so it finishes and grants ammo on that frame.
        cooldownTimer = rechargeCooldown;
    }
    private void StartReloadCooldown(int ammoLeft) {
        // No cooldown is started once the weapon is full, which ends the recharge chain.
        if (ammoLeft >= ammoMax) {
            return;
        }
        
        // Zeroing the timer restarts a running cooldown rather than starting a second one; the
        // isCoolingDown flag keeps only one coroutine alive.
        cooldownTimer = 0;
        progress = 0;

        if (!isCoolingDown) {
            StartCoroutine(Cooldown());
        }
    }

    #region COROUTINES

    protected virtual IEnumerator Cooldown() {
        isCoolingDown = true;

        progress = 0;
        cooldownTimer = 0;

        // The loop continues while progress is at most 1, so it ends on the first frame after the
        // elapsed time exceeds rechargeCooldown.
        while (progress <= 1.0f) {
            yield return new WaitForEndOfFrame();
            cooldownTimer += Time.deltaTime;
            progress = cooldownTimer / rechargeCooldown;

            UpdateCooldown(progress);
        }

        UpdateCooldown(1);

        // The flag is cleared before RegenerateAmmo so that the onRecharge callback it triggers
        // can start the next coroutine.
        isCoolingDown = false;

        RegenerateAmmo(ammoPerRecharge);
    }

    #endregion

    private void UpdateCooldown(float progress) {
        if (uiGauge != null) {
            // While cooling down, the gauge shows cooldown progress in colorCooldown; at
            // completion only the colour is reset, and the base UpdateUI then rewrites the gauge's
            // fill.
            if (progress < 1.0f) {
                uiGauge.SetColor(colorCooldown);
                uiGauge.progress = progress;
            } else {
                uiGauge.SetColor(colorDefault);
            }
        }
    }
}
