/*
 * Tracks a guard meter that loses the stability delta while the player blocks without power
 * guarding, and regenerates whenever the player is not blocking. Initialize wires up player and
 * weapon components, subscribes to stability changes and fills the meter; FixedUpdate then adds
 * regen each physics step. Every change goes through UpdateValue, which refreshes the text,
 * notifies OnValueChanged and triggers a guard break at zero. guardBreak stays set until the meter
 * climbs back to 20%.
 */
using UnityEngine;
using System;

public class WeaponDurability : WeaponComponent
{
    [Header("Values")]
    public float maxValue;
    public float regenRate;
    public string depleteAnim;

    public Action<float> OnValueChanged;

    private float _current;
    private bool initialized;
    public bool guardBreak;

    private PlayerPoise playerStability;
    private PlayerMovement playerMovement;
    private PlayerAnimation playerAnimation;

    private WeaponBlocking weaponBlocking;

    private WeaponUI weaponUI;
    private WeaponUIText weaponText;

    [Header("User Interface")]
    public Color colorDefault = Color.white;
    public Color colorDepleted = Color.red;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        playerStability = Utility.GetComponent<PlayerPoise>(playerRoot);
        playerMovement = Utility.GetComponent<PlayerMovement>(playerRoot);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);

        weaponBlocking = Utility.GetComponent<WeaponBlocking>(gameObject);

        weaponUI = Utility.GetComponent<WeaponUI>(gameObject);
        weaponText = weaponUI.GetElement<WeaponUIText>();

        playerStability.OnValueChangedWithDelta += OnStabilityChanged;

        Current = maxValue;

        // Factor out per-frame rate measured over seconds, regen should be listed as an expected rate value to reach over a second
        regenRate = regenRate / (1.0f / Time.fixedDeltaTime);

        // FixedUpdate does nothing until this is set, since regen needs the references found
        // above.
        initialized = true;

        if(weaponText != null)
            weaponText.SetText(CurrentPercentString);
    }

    public override void Refresh()
    {
        Current = maxValue;
        UpdateUI();
    }

    public float Current { get { return _current; } private set { _current = value; } }
    public float CurrentPercent { get { return Mathf.Clamp01(_current / maxValue); } }
    public string CurrentPercentString { get { return string.Format("{0:0%}", CurrentPercent); } }

    public bool IsSafeToUse { get { if (CurrentPercent > 0.5f) return true; else return false; } }

    public virtual bool CanRegen()
    {
        return !weaponBlocking.isBlocking;
    }

    float CalculateResult(float damage)
    {
        return Current - damage;
    }
    void UpdateValue(float newValue)
    {
        Current = newValue;
        UpdateUI();

        if (OnValueChanged != null)
            OnValueChanged(Current);

        // A break fires on every update that leaves the value at or below zero; the 20% threshold
        // below keeps guardBreak from clearing the moment regen lifts the meter above zero.
        if (Current <= 0.0f)
        {
            weaponBlocking.Break();
            playerMovement.GuardBroken();
            guardBreak = true;

            ShowWarning("GUARD BREAK");
        }
        else if(CurrentPercent >= 0.2f && guardBreak)
            guardBreak = false;

        // Clamping comes last, so the break check, UI and listeners all see the unclamped value.
        Current = Mathf.Clamp(Current, 0.0f, maxValue);
    }
    void UpdateUI()
    {
        if (weaponText != null)
        {
            weaponText.SetText(CurrentPercentString);
            // The text turns colorDepleted below 20%, the same level at which guardBreak clears.
            weaponText.SetColor(CurrentPercent < 0.2f ? colorDepleted : colorDefault);
        }
    }

    void FixedUpdate()
    {
        if (!initialized)
            return;
        if (CanRegen())
            UpdateValue(Current + regenRate);
    }

    void OnStabilityChanged(float val, float delta)
    {
        // Guard now only depletes durability while passively blocking
        if (weaponBlocking.isBlocking && !weaponBlocking.isPowerGuarding)
            UpdateValue(CalculateResult(delta));
    }
}
