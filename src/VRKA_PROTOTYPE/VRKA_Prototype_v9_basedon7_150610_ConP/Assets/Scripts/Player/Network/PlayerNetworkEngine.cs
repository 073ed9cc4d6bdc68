/*
 * Routes combat hits between players. The attacker's engine gets a connect call with the target
 * GameObject. If the target is alive, the attacker's hit counter shows the damage reduced by
 * deflection. The call then goes to the target's engine, whose Received method applies health and
 * poise damage to the target's own components. Ring-outs take the same attacker-to-target path and
 * kill the target. Initialize must run before any of this, because every handler reads the cached
 * components.
 */
using UnityEngine;

public class PlayerNetworkEngine : MonoBehaviour
{
    [HideInInspector]
    public PlayerNetwork playerNetwork;

    [HideInInspector]
    public PlayerAnimation playerAnimation;

    [HideInInspector]
    public PlayerMovement playerMovement;

    [HideInInspector]
    public PlayerHealth playerHealth;

    [HideInInspector]
    public PlayerPoise playerPoise;

    [HideInInspector]
    public PlayerWeapon playerWeapon;

    /// <summary>
    /// Caches the components on this object; PlayerNetwork calls this at Start.
    /// </summary>
    public void Initialize()
    {
        playerNetwork = GetComponent<PlayerNetwork>();
        playerAnimation = GetComponent<PlayerAnimation>();
        playerMovement = GetComponent<PlayerMovement>();
        playerHealth = GetComponent<PlayerHealth>();
        playerPoise = GetComponent<PlayerPoise>();
        playerWeapon = GetComponent<PlayerWeapon>();
    }

    public void OnRingOut(GameObject targetObject)
    {
        var net = targetObject.GetComponent<PlayerNetwork>();
        // A target without PlayerNetwork, such as scenery, is ignored.
        if (net == null) { return; }
        net.Engine.OnRingedOut(playerNetwork.playerNumber, net.playerNumber);
    }

    public void OnMeleeAttackConnect(GameObject targetObject, float targetDeflection, float damageTaken, float poiseDamageTaken, WeaponDamage.Damage damageData, bool mirrored)
    {
        var net = targetObject.GetComponent<PlayerNetwork>();
        if (net == null) { return; }

        UIGameHitCount uigame = GetComponentInChildren<UIGameHitCount>();
        if (uigame != null && net.GetComponent<PlayerHealth>().Alive)
        {
            // Display only: damage 20 with deflection 0.25 shows 15, while the full damageTaken is
            // still passed to the target.
            uigame.ShowDamage(damageTaken * (1.0f - targetDeflection), 1);
        }

        // A protected method can be called on another instance of the same class, which lets the
        // attacker trigger the target's handler directly.
        net.Engine.OnMeleeAttackReceived(playerNetwork.playerNumber, net.playerNumber, damageTaken, poiseDamageTaken, damageData, mirrored);
    }

    protected void OnMeleeAttackReceived(int originId, int targetId, float damageTaken, float poiseDamageTaken, WeaponDamage.Damage damageData, bool mirrored)
    {
        float knockback = damageData.knockback;
        // The attacker's object is looked up from its player number.
        GameObject origin = GameMain.Players.GetPlayer(originId).gameObject;
        // The unit vector points from the attacker to this target.
        Vector3 direction = (gameObject.transform.position - origin.transform.position);
        direction.Normalize();

        // if directional knockback is active, offset with it
        if (damageData.kockbackIsDirectional)
        {
            // The offset is added to the unit direction and the sum is renormalized; for example
            // (1,0,0) plus (0,1,0) becomes about (0.707,0.707,0). Mirroring flips x only after
            // that step.
            Vector3 dir = direction;
            dir.x += damageData.knockbackDirection.x;
            dir.y += damageData.knockbackDirection.y;
            dir.z += damageData.knockbackDirection.z;
            dir.Normalize();

            direction = dir;

            if (mirrored)
            {
                direction.x = -direction.x;
            }
        }

        // Health receives the direction; poise also gets the origin and knockback, which drive its
        // stagger and knockback reactions.
        playerHealth.ApplyDamage(damageTaken, direction);
        playerPoise.ApplyDamage(origin, poiseDamageTaken, knockback, direction);

        if(playerWeapon.GetActiveWeapon() != null)
        {
            var blocking = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();
            if (blocking != null)
            {
                // A normal block, as opposed to a power guard, adds a push using the reversed
                // direction, which points from this target back toward the attacker.
                if (blocking.isBlocking && !blocking.isPowerGuarding)
                {
                    playerMovement.PushBack(origin, -direction, knockback);
                }
            }
        }
    }

    /// <summary>
    /// Both ids go unused; a ring-out always kills through playerHealth.
    /// </summary>
    protected void OnRingedOut(int originId, int targetId)
    {
        playerHealth.KillViaRingout();
    }

    /// <summary>
    /// Unlike melee, the caller supplies knockback and direction instead of having them computed
    /// from positions, and originObject is not read.
    /// </summary>
    public void OnRangeAttackConnect(GameObject originObject, GameObject targetObject, float targetDeflection, float damageTaken, float poiseDamageTaken, float knockback, Vector3 direction)
    {
        var net = targetObject.GetComponent<PlayerNetwork>();
        if (net == null) { return; }

        UIGameHitCount uigame = GetComponentInChildren<UIGameHitCount>();
        if (uigame != null && net.GetComponent<PlayerHealth>().Alive)
        {
            uigame.ShowDamage(damageTaken * (1.0f - targetDeflection), 1);
        }

        net.Engine.OnRangeAttackReceived(playerNetwork.playerNumber, net.playerNumber, damageTaken, poiseDamageTaken, knockback, direction);
    }

    protected void OnRangeAttackReceived(int originId, int targetId, float damageTaken, float poiseDamageTaken, float knockback, Vector3 direction)
    {
        GameObject origin = GameMain.Players.GetPlayer(originId).gameObject;

        // Health damage here carries no direction, whereas the melee path passes one.
        playerHealth.ApplyDamage(damageTaken);
        playerPoise.ApplyDamage(origin, poiseDamageTaken, knockback, direction);
    }
}
