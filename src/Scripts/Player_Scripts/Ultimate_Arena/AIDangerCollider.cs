/*
 * Watches a trigger volume around an AI fighter and chooses a reaction on its BaseAI when a threat
 * enters or stays inside. Each contact is checked for a parry, a weapon hit, a missile or
 * projectile, an explosion or a Hazard tag, and the parry, weapon, missile and projectile checks
 * skip contacts that belong to playerObject. Threat damage goes into running totals that are
 * removed again 0.5 s later, and IsWorthDodging compares those totals with the AI's health and
 * poise. canReact gates every check, and this class only ever clears it.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIDangerCollider : MonoBehaviour
{
    [HideInInspector]
    public BaseAI baseAI;

    private PlayerAnimation aiAnimation;
    private PlayerHealth aiHealth;
    private PlayerPoise aiPoise;

    /// <summary>
    /// Compared with each contact's owner so that the AI ignores its own weapons and shots.
    /// </summary>
    public GameObject playerObject;

    // Damage
    [SerializeField] float totalArmorDamage;
    [SerializeField] float totalStabilityDamage;

    void Start()
    {
        aiAnimation = baseAI.GetComponent<PlayerAnimation>();
        aiHealth = baseAI.GetComponent<PlayerHealth>();
        aiPoise = baseAI.GetComponent<PlayerPoise>();
    }

    /// <summary>
    /// Armor is harmful once its total reaches Current / 10000 × 2500, a quarter of current health:
    /// at 800 health the limit is 200, so a melee hit of 120, doubled to 240, qualifies. Stability
    /// is harmful at the poise threshold, and either one is enough. At 0 health the limit is 0, so
    /// any non-negative total qualifies.
    /// </summary>
    public bool IsWorthDodging()
    {
        bool harmfulArmor = false;
        bool harmfulStability = false;

        if (totalArmorDamage >= aiHealth.Current / 10000f * 2500f)
        {
            harmfulArmor = true;
        }
        if (totalStabilityDamage >= aiPoise.threshold)
        {
            harmfulStability = true;
        }

        if (harmfulStability || harmfulArmor)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Every check below runs, so a collider with several threat components adds damage for each;
    /// the chain at the end picks the reaction in the order parry, weapon hit, projectile,
    /// explosion, hazard.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (!baseAI.canReact)
        {
            return;
        }

        // Identifying Reaction Type
        bool isParry = false;
        bool isHitByCharacter = false;
        bool isHitByProjectile = false;
        bool isHitByExplosion = false;
        bool isHazard = false;

        // Objects
        GameObject colObject = null;

        // Weapon Collider
        PlayerWeapon colPlayerWeapon = col.GetComponent<PlayerWeapon>();
        if (colPlayerWeapon != null)
        {
            // Parry case: the AI is mid-swing with a melee weapon while the touching fighter's
            // active weapon is parrying.
            WeaponLogicMelee actingWeaponMelee = baseAI.GetComponent<PlayerWeapon>().GetActiveWeapon().GetComponent<WeaponLogicMelee>();
            WeaponParrying collidingWeaponParrying = colPlayerWeapon.GetActiveWeapon().Get<WeaponParrying>();
            if (actingWeaponMelee != null && collidingWeaponParrying != null && collidingWeaponParrying.isParrying && actingWeaponMelee.IsSwinging())
            {
                if (col.gameObject == playerObject)
                {
                    return;
                }

                colObject = col.gameObject;
                isParry = true;

                // Fixed 1000 of each; by the health rule, this alone is harmful whenever current
                // health is 4000 or less.
                AddTotalDamage(1000f, 1000f);
            }
        }

        // Weapon Collider
        WeaponCollider colWeaponCollider = col.GetComponent<WeaponCollider>();
        if (colWeaponCollider != null)
        {
            if (colWeaponCollider.playerRoot == playerObject)
            {
                return;
            }

            colObject = col.gameObject;
            isHitByCharacter = true;

            // Melee damage counts double, unlike missile and projectile damage.
            AddTotalDamage(colWeaponCollider.damageData.healthDamage * 2f, colWeaponCollider.damageData.stabilityDamage * 2f);
        }

        // Missile
        Missile colMissile = col.GetComponent<Missile>();
        if (colMissile != null)
        {
            if (colMissile.playerObject == playerObject)
            {
                return;
            }

            colObject = col.gameObject;
            isHitByProjectile = true;

            AddTotalDamage(colMissile.GetMissileProjectileProperties.healthDamagePerProjectile, colMissile.GetMissileProjectileProperties.stabilityDamagePerProjectile);
        }

        // Projectile
        Projectile colProjectile = col.GetComponent<Projectile>();
        if (colProjectile != null)
        {
            if (colProjectile.playerObject == playerObject)
            {
                return;
            }

            colObject = col.gameObject;
            isHitByProjectile = true;

            AddTotalDamage(colProjectile.GetHealthDamage, colProjectile.GetStabilityDamage);
        }

        // Explosion
        SlowExplosion colExplosion = col.GetComponent<SlowExplosion>();
        // Explosions and hazards add no damage of their own.
        if (colExplosion != null)
        {
            colObject = col.gameObject;
            isHitByExplosion = true;
        }

        if (col.gameObject.tag == "Hazard")
        {
            colObject = col.gameObject;
            isHazard = true;
        }

        if (colObject != null)
        {
            // Cleared before reacting, so later Enter and Stay calls return at the top until
            // canReact is set true again elsewhere.
            baseAI.canReact = false;
            // Evaluated after this contact's damage has been added, so the current threat counts.
            baseAI.isInDanger = IsWorthDodging();

            if (isParry)
            {
                baseAI.ReactionDodge();
            }
            else if (isHitByCharacter)
            {
                baseAI.ReactionParry();
            }
            else if (isHitByProjectile)
            {
                // Only the entry path aborts an ongoing parry before blocking; the stay path
                // blocks directly.
                if (baseAI.isParrying)
                {
                    baseAI.AbortParry();
                }

                baseAI.ReactionBlock();
            }
            else if (isHitByExplosion)
            {
                baseAI.ReactionEscape(colObject.transform.position);
            }
            else
            {
                // Only hazards reach this branch, since colObject is set only together with a
                // flag; the target point lies 10 units below this collider.
                baseAI.ReactionEscape(transform.position + Vector3.down * 10.0f);
            }
        }
    }

    /// <summary>
    /// Repeats the classification on each physics step while the contact overlaps, so a threat
    /// already inside when canReact turns true still gets a reaction, and its damage is added again
    /// with its own decay.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if (!baseAI.canReact)
        {
            return;
        }

        // Identifying Reaction Type
        bool isParry = false;
        bool isHitByCharacter = false;
        bool isHitByProjectile = false;
        bool isHitByExplosion = false;
        bool isHazard = false;

        // Objects
        GameObject colObject = null;

        // Weapon Collider
        PlayerWeapon colPlayerWeapon = col.GetComponent<PlayerWeapon>();
        if (colPlayerWeapon != null)
        {
            WeaponLogicMelee actingWeaponMelee = baseAI.GetComponent<PlayerWeapon>().GetActiveWeapon().GetComponent<WeaponLogicMelee>();
            WeaponParrying collidingWeaponParrying = colPlayerWeapon.GetActiveWeapon().Get<WeaponParrying>();

            if (actingWeaponMelee != null && collidingWeaponParrying != null && collidingWeaponParrying.isParrying && actingWeaponMelee.IsSwinging())
            {
                if (col.gameObject == playerObject)
                {
                    return;
                }

                colObject = col.gameObject;
                isParry = true;
                AddTotalDamage(1000f, 1000f);
            }
        }

        // Weapon Collider
        WeaponCollider colWeaponCollider = col.GetComponent<WeaponCollider>();
        if (colWeaponCollider != null)
        {
            if (colWeaponCollider.playerRoot == playerObject)
            {
                return;
            }

            colObject = col.gameObject;
            isHitByCharacter = true;
            AddTotalDamage(colWeaponCollider.damageData.healthDamage * 2f, colWeaponCollider.damageData.stabilityDamage * 2f);
        }

        // Missile
        Missile colMissile = col.GetComponent<Missile>();
        if (colMissile != null)
        {
            if (colMissile.playerObject == playerObject)
            {
                return;
            }

            colObject = col.gameObject;
            isHitByProjectile = true;
            AddTotalDamage(colMissile.GetMissileProjectileProperties.healthDamagePerProjectile, colMissile.GetMissileProjectileProperties.stabilityDamagePerProjectile);
        }

        // Projectile
        Projectile colProjectile = col.GetComponent<Projectile>();
        if (colProjectile != null)
        {
            if (colProjectile.playerObject == playerObject)
            {
                return;
            }

            colObject = col.gameObject;
            isHitByProjectile = true;

            AddTotalDamage(colProjectile.GetHealthDamage, colProjectile.GetStabilityDamage);
        }

        // Explosion
        SlowExplosion colExplosion = col.GetComponent<SlowExplosion>();
        if (colExplosion != null)
        {
            colObject = col.gameObject;
            isHitByExplosion = true;
        }

        if (col.gameObject.tag == "Hazard")
        {
            colObject = col.gameObject;
            isHazard = true;
        }

        if (colObject != null)
        {
            baseAI.canReact = false;
            baseAI.isInDanger = IsWorthDodging();

            if (isParry)
            {
                baseAI.ReactionDodge();
            }
            else if (isHitByCharacter)
            {
                baseAI.ReactionParry();
            }
            else if (isHitByProjectile)
            {
                baseAI.ReactionBlock();
            }
            else if (isHitByExplosion)
            {
                baseAI.ReactionEscape(colObject.transform.position);
            }
            else
            {
                baseAI.ReactionEscape(transform.position + Vector3.down * 10.0f);
            }
        }
    }

    /// <summary>
    /// Removes exactly the added amounts later: hits of 240 at 0 s and 100 at 0.3 s give 340 until
    /// 0.5 s, 100 until 0.8 s, then 0.
    /// </summary>
    private void AddTotalDamage(float armorDamage, float stabilityDamage)
    {
        totalArmorDamage += armorDamage;
        totalStabilityDamage += stabilityDamage;

        StartCoroutine(DecayDamage(armorDamage, stabilityDamage));
    }

    private IEnumerator DecayDamage(float armorDamage, float stabilityDamage)
    {
        yield return new WaitForSeconds(0.5f);

        SubtractTotalDamage(armorDamage, stabilityDamage);
    }

    private void SubtractTotalDamage(float armorDamage, float stabilityDamage)
    {
        totalArmorDamage -= armorDamage;
        totalStabilityDamage -= stabilityDamage;
    }
}
