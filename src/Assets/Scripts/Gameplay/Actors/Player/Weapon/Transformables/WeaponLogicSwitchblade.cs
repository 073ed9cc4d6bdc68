/*
 * A transformable weapon whose gun mode gets a full ammunition refill each time cycling lands on
 * it, and whose gun cooldown is stopped on every mode change.
 */
using UnityEngine;
public class WeaponLogicSwitchblade : WeaponLogicTransformable
{

    [Header ("Switchblade")]
    public int gunIndex;
    public WeaponAmmunition gunAmmunition;
    public WeaponLogicGun gunLogic;

    public override void Initialize(WeaponBase baseWeapon)
     {
        base.Initialize(baseWeapon);
        onTransform += gunLogic.StopCooldown;
    }

    public override void SwitchModes()
    {
        base.SwitchModes();
        if(activeIndex == gunIndex)
        {
            gunAmmunition.RestoreAmmo();
        }
    }
}
