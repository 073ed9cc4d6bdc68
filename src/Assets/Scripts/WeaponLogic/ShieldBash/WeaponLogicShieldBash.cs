/*
 * Shield bash driven by the special-attack input. Trigger checks CanFire, sets the collider damage
 * from the neutral attack, plays its animation and starts a cooldown of cooldown seconds shown on
 * the gauge. The attack animation's events toggle the collider, and a connecting hit sets hasHit
 * so OnHit can release the animation restriction.
 */
using System.Collections;
using UnityEngine;

public class WeaponLogicShieldBash : WeaponLogicMelee {
	#region Shield Bash
	[Header("Shield Bash")]
	public float cooldown = 1;
	#endregion

	/// <summary>
	/// Set for the length of the Cooldown coroutine; CanFire refuses while it is true.
	/// </summary>
	bool isOnCooldown;
	
	[Header("User Interface")]
	public Color colorDefault = Color.white;
	public Color colorCooldown = Color.yellow;

	float cooldownTimer;

	#region Cached Components
	WeaponDamage weaponDamage;
	WeaponUIGauge uiGauge;
	#endregion

	#region Initialization
	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		weaponDamage = Get<WeaponDamage>();
		// Replaces the audio source set in the inspector with the one Get returns.
		audioSource = Get<AudioSource>();

		WeaponCollider wc = Get<WeaponCollider>();
		if (wc != null) {
			wc.onAttackConnect += OnAttackConnect;
			wc.weaponMelee = this;
		}

		WeaponUI weaponUI = Get<WeaponUI>();
		if (weaponUI != null) uiGauge = weaponUI.GetElement<WeaponUIGauge>();
	}
	#endregion

	#region Controls
	public override void BindControls() {
		// Replaces the melee bindings with the special input alone.
		Get<WeaponControl>().onSpecialAttack += Trigger;
	}
	#endregion

	#region Combat
	void Trigger() {
		if (CanFire()) {
			TriggerUi();
			SetDamage();
			ToggleMirroring();

			hasHit = false;
			playerAnimation.PlayAnimation(weaponDamage.neutralAttack.attackAnim);
			StartCoroutine(Cooldown());
		} else {
			TriggerUiError();
		}
	}

	void SetDamage() {
		WeaponCollider wc = Get<WeaponCollider>();
		wc.SetDamage(weaponDamage.neutralAttack);
	}

	bool CanFire() {
		if (!playerAnimation.canBlendAnimations) return false;
		if (isOnCooldown) return false;
		return true;
	}

	protected virtual IEnumerator Cooldown() {
		float progress = 0;
		isOnCooldown = true;
		cooldownTimer = 0;
		while (progress < 1) {
			// Waits one frame per step. Example: with cooldown 1 at 60 fps, the gauge refills over
			// about 60 steps.
			yield return new WaitForEndOfFrame();
			cooldownTimer += Time.deltaTime;
			// A cooldown of 0 makes progress infinite, so the loop ends after one frame.
			progress = cooldownTimer / cooldown;
			UpdateCooldown(progress);
		} UpdateCooldown(1);
		isOnCooldown = false;
	}
	
	void UpdateCooldown(float progress) {
		if (uiGauge != null) {
			if (progress < 1) {
				uiGauge.SetColor(colorCooldown);
				uiGauge.progress = progress;
			} else {
				uiGauge.SetColor(colorDefault);
			}
		}
	}
	#endregion

	#region Animation Events
	public override void OnAnimationEvent(string eventName) {
		base.OnAnimationEvent(eventName);
		if (eventName == OnEnableCollider) {
			// Only the single collider from Get is toggled, not the colliders array.
			Get<WeaponCollider>().EnableCollider();
		}
		if (eventName == OnDisableCollider) {
			Get<WeaponCollider>().DisableCollider();
		}
	}
	#endregion

	#region Event Handling
	void OnAttackConnect(float healthDamage, float stabDamage, float knockback) {
		hasHit = true;
	}

	public override void OnHit() {
		if (hasHit) {
			playerAnimation.OverrideAnimationRestriction();
		}
	}
	#endregion
}
