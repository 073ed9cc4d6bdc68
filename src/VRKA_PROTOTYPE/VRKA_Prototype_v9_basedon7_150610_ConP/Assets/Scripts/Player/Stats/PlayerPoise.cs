/*
 * Tracks a poise meter for the player. ApplyDamage works out the new value after blocking, power
 * guard, deflection and hyper armor, stores it, fires change events, then picks a reaction on
 * PlayerMovement: stagger below threshold, a normal hit at or above it, or knockback once the
 * meter is empty. Any hit stops regeneration. A normal hit starts a regenDelay countdown in
 * Update, after which FixedUpdate adds regenRate each physics step up to maxValue. Start fills the
 * meter and converts regenRate from a per-second rate to a per-step amount.
 */
using System;
using UnityEngine;

public class PlayerPoise : MonoBehaviour
{
    [Tooltip("Maximum value for this entity.")]
    public float maxValue;
    [Tooltip("Regenerated value per second.")]
    public float regenRate;

    [Tooltip("Used during certain attacks.")]
    public bool isHyperArmorActive = false;

    public float deflection;

    public Action<float> OnValueChanged;
    public Action<float, float> OnValueChangedWithDelta;
    public Action<float, Vector3> OnValueChangedWithDirection;
    public float threshold;

	private bool canRegen = false;
    private float currentValue = 0.0f;
	public float regenDelay = 0.1f;
	private bool regenIsDelayed = false;

	private float regenTimer = 0.0f;
    private PlayerWeapon playerWeapon;

    public float Current
    {
        get { return this.currentValue; }

        private set { this.currentValue = value; }
    }

    public float CurrentPercent
    {
        // For example, 30 of 120 gives 0.25.
        get { return Mathf.Clamp01(this.currentValue / this.maxValue); }
    }

    public string CurrentPercentString
    {
        // Formats 0.25 as "25%".
        get { return string.Format("{0:0%}", CurrentPercent); }
    }

    public bool Depleted
    {
        get { return this.Current <= 0.0f; }
    }

    public void Start()
    {
        Refresh();

        // A rate of 10 per second with fixedDeltaTime 0.02 becomes 10 / 50 = 0.2 per physics step;
        // this holds because Start runs once.
        regenRate = regenRate / (1.0f / Time.fixedDeltaTime);
    }

    public void Refresh()
    {
        // Reset fires the change events before playerWeapon is cached.
        Reset();

        this.canRegen = true;
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
    }

    public void Reset()
    {
        this.UpdateValue(this.maxValue, Vector3.zero);
    }

	public void AllowRegen()
    {
		StartRegenTimer();
    }

    /// <summary>
    /// Returns the new poise value, not the damage. Current 100 and damage 40, with a block
    /// stabilityReduction of 0.5 and deflection 0.25, gives 40 × 0.5 × 0.75 = 15, so the result is
    /// 85; a power guard gives 100.
    /// </summary>
    public float CalculateResult(float damage)
    {
        float damageResult = damage;

        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponBlocking blocking = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();

            if (blocking != null)
            {
                if (blocking.isBlocking)
                {
                    if (blocking.isPowerGuarding)
                    {
                        damageResult = 0;
                    }
                    else
                    {
                        damageResult *= 1.0f - blocking.stabilityReduction;
                    }
                }
            }
        }

        // the amount of poise decremented is affected by the deflection stat
        damageResult *= 1.0f - deflection;

        // don't subtract poise if hyperarmor is on
        if (isHyperArmorActive)
        {
            damageResult = 0.0f;
        }

        // prevent invalid low damage
        damageResult = Mathf.Clamp(damageResult, 0.0f, float.PositiveInfinity);

