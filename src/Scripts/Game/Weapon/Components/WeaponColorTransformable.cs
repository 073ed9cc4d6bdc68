/*
 * Colors the weapon as WeaponColor does, then passes the same array to the WeaponColor of each
 * mode in the required WeaponLogicTransformable, skipping modes without one.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponLogicTransformable))]
public class WeaponColorTransformable : WeaponColor
{
    public override void Colorize(Color[] colorArray)
    {
        base.Colorize(colorArray);

        WeaponLogicTransformable logicTransformable = gameObject.GetComponent<WeaponLogicTransformable>();
        foreach (WeaponBase weaponBase in logicTransformable.modes)
        {
            WeaponColor weaponColor = weaponBase.Get<WeaponColor>();
            if (weaponColor != null)
            {
                weaponColor.Colorize(colorArray);
            }
        }
    }
}
