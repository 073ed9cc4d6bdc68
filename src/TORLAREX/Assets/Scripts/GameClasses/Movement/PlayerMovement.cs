/*
 * Drives a character's movement, boosting, lock-on and hit reactions, using sibling components
 * fetched once in Initialize. Input events from PlayerInput are bound to handlers that choose
 * between a held boost, a quick boost and a jump. FixedUpdate then turns the moveDir vector into
 * animation poses and physics velocity on each physics step. Hit callbacks switch off animation
 * and velocity updates and attach follow-up work to the animation's OnFinishAnimation event.
 * Lock-on state lives in lockTarget and is pushed to the camera, weapons and HUD whenever it
 * changes, and FixedUpdate and LateUpdate do nothing until Initialize has set initialized.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public MovementState movementState;

    [Header("Input")]
    public float inputDecayRate;
    /// <summary>
    /// Seconds the boost input must accumulate in OnHoldA before a sustained boost starts;
    /// OnReleaseA treats a release below this value as a tap.
    /// </summary>
    public float boostHoldTimer;

    [Header("Animation")]
    public float hitStunDuration;
    public float staggerDelay;
    public float knockbackDelay;
    public ParticleSystem deathFX;
    public Gesture gesture;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip sfxBoostQuick;
    public AudioClip sfxBoostStart;
    public AudioClip sfxBoostLoop;
    public AudioClip sfxBoostEnd;
    public AudioClip sfxBoostFull;
    public AudioClip sfxBoostEmpty;
    public AudioClip sfxLockOn;
    public AudioClip sfxLockOff;

    [Header("Misc")]
    public UIGameCamera playerGameCamera;
    public UIGameCanvas playerGameCanvas;

    public GroundCollider groundCollider;

    [Header("Network")]
    public float lerpFactor;
    /// <summary>
    /// While true, Move and FixedUpdate skip pose and velocity updates, and OnReleaseA and the
    /// SpecialQuickboost handlers return early. OnStagger, Knockback, GuardBroken and
    /// DisableIsParried clear it.
    /// </summary>
    public bool isParried;
    public bool isBoosting;

    [SerializeField]
    private Vector3 moveDir;
    private Vector3 realMoveDir;

    private PlayerInput playerInput;
    private PlayerCamera playerCamera;
    private PlayerHealth playerHealth;
    private PlayerPoise playerPoise;
    private PlayerBoost playerBoost;
    private PlayerWeapon playerWeapon;
    private PlayerAnimation playerAnim;
    private PlayerPhysics playerPhysics;
    private BoosterParticle boosterParticle;

    public bool initialized;

    /// <summary>
    /// Gate checked by Move and the input handlers; Initialize sets it true as its last
    /// input-related step.
    /// </summary>
    private bool allowInput;
    /// <summary>
    /// Hold time accumulated since the boost input started; OnReleaseA resets it to 0 unless that
    /// method returns early.
    /// </summary>
    private float boostTimer;
    /// <summary>
    /// Boost percent seen on the previous OnBoostChanged call, starting at 0. The full and empty
    /// sounds fire only on the transition into 1 or 0.
    /// </summary>
    private float lastBoost;

    [SerializeField]
    public Transform lockTarget;
    /// <summary>
    /// Derived from lockTarget, so there is no separate flag to keep in sync.
    /// </summary>
    public bool isLockedOn
    {
        get { return lockTarget != null; }
    }
    /// <summary>
    /// Animated hand bones and the reference transforms LateUpdate copies their local pose from.
    /// Only one hand is copied per frame, chosen by the animator's isMirrored flag.
    /// </summary>
    public Transform handRight, handRightRef;
    public Transform handLeft, handLeftRef;

    public enum MovementState
    {
        Neutral, Firing, Blocking, Damaged,
    }

    /// <summary>
    /// Stops the death particles that KnockbackDeath starts.
    /// </summary>
    public void Refresh()
    {
        deathFX.Stop();
    }

    /// <summary>
    /// Must run before the update loops do anything. Components are fetched first because the
    /// animation and physics initializers and the event bindings all dereference them. initialized
    /// is set only after every handler is attached, and movement starts in the Neutral state, which
    /// OnGesture requires.
    /// </summary>
    public void Initialize()
    {
        playerInput = Utility.GetComponent<PlayerInput>(gameObject);
        playerCamera = Utility.GetComponent<PlayerCamera>(gameObject);
        playerHealth = Utility.GetComponent<PlayerHealth>(gameObject);
        playerPoise = Utility.GetComponent<PlayerPoise>(gameObject);
        playerBoost = Utility.GetComponent<PlayerBoost>(gameObject);
        playerWeapon = Utility.GetComponent<PlayerWeapon>(gameObject);
        playerAnim = Utility.GetComponent<PlayerAnimation>(gameObject);
        playerPhysics = Utility.GetComponent<PlayerPhysics>(gameObject);
        boosterParticle = Utility.GetComponent<BoosterParticle>(gameObject);

        playerAnim.Initialize();
        playerPhysics.Initialize();
        BindControls();

        // Health changes carry a direction, which OnHealthChanged passes on to KnockbackDeath for
        // a lethal hit.
        playerHealth.OnValueChangedWithDirection += OnHealthChanged;
        playerBoost.OnValueChanged += OnBoostChanged;
        // When boost reaches zero, the sustained boost ends the same way a release ends it,
        // including the cooldown started in DeactivateBoost.
        playerBoost.OnValueZero += DeactivateBoost;

        initialized = true;
        allowInput = true;
        SetMovementState_Neutral();
    }

    private void BindControls()
    {
        playerInput.onLockOn += ToggleLockOn;
        playerInput.onBoostStart += OnHoldA;
        playerInput.onBoostEnd += OnReleaseA;
        playerInput.onGestureStart += OnGesture;
    }

    /// <summary>
    /// Heavy hit reaction. The force is five times knockback, so knockback 3 gives 15. Poise is
    /// reset, and its regeneration is attached to the end of the knockback animation. Depleted
    /// health skips the whole reaction, leaving death to OnHealthChanged. canUpdateVelocity is
    /// cleared here and is set back to true by ForceResetMovement.
    /// </summary>
    public void Knockback(GameObject originObject, Vector3 forceDir, float knockback)
    {
        if (playerHealth.Depleted)
            return;

        playerHealth.EnableInvincible();
        playerPoise.Reset();
        playerPhysics.ForceInDirection(forceDir, knockback * 5f);
        playerAnim.OnFinishAnimation += playerPoise.AllowRegen;
        playerAnim.OverridePlayAnimation("knockback", knockbackDelay);

        isParried = false;
        playerAnim.DisableAnimation();
        playerPhysics.canUpdateVelocity = false;
    }

    /// <summary>
    /// Death throw, reached from OnHealthChanged with knockback 5000, so the force passed on is
    /// 50000. The animator's isDead bool stops a second run. The hurt-animation flag is handed to
    /// SetIsInHurtAnimation_False on OnFinishAnimation.
    /// </summary>
    public void KnockbackDeath(Vector3 direction, float knockback)
    {
        if (playerAnim.animator.GetBool("isDead"))
            return;

        playerPhysics.canUpdateVelocity = false;
        playerAnim.DisableAnimation();

        deathFX.Play();
        playerAnim.isInHurtAnimation = true;
        playerPhysics.ForceInDirection(direction, knockback * 10f);
        playerAnim.OverridePlayAnimation("knockback", knockbackDelay);
        playerAnim.OnFinishAnimation += playerAnim.SetIsInHurtAnimation_False;
    }

    /// <summary>
    /// Medium reaction. OnStagger first interrupts the active weapon and guard; the force is then
    /// applied unscaled and the stagger animation plays with staggerDelay.
    /// </summary>
    public void Stagger(GameObject originObject, Vector3 forceDir, float knockback)
    {
        if (playerHealth.Depleted)
            return;

        OnStagger();
        playerPhysics.ForceInDirection(forceDir, knockback);
        playerAnim.isInHurtAnimation = true;
        playerAnim.OverridePlayAnimation("stagger", staggerDelay);
        playerAnim.OnFinishAnimation += playerAnim.SetIsInHurtAnimation_False;
    }

    /// <summary>
    /// Light reaction with the force doubled, so knockback 4 gives 8, and no animation of its own.
    /// Unlike Stagger, it leaves the active weapon and guard untouched.
    /// </summary>
    public void PushBack(GameObject originObject, Vector3 forceDir, float knockback)
    {
        if (playerHealth.Depleted)
            return;

        playerAnim.DisableAnimation();
        playerPhysics.canUpdateVelocity = false;
        playerPhysics.ForceInDirection(forceDir, knockback * 2f);
        playerAnim.isInHurtAnimation = true;
        playerAnim.OnFinishAnimation += playerPoise.AllowRegen;
    }

    /// <summary>
    /// Only attaches poise regeneration to the end of the current animation; it plays nothing
    /// itself.
    /// </summary>
    public void Damage()
    {
        if (playerHealth.Depleted)
            return;

        playerAnim.OnFinishAnimation += playerPoise.AllowRegen;
    }

    /// <summary>
    /// A null or empty animation name skips the deflection entirely, including the stagger
    /// interruption.
    /// </summary>
    public void Deflected(string animationName)
    {
        if (string.IsNullOrEmpty(animationName))
            return;

        OnStagger();
        playerAnim.PlayAnimation(animationName);
    }

    /// <summary>
    /// Plays the shield-hit animation through PlayOverrideableAnimation, unlike the hit reactions,
    /// which use OverridePlayAnimation. It also shows the block particles.
    /// </summary>
    public void Guard()
    {
        if (playerHealth.Depleted)
            return;

        playerAnim.PlayOverrideableAnimation("shieldHit", knockbackDelay);
        PlayFXBlock();
    }

    /// <summary>
    /// Has no depleted check of its own. OnStagger returns early on depleted health, but the
    /// shield-break animation and FX still play. AllowUpdateVelocity is attached to the animation's
    /// end because OnStagger has just cleared canUpdateVelocity.
    /// </summary>
    public void GuardBroken()
    {
        OnStagger();
        playerAnim.OnFinishAnimation += playerPhysics.AllowUpdateVelocity;
        playerAnim.OverridePlayAnimation("shieldBreak", knockbackDelay);

        isParried = false;
        playerAnim.DisableAnimation();
        PlayFXBlockBreak();
    }

    /// <summary>
    /// Only plays the perfect-block particles and changes no state.
    /// </summary>
    public void GuardPerfect()
    {
        if (playerHealth.Depleted)
            return;

        PlayFXBlockPerfect();
    }

    public void EnableIsParried()
    {
        isParried = true;
    }

    public void DisableIsParried()
    {
        isParried = false;
    }

    /// <summary>
    /// Walks the whole weapon pool, not just the active weapon, and skips null slots. Each weapon
    /// gets the OnDisableCollider animation event and has its melee swing flag cleared.
    /// Transformable weapons also clear swinging on each of their modes, which are separate
    /// WeaponBase objects.
    /// </summary>
    public void DisableWeaponColliders()
    {
        for (int i = 0; i < playerWeapon.weaponPool.Count; i++)
        {
            WeaponBase weaponBase = playerWeapon.weaponPool[i];
            if (weaponBase != null)
            {
                WeaponAnimation weaponAnimation = weaponBase.gameObject.GetComponent<WeaponAnimation>();
                WeaponLogicMelee weaponLogicMelee = weaponBase.gameObject.GetComponent<WeaponLogicMelee>();
                WeaponLogicTransformable weaponLogicTransformable = weaponBase.gameObject.GetComponent<WeaponLogicTransformable>();

                if (weaponAnimation != null)
                    weaponAnimation.OnAnimationEvent("OnDisableCollider");

                if (weaponLogicMelee != null)
                    weaponLogicMelee.SetSwingingFalse();

                if (weaponLogicTransformable != null)
                {
                    // Handle weapon swinging
                    for (int m = 0; m < weaponLogicTransformable.modes.Length; m++)
                        ResetSwing(weaponLogicTransformable.modes[m]);
                }
            }
        }
    }

    /// <summary>
    /// Weapons without a WeaponLogicMelee component are left alone.
    /// </summary>
    public void ResetSwing(WeaponBase weapon)
    {
        WeaponLogicMelee melee = weapon.gameObject.GetComponent<WeaponLogicMelee>();
        if (melee != null)
        {
            melee.SetSwingingFalse();
        }
    }

    /// <summary>
    /// Calls Cancel on every pooled weapon's blocking component, whereas DisableBlock calls Stop on
    /// the active weapon only.
    /// </summary>
    public void DisableBlocks()
    {
        for (int i = 0; i < playerWeapon.weaponPool.Count; i++)
        {
            WeaponBase weaponBase = playerWeapon.weaponPool[i];
            if (weaponBase != null)
            {
                WeaponBlocking weaponAnimation = weaponBase.Get<WeaponBlocking>();
                if (weaponAnimation != null)
                {
                    weaponAnimation.Cancel();
                }
            }
        }
    }

    /// <summary>
    /// Pool-wide counterpart of DisableParry: it sends OnParryDisable to the WeaponAnimation of
    /// each non-null pooled weapon.
    /// </summary>
    public void DisableParries()
    {
        for (int i = 0; i < playerWeapon.weaponPool.Count; i++)
        {
            WeaponBase weaponBase = playerWeapon.weaponPool[i];
            if (weaponBase != null)
            {
                WeaponAnimation weaponAnimation = weaponBase.GetComponent<WeaponAnimation>();
                if (weaponAnimation != null)
                {
                    weaponAnimation.OnAnimationEvent("OnParryDisable");
                }
            }
        }
    }

    /// <summary>
    /// Only the weapon returned by GetActiveWeapon is affected; with no active weapon nothing
    /// happens.
    /// </summary>
    public void EnableParry()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation weaponAnimation = playerWeapon.GetActiveWeapon().Get<WeaponAnimation>();
            if (weaponAnimation != null)
            {
                weaponAnimation.OnAnimationEvent("OnParryEnable");
            }
        }
    }

    public void DisableParry()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponAnimation weaponAnimation = playerWeapon.GetActiveWeapon().Get<WeaponAnimation>();
            if (weaponAnimation != null)
            {
                weaponAnimation.OnAnimationEvent("OnParryDisable");
            }
        }
    }

    public void DisableBlock()
    {
        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponBlocking weaponBlocking = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            if (weaponBlocking != null)
            {
                weaponBlocking.Stop();
            }
        }
    }

    /// <summary>
    /// Aims at the lock target when there is one, otherwise along the character's facing. The
    /// target vector is normalized, so distance doesn't change the result. Its vertical offset is
    /// kept, so a target above the player tilts the boost upward.
    /// </summary>
    public void MeleeQuickBoost()
    {
        Vector3 dir = transform.forward;
        if (lockTarget != null)
        {
            dir = lockTarget.position - transform.position;
            dir.Normalize();
        }

        playerPhysics.QuickBoostInCustomDir(dir);
    }

    public void MeleeStep()
    {
        Vector3 dir = transform.forward;
        if (lockTarget != null)
        {
            dir = lockTarget.position - transform.position;
            dir.Normalize();
        }

        playerPhysics.StepInCustomDir(dir);
    }

    /// <summary>
    /// Same aim as MeleeStep but negated, stepping directly away from the lock target or backward
    /// from the facing.
    /// </summary>
    public void MeleeBackStep()
    {
        Vector3 dir = transform.forward;
        if (lockTarget != null)
        {
            dir = lockTarget.position - transform.position;
            dir.Normalize();
        }

        playerPhysics.StepInCustomDir(-dir);
    }

    public void MeleeBackDash()
    {
        Vector3 dir = transform.forward;
        if (lockTarget != null)
        {
            dir = lockTarget.position - transform.position;
            dir.Normalize();
        }

        playerPhysics.QuickBoostInCustomDir(-dir);
    }

    /// <summary>
    /// When locked on, the step goes diagonally forward-left toward the target rather than a pure
    /// strafe. For a target straight ahead, dir = (0,0,1) and Cross(dir, up) = (-1,0,0); adding dir
    /// gives (-1,0,1), which normalizes to about (-0.71,0,0.71). Without a target it is a plain
    /// step to the character's left.
    /// </summary>
    public void DashLeft()
    {
        if (lockTarget != null)
        {
            Vector3 dir = lockTarget.position - transform.position;
            dir.Normalize();

            Vector3 left = Vector3.Cross(dir, transform.up);
            left += dir;
            left.Normalize();

            playerPhysics.StepInCustomDir(left);
        }
        else
            playerPhysics.StepInCustomDir(-transform.right);
    }

    /// <summary>
    /// Mirror of DashLeft. For dir = (0,0,1), Cross(-dir, up) gives (1,0,0), and adding dir yields
    /// about (0.71,0,0.71), forward-right toward the target.
    /// </summary>
    public void DashRight()
    {
        if (lockTarget != null)
        {
            Vector3 dir = lockTarget.position - transform.position;
            dir.Normalize();

            Vector3 right = Vector3.Cross(-dir, transform.up);
            right += dir;
            right.Normalize();
            playerPhysics.StepInCustomDir(right);
        }
        else
            playerPhysics.StepInCustomDir(transform.right);
    }

    /// <summary>
    /// An existing target is always dropped; otherwise the camera is asked for one. If the camera
    /// returns null, SetLockTarget takes the lock-off path and plays the lock-off sound.
    /// </summary>
    public void ToggleLockOn()
    {
        if (!allowInput)
            return;

        Transform targetLockOn = lockTarget == null ? playerCamera.GetLockOnTarget(true) : null;
        SetLockTarget(targetLockOn);
    }

    /// <summary>
    /// Sound and tutorial notification come first. Then lockTarget and the HUD reticule are
    /// updated, and LockOn pushes the same target to the camera and weapons. Writing lockTarget
    /// directly would leave those on the old target.
    /// </summary>
    public void SetLockTarget(Transform target)
    {
        if (target == null)
        {
            if (GlobalTutorialHandler.Instance != null)
                GlobalTutorialHandler.Instance.OnPlayerLockoff();
            audioSource.PlayOneShot(sfxLockOff);
        }
        else
        {
            if (GlobalTutorialHandler.Instance != null)
                GlobalTutorialHandler.Instance.OnPlayerLockon();
            audioSource.PlayOneShot(sfxLockOn);
        }

        lockTarget = target;
        playerGameCanvas.reticuleDisplay.Target = lockTarget;

        LockOn();
    }

    /// <summary>
    /// Sets the boosting flag on this component, on physics and on animation together. OnHoldA and
    /// OnGesture read playerPhysics.boosting and refuse to start while it is set.
    /// </summary>
    public void ActivateBoost()
    {
        if (!playerBoost.CanBoost)
            return;
        if (!playerAnim.canBlendAnimations)
            return;

        isBoosting = true;
        playerPhysics.boosting = true;
        playerAnim.isBoosting = true;
        boosterParticle.ActivateBoost();
    }

    /// <summary>
    /// Reached on boost-input release, on boost depletion and at the start of each special quick
    /// boost. It always starts the boost cooldown, even when no sustained boost was active.
    /// </summary>
    public void DeactivateBoost()
    {
        isBoosting = false;
        playerPhysics.boosting = false;
        playerAnim.isBoosting = false;
        boosterParticle.DeactivateBoost();
        playerBoost.StartCooldown();
    }

    /// <summary>
    /// The enemy health display is initialized only when the target carries PlayerHealth. With a
    /// null target, the camera and weapons are still called and receive null.
    /// </summary>
    private void LockOn()
    {
        if (playerGameCamera != null)
            playerGameCamera.SetLockTarget(lockTarget);
        if (playerWeapon != null)
            playerWeapon.SetLockTarget(lockTarget);

        if (lockTarget != null)
        {
            PlayerHealth lockedHealth = lockTarget.GetComponent<PlayerHealth>();
            if (lockedHealth != null)
            {
                playerGameCanvas.enemyHealthDisplay.Initialize(lockedHealth);
            }
        }
    }

    /// <summary>
    /// Characters with a BaseAI component keep the moveDir set through ForceMove; all others read
    /// it from input on each step. Depleted health or disabled input leaves moveDir untouched here.
    /// </summary>
    private void Move()
    {
        if (playerHealth.Depleted)
            return;
        if (!allowInput)
            return;

        if (GetComponent<BaseAI>() == null)
        {
            moveDir.x = playerInput.MovementX;
            moveDir.z = playerInput.MovementZ;
            moveDir.y = 0;
        }
        if (!isParried)
        {
            playerAnim.UpdateAnimationPoses(moveDir);
            playerPhysics.UpdateVelocity(moveDir);
        }
        if (GlobalTutorialHandler.Instance != null)
            GlobalTutorialHandler.Instance.OnPlayerMovement(moveDir, isBoosting);
    }

    /// <summary>
    /// Steers AI characters. y is not touched, and CalculateDirectionDecay skips AI, so these
    /// values persist until the next call.
    /// </summary>
    public void ForceMove(float x, float z)
    {
        moveDir.x = x;
        moveDir.z = z;
    }

    /// <summary>
    /// Same boost as a tap in OnReleaseA, but in a direction given by the caller, without the
    /// sound, the weapon stop or an isParried check.
    /// </summary>
    public void ForceQuickboost(Vector3 direction)
    {
        if (!allowInput)
            return;
        if (!playerBoost.CanBoost)
            return;

        boosterParticle.FlareBoosters();
        playerPhysics.QuickBoostInDirection(direction, true, true);
        playerAnim.QuickBoostInDirection(direction);
    }

    /// <summary>
    /// Restores the two switches that OnStagger, Knockback and PushBack turn off.
    /// </summary>
    private void ForceResetMovement()
    {
        playerPhysics.canUpdateVelocity = true;
        playerAnim.EnableAnimation();
    }

    /// <summary>
    /// Eases each axis toward zero once its input is released. With input disabled, both axes
    /// decay, and an axis whose input also reads zero decays a second time in the same step. For
    /// example, x = 1 with deltaTime 0.02 and rate 5 gives t = 0.1, so x becomes 0.9 after one
    /// pass.
    /// </summary>
    private void CalculateDirectionDecay()
    {
        if (GetComponent<BaseAI>() != null)
            return;

        if (!allowInput)
        {
            moveDir.z = Mathf.Lerp(moveDir.z, 0f, Time.deltaTime * inputDecayRate);
            moveDir.x = Mathf.Lerp(moveDir.x, 0f, Time.deltaTime * inputDecayRate);
        }
        if (playerInput.MovementX == 0)
            moveDir.x = Mathf.Lerp(moveDir.x, 0f, Time.deltaTime * inputDecayRate);
        if (playerInput.MovementZ == 0)
            moveDir.z = Mathf.Lerp(moveDir.z, 0f, Time.deltaTime * inputDecayRate);
    }

    /// <summary>
    /// Order matters: Move writes input into moveDir and updates poses and velocity, then decay
    /// eases released axes. Weapons then receive the attack input, and the rounded moveDir is
    /// pushed to animation and physics again. Depleted health stops all of this, including weapon
    /// updates.
    /// </summary>
    private void FixedUpdate()
    {
        if (!initialized)
            return;
        if (playerHealth.Depleted)
            return;

        Move();
        CalculateDirectionDecay();

        playerWeapon.UpdateWeapons(playerInput.attack);

        // Rounds to two decimals: 0.4567 becomes round(45.67)/100 = 0.46, and a decayed 0.004
        // becomes exactly 0.
        moveDir.x = (Mathf.Round(moveDir.x * 100))/100;
        moveDir.z = (Mathf.Round(moveDir.z * 100))/100;

        if (!isParried)
        {
            playerAnim.UpdateAnimationPoses(moveDir);
            playerPhysics.UpdateVelocity(moveDir);
        }
    }

    /// <summary>
    /// LateUpdate runs after the Animator has written the frame's pose. Copying the reference
    /// transform's local position and rotation therefore overrides the animated hand. Which hand is
    /// pinned follows the animator's isMirrored bool.
    /// </summary>
    private void LateUpdate()
    {
        if (!initialized)
            return;
        if (!gameObject.activeInHierarchy)
            return;

        if (playerAnim.animator.GetBool("isMirrored"))
        {
            handRight.localPosition = handRightRef.localPosition;
            handRight.localRotation = handRightRef.localRotation;
        }
        else
        {
            handLeft.localPosition = handLeftRef.localPosition;
            handLeft.localRotation = handLeftRef.localRotation;
        }
    }

    /// <summary>
    /// Shared interruption used by Stagger, Deflected and GuardBroken. It clears the parry, blocks
    /// animation and velocity updates, and attaches poise regeneration to the animation's end. It
    /// then drops hyperarmor and guard and stops the active weapon's logic, block and parry. The
    /// logic comes from GetActiveWeaponRoot, while blocking and parrying come from GetActiveWeapon,
    /// and only a null GetActiveWeapon skips the weapon part.
    /// </summary>
    private void OnStagger()
    {
        if (playerHealth.Depleted)
            return;

        isParried = false;
        playerAnim.DisableAnimation();
        playerPhysics.canUpdateVelocity = false;
        playerAnim.OnFinishAnimation += playerPoise.AllowRegen;
        playerPoise.DisableHyperarmor();
        playerHealth.DisableGuard();

        if (playerWeapon.GetActiveWeapon() != null)
        {
            WeaponLogic weaponLogic = playerWeapon.GetActiveWeaponRoot().Get<WeaponLogic>();
            if (weaponLogic != null)
            {
                weaponLogic.ForceStop();
            }

            WeaponBlocking weaponBlocking = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            if (weaponBlocking != null)
            {
                weaponBlocking.Stop();
            }

            WeaponParrying weaponParrying = playerWeapon.GetActiveWeapon().Get<WeaponParrying>();
            if (weaponParrying != null)
            {
                weaponParrying.Stop();
            }
        }
    }

    /// <summary>
    /// A gesture plays only from the Neutral state, with boost available, blending allowed, no
    /// sustained boost and no shield block. The start and finish handlers hide and restore the
    /// weapons around the gesture animation.
    /// </summary>
    private void OnGesture()
    {
        if (!allowInput)
            return;
        if (movementState != MovementState.Neutral)
            return;
        if (!playerBoost.CanBoost)
            return;
        if (!playerAnim.canBlendAnimations)
            return;
        if (playerPhysics.boosting)
            return;
        if (playerWeapon.isAnyShieldBlocking)
            return;

        playerAnim.OnStartAnimation += OnGestureStarted;
        playerAnim.OnFinishAnimation += OnGestureFinished;
        playerAnim.PlayAnimation(gesture.animationName);
    }

    /// <summary>
    /// Holding blocks boost regeneration and adds Time.deltaTime on each call. With boostHoldTimer
    /// 0.3 and deltaTime 0.02, the sixteenth call reaches 0.32 and starts the sustained boost. Once
    /// boosting, later calls return before touching the timer.
    /// </summary>
    private void OnHoldA()
    {
        if (!allowInput)
            return;
        if (!playerBoost.CanBoost)
            return;
        if (!playerAnim.canBlendAnimations)
            return;
        if (playerPhysics.boosting)
            return;

        if (playerBoost.canRegen)
            playerBoost.canRegen = false;
        boostTimer += Time.deltaTime;

        if (boostTimer > boostHoldTimer)
            ActivateBoost();
    }

    /// <summary>
    /// A release before boostHoldTimer counts as a tap. If moveDir is longer than 0.25 it
    /// quick-boosts that way; otherwise it jumps, so moveDir (0.2,0,0.1), about 0.22 long, jumps.
    /// The three early returns leave the method entirely, so on those paths boostTimer keeps its
    /// value and DeactivateBoost is not called.
    /// </summary>
    private void OnReleaseA()
    {
        if (boostTimer < boostHoldTimer)
        {
            if (isParried)
                return;
            if (!allowInput)
                return;
            if (!playerBoost.CanBoost)
                return;

            audioSource.PlayOneShot(sfxBoostQuick);

            if (moveDir.magnitude > 0.25f)
            {
                boosterParticle.FlareBoosters();
                playerPhysics.QuickBoostInDirection(moveDir, true, true);
                playerAnim.QuickBoostInDirection(moveDir);

                if (GlobalTutorialHandler.Instance != null)
                    GlobalTutorialHandler.Instance.OnPlayerDodge();
            }
            else
            {
                boosterParticle.FlareBoosters();
                playerPhysics.JumpBoost(true);
                playerAnim.PlayJump();

                if (GlobalTutorialHandler.Instance != null)
                    GlobalTutorialHandler.Instance.OnPlayerJump();
            }

            // Either tap move stops any weapon action in progress.
            playerWeapon.ForceStopWeapons();
        }

        boostTimer = 0;
        DeactivateBoost();
    }

    /// <summary>
    /// Only a value at or below zero matters here. playerAnim.isDead is set after KnockbackDeath so
    /// the death throw runs once, and the 5000 passed in becomes a force of 50000.
    /// </summary>
    private void OnHealthChanged(float value, Vector3 damageDirection)
    {
        if (value <= 0)
        {
            if (playerAnim.isDead)
                return;

            KnockbackDeath(damageDirection, 5000f);
            playerAnim.isDead = true;
        }
    }

    /// <summary>
    /// Compares with the previous percent so the sounds fire only on the transition. A reading of
    /// 0.8 followed by 1 plays the full sound, a further 1 plays nothing, and 0.1 followed by 0
    /// plays the empty sound.
    /// </summary>
    private void OnBoostChanged(float value)
    {
        float percent = playerBoost.CurrentPercent;
        if (lastBoost != 1 && percent == 1)
            audioSource.PlayOneShot(sfxBoostFull);
        else if (lastBoost != 0 && percent == 0)
            audioSource.PlayOneShot(sfxBoostEmpty);
        lastBoost = percent;
    }

    /// <summary>
    /// Shared pattern of the SpecialQuickboost handlers: refuse while parried or without input,
    /// drop invincibility, stop weapons and end any sustained boost, which starts the cooldown.
    /// Unlike OnReleaseA, they don't check CanBoost, and they pass false for the
    /// QuickBoostInDirection or JumpBoost flags. This one uses the same 0.25 length threshold to
    /// choose between a directional boost and a jump.
    /// </summary>
    public void SpecialQuickboost_Directional(WeaponBooster.BoosterLocation location)
    {
        if (isParried)
            return;
        if (!allowInput)
            return;

        playerHealth.DisableInvincible();
        playerWeapon.ForceStopWeapons();
        DeactivateBoost();

        if (moveDir.magnitude > 0.25f)
        {
            boosterParticle.FlareBackParticles();
            playerPhysics.QuickBoostInDirection(moveDir, false, false);
            playerAnim.QuickBoostInDirection(moveDir);

            if (GlobalTutorialHandler.Instance != null)
                GlobalTutorialHandler.Instance.OnPlayerDodge();
        }
        else
        {
            boosterParticle.FlareBackParticles();
            playerPhysics.JumpBoost(false);
            playerAnim.PlayJump();

            if (GlobalTutorialHandler.Instance != null)
                GlobalTutorialHandler.Instance.OnPlayerJump();
        }
    }

    /// <summary>
    /// Same boost as SpecialQuickboost_Forward but plays no boost animation. It also logs the
    /// facing and draws it as a 100-unit debug line.
    /// </summary>
    public void SpecialQuickboost_Forward_SkipAnimation(WeaponBooster.BoosterLocation location)
    {
        if (isParried)
            return;
        if (!allowInput)
            return;

        Vector3 forwardDir = transform.forward;
        Debug.Log("Charge forward: " + transform.forward);
        Debug.DrawLine(transform.position, transform.position + (forwardDir * 100f));
        Debug.Break();

        playerHealth.DisableInvincible();
        playerWeapon.ForceStopWeapons();
        DeactivateBoost();

        boosterParticle.FlareBackParticles();
        playerPhysics.QuickBoostInDirection(forwardDir, false, false);
    }

    public void SpecialQuickboost_Forward(WeaponBooster.BoosterLocation location)
    {
        if (isParried)
            return;
        if (!allowInput)
            return;

        playerHealth.DisableInvincible();
        playerWeapon.ForceStopWeapons();
        DeactivateBoost();

        boosterParticle.FlareBackParticles();
        playerPhysics.QuickBoostInDirection(transform.forward, false, false);
        playerAnim.QuickBoostInDirection(transform.forward);
    }

    public void SpecialQuickboost_Back(WeaponBooster.BoosterLocation location)
    {
        if (isParried)
            return;
        if (!allowInput)
            return;

        playerHealth.DisableInvincible();
        playerWeapon.ForceStopWeapons();
        DeactivateBoost();

        boosterParticle.FlareBackParticles();
        playerPhysics.QuickBoostInDirection(-transform.forward, false, false);
        playerAnim.QuickBoostInDirection(-transform.forward);
    }

    /// <summary>
    /// Vertical variant: it jumps instead of boosting along a direction.
    /// </summary>
    public void SpecialQuickboost_Up(WeaponBooster.BoosterLocation location)
    {
        if (isParried)
            return;
        if (!allowInput)
            return;

        playerHealth.DisableInvincible();
        playerWeapon.ForceStopWeapons();
        DeactivateBoost();

        boosterParticle.FlareBackParticles();
        playerPhysics.JumpBoost(false);
        playerAnim.PlayJump();
    }

    /// <summary>
    /// Passes -1f as JumpBoost's second argument, the only call in this class that does.
    /// </summary>
    public void SpecialQuickboost_Down(WeaponBooster.BoosterLocation location)
    {
        if (isParried)
            return;
        if (!allowInput)
            return;

        playerHealth.DisableInvincible();
        playerWeapon.ForceStopWeapons();
        DeactivateBoost();

        boosterParticle.FlareBackParticles();
        playerPhysics.JumpBoost(false, -1f);
        playerAnim.PlayJump();
    }

    /// <summary>
    /// Boosts along the character's left without any lock-target adjustment, and plays the jump
    /// animation rather than a directional one; SpecialQuickboost_Right mirrors this.
    /// </summary>
    public void SpecialQuickboost_Left(WeaponBooster.BoosterLocation location)
    {
        if (isParried)
            return;
        if (!allowInput)
            return;

        playerHealth.DisableInvincible();
        playerWeapon.ForceStopWeapons();
        DeactivateBoost();

        boosterParticle.FlareBackParticles();
        playerPhysics.QuickBoostInDirection(-transform.right, false, false);
        playerAnim.PlayJump();
    }

    public void SpecialQuickboost_Right(WeaponBooster.BoosterLocation location)
    {
        if (isParried)
            return;
        if (!allowInput)
            return;

        playerHealth.DisableInvincible();
        playerWeapon.ForceStopWeapons();
        DeactivateBoost();

        boosterParticle.FlareBackParticles();
        playerPhysics.QuickBoostInDirection(transform.right, false, false);
        playerAnim.PlayJump();
    }

    /// <summary>
    /// The hit and block particle systems live on BoosterParticle; these wrappers only start them.
    /// </summary>
    public void PlayFXHit()
    {
        boosterParticle.fxHit.Play();
    }

    public void PlayFXHitHeavy()
    {
        boosterParticle.fxHitHeavy.Play();
    }

    public void PlayFXHitBreak()
    {
        boosterParticle.fxHitBreak.Play();
    }

    public void PlayFXBlock()
    {
        boosterParticle.fxBlock.Play();
    }

    public void PlayFXBlockBreak()
    {
        boosterParticle.fxBlockBreak.Play();
    }

    public void PlayFXBlockPerfect()
    {
        boosterParticle.fxBlockPerfect.Play();
    }

    public Transform GetLockTarget()
    {
        return lockTarget;
    }

    public void SetMovementState_Neutral()
    {
        movementState = MovementState.Neutral;
    }

    /// <summary>
    /// Entering Firing or Blocking restarts the boost cooldown; Neutral and Damaged do not.
    /// </summary>
    public void SetMovementState_Firing()
    {
        playerBoost.StartCooldown();
        movementState = MovementState.Firing;
    }

    public void SetMovementState_Blocking()
    {
        playerBoost.StartCooldown();
        movementState = MovementState.Blocking;
    }

    public void SetMovementState_Damaged()
    {
        movementState = MovementState.Damaged;
    }

    /// <summary>
    /// Each hand's weapon stays active unless the gesture asks to hide it, and the hands take the
    /// gesture pose.
    /// </summary>
    private void OnGestureStarted()
    {
        playerWeapon.weaponLeft.ToggleWeaponActive(!(gesture.hideLeftWeapon));
        playerWeapon.weaponRight.ToggleWeaponActive(!(gesture.hideRightWeapon));

        playerAnim.SetHandsToGesture(gesture);
        Debug.Log("OnGestureStarted: " + gesture.displayName);
        Debug.Log("HideLeft: " + gesture.hideLeftWeapon);
        Debug.Log("HideRight: " + gesture.hideRightWeapon);
    }

    /// <summary>
    /// Re-activates both weapons regardless of which were hidden, then returns the hands to the
    /// default pose.
    /// </summary>
    private void OnGestureFinished()
    {
        playerWeapon.weaponLeft.ToggleWeaponActive(true);
        playerWeapon.weaponRight.ToggleWeaponActive(true);

        playerAnim.ForceHandsToDefault();
        Debug.Log("OnGestureFinished");
    }
}
