/*
 * Drives a guided missile after launch. Initialize reads the projectile settings and lock target
 * from the firing weapon, turns the body and gives it a push. FixedUpdate then sweeps for hits,
 * waits out the ignition delay, counts lifetime and proximity time, steers toward the target and
 * adds optional wave motion. Hits found by the sweep go through OnHit, which sends contact damage
 * through OnHitPlayer and then detonates with Explode(hit); timeouts detonate through the
 * parameterless Explode. Initialize must run before the first FixedUpdate, because that step reads
 * missileProjectile and the Rigidbody it caches.
 */
using UnityEngine;

public class Missile : MonoBehaviour
{
    [Header("Visuals")]
    public GameObject missileExplosion;
    /// <summary>
    /// Turned on during the first ignited physics step if it isn't already active.
    /// </summary>
    public GameObject missileParticle;
    /// <summary>
    /// Optional; it is turned on at ignition and unparented on detonation so it outlives the
    /// missile.
    /// </summary>
    public Transform missileTrail;

    /// <summary>
    /// Overwritten in Initialize with the firing player's root, which is then used for launch
    /// orientation and as the damage source.
    /// </summary>
    public GameObject playerObject;

    [Header("Settings")]
    public Vector2 lifeTimerVariance = Vector2.zero;
    /// <summary>
    /// Random range whose draw is multiplied by missileTrackStepTime and preloaded into
    /// trackStepTimer, so the first stepped retarget comes early: a draw of 0.4 with a step time of
    /// 0.5 starts the timer at 0.2, leaving 0.3 seconds.
    /// </summary>
    public Vector2 stepTimerVariance = Vector2.zero;

    private Transform lockTarget;
    private new Rigidbody rigidbody;
    /// <summary>
    /// Fixed world point chosen in Initialize for bombard missiles; homing and distance checks aim
    /// at it instead of the moving target.
    /// </summary>
    private Vector3 bombardTarget;

    /// <summary>
    /// Set only when the missile ignites. It is cleared once tracking time runs out or the target
    /// comes within missileMaxDistance, and after that nothing sets it again.
    /// </summary>
    private bool canHoming;
    private bool isIgnited;
    /// <summary>
    /// Latches true the first time the target is within proximity distance, so the fuse keeps
    /// counting even if the missile moves away again.
    /// </summary>
    private bool withinProximity;

    private float ignitionTime;
    private float ignitionDelay;
    private float lifeTimer;
    private float trackStepTimer;
    private float proximityTimer;
    /// <summary>
    /// Per-missile phase between 0 and π/2, added to Time.time before the wave frequency is
    /// applied.
    /// </summary>
    private float waveOffset;

    private Collider playerCollider;
    private WeaponProjectileBurstMissile missileProjectile;
    /// <summary>
    /// Position at the end of the last sweep; each physics step raycasts the segment from here to
    /// the current position.
    /// </summary>
    private Vector3 previousPos;

    public WeaponProjectileBurstMissile GetMissileProjectileProperties { get => missileProjectile; }
    /// <summary>
    /// Distance used by the proximity fuse and the homing cut-off. The lock check comes first, so a
    /// missile without a lock, bombard included, reports a large fixed value and trips neither
    /// check unless a threshold is set above it.
    /// </summary>
    private float DistanceToTarget 
    {
        get 
        {
            if (lockTarget == null)
                return 9001;

            if (missileProjectile.missileIsBombard == true)
                return Vector3.Distance(transform.position, bombardTarget);

            return Vector3.Distance(transform.position, lockTarget.position);
        }
    }