        // The result is not clamped at zero, so Current can go negative, which Depleted and
        // ApplyEffects treat as empty.
        float result = Current - damageResult;
        return result;
    }

    public void UpdateValue(float value, Vector3 direction)
    {
        Current = value;

        if (OnValueChanged != null)
        {
			OnValueChanged(this.Current);
		}

        if (OnValueChangedWithDirection != null)
        {
            OnValueChangedWithDirection(this.Current, direction);
        }
	}

    public void ApplyDamage(GameObject originObject, float damage, float knockback, Vector3 direction)
    {
        UpdateValue(CalculateResult(damage), direction);

        if (OnValueChangedWithDelta != null)
        {
            // Receives the raw damage, before any block, deflection or hyper armor reduction.
            OnValueChangedWithDelta(this.Current, damage);
        }

        ApplyEffects(originObject, damage, knockback, direction);
    }

    /// <summary>
    /// maxValue 100 with relative 0.15 and absolute 7 gives 115 + 7 = 122, then floored; the meter
    /// is refilled without firing any events.
    /// </summary>
    public void ApplyBonus(float absoluteBonus, float relativeBonus)
    {
        float temp = maxValue;
        temp *= (1f + relativeBonus);
        temp += absoluteBonus;

        temp = Mathf.Floor(temp);

        maxValue = temp;
        Current = maxValue;
    }

    private void ApplyEffects(GameObject originObject, float damage, float knockback, Vector3 direction)
    {
        // Without PlayerMovement there is no reaction, and regeneration is not stopped either.
        PlayerMovement pm = GetComponent<PlayerMovement>();
        if (pm != null)
        {
            // stop regen if damage is being taken
            canRegen = false;

            // if poise bar has not been depleted
            if (Current > 0.0f)
            {
                // damage is the raw value, so a hit fully absorbed by hyper armor can still
                // stagger. A blocking player returns early with regeneration still stopped.
                if(Current < threshold && damage > 0.0f)
                {
                    if (playerWeapon.GetActiveWeapon() != null)
                    {
                        WeaponBlocking blocking = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
                        if (blocking != null)
                        {
                            if (blocking.isBlocking)
                            {
                                return;
                            }
                        }
                    }

                    // if poise is below threshold, then play the stagger animation
                    pm.Stagger(originObject, direction, knockback);
                    pm.PlayFXHitHeavy();
                }
                else
                {
                    // play the standard hit animation
                    AllowRegen(); // force regen after every hit
                    pm.Damage();

                    // The block effect replaces the hit effect during a guard frame.
                    if (GetComponent<PlayerHealth>().isGuardFraming)
                    {
                        pm.PlayFXBlock();
                    }
                    else
                    {
                        pm.PlayFXHit();
                    }
                }
            }
            else
            {
                // if poise bar has depleted, then play the knockback animation
                pm.Knockback(originObject, direction, knockback);
                pm.PlayFXHitBreak();
            }
        }
    }

    private void StartRegenTimer()
    {
        regenTimer = 0.0f;
        regenIsDelayed = true;
    }

    private void Update()
    {
        if(regenIsDelayed)
        {
            // With regenDelay 0.1, regeneration resumes on the first frame where the accumulated
            // time passes 0.1.
            regenTimer += Time.deltaTime;
            if(regenTimer > regenDelay)
            {
                regenTimer = 0.0f;
                regenIsDelayed = false;

                canRegen = true;
            }
        }
    }

    private void FixedUpdate()
    {
        // The clamp stops the last step from overshooting: 119.9 + 0.2 is set to 120.
        if (!this.canRegen || currentValue >= maxValue)
        {
			return;
		}

        this.currentValue += regenRate;
        this.currentValue = Mathf.Clamp(this.currentValue, 0.0f, this.maxValue);

        if (OnValueChanged != null)
        {
            OnValueChanged(this.Current);
        }
    }

    /// <summary>
    /// Hyper armor zeroes poise loss in CalculateResult, but ApplyEffects still runs and reacts
    /// according to the unchanged Current.
    /// </summary>
    public void EnableHyperarmor()
    {
        isHyperArmorActive = true;
    }

    public void DisableHyperarmor()
    {
        isHyperArmorActive = false;
    }
}
