/*
 * Reports the control type of whichever mode the transformable logic has active, so Trigger
 * dispatches per mode.
 */
using UnityEngine;
using System;

public class WeaponControlTransformable : WeaponControl
{
    // Use the active mode's control type
    private WeaponBase transformableActive { get { return baseWeapon.Get<WeaponLogicTransformable>().activeMode; } }

    public override Type controlType { get { return transformableActive.Get<WeaponControl>().controlType; } }
}