    /// <summary>
    /// Order matters here. playerObject must be set before the SetAs methods, which read its
    /// transform, and each launch force is applied along the orientation they have just set. Arc
    /// pushes along the missile's own up axis after its nose is pointed along the player's up;
    /// Linear and Hybrid push along the missile's forward axis.
    /// </summary>
    public void Initialize(WeaponProjectileBurstMissile projectile, WeaponLogic logic)
    {
        rigidbody = GetComponent<Rigidbody>();
        waveOffset = Random.value * Mathf.PI / 2;

        if(lifeTimerVariance != Vector2.zero)
            lifeTimer += Random.Range(lifeTimerVariance.x, lifeTimerVariance.y);

        if(stepTimerVariance != Vector2.zero)
            trackStepTimer += Random.Range(stepTimerVariance.x, stepTimerVariance.y) * projectile.missileTrackStepTime;


        missileProjectile = projectile;
        lockTarget = logic.lockTarget;
        playerObject = logic.playerRoot;
        // Cached so that OnHit can tell the firer's own collider apart from other players.
        playerCollider = playerObject.GetComponent<Collider>();

        if (projectile.missileType == WeaponProjectileBurstMissile.MissileType.Arc)
        {
            SetAsArcingMissile();

            rigidbody.AddForce(transform.up * projectile.projectileForce);
        } 
        else if (projectile.missileType == WeaponProjectileBurstMissile.MissileType.Linear)
        {
            SetAsLinearMissile();

            rigidbody.AddForce(transform.forward * projectile.projectileForce);
        } 
        else if (projectile.missileType == WeaponProjectileBurstMissile.MissileType.Hybrid)
        {
            SetAsHybridMissile();

            // Adding forward to itself and normalizing gives forward again, so Hybrid differs from
            // Linear only in the facing that SetAsHybridMissile sets.
            rigidbody.AddForce((transform.forward + transform.forward).normalized * projectile.projectileForce);
        }

        if(missileProjectile.missileIsBombard == true)
        {
            if(lockTarget != null) {
                bombardTarget = lockTarget.position;
            }
            else {
                // With no lock, the bombard point is the player's facing direction scaled to 200
                // units, taken as a world position.
                bombardTarget = logic.baseWeapon.playerRoot.transform.forward * 200;
            }
        }

        // Seeds the sweep so that the first FixedUpdate casts from the launch position.
        previousPos = transform.position;

        //If there is no lock target, just launch missile forward
        if (lockTarget == null)
            transform.forward = logic.baseWeapon.playerRoot.transform.forward;
    }

    private void SetAsArcingMissile()
    {
        Vector3 vector = playerObject.transform.up;
        transform.forward = vector;
    }

    private void SetAsLinearMissile()
    {
        Vector3 vector = playerObject.transform.forward;
        transform.forward = vector;
    }

    private void SetAsHybridMissile()
    {
        // Halfway between the player's forward and up; a level player gives a 45 degree upward
        // tilt.
        Vector3 vector = (playerObject.transform.forward + playerObject.transform.up).normalized;
        transform.forward = vector;
    }

    /// <summary>
    /// Returns a unit direction. It points toward the bombard point, or toward the point
    /// Utility.GetPredictiveAim gives from this missile's current speed and the target's Rigidbody,
    /// or along the current forward when there is no lock. Both Explode overloads pass it as the
    /// blast direction, and OnHitPlayer passes its negation.
    /// </summary>
    private Vector3 GetHomingVector()
    {
        Vector3 result = Vector3.zero;

        if (lockTarget != null)
        {
            Vector3 point;

            if(missileProjectile.missileIsBombard == true)
            {
                point = bombardTarget;
            }
            else
            {
                point = Utility.GetPredictiveAim(rigidbody, rigidbody.velocity.magnitude, lockTarget.GetComponent<Rigidbody>(), Mathf.Infinity);
            }

            result = point - transform.position;
            result.Normalize();
        }
        else
        {
            result = transform.forward;
            result.Normalize();
        }

        return result;
    }

