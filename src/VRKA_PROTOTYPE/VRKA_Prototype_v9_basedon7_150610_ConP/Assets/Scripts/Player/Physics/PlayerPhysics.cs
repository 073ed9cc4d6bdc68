/*
 * Drives the mech's Rigidbody. UpdateVelocity turns input into a per-frame force, scaled by
 * directional coefficients and boost state. The boost, step, jump, fall and knockback methods
 * instead add a single force, then call WaitAndAllowVelocityUpdate to block UpdateVelocity and
 * gravity for the length of an animation clip. velocityLockId lets a newer lock, or
 * ForceGravityOff, stop an older coroutine from releasing it. The ConstantForce is always switched
 * on and off together with gravity, so the hover force only acts while gravity does. Initialize
 * must run before any of these.
 */
using System.Collections;
using UnityEngine;

public class PlayerPhysics : MonoBehaviour
{
    [Header("Boost")]
    public float boostMultiplier;
    public float quickBoostStrength;
    public float jumpBoostStrength;

    [Header("Base Physics")]
    public float acceleration;
    public float hoverAcceleration;

    [Header("Directional Movement")]
    public float moveForwardCoef;
    public float moveSidewardCoef;
    public float moveBackwardCoef;
    public float moveUpwardCoef;

    [Header("Misc")]
    public new Rigidbody rigidbody;
    public Animator animator;
    public GroundCollider groundCollider;
    public ConstantForce constantForce;
    /// <summary>
    /// Written through SetGrounded, which also mirrors it into the animator.
    /// </summary>
    public bool grounded = false;
    public bool boosting = false;
    /// <summary>
    /// Gate checked by UpdateVelocity and FallBoost; cleared while a boost lock is active.
    /// </summary>
    public bool canUpdateVelocity;

    private PlayerBoost playerBoost;
    private PlayerAnimation playerAnim;
    /// <summary>
    /// Each new lock takes the next id, and only the coroutine holding the latest id may release
    /// the lock.
    /// </summary>
    private int velocityLockId;

    public void Initialize()
    {
        playerBoost = Utility.GetComponent<PlayerBoost>(this.gameObject);
        playerAnim = Utility.GetComponent<PlayerAnimation>(this.gameObject);

        // Once boost runs out, boosting is turned off, so UpdateVelocity falls back to normal
        // movement.
        playerBoost.OnValueZero += ForceBoostOff;
        canUpdateVelocity = true;
    }

    // Method: WaitAndAllowVelocityUpdate
    private IEnumerator WaitAndAllowVelocityUpdate(string clipName)
    {
        // Two boosts 0.1 s apart take ids 1 and 2; when the first wait ends its id no longer
        // matches, so it exits and the lock lasts until the second one finishes.
        int lockId = ++velocityLockId;
        rigidbody.useGravity = false;
        constantForce.enabled = rigidbody.useGravity;
        canUpdateVelocity = false;

        // The lock lasts as long as the named clip plays.
        yield return new WaitForSeconds(playerAnim.GetClipLength(clipName));

        if (lockId != velocityLockId)
        {
            yield break;
        }

        canUpdateVelocity = true;
        rigidbody.useGravity = true;
        constantForce.enabled = rigidbody.useGravity;
    }

    // Method: ApplyForwardMovementBonus
    public void ApplyForwardMovementBonus(float absoluteBonus, float relativeBonus)
    {
        moveForwardCoef = ApplyBonus(moveForwardCoef, absoluteBonus, relativeBonus);
    }

    // Method: ApplyBackwardMovementBonus
    public void ApplyBackwardMovementBonus(float absoluteBonus, float relativeBonus)
    {
        moveBackwardCoef = ApplyBonus(moveBackwardCoef, absoluteBonus, relativeBonus);
    }

    // Method: ApplySidewardMovementBonus
    public void ApplySidewardMovementBonus(float absoluteBonus, float relativeBonus)
    {
        moveSidewardCoef = ApplyBonus(moveSidewardCoef, absoluteBonus, relativeBonus);
    }

    // Method: ApplyUpwardMovementBonus
    public void ApplyUpwardMovementBonus(float absoluteBonus, float relativeBonus)
    {
        moveUpwardCoef = ApplyBonus(moveUpwardCoef, absoluteBonus, relativeBonus);
    }

    // Method: ApplyQuickBoostBonus
    public void ApplyQuickBoostBonus(float absoluteBonus, float relativeBonus)
    {
        quickBoostStrength = ApplyBonus(quickBoostStrength, absoluteBonus, relativeBonus);
    }

    // Method: ApplyJumpBoostBonus
    public void ApplyJumpBoostBonus(float absoluteBonus, float relativeBonus)
    {
        jumpBoostStrength = ApplyBonus(jumpBoostStrength, absoluteBonus, relativeBonus);
    }

