/*
 * Display for a weapon with several modes: instead of building its own display, it reports the
 * active mode's display as its own and shows only that one when the weapon transforms.
 */
using UnityEngine;

public class WeaponUITransformable : WeaponUI
{
    private WeaponLogicTransformable transformable;

    public override GameObject targetUI {
        get {
            WeaponUI mode = transformable.activeMode.Get<WeaponUI> ();
            return (mode != null) ? mode.targetUI : null;
        }

        set {
            // do nothing
        }
    }

    public override void Initialize (WeaponBase baseWeapon)
    {
        // Sets baseWeapon directly instead of calling the base Initialize, so no display is
        // created here, and setup stops early when the player has no weapon UI.
        this.baseWeapon = baseWeapon;

        UIGamePlayerWeapons weapons = playerRoot.GetComponentInChildren<UIGamePlayerWeapons> (true);
        if (weapons == null)
            return;

        weaponUIRoot = weapons.weaponUIRoot;
        transformable = Utility.GetComponent<WeaponLogicTransformable> (gameObject);
    }

    public void OnTransform ()
    {
        if (targetUI != null) {
            foreach (WeaponBase mode in transformable.modes) {
                WeaponUI ui = mode.Get<WeaponUI> ();
                if (ui != null) {
                    // Each mode's display stays active only if it is the active mode's display; a
                    // mode without a WeaponUI is left untouched.
                    ui.targetUI.SetActive (ui.targetUI == targetUI);
                }
            }
        }
    }

}