    void FixedUpdate()
    {
        // A fast body can pass through thin colliders between physics steps, so the path moved
        // since the last step is raycast instead of relying on contacts. The reverse cast from the
        // current position catches a collider that the forward cast started inside, which Unity
        // raycasts don't report.
        Vector3 directionTwo = transform.position - previousPos;
        RaycastHit hit;

        if (Physics.Raycast(previousPos, directionTwo.normalized, out hit, directionTwo.magnitude))
            OnHit(hit);
        else if (Physics.Raycast(transform.position, -directionTwo.normalized, out hit, directionTwo.magnitude))
            OnHit(hit);

        // Updated whether or not a hit was found, so each step casts only its own movement.
        previousPos = transform.position;

        if(isIgnited == true)
        {
            float distanceToTarget = DistanceToTarget;
            // Inside FixedUpdate Time.deltaTime returns the fixed step, so these timers count
            // physics time.
            lifeTimer += Time.deltaTime;

            // Tracking stops after missileTrackingTime; from then on the missile flies unguided
            // until missileLifeTime.
            if (lifeTimer >= missileProjectile.missileTrackingTime)
                canHoming = false;

            if (lifeTimer >= missileProjectile.missileLifeTime)
                Explode();

            if(missileTrail != null)
                if (!missileTrail.gameObject.activeSelf)
                    missileTrail.gameObject.SetActive(true);

            if(!missileParticle.activeSelf)
                missileParticle.SetActive(true);

            if (missileProjectile.missileIsProximity == true)
            {
                // Example: with proximity distance 5 and proximity time 0.5, coming within 5 units
                // starts the fuse, and the missile explodes 0.5 seconds later wherever it is by
                // then.
                if (distanceToTarget <= missileProjectile.missileProximityDistance)
                    withinProximity = true;

                if (withinProximity == true)
                    proximityTimer += Time.deltaTime;

                if (proximityTimer >= missileProjectile.missileProximityTime)
                    Explode();
            }

            // Once the missile is closer than missileMaxDistance, homing switches off for good and
            // the rest of the approach is unguided.
            if(distanceToTarget <= missileProjectile.missileMaxDistance)
                canHoming = false;

            if (canHoming == true)
            {
                //Track in steps
                if(missileProjectile.missileTrackStep == true)
                {
                    trackStepTimer += Time.deltaTime;

                    if(trackStepTimer >= missileProjectile.missileTrackStepTime)
                    {
                        // A lerp factor of 1 returns the homing vector itself. Stepped tracking
                        // therefore snaps onto the target direction once per missileTrackStepTime
                        // and flies straight in between.
                        transform.forward = Vector3.Lerp(transform.forward, GetHomingVector(), 1f);
                        trackStepTimer = 0;
                    }
                }
                else
                {
                    // Smooth turning: with a strength of 4 and a 0.02 second step, each step moves
                    // the nose 8% of the way toward the homing direction.
                    transform.forward = Vector3.Lerp(transform.forward, GetHomingVector(), Time.deltaTime * missileProjectile.missileTrackingStrength);
                }
                    
                // Speed is set, not added, so while homing the missile always travels at
                // missileAccelRate along its facing.
                rigidbody.velocity = transform.forward * missileProjectile.missileAccelRate;
            }
            else
            {
                // Unguided flight: the nose is turned to follow whatever velocity the Rigidbody
                // has.
                transform.forward = rigidbody.velocity; 
            }

            if(missileProjectile.missileIsWaveX || missileProjectile.missileIsWaveY)
            {
                // Sine and cosine of the same phase are 90 degrees apart, so with both axes
                // enabled the sideways and vertical pushes trace a spiralling path scaled by
                // missileWaveLength.
                float velocityOne = Mathf.Sin((waveOffset + Time.time) * missileProjectile.missileWaveFrequency) * missileProjectile.missileWaveLength;
                float velocityTwo = Mathf.Cos((waveOffset + Time.time) * missileProjectile.missileWaveFrequency) * missileProjectile.missileWaveLength;

                // While homing, these terms add to the velocity that was just set. Once homing
                // stops the velocity is no longer reset, so the wave terms from each step pile up
                // on it.
                if (missileProjectile.missileIsWaveX)
                    rigidbody.velocity += transform.right * velocityOne;

                if (missileProjectile.missileIsWaveY)
                    rigidbody.velocity += transform.up * velocityTwo;
            }

        }
        else
        {
            // Before ignition the missile coasts on its launch force, and its trail and particles
            // stay as they were. Once ignitionTime reaches ignitionDelay, the ignited branch runs
            // from the next step on, with homing enabled.
            ignitionTime += Time.deltaTime;

            if (ignitionTime >= ignitionDelay)
            {
                isIgnited = true;
                canHoming = true;
            }
        }
    }

    /// <summary>
    /// Reacts to only two kinds of collider: one carrying PlayerMovement that isn't the firer's
    /// own, or one tagged Floor. Any other hit is ignored and the missile flies on. A qualifying
    /// hit first applies contact damage through OnHitPlayer, which does nothing for a collider
    /// without PlayerHealth, and then detonates at the hit point.
    /// </summary>
    private void OnHit(RaycastHit hit)
    {
        bool otherAction = false;

        if (hit.collider != playerCollider)
            if (hit.collider.GetComponent<PlayerMovement>() != null)
                otherAction = true;

        if (hit.collider.gameObject.tag == "Floor")
            otherAction = true;

        if(otherAction == true)
        {
            OnHitPlayer(hit.collider.gameObject);
            Explode(hit);
        }
    }

