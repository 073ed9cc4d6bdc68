/*
 * Bash attack bound to the special attack. When the player animation can blend and no cooldown is
 * running, it sets collider damage, mirrors the weapon, plays the wind-up sound and the next combo
 * animation, then starts a cooldown. Animation events switch the collider on and off and check for
 * a hit. A connection reported by WeaponCollider lets a later "OnCheckHit" event lift the player's
 * animation restriction. The combo index advances with each bash and returns to zero after
 * attackResetTime seconds without one.
 */
using UnityEngine;
using System.Collections;

public class WeaponBashing : WeaponComponent {

    public const string OnEnableCollider = "OnEnableCollider";
    public const string OnDisableCollider = "OnDisableCollider";

    // Bash Attributes
    [Header("Bash")]
    public float cooldown = 1.0f;
    /// <summary>
    /// Seconds without a new bash after which the combo restarts from the first animation.
    /// </summary>
    public float attackResetTime;

    private bool isOnCooldown;
    private bool hasHit;
    private float cooldownTimer;
    protected int attackIndex;
    protected float resetTimer;

    [Header("User Interface")]
    public Color colorDefault = Color.white;
    public Color colorCooldown = Color.yellow;

    private AudioSource audioSource;
    public AudioClip windUpSFX;
    public AudioClip hitSFX;

    // Component references
    private PlayerAnimation playerAnimation;
    private WeaponLogic weaponLogic;
    private WeaponDamage weaponDamage;

    private WeaponUIGauge uiGauge;

    #region METHODS

    #region "Initialization"

    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);

        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);
        weaponLogic = Get<WeaponLogic>();
        weaponDamage = Get<WeaponDamage>();
        audioSource = Get<AudioSource>();

        // Needs WeaponAnimation, WeaponControl and WeaponCollider on the weapon and
        // PlayerAnimation on the player root; only the collider is checked for null here.
        Get<WeaponAnimation>().onAnimationEvent += OnAnimationEvent;

        var weaponCollider = Get<WeaponCollider>();
        if (weaponCollider != null) {
            weaponCollider.onAttackConnect += OnAttackConnect;
        }
        
        var weaponUI = Get<WeaponUI>();
        if (weaponUI != null) {
            uiGauge = weaponUI.GetElement<WeaponUIGauge>();
        }

        BindControls();
    }
    public void BindControls() {
        Get<WeaponControl>().onSpecialAttack += Trigger;
    }

    #endregion

    #region TRIGGERS

    void Trigger() {
        if (CanFire()) { 

            // flip the spin, flip the spin
            TriggerUi();
            SetDamage();
            weaponLogic.ToggleMirroring();
            // The hit flag is reset for each swing and copied to WeaponLogicMelee when present, so
            // both see the same state.
            hasHit = false;
            if (GetComponent<WeaponLogicMelee>() != null) {
                GetComponent<WeaponLogicMelee>().hasHit = hasHit;
            }

            // SFX
            audioSource.PlayOneShot(windUpSFX);

            // animation
            playerAnimation.PlayAnimation(weaponDamage.neutralAttack.attackAnims[attackIndex]);

            IncrementAttackIndex();
            StartCoroutine(Cooldown());
        } else {
            TriggerUiError();
        }
    }
    void SetDamage() {
        // select the weapon's neutral attack and modifiers
        var weaponCollider = Get<WeaponCollider>();
        weaponCollider.SetDamage(weaponDamage.neutralAttack);
    }

    #endregion
    #region BOOLEANS

    // Checks if we can fire this weapon
    bool CanFire() {
        // Both conditions must pass: the player animation can blend and no cooldown is running.
        if (!playerAnimation.canBlendAnimations) {
            return false;
        }
        if (isOnCooldown) {
            return false;
        }
        return true;
    }

    #endregion // BOOLEANS

    #region COROUTINES

    protected virtual IEnumerator Cooldown() {
        float progress = 0;
        isOnCooldown = true;

        cooldownTimer = 0;
        // The loop runs until the elapsed time reaches cooldown; a cooldown of 0 divides to
        // infinity and ends after one frame.
        while (progress < 1.0f) {
            yield return new WaitForEndOfFrame();
            cooldownTimer += Time.deltaTime;
            progress = cooldownTimer / cooldown;
        }

        isOnCooldown = false;
    }

    #endregion

    #region EVENTS

    public void OnAnimationEvent(string eventName) {
        if (eventName == OnEnableCollider) {
            Get<WeaponCollider>().EnableCollider();
        }
        if (eventName == OnDisableCollider) {
            Get<WeaponCollider>().DisableCollider();
        }

        // This event name is a literal rather than a constant like the collider events.
        if (eventName == "OnCheckHit") {
            OnHit();
        }
    }
    private void OnAttackConnect(float healthDamage, float stabDamage, float knockback) {
        audioSource.PlayOneShot(hitSFX);
        // Recorded so that the "OnCheckHit" event of the same swing can act on it.
        hasHit = true;
        if (GetComponent<WeaponLogicMelee>() != null) {
            GetComponent<WeaponLogicMelee>().hasHit = hasHit;
        }
    }
    public void OnHit() {
        if (hasHit) {
            // Acts only when the current swing connected.
            playerAnimation.OverrideAnimationRestriction();
        }
    }

    #endregion

    #region ATTACK METHODS

    /// <summary>
    /// With attackAnimCount 4 the index runs 0, 1, 2, 3, then wraps to 1, so entry 0 is played only
    /// as an opener. With a count of 2 or less it wraps to 0, giving 0, 1, 0, 1.
    /// </summary>
    void IncrementAttackIndex() {
        resetTimer = 0;
        attackIndex++;
        if (attackIndex >= weaponDamage.neutralAttack.attackAnimCount) {
            if (weaponDamage.neutralAttack.attackAnimCount > 2) {
                attackIndex = 1;
            } else {
                attackIndex = 0;
            }
        }
    }

    #endregion

    #endregion // METHODS

    #region BEHAVIOUR

    void Update() {
        // resetTimer is zeroed in IncrementAttackIndex, so this measures time since the last bash.
        // Nothing is timed while the index is already 0.
        if (attackIndex > 0) {
            resetTimer += Time.deltaTime;
            if (resetTimer >= attackResetTime) {
                attackIndex = 0;
            }
        }
    }

    #endregion // BEHAVIOUR
}
