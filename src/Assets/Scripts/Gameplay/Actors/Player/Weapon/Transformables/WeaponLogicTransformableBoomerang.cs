/*
 * A transformable weapon whose transform is driven by throwing: the special attack triggers a
 * throw instead of a transform animation. The base and alt modes are set directly by index rather
 * than cycled.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponProjectileBoomerang))]
public class WeaponLogicTransformableBoomerang : WeaponLogicTransformable
{

    [Header("Boomerang Settings")]
    public int indexBase;
    public int indexAlt = 1;

    WeaponThrowing weaponThrowing;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        weaponThrowing = Get<WeaponThrowing>();
    }

    protected override void TriggerTransform()
    {
        weaponThrowing.Trigger();
    }

    public override void ForceAltMode()
    {
        activeIndex = indexAlt;
        ActivateMode(activeIndex);
    }

    public override void ForceBaseMode()
    {
        Debug.Log("Transformable Force Base " + gameObject.name);
        activeIndex = indexBase;
        ActivateMode(activeIndex);
    }

    /// <summary>
    /// Only acts while a thrown projectile is out: the weapon returns to base mode before the throw
    /// is cancelled.
    /// </summary>
    public override void ForceStop()
    {
        Debug.Log("Transformable Force Stop " + gameObject.name);
        if(weaponThrowing.throwingProjectile)
        {
            ForceBaseMode();
            weaponThrowing.Cancel();
        }
    }
}
