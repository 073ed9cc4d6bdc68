/*
 * Sends every directional attack input to the booster's Fire after checking animation blending and
 * ammo, and forwards melee animation events to WeaponBooster.
 */
using UnityEngine;

public class WeaponLogicBooster : WeaponLogicMelee
{
    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        BindControls();
    }

    public override void BindControls()
    {
        // All five inputs share one handler, so the booster's own boosterType decides the
        // movement, not the input direction.
        Get<WeaponControl>().onNeutralAttack += Trigger;
        Get<WeaponControl>().onForwardAttack += Trigger;
        Get<WeaponControl>().onRightAttack += Trigger;
        Get<WeaponControl>().onLeftAttack += Trigger;
        Get<WeaponControl>().onBackAttack += Trigger;
    }

    protected virtual void Trigger()
    {
        if (CanTrigger())
        {
            TriggerUi();
            // Cleared before each fire, so the collider's parry check treats this as a fresh
            // attack.
            hasHit = false;
            Get<WeaponBooster>().Fire();
        }
        else
        {
            TriggerUiError();
        }
    }

    public override bool CanTrigger()
    {
        if (!playerAnimation.canBlendAnimations)
        {
            return false;
        }
        if (Get<WeaponAmmunition>().Empty)
        {
            return false;
        }
        return true;
    }

    public override void OnAnimationEvent(string eventName)
    {
        // Each event name is tested on its own. The collider events toggle the thrust hitbox, and
        // the quickboost event moves the player.
        if (eventName == OnEnableCollider)
        {
            Get<WeaponBooster>().EnableWeaponCollider();
        }
        if (eventName == WeaponBooster.OnQuickboostFireEvent)
        {
            Get<WeaponBooster>().QuickboostForward();
        }
        if (eventName == OnDisableCollider)
        {
            Get<WeaponBooster>().DisableWeaponCollider();
        }
        if (eventName == OnCheckHit)
        {
            OnHit();
        }
    }
}
