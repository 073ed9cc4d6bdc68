/*
 * Raises each animation event to its own subscribers first, then forwards the same event to the
 * WeaponAnimation of the active mode of the WeaponLogicTransformable on the same weapon.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponLogicTransformable))]
public class WeaponAnimationTransformable : WeaponAnimation {

    WeaponLogicTransformable transformable;

    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);
        // Taken from the base weapon's GameObject, which the RequireComponent attribute
        // guarantees.
        transformable = baseWeapon.GetComponent<WeaponLogicTransformable>();
    }

    public override void OnAnimationEvent(string eventName) {
        base.OnAnimationEvent(eventName);
        // The active mode is read on every event, so the forwarding target follows mode switches.
        var weaponAnimation = transformable.activeMode.Get<WeaponAnimation>();
        if (weaponAnimation != null) {
            weaponAnimation.OnAnimationEvent(eventName);
        }
    }
}