    /// <summary>
    /// Detonates at the missile's own position and is reached from the lifetime and proximity
    /// timers. With missileIsBlast set, each collider in missileBlastRadius whose PlayerHealth can
    /// take damage gets blast damage, reported through the firer's PlayerNetwork engine. It then
    /// gets a guard reaction if its active weapon is blocking (a perfect guard when power
    /// guarding), or otherwise a hit and a shake.
    /// </summary>
    private void Explode()
    {
        if(missileProjectile.missileIsBlast == true)
        {
            Collider[] objects = Physics.OverlapSphere(transform.position, missileProjectile.missileBlastRadius);

            for (int i = 0; i < objects.Length; i++)
            {
                PlayerHealth health = objects[i].GetComponent<PlayerHealth>();
                if (health != null)
                {
                    if (health.CanTakeDamage)
                    {
                        PlayerNetwork playerNetwork = playerObject.GetComponent<PlayerNetwork>();
                        playerNetwork.Engine.OnRangeAttackConnect(
                            playerObject.gameObject,
                            objects[i].gameObject,
                            health.deflection,
                            missileProjectile.missileBlastHealthDamage,
                            missileProjectile.missileBlastStabilityDamage,
                            missileProjectile.missileBlastKnockback,
                            GetHomingVector());

                        PlayerWeapon playerWeapon = objects[i].GetComponent<PlayerWeapon>();
                        if (playerWeapon != null)
                        {
                            WeaponBlocking weaponBlock = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();

                            if (weaponBlock != null)
                            {
                                if (weaponBlock.isBlocking == true)
                                {
                                    if (weaponBlock.isPowerGuarding == true)
                                        objects[i].GetComponent<PlayerMovement>().GuardPerfect();
                                    else
                                        objects[i].GetComponent<PlayerMovement>().Guard();
                                }
                                else
                                {
                                    PlayerLoadout playerLoadout = objects[i].GetComponent<PlayerLoadout>();
                                    PlayerAnimation playerAnimation = objects[i].GetComponent<PlayerAnimation>();

                                    if (playerLoadout != null)
                                        playerLoadout.Hit();

                                    if (playerAnimation != null)
                                        playerAnimation.PlayShake();
                                }
                            }
                            else
                            {
                                PlayerLoadout playerLoadout = objects[i].GetComponent<PlayerLoadout>();
                                PlayerAnimation playerAnimation = objects[i].GetComponent<PlayerAnimation>();

                                if (playerLoadout != null)
                                    playerLoadout.Hit();

                                if (playerAnimation != null)
                                    playerAnimation.PlayShake();
                            }
                        }
                        else
                        {
                            PlayerLoadout playerLoadout = objects[i].GetComponent<PlayerLoadout>();
                            PlayerAnimation playerAnimation = objects[i].GetComponent<PlayerAnimation>();

                            if (playerLoadout != null)
                                playerLoadout.Hit();

                            if (playerAnimation != null)
                                playerAnimation.PlayShake();
                        }
                    }
                }
            }
        }

        // The explosion effect is spawned as its own object, so it survives the Destroy below.
        GameObject particle = Instantiate(missileExplosion, transform.position, Quaternion.identity);

        if (missileTrail != null)
            missileTrail.transform.SetParent(null);

        Destroy(gameObject);
    }

