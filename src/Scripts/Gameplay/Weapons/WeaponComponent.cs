/*
 * Base for weapon parts. Initialize stores the owning WeaponBase, and sibling lookups, the player
 * root and UI feedback (trigger, alternate, error and warning) all go through it. Refresh does
 * nothing here and exists for subclasses to override. Until Initialize runs, baseWeapon is null,
 * so playerRoot and Get cannot be used.
 */
using UnityEngine;

public class WeaponComponent : MonoBehaviour {

    [HideInInspector]
    public WeaponBase baseWeapon;

    public GameObject playerRoot {
        get { return baseWeapon.playerRoot; }
    }

    UIGameWarning warningMessages {
        // Searches the player root's children on every access, so ShowWarning searches twice.
        get { return Utility.GetComponentInChildren<UIGameWarning>(playerRoot); }
    }

    public virtual void Initialize(WeaponBase baseWeapon) {
        this.baseWeapon = baseWeapon;
    }
    
    /// <summary>
    /// Virtual so that subclasses can change where sibling components are looked up.
    /// </summary>
    public virtual T Get<T>() {
        return baseWeapon.Get<T>();
    }

    #region USER INTERFACE

    /// <summary>
    /// These UI calls do nothing when the weapon has no WeaponUI.
    /// </summary>
    public void TriggerUi() {
        var weaponUI = Get<WeaponUI>();
        if (weaponUI != null) {
            weaponUI.Trigger();
        }
    }
    public void TriggerUiAlt() {
        var weaponUI = Get<WeaponUI>();
        if (weaponUI != null) {
            weaponUI.TriggerAlt();
        }
    }
    public void TriggerUiError() {
        var weaponUI = Get<WeaponUI>();
        if (weaponUI != null) {
            weaponUI.TriggerError();
        }
    }
    public void ShowWarning(string message) {
        if (warningMessages != null) {
            warningMessages.ShowWarning(message);
        }
    }

    #endregion

    public virtual void Refresh() {

    }
}
