/*
 * Beam weapon that adds heat while firing and loses heat otherwise. Once heat reaches
 * overheatThreshold it forces a stop and refuses triggers. Each Update syncs the player and mesh
 * animations with the projectile's firing state. It then ends fire when the target is depleted,
 * ammo is empty or the player is dead, runs Tick, and redraws the gauge from heat. After an
 * overheat, cooling runs at heatPerTick times overheatCooldownPenalty until heat is back to 0.
 */
using UnityEngine;

public class WeaponLogicMegaLaser : WeaponLogicAutoMissile {
	#region Mega Laser
	[Header("Mega Laser")]
	public float heatPerTick = 5;
	public float overheatThreshold = 100;
	public float overheatCooldownPenalty = 0.5f;
	#endregion

	bool overheat;
	float heat;
	/// <summary>
	/// Cooling rate per second; equals heatPerTick except while overheated.
	/// </summary>
	float realHeatPerTick;
	WeaponUIText uiText;

	#region User Interface
	[Header("User Interface")]
	public Color colorOverheat = Color.red;
	#endregion

	#region Initialization
	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		realHeatPerTick = heatPerTick;
		WeaponUI weaponUI = Get<WeaponUI>();
		if (weaponUI != null) {
			uiGauge = weaponUI.GetElement<WeaponUIGauge>();
			uiText = weaponUI.GetElement<WeaponUIText>();
		}
	}
	#endregion

	#region Combat
	public override bool CanTrigger() {
		if (!base.CanTrigger()) return false;
		if (overheat) return false;

		return true;
	}

	void Tick() {
		if (isFiring) {
			// Example with the defaults: 5 heat per second reaches 100 after 20 seconds of fire,
			// and cooling at the overheated rate of 2.5 per second then takes 40 seconds to reach
			// 0.
			heat += heatPerTick * Time.deltaTime;
		} else {
			heat -= realHeatPerTick * Time.deltaTime;
		}
		// Clamping keeps heat in 0..overheatThreshold, so the gauge fraction stays within 0..1 and
		// the exact 0 and threshold checks can be met.
		heat = Mathf.Clamp(heat, 0, overheatThreshold);
		if (!overheat && heat >= overheatThreshold) {
			overheat = true;
			realHeatPerTick = heatPerTick * overheatCooldownPenalty;
			TriggerRelease();
			Get<WeaponProjectile>().FireStop();
		} else if (overheat && heat <= 0) {
			realHeatPerTick = heatPerTick;
			overheat = false;
		}
	}
	#endregion

	void Update() {
		if (!isInitialized) return;

		// If the projectile is idle while the weapon is in its firing state, the start animation
		// is replayed unless the start or trigger animation already plays.
		if (!Get<WeaponProjectile>().isFiring && isFiring) {
			if (!playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(triggerAnimStart)) {
				if (!playerAnimation.animator.GetCurrentAnimatorStateInfo(0).IsName(triggerAnim)) {
					playerAnimation.PlayAnimation(triggerAnimStart);
					if (meshAnimator != null) {
						meshAnimator.Play(meshTriggerAnimStart);
					}
				}
			}
		}

		// If the projectile still fires after the weapon left its firing state, the end animations
		// play and the projectile stops.
		if (Get<WeaponProjectile>().isFiring && !isFiring) {
			TriggerRelease();
			playerAnimation.PlayAnimation(triggerAnimEnd);
			if (meshAnimator != null) {
				meshAnimator.Play(meshTriggerAnimEnd);
			}
			Get<WeaponProjectile>().FireStop();
		}

		if (lockTarget && lockTarget.GetComponent<PlayerHealth>().Depleted && isFiring) {
			TriggerRelease();
		}
		
		// out of ammo
		else if (Get<WeaponAmmunition>().Empty || playerAnimation.isDead) {
			if (isFiring) {
				TriggerRelease();
				playerAnimation.PlayAnimation(triggerAnimEnd);
				if (meshAnimator != null) {
					meshAnimator.Play(meshTriggerAnimEnd);
				}
				Get<WeaponProjectile>().FireStop();
			}
		}

		Tick();
		if (uiGauge != null) UpdateUI();
	}

	#region User Interface
	void UpdateUI() {
		// The color blends from colorDefault at 0 heat to colorOverheat at the threshold.
		float progress = heat / overheatThreshold;
		uiGauge.progress = progress;
		uiGauge.SetColor(Color.Lerp(colorDefault, colorOverheat, progress));
	}
	#endregion
}
