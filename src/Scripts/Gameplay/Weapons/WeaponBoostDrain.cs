/*
 * While enabled, drains the player's boost each frame at drain per second and keeps boost
 * regeneration off; disabling turns regeneration back on. When the boost reaches zero, draining
 * stops and OnBoostDrained fires. CanEnable reports whether the boost is not overloaded.
 */
using UnityEngine;

// hook to PlayerBoost to check for Overload (no charging)
public class WeaponBoostDrain : WeaponComponent {

    public float drain;

    public System.Action OnBoostDrained;

    PlayerBoost playerBoost;
    bool shouldDrain;

    #region "Initialization"

    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);

        playerBoost = Utility.GetComponent<PlayerBoost>(playerRoot);
        // Requires a PlayerBoost on the player root.
        playerBoost.OnValueZero += OnBoostDeplete;
    }

    #endregion

    #region INTERFACE

    public bool CanEnable() {
        return !playerBoost.Overloaded;
    }

    void OnEnable() {
        // The null check covers enable calls made before Initialize has found the PlayerBoost.
        if (playerBoost != null) {
            shouldDrain = true;
            playerBoost.canRegen = false;
        }
    }
    void OnDisable() {
        if (playerBoost != null) {
            shouldDrain = false;
            playerBoost.canRegen = true;
        }
    }

    #endregion

    #region BEHAVIOUR

    void Update() {
        if (playerBoost != null && shouldDrain) {
            // Regeneration is switched off again on every draining frame, not only in OnEnable.
            playerBoost.canRegen = false;
            // Scaled by frame time, so a drain of 20 over a 0.05 second frame removes 1.
            playerBoost.ApplyDrain(drain * Time.deltaTime);
        }
    }

    #endregion

    #region EVENTS

    void OnBoostDeplete() {
        // After depletion, draining stays off until the component is disabled and re-enabled.
        // Regeneration stays blocked until OnDisable.
        shouldDrain = false;
        if (OnBoostDrained != null) {
            OnBoostDrained();
        }
    }

    #endregion
}
