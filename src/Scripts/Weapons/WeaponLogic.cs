/*
 * Holds a weapon's shared combat state (hand and auxiliary slot, ranged and idle flags, optional
 * lock-on target) and caches the player components that subclasses act on. Initialize must run
 * before anything touches those cached references, because it resolves them from playerRoot and
 * subscribes to the weapon's animation events. Incoming animation events reach OnAnimationEvent,
 * which turns the check-hit event into a call to the overridable OnHit. The other hooks here are
 * empty defaults for subclasses to fill in.
 */
using UnityEngine;

[RequireComponent (typeof (WeaponBase))]
public class WeaponLogic : WeaponComponent
{
    /// <summary>
    /// Exact, case-sensitive event name that OnAnimationEvent compares against before calling
    /// OnHit.
    /// </summary>
    public const string OnCheckHit = "OnCheckHit";

    public bool isTriggerActive = false;

    [SerializeField]
    bool _isRanged = false;
    [SerializeField]
    private WeaponHandSlot _handSlot;
    [SerializeField]
    private WeaponAuxSlot _auxSlot;

    [SerializeField]
    private bool _isIdle = true;

    [HideInInspector]
    public Transform lockTarget;

    public System.Action<float> onCooldownTick;
    public System.Action<int> onCooldownFinish;

    protected WeaponAnimation weaponAnimation;
    protected PlayerCamera playerCamera;
    protected PlayerAnimation playerAnimation;
    protected PlayerMovement playerMovement;
    protected PlayerWeapon playerWeapon;

    // Properties.
    public virtual bool isRanged { get { return _isRanged; } }
    public virtual WeaponHandSlot handSlot { get { return _handSlot; } set { _handSlot = value; } }
    public virtual WeaponAuxSlot auxSlot { get { return _auxSlot; } set { _auxSlot = value; } }
    public virtual bool isIdle { get { return _isIdle; } set { _isIdle = value; } }

    /// <summary>
    /// Only a left-hand slot mirrors; ToggleMirroring reads this to choose between enabling and
    /// disabling mirroring on the player animation.
    /// </summary>
    public bool shouldMirrorAnimations { get { return handSlot == WeaponHandSlot.LeftHand; } }

    public bool isLockedOn { get { return lockTarget != null; } }
    /// <summary>
    /// Reads lockTarget.position directly, so callers should check isLockedOn first; with no lock
    /// target this throws instead of returning a distance.
    /// </summary>
    public float lockTargetDistance { get { return Vector3.Distance (lockTarget.position, playerRoot.transform.position); } }

    // Interface.
    public override void Initialize (WeaponBase baseWeapon)
    {
        base.Initialize (baseWeapon);

        weaponAnimation = this.Get<WeaponAnimation> ();
        weaponAnimation = GetComponentInChildren<WeaponAnimation> ();
        playerCamera = Utility.GetComponent<PlayerCamera> (playerRoot);
        playerAnimation = Utility.GetComponent<PlayerAnimation> (playerRoot);
        playerMovement = Utility.GetComponent<PlayerMovement> (playerRoot);
        playerWeapon = Utility.GetComponent<PlayerWeapon> (playerRoot);
        // Every event the weapon animation raises is delivered here, so subclasses that override
        // OnAnimationEvent receive all of them, not only the check-hit event.
        weaponAnimation.onAnimationEvent += OnAnimationEvent;
    }

    public virtual void SetTarget (Transform target)
    {
        lockTarget = target;
    }

    public virtual void ToggleMirroring ()
    {
        if (shouldMirrorAnimations)
            playerAnimation.EnableMirroring ();
        else
            playerAnimation.DisableMirroring ();
    }

    public virtual bool CanTrigger ()
    {
        // The default lets every trigger through; subclasses override this to gate attacks.
        return true;
    }

    public virtual void BindControls ()
    {

    }

    public virtual void ForceStop ()
    {

    }

    public virtual void OnHit ()
    {

    }

    public virtual void OnBlockedHit (bool powerAttack)
    {

    }

    public virtual void OnSuccessfulHit ()
    {

    }

    public virtual void OnAnimationEvent (string eventName)
    {
        if (eventName == OnCheckHit)
            OnHit ();
    }
}
