/*
 * Turns one attack input into one of several attack callbacks: Trigger picks a path from
 * controlType, and the Directional path splits further on movementDirection. Each path ends in
 * DoAction, which fires the matching Action delegate only when the weapon's GameObject is active
 * and something is subscribed. Subscribers attach to the public Action fields, and RemoveListeners
 * drops all of them at once. Trigger never reaches TriggerRelease or TriggerSpecial, so callers
 * invoke those directly.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(WeaponBase))]
public class WeaponControl : WeaponComponent
{
    public enum Type {OneShot, HoldAndRelease, Directional};

    /// <summary>
    /// Virtual so a subclass can report another type; Trigger reads this property, not
    /// _controlType.
    /// </summary>
    public virtual Type controlType { get { return _controlType; } }

    [SerializeField] private Type _controlType;

    /// <summary>
    /// Only x and z are read here; y is ignored.
    /// </summary>
    [HideInInspector] public Vector3 movementDirection;

    public Action onNeutralAttack;
    public Action onForwardAttack;
    public Action onBackAttack;
    public Action onLeftAttack;
    public Action onRightAttack;
    public Action onHoldAttack;
    public Action onReleaseAttack;
    public Action onSpecialAttack;

    public virtual void Trigger()
    {
        if (controlType == Type.OneShot)
            TriggerOneShot();
        else if (controlType == Type.HoldAndRelease)
            TriggerHold();
        else
            TriggerDirectional();
    }
    public virtual void TriggerDirectional()
    {
        // The larger of |x| and |z| picks the axis, and ties fall to z; a 0.25 dead zone then
        // yields neutral. Example: (0.1, 0, 0.6) gives forward, while (0.2, 0, 0.1) picks x but
        // stays inside the dead zone, so neutral.
        if (Mathf.Abs(movementDirection.x) > Mathf.Abs(movementDirection.z))
        {
            if (movementDirection.x > 0.25f)
                DoAction(onRightAttack);
            else if (movementDirection.x < -0.25f)
                DoAction(onLeftAttack);
            else
                DoAction(onNeutralAttack);
        }
        else
        {
            if (movementDirection.z > 0.25f)
                DoAction(onForwardAttack);
            else if (movementDirection.z < -0.25f)
                DoAction(onBackAttack);
            else
                DoAction(onNeutralAttack);
        }
    }
    public virtual void TriggerOneShot()
    {
        DoAction(onNeutralAttack);
    }
    public virtual void TriggerHold()
    {
        DoAction(onHoldAttack);
    }
    public virtual void TriggerRelease()
    {
        DoAction(onReleaseAttack);
    }
    public virtual void TriggerSpecial()
    {
        DoAction(onSpecialAttack);
    }

    public virtual bool CanTrigger()
    {
        // Without a WeaponLogic component the weapon can never trigger.
        if (Get<WeaponLogic>() != null)
        {
            return Get<WeaponLogic>().CanTrigger();
        }
        return false;
    }

    public void RemoveListeners()
    {
        onNeutralAttack = null;
        onForwardAttack = null;
        onBackAttack = null;
        onLeftAttack = null;
        onRightAttack = null;
        onHoldAttack = null;
        onReleaseAttack = null;
        onSpecialAttack = null;
    }

    protected virtual void DoAction(Action action) 
    {
        if(!gameObject.activeSelf)
            return;
        if(action == null)
            return;
        action.Invoke();    
    }
}