    //Blast on missile collision
    private void Explode(RaycastHit hit)
    {
        // Same blast as the parameterless overload, but centred on the hit point.
        if (missileProjectile.missileIsBlast == true)
        {
            Collider[] objects = Physics.OverlapSphere(hit.point, missileProjectile.missileBlastRadius);

            for (int i = 0; i < objects.Length; i++)
            {
                // The struck collider is skipped because OnHitPlayer dealt it contact damage just
                // before this call, so it isn't damaged twice.
                if (objects[i] == hit.collider)
                    continue;

                PlayerHealth health = objects[i].GetComponent<PlayerHealth>();
                if (health != null)
                {
                    if (health.CanTakeDamage)
                    {
                        PlayerNetwork playerNetwork = playerObject.GetComponent<PlayerNetwork>();
                        playerNetwork.Engine.OnRangeAttackConnect(
                            playerObject.gameObject,
                            objects[i].gameObject,
                            health.deflection,
                            missileProjectile.missileBlastHealthDamage,
                            missileProjectile.missileBlastStabilityDamage,
                            missileProjectile.missileBlastKnockback,
                            GetHomingVector());

                        PlayerWeapon playerWeapon = objects[i].GetComponent<PlayerWeapon>();
                        if (playerWeapon != null)
                        {
                            WeaponBlocking weaponBlock = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();

                            if (weaponBlock != null)
                            {
                                if (weaponBlock.isBlocking == true)
                                {
                                    if (weaponBlock.isPowerGuarding == true)
                                        objects[i].GetComponent<PlayerMovement>().GuardPerfect();
                                    else
                                        objects[i].GetComponent<PlayerMovement>().Guard();
                                }
                                else
                                {
                                    PlayerLoadout playerLoadout = objects[i].GetComponent<PlayerLoadout>();
                                    PlayerAnimation playerAnimation = objects[i].GetComponent<PlayerAnimation>();

                                    if (playerLoadout != null)
                                        playerLoadout.Hit();

                                    if (playerAnimation != null)
                                        playerAnimation.PlayShake();
                                }
                            }
                            else
                            {
                                PlayerLoadout playerLoadout = objects[i].GetComponent<PlayerLoadout>();
                                PlayerAnimation playerAnimation = objects[i].GetComponent<PlayerAnimation>();

                                if (playerLoadout != null)
                                    playerLoadout.Hit();

                                if (playerAnimation != null)
                                    playerAnimation.PlayShake();
                            }
                        }
                        else
                        {
                            PlayerLoadout playerLoadout = objects[i].GetComponent<PlayerLoadout>();
                            PlayerAnimation playerAnimation = objects[i].GetComponent<PlayerAnimation>();

                            if (playerLoadout != null)
                                playerLoadout.Hit();

                            if (playerAnimation != null)
                                playerAnimation.PlayShake();
                        }
                    }
                }
            }
        }

        // Spawns at the impact point; by this step the missile itself may already be past the
        // surface.
        GameObject particle = Instantiate(missileExplosion, hit.point, Quaternion.identity);

        if (missileTrail != null)
            missileTrail.transform.SetParent(null);

        Destroy(gameObject);
    }

    /// <summary>
    /// Deals contact damage to a collider that was struck directly, using the per-projectile damage
    /// values rather than the blast ones, and sends the negated homing vector as the direction.
    /// Colliders without PlayerHealth, or whose health can't take damage, get nothing. If the firer
    /// has no PlayerNetwork, the damage report is skipped, but the guard or hit reaction still
    /// plays.
    /// </summary>
    private void OnHitPlayer(GameObject collidedObject)
    {
        PlayerHealth health = collidedObject.GetComponent<PlayerHealth>();

        if (health != null)
        {
            if (health.CanTakeDamage)
            {
                PlayerNetwork playerNetwork = playerObject.gameObject.GetComponent<PlayerNetwork>();

                if (playerNetwork != null)
                {
                    playerNetwork.Engine.OnRangeAttackConnect(
                        playerObject.gameObject,
                        collidedObject,
                        health.deflection,
                        missileProjectile.healthDamagePerProjectile,
                        missileProjectile.stabilityDamagePerProjectile,
                        missileProjectile.knockbackPerProjectile,
                        -GetHomingVector());
                }

                PlayerWeapon playerWeapon = collidedObject.GetComponent<PlayerWeapon>();

                if (playerWeapon != null)
                {
                    WeaponBlocking weaponBlock = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();

                    if (weaponBlock != null)
                    {
                        if (weaponBlock.isBlocking == true)
                        {
                            if (weaponBlock.isPowerGuarding == true)
                                collidedObject.GetComponent<PlayerMovement>().GuardPerfect();
                            else
                                collidedObject.GetComponent<PlayerMovement>().Guard();
                        }
                        else
                        {
                            PlayerLoadout playerLoadout = collidedObject.GetComponent<PlayerLoadout>();
                            PlayerAnimation playerAnimation = collidedObject.GetComponent<PlayerAnimation>();

                            if (playerLoadout != null)
                                playerLoadout.Hit();

                            if (playerAnimation != null)
                                playerAnimation.PlayShake();
                        }
                    }
                    else
                    {
                        PlayerLoadout playerLoadout = collidedObject.GetComponent<PlayerLoadout>();
                        PlayerAnimation playerAnimation = collidedObject.GetComponent<PlayerAnimation>();

                        if (playerLoadout != null)
                            playerLoadout.Hit();

                        if (playerAnimation != null)
                            playerAnimation.PlayShake();
                    }
                }
                else
                {
                    PlayerLoadout playerLoadout = collidedObject.GetComponent<PlayerLoadout>();
                    PlayerAnimation playerAnimation = collidedObject.GetComponent<PlayerAnimation>();

                    if (playerLoadout != null)
                        playerLoadout.Hit();

                    if (playerAnimation != null)
                        playerAnimation.PlayShake();
                }
            }
        }
    }

    private void OnHitGround()
    {

    }
}