    public void ApplyHoverBonus(float absoluteBonus, float relativeBonus)
    {
        // Modifies a constantforce rigidbody to bypass gravity
        Vector3 originalForce = Physics.gravity;
        // With gravity (0,-9.81,0) and relativeBonus 0.5 the force is (0,4.905,0), which cancels
        // half of gravity while enabled; each call replaces the previous force rather than adding
        // to it.
        constantForce.force = originalForce * -relativeBonus;
    }

    /// <summary>
    /// The relative bonus is applied before the absolute one: root 10, relative 0.2 and absolute 3
    /// give 10 × 1.2 + 3 = 15.
    /// </summary>
    private float ApplyBonus(float rootValue, float absoluteBonus, float relativeBonus)
    {
        float temp = rootValue;
        temp *= (1f + relativeBonus);
        temp += absoluteBonus;

        return temp;
    }

    // Method: UpdateVelocity
    public void UpdateVelocity(Vector3 inputDir)
    {
        if(canUpdateVelocity == false)
        {
            return;
        }

        // Gravity is only on in the air while animations can blend, and even then is off while
        // boosting; on the ground, or when blending is blocked, it is forced off.
        if (!grounded && playerAnim.canBlendAnimations)
        {
            rigidbody.useGravity = !boosting;
		}
		else
        {
            if (rigidbody.useGravity)
            {
                rigidbody.useGravity = false;
            }
        }
        constantForce.enabled = rigidbody.useGravity;
            
        Vector3 velocity = Vector3.zero;

        if (boosting)
        { 
            // Normalizing while boosting makes diagonal input (1,0,1) into about (0.707,0,0.707),
            // so a diagonal boost is no stronger than a straight one; without boost, diagonals
            // keep full length.
            inputDir.Normalize(); 
        }

        // Zero z takes the backward branch, which adds nothing because inputDir.z is 0.
        if (inputDir.z > 0)
        {
            velocity += transform.forward * moveForwardCoef  * inputDir.z * acceleration;
        }
        else
        {
            velocity += transform.forward * moveBackwardCoef * inputDir.z * acceleration;
        }

        velocity += transform.right   * moveSidewardCoef * inputDir.x * acceleration;

        // Boosting logic...
        if (boosting)
        {
            // Called every frame spent boosting.
            playerBoost.LoopBoost();

            if (grounded)
            {
                // Input under 0.1 on both axes counts as none, and the movement force is replaced
                // by a pure upward hover force.
                if (Mathf.Abs(inputDir.x) < 0.1f && Mathf.Abs(inputDir.z) < 0.1f)
                {
                    velocity = transform.up * hoverAcceleration;
                }
                else
                {
                    velocity *= boostMultiplier;
                }
            }
            else
            {
                if(Mathf.Abs(inputDir.x) < 0.1f && Mathf.Abs(inputDir.z) < 0.1f)
                {
                    velocity = transform.up * hoverAcceleration;
                }
                else
                {
                    velocity *= boostMultiplier;
                }

                // Set only for an airborne boost.
                playerAnim.weightY = 1.0f;
            }
        }

        // prohibit player movement when stunned
        if (playerAnim.canBlendAnimations)
        {
		    // The force is scaled by frame time; while blending is blocked no force is added,
		    // though the gravity flags above have already been updated.
		    rigidbody.AddForce(velocity * Time.deltaTime);
        }
	}
    
    public void ForceInDirection(Vector3 forceDir, float knockback)
    {
        rigidbody.AddForce(forceDir.normalized * knockback);

        StartCoroutine(WaitAndAllowVelocityUpdate("qbForward"));
    }
    
    public void QuickBoostInCustomDir(Vector3 dir)
    {
        rigidbody.AddForce(dir.normalized * quickBoostStrength);

        StartCoroutine(WaitAndAllowVelocityUpdate("qbForward"));
    }

    public void StepInCustomDir(Vector3 dir)
    {
        // Passes 0.5, so a step pushes with half of quickBoostStrength.
        StepInCustomDir(dir.normalized, 0.5f);
    }

    public void StepInCustomDir(Vector3 dir, float strengthFactor)
    {
        rigidbody.AddForce(dir.normalized * quickBoostStrength * strengthFactor);
        StartCoroutine(WaitAndAllowVelocityUpdate("qbForward"));
    }

