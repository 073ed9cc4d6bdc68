/*
 * Base straight-flying projectile. An Initialize call copies damage, stability damage and
 * knockback, scales them and the object's size by the firer's rangedDamageScale, and sets the
 * launch velocity. Each physics step, FixedUpdate raycasts the distance moved since the last step
 * and passes any hit to the virtual OnHit, which subclasses override. The default OnHit reports
 * damage to a struck player, plays a guard or flinch reaction, spawns a colored impact effect and
 * destroys the projectile.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [Header("Particle Effects")]
    public GameObject damageFX;
    public GameObject trailFX;

    [Header("Colors")]
    public WeaponColor colorizer;

    /// <summary>
    /// Firing player's root; OnHit ignores hits on this object and uses its PlayerNetwork to report
    /// damage.
    /// </summary>
    [HideInInspector] public GameObject playerObject;

    /// <summary>
    /// Serialized, but both Initialize methods overwrite it, so an inspector value only matters if
    /// neither of them runs.
    /// </summary>
    [SerializeField] protected float healthDamage;
    protected float stabilityDamage;
    protected float knockback;

    protected Vector3 previousPos;
    protected Transform lockTarget;

    public float GetHealthDamage { get => healthDamage; }
    public float GetStabilityDamage { get => stabilityDamage; }

    /// <summary>
    /// Same setup as Initialize, but the damage values and force are passed in directly. Values are
    /// scaled before use: with a rangedDamageScale of 1.5, health damage of 10 becomes 15 and the
    /// projectile is drawn at 1.5 times unit size.
    /// </summary>
    public void Initialize_AsBoosterProejctile(WeaponLogic weaponLogic, float healthDamage, float stabDamage, float knockback, float projectileForce)
    {
        lockTarget = weaponLogic.lockTarget;
        playerObject = weaponLogic.playerRoot;
        this.healthDamage = healthDamage;
        this.stabilityDamage = stabDamage;
        this.knockback = knockback;

        float scale = playerObject.GetComponent<PlayerWeapon>().rangedDamageScale;
        this.healthDamage *= scale;
        this.stabilityDamage *= scale;
        this.knockback *= scale;

        transform.localScale = Vector3.one * scale;

        previousPos = transform.position;
        // Velocity is set, not added, along the current forward, so the spawner must orient the
        // projectile before this call.
        GetComponent<Rigidbody>().velocity = transform.forward * projectileForce;
    }

    //Initializes the properties of this projectile
    public virtual void Initialize(WeaponLogic weaponLogic, WeaponProjectile projectile)
    {
        lockTarget = weaponLogic.lockTarget;
        playerObject = weaponLogic.playerRoot;
        this.healthDamage = projectile.healthDamagePerProjectile;
        this.stabilityDamage = projectile.stabilityDamagePerProjectile;
        this.knockback = projectile.knockbackPerProjectile;

        float scale = playerObject.GetComponent<PlayerWeapon>().rangedDamageScale;
        this.healthDamage *= scale;
        this.stabilityDamage *= scale;
        this.knockback *= scale;

        transform.localScale = Vector3.one * scale;

        previousPos = transform.position;
        GetComponent<Rigidbody>().velocity = transform.forward * projectile.projectileForce;
    }

    //Updates collision for a fast moving projectile
    void FixedUpdate()
    {
        // Two-way sweep: forward from the last position, then back from the current one, which
        // catches a collider the first cast started inside.
        Vector3 directionTwo = transform.position - previousPos;
        RaycastHit hit;

        if (Physics.Raycast(previousPos, directionTwo.normalized, out hit, directionTwo.magnitude))
            OnHit(hit);
        else if (Physics.Raycast(transform.position, -directionTwo.normalized, out hit, directionTwo.magnitude))
            OnHit(hit);

        previousPos = transform.position;
    }

    //Default behavior for collisions
    //  eg: Apply damage, apply knockback, create FX
    protected virtual void OnHit(RaycastHit hit)
    {
        // A hit on the firer's own root is ignored, and the projectile keeps flying.
        if (hit.collider.gameObject == playerObject)
            return;

        // Any other hit must be on a damageable player whose firer has a PlayerNetwork; if a check
        // fails, the method returns early and the projectile flies on. Floor hits skip the damage
        // report and go straight to the reaction and the effect.
        if (hit.collider.tag != "Floor")
        {
            PlayerHealth health = hit.collider.gameObject.GetComponent<PlayerHealth>();
            if (health == null)
                return;

            if (!health.CanTakeDamage)
                return;

            PlayerNetwork playerNetwork = playerObject.GetComponent<PlayerNetwork>();
            if (playerNetwork == null)
                return;

            playerNetwork.Engine.OnRangeAttackConnect(playerObject, hit.collider.gameObject, health.deflection, healthDamage, stabilityDamage, knockback, transform.forward);
        }

        // Reaction: a perfect guard or a guard when the active weapon is blocking, otherwise a hit
        // and a shake.
        PlayerWeapon playerWeapon = hit.collider.GetComponent<PlayerWeapon>();
        if (playerWeapon != null)
        {
            WeaponBlocking weaponBlock = playerWeapon.GetActiveWeapon().Get<WeaponBlocking>();

            if (weaponBlock != null)
            {
                if (weaponBlock.isBlocking == true)
                {
                    if (weaponBlock.isPowerGuarding == true)
                        hit.collider.GetComponent<PlayerMovement>().GuardPerfect();
                    else
                        hit.collider.GetComponent<PlayerMovement>().Guard();
                }
                else
                {
                    PlayerLoadout playerLoadout = hit.collider.GetComponent<PlayerLoadout>();
                    PlayerAnimation playerAnimation = hit.collider.GetComponent<PlayerAnimation>();

                    if (playerLoadout != null)
                        playerLoadout.Hit();

                    if (playerAnimation != null)
                        playerAnimation.PlayShake();
                }
            }
            else
            {
                PlayerLoadout playerLoadout = hit.collider.GetComponent<PlayerLoadout>();
                PlayerAnimation playerAnimation = hit.collider.GetComponent<PlayerAnimation>();

                if (playerLoadout != null)
                    playerLoadout.Hit();

                if (playerAnimation != null)
                    playerAnimation.PlayShake();
            }
        }
        else
        {
            PlayerLoadout playerLoadout = hit.collider.GetComponent<PlayerLoadout>();
            PlayerAnimation playerAnimation = hit.collider.GetComponent<PlayerAnimation>();

            if (playerLoadout != null)
                playerLoadout.Hit();

            if (playerAnimation != null)
                playerAnimation.PlayShake();
        }

        // The effect takes this projectile's color scheme when both carry a WeaponColor.
        GameObject particleFX = Instantiate(damageFX, hit.point, Quaternion.identity);

        WeaponColor particleColizer = particleFX.GetComponent<WeaponColor>();
        if (colorizer != null && particleColizer != null)
            particleColizer.Colorize(colorizer.colorScheme);

        // Detached so the trail isn't destroyed along with the projectile.
        if (trailFX != null)
            trailFX.transform.SetParent(null);

        Destroy(gameObject);
    }
}
