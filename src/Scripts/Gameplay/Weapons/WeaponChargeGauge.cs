/*
 * Charge meter that rises by chargeGain per second, or falls by chargeDrain per second while
 * draining is set, and settles within 0..maxCharge. Each frame it repaints the gauge and passes
 * the value to onValueChanged. Draining is paused in tutorial mode, and Refresh refills the meter
 * and stops draining.
 */
using UnityEngine;

public class WeaponChargeGauge : WeaponComponent {

    [Header("Power")]
    public float chargeGain = 1.0f;
    public float chargeDrain = 1.0f;
    public float maxCharge = 10.0f;
    public bool startFull;

    /// <summary>
    /// Starts at 0 unless startFull is set.
    /// </summary>
    protected float currentCharge;
    protected bool draining;

    protected WeaponUI weaponUI;

    private bool initialized;

    public System.Action<float> onValueChanged;

    [Header("User Interface")]
    public bool updateUIGauge = true;
    public Color colorDefault = Color.white;
    public Color colorDraining = Color.yellow;

    #region INTERFACE

    public float Remaining {
        get { return Mathf.Clamp(currentCharge, 0, maxCharge); }
    }
    public float RemainingPercent {
        get { return Mathf.Clamp01(currentCharge / maxCharge); }
    }
    public string RemainingPercentString {
        get { return string.Format("{0:0%}", RemainingPercent); }
    }
    public bool Full {
        get { return currentCharge >= maxCharge; }
    }
    public bool Empty {
        get { return currentCharge <= 0; }
    }

    #endregion

    #region "Initialization"

    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);

        // power properties
        if (startFull) {
            currentCharge = maxCharge;
        }

        weaponUI = Get<WeaponUI>();

        initialized = true;
    }

    #endregion

    #region INTERFACE

    public void SetDraining(bool val) {
        draining = val;
    }

    #endregion

    #region BEHAVIOUR

    void Update() {
        if (draining) {
            // This return also skips the UI update and onValueChanged, so listeners get no values
            // while draining in tutorial mode.
            if (Profile.Instance.isTutorialMode) {
                return;
            }

            // A step can overshoot for one frame: charge 0.1, drain 1 and a 0.2 second frame give
            // -0.1, snapped to 0 on the next frame. Remaining and Empty tolerate this.
            if (currentCharge > 0) {
                currentCharge -= chargeDrain * Time.deltaTime;
            } else {
                currentCharge = 0;
            }
        } else {
            // Gain can likewise overshoot maxCharge for one frame before being snapped back.
            if (currentCharge < maxCharge) { currentCharge += chargeGain * Time.deltaTime; } else { currentCharge = maxCharge; }
        }

        // User Interface
        UpdateUI();

        if (onValueChanged != null) {
            onValueChanged(currentCharge);
        }
    }

    private void UpdateUI() {
        // Update can run before Initialize, when weaponUI has not been set yet.
        if (!initialized) {
            return;
        }

        var uiGauge = weaponUI.GetElement<WeaponUIGauge>();
        if (updateUIGauge && uiGauge != null) {
            uiGauge.progress = RemainingPercent;
            // The colour reflects only the draining flag, not the charge level.
            uiGauge.SetColor(draining ? colorDraining : colorDefault);
        }
    }

    #endregion

    public override void Refresh() {
        // Refilling also stops draining.
        currentCharge = maxCharge;
        draining = false;
        UpdateUI();
    }
}