    public void QuickBoostInDirection(Vector3 dir, bool willDrainBoost, bool normalize)
    {
        // The drain choice follows animation state: a normal quick boost if blending is allowed, a
        // damaged cancel during a hurt animation, otherwise an attack cancel.
        if (willDrainBoost)
        {
            if (playerAnim.canBlendAnimations)
            {
                playerBoost.QuickBoost();
            }
            else if (playerAnim.isInHurtAnimation)
            {
                playerBoost.QuickBoostDamagedCancel();
            }
            else
            {
                playerBoost.QuickBoostAttackCancel();
            }
        }

        Vector3 dirVec = dir;
        if(normalize)
        {
            // dir is taken in local space; when normalized, the force magnitude equals
            // quickBoostStrength.
            dirVec = transform.TransformDirection(dir.normalized);
        }
        else
        {
            dirVec = transform.TransformDirection(dir);
        }

        rigidbody.AddForce(dirVec * quickBoostStrength);
        StartCoroutine(WaitAndAllowVelocityUpdate("qbForward"));
    }

    /// <summary>
    /// Always drains boost, and uses the given speed instead of quickBoostStrength.
    /// </summary>
    public void QuickBoostForward(float speed)
    {
        if (playerAnim.canBlendAnimations)
        { 
        	playerBoost.QuickBoost();
        }
        else if (playerAnim.isInHurtAnimation)
        {
            playerBoost.QuickBoostDamagedCancel();
        }
        else
        {
            playerBoost.QuickBoostAttackCancel();
        }
        
		rigidbody.AddForce(transform.forward * speed);
        StartCoroutine(WaitAndAllowVelocityUpdate("qbForward"));
	}

    public void JumpBoost(bool willDrainBoost, float jumpBoostModifier)
    {
        if (willDrainBoost)
        {
            if (playerAnim.canBlendAnimations)
            {
                playerBoost.QuickBoost();
            }
            else if (playerAnim.isInHurtAnimation)
            {
                playerBoost.QuickBoostDamagedCancel();
            }
            else
            {
                playerBoost.QuickBoostAttackCancel();
            }
        }

        rigidbody.AddForce(transform.up * quickBoostStrength * jumpBoostModifier);
        // This overload locks for the "quickboost" clip and scales the upward force by
        // jumpBoostModifier.
        StartCoroutine(WaitAndAllowVelocityUpdate("quickboost"));
    }

	public void JumpBoost(bool willDrainBoost)
	{
		// Here the lock starts only when boost is drained, using a different clip for a normal
		// boost and for a cancel; without draining, the force is added and velocity updates stay
		// allowed.
		if (willDrainBoost)
		{
            if (playerAnim.canBlendAnimations)
            {
                playerBoost.QuickBoost();
                StartCoroutine(WaitAndAllowVelocityUpdate("qbUp"));
            }
            else
            {
                StartCoroutine(WaitAndAllowVelocityUpdate("qbCancelUp"));
                if (playerAnim.isInHurtAnimation)
                {
                    playerBoost.QuickBoostDamagedCancel();
                }
                else
                {
                    playerBoost.QuickBoostAttackCancel();
                }
            }
        }

        rigidbody.AddForce(transform.up * quickBoostStrength);
    }
    
    public void FallBoost()
    {
        // Skipped while any lock is active, so a fall boost cannot be chained onto another boost.
        if (canUpdateVelocity == false)
        {
            return;
        }

        playerBoost.QuickBoost();
        rigidbody.AddForce(-transform.up * quickBoostStrength);

        StartCoroutine(WaitAndAllowVelocityUpdate("qbUp"));
    }

    /// <summary>
    /// The lock id is left unchanged, so a pending lock coroutine will still run its release later.
    /// </summary>
    public void AllowUpdateVelocity()
    {
        canUpdateVelocity = true;
    }

    public void StopUpdateVelocity()
    {
        canUpdateVelocity = false;
    }

    /// <summary>
    /// Subscribed to OnValueZero in Initialize.
    /// </summary>
    void ForceBoostOff()
    {
        boosting = false;
    }

    void ForceBoostOn()
    {
        boosting = true;
    }

    public Vector3 GetVelocity()
    {
        return rigidbody.velocity;
    }

    public void SetGrounded(bool val)
    {
        grounded = val;
        animator.SetBool("isGrounded", grounded);
	}
    
    public void ForceGravityOff()
    {
        // Bumping the id makes any running lock coroutine exit without turning gravity back on.
        velocityLockId++;
        rigidbody.useGravity = false;
        constantForce.enabled = rigidbody.useGravity;
        rigidbody.velocity = Vector3.zero;

        canUpdateVelocity = false;
    }

    /// <summary>
    /// The id is not bumped, so an earlier coroutine can still finish later and set the same
    /// values.
    /// </summary>
    public void ForceGravityOn()
    {
        rigidbody.useGravity = true;
        constantForce.enabled = rigidbody.useGravity;
        rigidbody.velocity = Vector3.zero;

        canUpdateVelocity = true;
    }
}
