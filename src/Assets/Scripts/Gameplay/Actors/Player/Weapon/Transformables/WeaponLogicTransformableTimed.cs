/*
 * A transformable weapon that can leave base mode only with a full charge gauge. The gauge drains
 * while in alt mode, and when it empties the weapon is forced back to base.
 */
using UnityEngine;

public class WeaponLogicTransformableTimed : WeaponLogicTransformable
{
    [Header("Timed Transformable")]
    public int baseIndex;
    public int altIndex = 1;
    protected WeaponChargeGauge chargeGauge;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        chargeGauge = gameObject.GetComponent<WeaponChargeGauge>();
        chargeGauge.onValueChanged += OnChargeChanged;
    }

    public override void SwitchModes()
    {
        if(activeIndex == baseIndex && !chargeGauge.Full)
        {
            TriggerUiError();
            return;
        }
        base.SwitchModes();
        chargeGauge.SetDraining(activeIndex == altIndex);
    }

    public void OnChargeChanged(float val)
    {
        // ForceBaseMode does not pass through SwitchModes, so draining must be switched off here.
        if (chargeGauge.Empty && activeIndex == altIndex)
        {
            //Return
            chargeGauge.SetDraining(false);
            ForceBaseMode();
        }
    }


}
