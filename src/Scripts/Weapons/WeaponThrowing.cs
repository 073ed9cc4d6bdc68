/*
 * Drives a thrown weapon. Trigger plays the throw animation, and the projectile-fire animation
 * event spawns an anchor near the player, makes it the lock target and fires the projectile.
 * isLaunched blocks a new throw while one is out; OnReturn and Cancel clear it, and Cancel also
 * makes the boomerang component return. Controls are bound only when bindControlsOnInit is set.
 */
using UnityEngine;

[RequireComponent (typeof (WeaponProjectileBoomerang))]
public class WeaponThrowing : WeaponComponent
{
    public bool bindControlsOnInit = false;

    public GameObject anchorPrefab;
    public Vector3 anchorOffset = Vector3.zero;

    public string triggerAnim;

    [HideInInspector]
    public Transform anchorPoint;
    public bool isLaunched = false;

    [HideInInspector]
    public bool throwingProjectile = false;

    private PlayerAnimation playerAnimation;
    private PlayerWeapon playerWeapon;

    public PlayerWeapon.ActiveWeapon activeWeapon;

    public override void Initialize (WeaponBase baseWeapon)
    {
        base.Initialize (baseWeapon);

        playerAnimation = Utility.GetComponent<PlayerAnimation> (playerRoot);
        playerWeapon = Utility.GetComponent<PlayerWeapon> (playerRoot);
        this.Get<WeaponAnimation> ().onAnimationEvent += OnAnimationEvent;

        if (bindControlsOnInit)
            BindControls ();
    }

    private void BindControls ()
    {
        this.Get<WeaponControl> ().onSpecialAttack += Trigger;
    }

    public void Trigger ()
    {
        if (isLaunched)
            return;

        isLaunched = true;
        throwingProjectile = true;

        this.Get<WeaponLogic> ().ToggleMirroring ();
        playerAnimation.PlayAnimation (triggerAnim);

        // Remembers which weapon slot was active when the throw began.
        activeWeapon = playerWeapon.activeWeapon;
    }

    public void Cancel ()
    {
        if (isLaunched)
            Debug.Log ("Throw Weapon  Had to be canceled: " + gameObject.name);

        isLaunched = false;
        throwingProjectile = false;
        GetComponent<WeaponProjectileBoomerang> ().OnBoomerangReturn ();
    }

    public void OnReturn ()
    {
        isLaunched = false;
        Debug.Log ("OnReturn:" + gameObject.name);
    }

    public void OnAnimationEvent (string eventName)
    {
        if (eventName == WeaponProjectile.OnProjectileFireEvent) {
            throwingProjectile = false;

            // anchorOffset is applied along the player's own axes, so an offset of (0, 1, 10) puts
            // the anchor 10 units ahead of the player root and 1 unit above it.
            GameObject anchor = Instantiate (anchorPrefab) as GameObject;
            Vector3 origin = playerRoot.transform.position;
            origin += playerRoot.transform.forward * anchorOffset.z;
            origin += playerRoot.transform.right * anchorOffset.x;
            origin += playerRoot.transform.up * anchorOffset.y;
            anchor.transform.position = origin;
            // Making the anchor the lock target lets the projectile's tracking aim at it instead
            // of at an enemy.
            this.Get<WeaponLogic> ().lockTarget = anchor.transform;
            this.Get<WeaponProjectile> ().Fire ();
        }
    }
}
