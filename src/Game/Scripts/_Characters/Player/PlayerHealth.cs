/*
 * Tracks one player's hit points and turns incoming damage into a new health value. ApplyDamage
 * passes the raw damage through CalculateResult, which applies tutorial mode, blocking,
 * deflection, cheats and guard frames and returns the resulting health. UpdateValue then clamps
 * and stores that health and raises the change events, and when health reaches zero it also raises
 * the depletion event and the announcer callout. Refresh, SetToInstagib and KillViaRingout set
 * health through the same UpdateValue path, while Start and the two-argument ApplyBonus write
 * Current directly without raising any events.
 */
using System;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    // max hp
    public float maxValue;

    // current hp
    [SerializeField]
    private float currentValue;
    public float Current
    {
        get
        {
            return currentValue;
        }
        private set
        {
            currentValue = value;
        }
    }

    // hp as percentage
    public float CurrentPercent
    {
        get
        {
            // Example: currentValue 75 with maxValue 100 gives 0.75; overheal above max would
            // still read as 1.
            return Mathf.Clamp01(currentValue / maxValue);
        }
    }
    public string CurrentPercentString
    {
        get
        {
            // The "0%" format multiplies by 100 and rounds to a whole percent, so 0.756 becomes
            // "76%".
            return string.Format("{0:0%}", CurrentPercent);
        }
    }

    public bool Alive
    {
        get
        {
            return Current > 0;
        }
    }
    public bool Depleted
    {
        get
        {
            return Current <= 0;
        }
    }

    public bool CanTakeDamage;

    // events
    public Action<float> OnValueChanged;
    public Action<float, Vector3> OnValueChangedWithDirection;
    public Action<float> OnValueChanged_HordePlayer;
    public Action<PlayerHealth> OnValueDepleted;

    // damage taken scaled from 0..1
    public float deflection;
    /// <summary>
    /// While true, CalculateResult reduces all damage to zero.
    /// </summary>
    public bool isGuardFraming;

    // cache components
    private PlayerAnimation playerAnimation;
    private PlayerMovement playerMovement;
    private PlayerWeapon playerWeapon;

    // cheats
    private bool cheatInvulnerability;

    private void Start()
    {
        CanTakeDamage = true;
        // Sets health directly, so no listener hears this initial fill.
        Current = maxValue;

        // get components
        playerAnimation = Utility.GetComponent<PlayerAnimation>(gameObject);
        playerMovement = Utility.GetComponent<PlayerMovement>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
    }

    /// <summary>
    /// Also resets CanTakeDamage, and the events report full health to listeners.
    /// </summary>
    public void Refresh()
    {
        CanTakeDamage = true;
        Current = maxValue;
        UpdateValue(Current, Vector3.zero);
    }

    public void SetToInstagib()
    {
        CanTakeDamage = true;
        // One hit point: any hit that still deals at least 1 after reductions depletes the player.
        Current = 1f;
        UpdateValue(Current, Vector3.zero);
    }

    public bool IsBlocking()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            var blockScript = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            return blockScript != null && blockScript.isBlocking;
        }
        return false;
    }

    /// <summary>
    /// Returns the health left after the hit, not the damage taken. Example: damage 40 while
    /// blocking with damageReduction 0.25 gives 30, then deflection 0.5 gives 15, so a Current of
    /// 100 returns 85.
    /// </summary>
    public float CalculateResult(float damage)
    {
        var result = damage;

        // do not take damage during tutorials
        if (Profile.Instance.isTutorialMode)
            return Current;

        if (playerWeapon.GetActiveWeapon() != null)
        {
            var blockScript = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            if (blockScript != null && blockScript.isBlocking)
            {
                // A power guard cancels all damage; a normal block scales it by the remaining
                // fraction.
                if (blockScript.isPowerGuarding)
                    result = 0f;
                else
                    result *= (1f - blockScript.damageReduction);
            }
        }

        // clamp result
        result *= (1f - deflection);
        // The clamp stops a reduction or deflection above 1 from producing negative damage, which
        // would otherwise heal.
        result = Mathf.Clamp(result, 0, Mathf.Infinity);

        // cheat invulnerability
        if (cheatInvulnerability)
            result = 0;

        if (isGuardFraming)
            result = 0;

        // EVENT
        if (OnValueChanged_HordePlayer != null)
            OnValueChanged_HordePlayer(result);

        return Current - result;
    }

    public void UpdateValue(float value, Vector3 damageDirection)
    {
        // Clamping to 0..maxValue lets CalculateResult return a negative health without storing
        // it.
        Current = Mathf.Clamp(value, 0f, maxValue);

        // EVENT
        if (OnValueChanged != null)
            OnValueChanged(Current);

        if (OnValueChangedWithDirection != null)
            OnValueChangedWithDirection(Current, damageDirection);

        // Runs on every call that leaves health at zero; ApplyDamage keeps a dead player from
        // reaching here again.
        if (Depleted)
        {
            if (OnValueDepleted != null)
                OnValueDepleted(this);

            GameMain.Announcer.CalloutRekt();
        }
    }

    public void KillViaRingout()
    {
        // Goes through UpdateValue so depletion listeners and the announcer callout run as they do
        // for a lethal hit.
        UpdateValue(0f, Vector3.zero);
    }

    public void ApplyDamage(float damageTaken)
    {
        // Dead players ignore further damage, so depletion events are not raised a second time by
        // a hit.
        if (!Alive)
            return;

        UpdateValue(CalculateResult(damageTaken), Vector3.zero);
    }

    public void ApplyDamage(float damageTaken, Vector3 damageDirection)
    {
        if (!Alive)
            return;

        // apply damage
        UpdateValue(CalculateResult(damageTaken), damageDirection);
    }

    public void EnableInvincible()
    {
        CanTakeDamage = false;
    }

    public void DisableInvincible()
    {
        CanTakeDamage = true;
    }

    public void EnableGuard()
    {
        isGuardFraming = true;
    }

    public void DisableGuard()
    {
        isGuardFraming = false;
    }

    public void ApplyBonus(float multiplier)
    {
        // A negative multiplier switches on invulnerability instead of scaling. Current is
        // untouched, so health can sit below a raised maximum: 100 times 1.5 gives a maximum of
        // 150 while Current stays 100.
        if (multiplier >= 0f)
            maxValue *= multiplier;
        else
            cheatInvulnerability = true;
    }

    public void ApplyBonus(float absoluteBonus, float relativeBonus)
    {
        // apply
        maxValue *= 1 + relativeBonus;
        maxValue += absoluteBonus;
        maxValue = Mathf.Floor(maxValue);

        // current hp to max
        Current = maxValue;
    }

    public void ApplyInvulnerability(float absoluteBonus, float relativeBonus)
    {
        cheatInvulnerability = true;
    }
}
