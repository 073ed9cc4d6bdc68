/*
 * Extends the weapon collider so that enabling or disabling it toggles every collider in the
 * colliders array together, while trigger hits are still handled by the base class.
 */
using UnityEngine;

public class WeaponMultiCollider : WeaponCollider
{
    [Header ("Multi Collider")]
    public Collider[] colliders;

    #region GENERIC COLLIDER METHODS
    public override void EnableCollider ()
    {
        foreach (Collider c in colliders)
            c.enabled = true;
    }

    public override void DisableCollider ()
    {
        foreach (Collider c in colliders)
            c.enabled = false;
    }
    #endregion

    #region COLLISION EVENTS
    protected override void OnTriggerEnter (Collider otherCollider)
    {
        base.OnTriggerEnter (otherCollider);
    }
    #endregion
}
