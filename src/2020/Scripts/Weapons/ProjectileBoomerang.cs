/*
 * Boomerang projectile that flies at its lock target, which also serves as its anchor, and then
 * back to the firing player. Update steers it each frame by pointing it at lockTarget and moving
 * it projectileForce units per second. Trigger contacts and the inherited raycast sweep both lead
 * into a single OnHit. Hitting the anchor or the floor turns it around or destroys it, and
 * damaging a player can turn it around. Reaching the owner while returning notifies the weapon and
 * destroys both the boomerang and its anchor.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileBoomerang : Projectile
{
    [Header("Boomerang")]
    public bool returnOnCollision = true;
    public bool returnOnAnchor = true;
    [HideInInspector] public Transform anchorPoint;

    private bool isReturning;

    /// <summary>
    /// Players already damaged on the current pass; cleared on Return.
    /// </summary>
    private List<GameObject> targetsHit;
    private Collider anchorCollider;

    private WeaponProjectileBoomerang weaponProjectile;

    /// <summary>
    /// Needs a lock target, since its GameObject is read directly. The base launch velocity is
    /// zeroed because Update moves the transform itself.
    /// </summary>
    public override void Initialize(WeaponLogic weaponLogic, WeaponProjectile projectile)
    {
        base.Initialize(weaponLogic, projectile);

        // Kept for projectileForce, playerRoot and OnBoomerangReturn, which are read later.
        weaponProjectile = projectile as WeaponProjectileBoomerang;
        anchorPoint = lockTarget;
        anchorCollider = lockTarget.gameObject.GetComponent<Collider>();
        GetComponent<Rigidbody>().velocity = Vector3.zero;

        targetsHit = new List<GameObject>();
    }

    void Update()
    {
        UpdateStraightMovement();
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        OnHit(otherCollider, otherCollider.transform.position);
    }

    protected override void OnHit(RaycastHit hit)
    {
        OnHit(hit.collider, hit.point);
    }

    private void OnHit(Collider otherCollider, Vector3 collisionPoint)
    {
        if(otherCollider.gameObject == playerObject)
        {
            // Touching the owner on the way out does nothing.
            if(isReturning == true)
            {
                weaponProjectile.OnBoomerangReturn();
                ForceDestroy();
            }
        }
        else if (otherCollider == anchorCollider || otherCollider.tag == "Floor")
        {
            // The anchor or the floor ends the outbound leg: the boomerang turns back, or it is
            // destroyed along with its anchor.
            if (returnOnAnchor == true)
                Return();
            else
                ForceDestroy();
        }
        else if(!targetsHit.Contains(otherCollider.gameObject)) 
        {
            PlayerHealth health = otherCollider.gameObject.GetComponent<PlayerHealth>();
            if (health == null)
                return;

            PlayerNetwork playerNetwork = playerObject.GetComponent<PlayerNetwork>();
            if (playerNetwork == null)
                return;

            playerNetwork.Engine.OnRangeAttackConnect(playerObject, otherCollider.gameObject, health.deflection, healthDamage, stabilityDamage, knockback, transform.forward);

            GameObject particleFX = Instantiate(damageFX, collisionPoint, Quaternion.identity);

            WeaponColor particleColizer = particleFX.GetComponent<WeaponColor>();
            if (colorizer != null && particleColizer != null)
                particleColizer.Colorize(colorizer.colorScheme);

            // Return clears the list before this target is added, so the player just hit still
            // can't be hit on the way back, while earlier targets can.
            if (returnOnCollision == true)
                Return();

            targetsHit.Add(otherCollider.gameObject);
        }
    }

    private void UpdateStraightMovement()
    {
        // LookAt re-aims every frame, so the boomerang follows a moving target and, after Return,
        // the player.
        transform.LookAt(lockTarget);

        Vector3 newPosition = transform.position;

        // Frame-rate independent: a force of 20 at 60 frames per second moves about 0.33 units per
        // frame.
        newPosition += transform.forward * weaponProjectile.projectileForce * Time.deltaTime;

        transform.position = newPosition;
    }

    private void UpdateCurvedMovement()
    {

    }

    //Returns boomerang to player
    private void Return()
    {
        targetsHit.Clear();
        isReturning = true;
        lockTarget = weaponProjectile.playerRoot.transform;
    }

    //Destroy boomerang and its anchor
    public void ForceDestroy()
    {
        Destroy(gameObject);
        // The anchor is the lock target transform captured in Initialize, and its object is
        // destroyed as well.
        Destroy(anchorPoint.gameObject);
    }
}
