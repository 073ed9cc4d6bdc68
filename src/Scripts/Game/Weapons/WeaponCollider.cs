/*
 * Deals melee damage through a trigger collider that is enabled only while an attack is active. On
 * contact with another player who can take damage, it disables itself and resolves a parry, block,
 * guard frame or clean hit against the target's active weapon. Each outcome plays hit lag, effects
 * and reactions. Except after a parry, it then scales health and stability damage by the
 * attacker's loadout, sends them through the network engine and invokes the optional connect
 * callbacks.
 */
using System;
using UnityEngine;

public class WeaponCollider : WeaponComponent
{
    [Header("Particle Effects")]
    public GameObject particleHit;
    public GameObject particleBlock;
    public GameObject particleParry;
    [Header("Colliders")]
    public Collider collider;
    [Header("Animation")]
    public string animBlocked;
    public string animParried;
    /// <summary>
    /// Receives the scaled health damage, the scaled stability damage and the raw knockback after
    /// each connecting attack.
    /// </summary>
    public Action<float, float, float> onAttackConnect;
    public Action<WeaponDamage.Damage> onAttackConnectWithDamage;
    /// <summary>
    /// Set through SetDamage. Its isPowerAttack flag decides guard breaks and the length of the hit
    /// lag.
    /// </summary>
    [HideInInspector]
    public WeaponDamage.Damage damageData;
    /// <summary>
    /// Its hasHit flag must be false for a parry to register.
    /// </summary>
    public WeaponLogicMelee weaponMelee;
    /// <summary>
    /// The wielder's own collider, whose contacts are ignored.
    /// </summary>
    [SerializeField]
    private Collider colliderRoot;
    private PlayerNetwork playerNetwork;
    private PlayerAnimation playerAnimation;
    private PlayerMovement playerMovement;
    private PlayerLoadout playerLoadout;

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        colliderRoot = Utility.GetComponent<Collider>(playerRoot);
        playerNetwork = Utility.GetComponent<PlayerNetwork>(playerRoot);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);
        playerMovement = Utility.GetComponent<PlayerMovement>(playerRoot);
        playerLoadout = Utility.GetComponent<PlayerLoadout>(playerRoot);
    }

    public void SetDamage(WeaponDamage.Damage damage)
    {
        damageData = damage;
    }

    public virtual void EnableCollider()
    {
        collider.enabled = true;
    }

    public virtual void DisableCollider()
    {
        collider.enabled = false;
    }

    protected virtual void OnTriggerEnter(Collider otherCollider)
    {
        // Ignoring user root and trigger colliders
        if (otherCollider == colliderRoot || otherCollider.isTrigger)
        {
            return;
        }

        // We need the player network
        PlayerNetwork otherPlayer = otherCollider.gameObject.GetComponent<PlayerNetwork>();
        if (otherPlayer == null)
        {
            return;
        }

        // We need the player health
        PlayerHealth otherHealth = otherCollider.gameObject.GetComponent<PlayerHealth>();
        // A target that cannot take damage returns before the collider is disabled, so a later
        // contact in the same swing can still land. Any other contact disables it, which gives one
        // hit per activation.
        if (!otherHealth.CanTakeDamage)
        {
            return;
        }

        // Disable our collider as soon as an attack connects
        DisableCollider();

        // Check if the target is currently blocking or parrying
        PlayerWeapon otherWeapon = otherCollider.gameObject.GetComponent<PlayerWeapon>();
        // When the target has no active weapon, all reactions are skipped and damage is applied
        // directly.
        if (otherWeapon.GetActiveWeapon() != null)
        {
            WeaponParrying otherParrying = otherWeapon.GetActiveWeapon().Get<WeaponParrying>();
            if (otherParrying != null && otherParrying.isParrying && !weaponMelee.hasHit)
            {
                // A parry returns before damage is sent: the attacker is deflected and the target
                // takes nothing.
                otherParrying.hasHit = true;

                playerMovement.Deflected(animParried);
                PlayHitLag(3, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                ShowFX(particleParry, otherCollider.transform);

                ShowWarning("PARRIED");
                return;
            }

            WeaponBlocking otherBlocking = otherWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            if (otherBlocking != null && otherBlocking.isBlocking)
            {
                // Power attacks break default blocking
                if (damageData.isPowerAttack && !otherBlocking.isPowerGuarding)
                {
                    // A power attack against a plain block gets the longer 5-frame hit lag and
                    // counts as a successful hit.
                    PlayHitLag(5, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                    Get<WeaponLogic>().OnSuccessfulHit();

                    // Stagger guard-breaking target
                    otherCollider.GetComponent<PlayerMovement>().Guard();
                }
                else
                {
                    // Otherwise the attacker is deflected, and a power guard answers with
                    // GuardPerfect instead of Guard.
                    PlayHitLag(3, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                    playerMovement.Deflected(animBlocked);

                    // Perfect guard free counter
                    if (otherBlocking.isPowerGuarding)
                    {
                        otherCollider.GetComponent<PlayerMovement>().GuardPerfect();
                    }
                    else
                    {
                        otherCollider.GetComponent<PlayerMovement>().Guard();
                    }
                }
                
                ShowWarning("BLOCKED");
                // Blocked attacks still fall through to the damage step below.
                Get<WeaponLogic>().OnBlockedHit(damageData.isPowerAttack);
            }
            else if (otherCollider.GetComponent<PlayerHealth>().isGuardFraming)
            {
                // Guard framing behaves like a block without a target reaction, and only power
                // attacks count as successful hits.
                if (damageData.isPowerAttack)
                {
                    PlayHitLag(5, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                    Get<WeaponLogic>().OnSuccessfulHit();
                }
                else
                {
                    PlayHitLag(3, playerAnimation, otherCollider.GetComponent<PlayerAnimation>());
                    playerMovement.Deflected(animBlocked);
                }

                ShowWarning("BLOCKED");
                Get<WeaponLogic>().OnBlockedHit(damageData.isPowerAttack);
            }
            else
            {
                PlayerLoadout otherLoadout = otherCollider.GetComponent<PlayerLoadout>();
                PlayerAnimation otherAnimation = otherCollider.GetComponent<PlayerAnimation>();
                if (otherLoadout != null)
                {
                    // The loadout and animation may be absent on the target, and each reaction
                    // runs only if its component is present.
                    otherLoadout.Hit();                
                }
                if (otherAnimation != null)
                {
                    otherAnimation.PlayShake();
                }

                if (damageData.isPowerAttack)
                {
                    PlayHitLag(5, playerAnimation, otherAnimation);
                }
                else
                {
                    PlayHitLag(3, playerAnimation, otherAnimation);
                }
                
                ShowFX(particleHit, otherCollider.transform);
                Get<WeaponLogic>().OnSuccessfulHit();
            }
        }

        // Both values are scaled the same way, after every reaction branch except the parry.
        float healthDamage = CalculateDamage(damageData.healthDamage);
        float stabilityDamage = CalculateDamage(damageData.stabilityDamage);
        playerNetwork.Engine.OnMeleeAttackConnect(otherCollider.gameObject, otherHealth.deflection, healthDamage,
            stabilityDamage, damageData, Get<WeaponLogic>().shouldMirrorAnimations);

        if (onAttackConnect != null)
        {
            onAttackConnect(healthDamage, stabilityDamage, damageData.knockback);
        }

        if (onAttackConnectWithDamage != null)
        {
            onAttackConnectWithDamage(damageData);
        }
    }

    private void ShowFX(GameObject fx, Transform tf)
    {
        // The effect spawns at the target, is parented so it follows the target, and faces
        // opposite the target's forward.
        GameObject obj = Instantiate(fx, tf.position, Quaternion.identity);
        obj.transform.parent = tf;
        obj.transform.forward = -tf.forward;
    }

    /// <summary>
    /// Damage stays unchanged when the loadout is overweight. Example: base 10, baseStrength 100
    /// and totalWeight 60 give 10 + 100/100 + 10 × (1 − 0.6) = 15.
    /// </summary>
    private float CalculateDamage(float baseDamage)
    {
        float modifier = baseDamage;
        if (!playerLoadout.overweight)
        {
            modifier += (playerLoadout.baseStrength / 100f);
            modifier += baseDamage * (1.0f - (playerLoadout.totalWeight / playerLoadout.baseStrength));
        }
        return modifier;
    }

    /// <summary>
    /// Converts frames at 30 per second into seconds and applies the same pause to both players: 3
    /// frames is 0.1 s and 5 frames is about 0.167 s. Does nothing if either animation is missing.
    /// </summary>
    private void PlayHitLag(float durationInFrames, PlayerAnimation playerAnimation, PlayerAnimation targetAnimation)
    {
        if (playerAnimation == null || targetAnimation == null)
        {
            return;
        }
    
        playerAnimation.PlayHitLag((1f / 30f) * durationInFrames, false);
        targetAnimation.PlayHitLag((1f / 30f) * durationInFrames, false);
    }
}
