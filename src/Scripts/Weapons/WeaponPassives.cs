/*
 * Collects the WeaponPassive components under a weapon and hands their summed bonuses to the
 * matching player systems. FindPassives walks the child hierarchy depth-first and adds each
 * passive once. ApplyPassives pairs each passive kind with a player callback, and the
 * invulnerability and infinite-ammo kinds are applied only while the game session is in attract
 * mode. ApplyPassive totals every matching entry and invokes its callback a single time.
 */
using System.Collections.Generic;

using UnityEngine;

[RequireComponent (typeof (WeaponBase))]
public class WeaponPassives : WeaponComponent
{
    public List<WeaponPassive> passives;
    private PlayerHealth playerHealth;
    private PlayerPoise playerStability;
    private PlayerBoost playerBoost;
    private PlayerPhysics playerPhysics;
    private PlayerWeapon playerWeapon;

    public override void Initialize (WeaponBase baseWeapon)
    {
        base.Initialize (baseWeapon);
    }

    private void FindPassives (Transform root)
    {
        for (int i = 0; i < root.childCount; i++) {
            GameObject child = root.GetChild (i).gameObject;
            // An inactive child is skipped together with all of its descendants, because the
            // recursive call below is skipped as well.
            if (!child.activeSelf)
                continue;

            WeaponPassive[] weaponPassive = child.GetComponents<WeaponPassive> ();
            if (weaponPassive.Length > 0) {
                foreach (WeaponPassive passive in weaponPassive) {
                    // The Contains check keeps a passive from being listed twice when the search
                    // runs more than once.
                    if (!passives.Contains (passive)) {
                        passives.Add (passive);
                    }
                }
            }

            FindPassives (child.transform);
        }
    }

    private void ApplyPassives ()
    {
        ApplyPassive (WeaponPassive.Type.Health, playerHealth.ApplyBonus);
        ApplyPassive (WeaponPassive.Type.Boost, playerBoost.ApplyBonus);
        ApplyPassive (WeaponPassive.Type.Stability, playerStability.ApplyBonus);
        ApplyPassive (WeaponPassive.Type.Ammo, playerWeapon.ApplyAmmoBonus);
        ApplyPassive (WeaponPassive.Type.ProjectileDamageBonus, playerWeapon.ApplyProjectileDamageBonus);
        ApplyPassive (WeaponPassive.Type.FowardMovement, playerPhysics.ApplyForwardMovementBonus);
        ApplyPassive (WeaponPassive.Type.BackwardMovement, playerPhysics.ApplyBackwardMovementBonus);
        ApplyPassive (WeaponPassive.Type.SidewardMovement, playerPhysics.ApplySidewardMovementBonus);
        ApplyPassive (WeaponPassive.Type.UpwardMovement, playerPhysics.ApplyUpwardMovementBonus);
        ApplyPassive (WeaponPassive.Type.QuickBoostStrength, playerPhysics.ApplyQuickBoostBonus);
        ApplyPassive (WeaponPassive.Type.JumpBoostStrength, playerPhysics.ApplyJumpBoostBonus);
        ApplyPassive (WeaponPassive.Type.Hover, playerPhysics.ApplyHoverBonus);

        if (GameSession.Instance.attractMode) {
            ApplyPassive (WeaponPassive.Type.Invulnerability, playerHealth.ApplyInvulnerability);
            ApplyPassive (WeaponPassive.Type.InfiniteAmmo, playerWeapon.ApplyAmmoCheat);
        }
    }

    /// <summary>
    /// For example, two Health passives with absolute 10 and 5 and relative 0.1 and 0.2 produce one
    /// call, applyValue(15, 0.3). When no passive matches the type, the callback is not called at
    /// all.
    /// </summary>
    private void ApplyPassive (WeaponPassive.Type type, System.Action<float, float> applyValue)
    {
        if (applyValue == null)
            return;

        int n = 0;
        float absoluteBonus = 0;
        float relativeBonus = 0;
        foreach (WeaponPassive p in passives) {
            if (p.type == type) {
                absoluteBonus += p.absoluteBonus;
                relativeBonus += p.relativeBonus;
                n++;
            }
        }

        if (n > 0)
            applyValue.Invoke (absoluteBonus, relativeBonus);
    }
}
