/*
 * Tracks a weapon's ammo count between zero and ammoMax. Reload, unload, consume, regenerate,
 * restore and bonus calls change the count, and after each change an optional text label and gauge
 * taken from the weapon's UI are repainted. Initialize has to run first: it fills the count and
 * looks up the UI elements, and before it runs UpdateUI finds no elements and draws nothing.
 * Consume and regenerate also raise callbacks carrying the new count, and subclasses hook these to
 * drive their own behaviour.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(WeaponBase))]
public class WeaponAmmunition : WeaponComponent {

    public int ammoMax;
    /// <summary>
    /// Amount removed by the parameterless ConsumeAmmo; a value of zero or below makes IsInfinite
    /// true.
    /// </summary>
    public int ammoDrain = 1;
    /// <summary>
    /// Amount added per ReloadAmmo call when useMaxAmmoOnReload is false.
    /// </summary>
    public int ammoGain = 1;
    public bool useMaxAmmoOnReload;
    public bool ignoreBonusAmmo;

    public Action<int> onRecharge;
    public Action<int> onConsume;
    public Action onEmpty;

    public bool IsReloadable;

    [HideInInspector]
    public int ammoLeft;

    protected WeaponUIText uiText;
    protected WeaponUIGauge uiGauge;

    [Header("User Interface")]
    public bool updateUIText = true;
    public bool updateUIGauge = true;
    public Color colorDefault = Color.white;
    public Color colorLow = Color.yellow;
    public Color colorDepleted = Color.red;

    #region INTERFACE
    #region "Accessors"
    public int Remaining {
        // The clamp matters because ApplyBonus(float) can lower ammoMax without touching ammoLeft:
        // with max 10, left 10 and multiplier 0.5, max becomes 5 and ammoLeft stays 10, but
        // Remaining reports 5.
        get { return Mathf.Clamp(ammoLeft, 0, ammoMax); }
    }
    public float RemainingPercent {
        // Example: 3 left of 10 gives 0.3; the clamp keeps the fraction within 0..1 even when
        // ammoLeft exceeds ammoMax.
        get { return Mathf.Clamp01((float)ammoLeft / (float)ammoMax); }
    }
    public string RemainingPercentString {
        // The "0%" custom format multiplies by 100 and rounds to a whole percent, so 0.256 shows
        // as "26%".
        get { return string.Format("{0:0%}", RemainingPercent); }
    }
    public bool Full {
        get { return Remaining >= ammoMax; }
    }
    public bool Empty {
        get { return Remaining <= 0; }
    }
    #endregion
    #region "Methods"
    public override void Refresh() {
        ammoLeft = ammoMax;
        UpdateUI();
    }
    public void ReloadAmmo() {
        // Example with ammoGain 1, ammoLeft 9 and ammoMax 10: ammoLeft becomes 10, and the cap
        // below stops a larger gain from overshooting. Unlike RegenerateAmmo, this raises no
        // onRecharge callback.
        if (useMaxAmmoOnReload) {
            ammoLeft = ammoMax;
        } else {
            ammoLeft += ammoGain;
        }
        if (ammoLeft > ammoMax) {
            ammoLeft = ammoMax;
        }
        UpdateUI();
    }
    public void UnloadAmmo() {
        ammoLeft = 0;
        UpdateUI();
    }
    public bool IsInfinite {
        get {
            return ammoDrain <= 0;
        }
    }
    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);

        // Each initialization starts the weapon full.
        ammoLeft = ammoMax;

        var weaponUI = Get<WeaponUI>();
        if (weaponUI != null) {
            uiText = weaponUI.GetElement<WeaponUIText>();
            uiGauge = weaponUI.GetElement<WeaponUIGauge>();
        }
        
        UpdateUI();
    }
    public void ConsumeAmmo() {
        ConsumeAmmo(ammoDrain);
    }
    /// <summary>
    /// Clamps to 0..ammoMax and raises onRecharge even when the count did not change, for example
    /// when already full.
    /// </summary>
    public void RegenerateAmmo(int amount) {
        ammoLeft += amount;
        ammoLeft = Mathf.Clamp(ammoLeft, 0, ammoMax);

        UpdateUI();

        if (onRecharge != null) {
            onRecharge(ammoLeft);
        }
    }
    /// <summary>
    /// The order is clamp, repaint, onConsume, then onEmpty. onEmpty fires on every call that
    /// leaves zero, including calls made while already empty.
    /// </summary>
    public void ConsumeAmmo(int amount) {
        ammoLeft -= amount;
        ammoLeft = Mathf.Clamp(ammoLeft, 0, ammoMax);

        UpdateUI();

        if (onConsume != null) {
            onConsume(ammoLeft);
        }
        if (ammoLeft == 0) {
            if (onEmpty != null) {
                onEmpty();
            }
        }
    }
    public void RestoreAmmo() {
        ammoLeft = ammoMax;
        UpdateUI();
    }
    /// <summary>
    /// A non-negative multiplier scales the capacity with rounding, so 12 × 1.5 gives 18. A
    /// negative one instead zeroes ammoDrain, which makes the weapon infinite. ammoLeft is left
    /// unchanged in both cases.
    /// </summary>
    public void ApplyBonus(float multiplier) {
        if (ignoreBonusAmmo) {
            return;
        }

        if (multiplier >= 0) {
            ammoMax = Mathf.RoundToInt(ammoMax * multiplier);
        } else {
            ammoDrain = 0;
        }

        UpdateUI();
    }
    /// <summary>
    /// Example: max 10, relativeBonus 0.25, absoluteBonus 3 gives 10 × 1.25 = 12.5, plus 3 is 15.5,
    /// and the ceiling gives 16. The weapon is then refilled to the new maximum.
    /// </summary>
    public void ApplyBonus(float absoluteBonus, float relativeBonus) {
        if (ignoreBonusAmmo) {
            return;
        }

        float bonusAmmo = ammoMax;
        bonusAmmo *= 1 + relativeBonus;
        bonusAmmo += absoluteBonus;
        bonusAmmo = Mathf.Ceil(bonusAmmo);

        ammoMax  = (int)bonusAmmo;
        ammoLeft = ammoMax;
        
        UpdateUI();
    }
    #endregion
    #endregion

    /// <summary>
    /// Text and gauge use the same colour bands: a fraction of 0 or less is depleted, up to 0.2 is
    /// low, and anything higher is default. For example, 2 of 10 is 0.2 and shows as low. The label
    /// prints the raw ammoLeft, not the clamped Remaining.
    /// </summary>
    private void UpdateUI() {
        // text
        if (updateUIText && uiText != null) {
            uiText.SetText(ammoLeft.ToString());
            if (RemainingPercent <= 0) {
                uiText.SetColor(colorDepleted);
            } else if (RemainingPercent <= 0.2f) {
                uiText.SetColor(colorLow);
            } else {
                uiText.SetColor(colorDefault);
            }
        }

        // gauge
        if (updateUIGauge && uiGauge != null) {
            uiGauge.progress = RemainingPercent;
            if (RemainingPercent <= 0) {
                uiGauge.SetColor(colorDepleted);
            } else if (RemainingPercent <= 0.2f) {
                uiGauge.SetColor(colorLow);
            } else {
                uiGauge.SetColor(colorDefault);
            }
        }
    }
}
