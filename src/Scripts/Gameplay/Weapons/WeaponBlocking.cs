/*
 * Shield behaviour. Holding the attack plays the raise animation; when the player animation
 * reports it has finished, the block turns on if the trigger is still held, otherwise the shield
 * is lowered straight away. A power guard window of powerGuardFrames, counted at 30 per second, is
 * also opened if frames are set. Releasing the trigger, or death, ends the block. A shield in one
 * hand cannot be raised while a shield in the other hand is blocking, and lowering the block also
 * ends power guard.
 */
using UnityEngine;

public class WeaponBlocking : WeaponComponent {

    // Components
    PlayerAnimation playerAnimation;
    PlayerMovement playerMovement;
    PlayerWeapon playerWeapon;

    [Header("Shield Values")]
    [Range(-1, 1)] public float damageReduction;
    [Range(-1, 1)] public float stabilityReduction = 1.0f;

    // Power Guard
    [Header("Power Guard")]
    public float powerGuardFrames;

    float powerGuardTimer;

    [Header("Animation")]
    public string animTriggerStart;
    public string animTriggerEnd;

    bool initialized;

    bool _isBlocking;
    bool _isPowerGuarding;
    /// <summary>
    /// Setting this false also clears power guard, through the backing field, so the colour reset
    /// in isPowerGuarding's setter is not run on this path.
    /// </summary>
    public bool isBlocking {
        get { return _isBlocking; }
        private set {
            _isBlocking = value;
            if (!_isBlocking) {
                _isPowerGuarding = false;
            }
        }
    }
    public bool isPowerGuarding {
        get { return _isPowerGuarding; }
        // Ending power guard stops the weapon's hit colour and resets its flash; this requires a
        // WeaponColor on the weapon.
        private set {
            _isPowerGuarding = value;
            if (!_isPowerGuarding) {
                Get<WeaponColor>().StopHit();
                Get<WeaponColor>().ResetFlash();
            }
        }
    }

    // Power Guard duration in seconds
    public float powerGuardDuration {
        // Converts frames at 30 per second, so 6 frames gives 0.2 seconds.
        get { return powerGuardFrames * (1.0f / 30.0f); }
    }

    #region METHODS

    #region "Initialization"

    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);

        // Grab components
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);
        playerWeapon    = Utility.GetComponent<PlayerWeapon>(playerRoot);
        playerMovement  = Utility.GetComponent<PlayerMovement>(playerRoot);

        BindControls();

        // Lets Update skip frames before the player components have been fetched.
        initialized = true;
    }

    #endregion // INITIALIZATION

    #region SHIELD METHODS

    public void Stop() {
        TriggerEnd();
    }
    public void Cancel() {
        if (isBlocking) {
            isBlocking = false;
        }
    }
    public void Break() {
        isBlocking = false;
    }

    #endregion // SHIELD METHODS

    #region TRIGGERS

    void BindControls() {
        Get<WeaponControl>().onHoldAttack += TriggerStart;
        Get<WeaponControl>().onReleaseAttack += TriggerEnd;
    }

    void TriggerStart() {
        if (playerWeapon.IsBlockingWithAnotherShield(this)) {
            Utility.DebugWithStackTrace(gameObject.name + " Cannot block. Other hand is blocking.");
            return;
        }
        if (CanBlock()) {
            Get<WeaponLogic>().ToggleMirroring();
            Get<WeaponLogic>().isIdle = false;

            // OnShieldUp decides the block's outcome once the raise animation finishes.
            playerAnimation.OnFinishAnimation += OnShieldUp;
            playerAnimation.PlayAnimation(animTriggerStart);
        }
    }
    void TriggerEnd() {
        // The lowering animation plays only if the shield was up, but movement is set to neutral
        // and the logic to idle in every case.
        if (isBlocking) {
            playerAnimation.PlayAnimation(animTriggerEnd);
        }

        isBlocking = false;
        playerMovement.SetMovementState_Neutral();

        Get<WeaponLogic>().isIdle = true;
    }

    #endregion

    #region BOOLEANS

    // Checks if we can block with this weapon
    bool CanBlock() {
        // Only the first other hand that holds a shield is checked: if the left hand qualifies,
        // its state decides and the right hand is not examined. For example, a right-hand shield
        // returns false while a left-hand shield is blocking.
        if (playerWeapon.weaponLeft != null && playerWeapon.weaponLeft != baseWeapon && playerWeapon.weaponLeft.GetComponent<WeaponBlocking>()) {
            return !playerWeapon.weaponLeft.GetComponent<WeaponBlocking>().isBlocking;
        }
        if (playerWeapon.weaponRight != null && playerWeapon.weaponRight != baseWeapon && playerWeapon.weaponRight.GetComponent<WeaponBlocking>()) {
            return !playerWeapon.weaponRight.GetComponent<WeaponBlocking>().isBlocking;
        }
        return true; 
    }
    
    void OnShieldUp() {
        isBlocking = true;

        // Trigger still held when the raise finishes: the block stays up.
        if (GetComponent<WeaponLogic>().isTriggerActive) {
            // The power guard window and the Blocking movement state are entered only when
            // powerGuardFrames is positive.
            if (powerGuardFrames > 0) {
                powerGuardTimer = 0;
                isPowerGuarding = true;
                Get<WeaponColor>().Hit(powerGuardDuration);

                playerMovement.SetMovementState_Blocking();
            }
        } else {
            // Trigger released before the raise finished: the shield is lowered at once.
            isBlocking = false;
            playerAnimation.PlayAnimation(animTriggerEnd);
            playerMovement.SetMovementState_Neutral();

            Get<WeaponLogic>().isIdle = true;
        }
    }

    #endregion // BOOLEANS

    #endregion // METHODS

    #region BEHAVIOUR

    void Update() {
        if (!initialized) {
            return;
        }

        if (isPowerGuarding) {
            powerGuardTimer += Time.deltaTime;
            // The timer counts up from zero, set in OnShieldUp, until it reaches
            // powerGuardDuration.
            if (powerGuardTimer >= powerGuardDuration) {
                isPowerGuarding = false;
            }
        }

        // While the player is dead this ends the block again on every frame.
        if (playerAnimation.isDead) {
            TriggerEnd();
        }
    }

    #endregion // BEHAVIOUR
}
