/*
 * Lets the player refill ammo through a special attack. The trigger mirrors the weapon and plays a
 * reload animation on the player. The weapon animation's "OnReload" and "OnUnload" events then
 * play sound and particle effects and call the base reload or unload. The ammo therefore changes
 * when the animation reaches those events, not when the button is pressed.
 */
using UnityEngine;

public class WeaponAmmunitionReloadable : WeaponAmmunition {

    public const string OnReload = "OnReload";
    public const string OnUnload = "OnUnload";

    protected PlayerAnimation playerAnimation;
    public AnimationClip reloadAnimation;

    private WeaponAnimation weaponAnimation;

    public ParticleSystem reloadFX;
    public ParticleSystem unloadFX;

    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);

        // Requires a WeaponAnimation on this object, a PlayerAnimation on the player root and a
        // WeaponControl on the weapon; a missing one fails here or in BindControls.
        weaponAnimation = Utility.GetComponent<WeaponAnimation>(gameObject);
        playerAnimation = Utility.GetComponent<PlayerAnimation>(playerRoot);
        BindControls();

        // animation
        weaponAnimation.onAnimationEvent += OnAnimationEvent;
    }
    public void BindControls() {
        Get<WeaponControl>().onSpecialAttack += Trigger;
    }

    #region TRIGGERS

    void Trigger() {
        // The reload is refused, with a UI error flash, while the player animation cannot blend or
        // the weapon is already full.
        if (!playerAnimation.canBlendAnimations || ammoLeft == ammoMax) {
            TriggerUiError();
            return;
        }

        // flip the spin, flip the spin
        Get<WeaponLogic>().ToggleMirroring();        
        playerAnimation.PlayAnimation(reloadAnimation.name);
    }
    public void Reload() {
        // The tutorial is notified only when its instance exists.
        if (GlobalTutorialHandler.Instance != null) {
            GlobalTutorialHandler.Instance.OnHandReload();
        }
        
        // Depending on useMaxAmmoOnReload, this adds ammoGain or refills completely.
        ReloadAmmo();
    }
    public void Unload() {
        UnloadAmmo();
    }

    #endregion

    #region EVENTS

    public void OnAnimationEvent(string eventName) {
        // Both names are checked independently. Each matching branch requires a WeaponProjectile
        // on this object, and the reload branch also needs reloadFX to be assigned.
        if (eventName == OnReload) {
            // SFX
            GetComponent<WeaponProjectile>().PlayReloadSFX();
            reloadFX.Play();
            Reload();
        }
        if (eventName == OnUnload) {
            // SFX
            GetComponent<WeaponProjectile>().PlayUnloadSFX();
            Unload();
        }
    }

    #endregion
}
