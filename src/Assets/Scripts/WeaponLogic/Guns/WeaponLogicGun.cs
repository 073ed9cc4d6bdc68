/*
 * Base logic for firearms. The neutral-attack input runs Trigger, which checks CanTrigger and
 * plays the fire animation. Trigger then starts the Cooldown coroutine, which blocks another shot
 * until WeaponProjectile.shotCooldown has passed while the gauge shows its progress. The
 * projectile itself is fired by the OnProjectileFireEvent animation event, not by Trigger. isIdle
 * goes false on trigger and back to true in TriggerRelease, which runs when the fire animation
 * ends or from ForceStop for hold-and-release controls.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(WeaponBase))]
[RequireComponent(typeof(WeaponControl))]
[RequireComponent(typeof(WeaponAmmunition))]
[RequireComponent(typeof(WeaponColor))]

public class WeaponLogicGun : WeaponLogic {
	public string triggerAnim;
	public string triggerAnimEmpty;
	[HideInInspector]
	public bool isOnCooldown;

	/// <summary>
	/// Seconds since the current cooldown began.
	/// </summary>
	protected float cooldownTimer;
	/// <summary>
	/// Kept so StopCooldown can end the running cooldown early.
	/// </summary>
	protected Coroutine cooldownRoutine;
	protected WeaponUIGauge uiGauge;

	[Header("User Interface")]
	public bool updateUIGauge = true;
	public Color colorDefault = Color.white;
	public Color colorCooldown = Color.yellow;

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		WeaponUI weaponUI = Get<WeaponUI>();
		if (weaponUI != null) uiGauge = weaponUI.GetElement<WeaponUIGauge>();
	}

	public override void ForceStop() {
		WeaponControl control = Get<WeaponControl>();
		if (control.controlType == WeaponControl.Type.HoldAndRelease) {
			TriggerRelease();
		}
		isIdle = true;
	}

	#region Controls
	public override void BindControls() {
		Get<WeaponControl>().onNeutralAttack += Trigger;
	}
	#endregion

	#region Normal Fire Trigger
	protected virtual void Trigger() {
		if (CanTrigger()) {
			TriggerUi();
			ToggleMirroring();
			if (!string.IsNullOrEmpty(triggerAnim)) {
				// Subscribing before playing makes the end of this animation set isIdle back to
				// true.
				playerAnimation.OnFinishAnimation += TriggerRelease;
				playerAnimation.PlayAnimation(triggerAnim);	//	Hack
			}
			isIdle = false;
			cooldownRoutine = StartCoroutine(Cooldown());
		} else {
			TriggerUiError();
		}
	}
	#endregion

	#region Normal Fire Release
	protected virtual void TriggerRelease() {
		isIdle = true;
	}
	#endregion

	#region Normal Fire Cooldown
	protected virtual IEnumerator Cooldown() {
		float progress = 0;
		isOnCooldown = true;
		cooldownTimer = 0;

		while (progress < 1) {
			// Each step adds the frame's deltaTime to the timer and updates the gauge, so the loop
			// ends once cooldownTimer reaches shotCooldown. Example: shotCooldown 0.5 with
			// deltaTime 0.02 takes 25 steps.
			yield return new WaitForSeconds(Time.deltaTime);
			cooldownTimer += Time.deltaTime;
			progress = cooldownTimer / Get<WeaponProjectile>().shotCooldown;
			UpdateCooldown(progress);
		} UpdateCooldown(1);
		isOnCooldown = false;
	}

	public virtual void StopCooldown() {
		if (cooldownRoutine != null) StopCoroutine(cooldownRoutine);
		cooldownRoutine = null;
		isOnCooldown = false;
		UpdateCooldown(1);
	}
	#endregion

	#region Animation Event Handler
	public override void OnAnimationEvent(string eventName) {
		base.OnAnimationEvent(eventName);
		if (eventName == "OnProjectileFireEvent") {
			Get<WeaponProjectile>().Fire();
		}
		if (eventName == "OnEmptyFireEvent") {
			Get<WeaponProjectile>().audioSource.PlayOneShot(Get<WeaponProjectile>().sfxEmpty);
		}
	}
	#endregion

	#region User Interface
	public void UpdateCooldown(float progress) {
		if (updateUIGauge && uiGauge != null) {
			// Below 1 the gauge fills in the cooldown color; at 1 only the color changes back, and
			// progress keeps its last value.
			if (progress < 1) {
				uiGauge.SetColor(colorCooldown);
				uiGauge.progress = progress;
			} else {
				uiGauge.SetColor(colorDefault);
			}
		}
	}

	public void OnEmptyFire() {
		ShowWarning("NO AMMO");

		Get<WeaponLogic>().ToggleMirroring();
		Get<WeaponProjectile>().PlayEmptySFX();
		playerAnimation.PlayAnimation(triggerAnimEmpty);
	}

	/// <summary>
	/// The checks run in order. Only the empty-ammo case has side effects (warning, sound and
	/// animation), so a blocked animation or a running cooldown refuses silently.
	/// </summary>
	public override bool CanTrigger() {
		if (!playerAnimation.canBlendAnimations) return false;

		if (Get<WeaponProjectile>().isFiring) return false;
		if (isOnCooldown) return false;

		if (Get<WeaponAmmunition>().Empty) {
			OnEmptyFire();
			return false;
		}

		return true;
	}
	#endregion
}
