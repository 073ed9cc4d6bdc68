/*
 * Dominus is a melee weapon that builds charge levels from the health damage of its hits and
 * spends them on a special attack. OnAttackConnect feeds damage into CalculateCharge, which steps
 * chargeIndex up through chargeThresholds, and UpdateUI then refreshes the gauge. TriggerSpecial
 * plays the animation for the current level. Animation events then switch the model to its gun
 * form and fire that level's projectile, which resets the charge. The top level also sets the
 * collider's damage to maxChargeDamage, and didMaxCharge stops any further charging until the
 * animations can blend again.
 */
using UnityEngine;

public class WeaponLogicDominus : WeaponLogicMelee {
	#region
	[Header("Dominus")]
	public GameObject meleeForm;
	public GameObject gunForm;
	#endregion

	#region Charge Mechanic
	[Header("Charge Mechanic")]
	public float[] chargeThresholds;
	public WeaponProjectile[] chargeProjectiles;
	public ParticleSystem[] chargePreFireFX;
	public string[] triggerAnims;
	public Color[] chargeColors;

	public WeaponDamage maxChargeDamage;
	#endregion

	#region Max Charge Mechanic
	[Header("Max Charge Mechanic")]
	public string triggerAnimStart;
	public string triggerAnimLoop;
	public string triggerAnimEnd;

	bool didMaxCharge;
	#endregion

	/// <summary>
	/// A value of -1 means no level; 0 is the first level, which the UI shows as LV 1.
	/// </summary>
	private int chargeIndex = -1;
	/// <summary>
	/// Charge gathered toward the next threshold; it restarts at 0 each time a level is gained.
	/// </summary>
	private float charge;

	#region Cached Components
	//	These components should be cached
	PlayerBoost playerBoost;
	BoosterParticle boosterParticles;
	WeaponCollider weaponCollider;
	WeaponUIGauge uiGauge;
	WeaponUIText uiText;
	#endregion

	//	Properties
	public bool hasCharge {
		get {
			return (chargeIndex > -1);
		}
	}

	public bool isMaxCharge {
		get {
			// True only on the top level, the last index of chargeThresholds.
			return (chargeIndex == chargeThresholds.LastIndex());
		}
	}

	//	Core Functions
	public override void Refresh() {
		ResetCharge();
		meleeForm.SetActive(true);
		gunForm.SetActive(false);
		UpdateUI();
	}

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		meleeForm.SetActive(true);
		gunForm.SetActive(false);

		playerMovement = playerRoot.GetComponent<PlayerMovement>();
		playerBoost = playerRoot.GetComponent<PlayerBoost>();
		boosterParticles = playerRoot.GetComponent<BoosterParticle>();
		weaponCollider = Get<WeaponCollider>();
		weaponCollider.onAttackConnect += OnAttackConnect;

		WeaponUI weaponUI = Get<WeaponUI>();
		uiGauge = weaponUI.GetElement<WeaponUIGauge>();
		uiText = weaponUI.GetElement<WeaponUIText>();
		ResetCharge();
	}

	public override void BindControls() {
		base.BindControls();
		Get<WeaponControl>().onSpecialAttack += TriggerSpecial;
	}

	#region Combat
	void TriggerSpecial() {
		if (!playerAnimation.canBlendAnimations) {
			TriggerUiError();
			return;
		}

		// Without a charge level there is no animation or projectile to use.
		if (chargeIndex < 0) {
			TriggerUiError();
			return;
		}

		ToggleMirroring();
		playerMovement.enabled = false;
		// TransformEnd restores the melee form and movement once this animation finishes.
		playerAnimation.OnFinishAnimation += TransformEnd;
		playerAnimation.PlayAnimation(triggerAnims[chargeIndex]);

		#region Max Charge
		if (isMaxCharge) {
			weaponCollider.SetDamage(maxChargeDamage.neutralAttack);
			didMaxCharge = true;
		}
		#endregion
	}

	void SwitchModes() {
		if (meleeForm.activeSelf) {
			meleeForm.SetActive(false);
			gunForm.SetActive(true);
			chargePreFireFX[chargeIndex].Play();
		} else {
			meleeForm.SetActive(true);
			gunForm.SetActive(false);
		}
	}

	void TransformEnd() {
		meleeForm.SetActive(true);
		gunForm.SetActive(false);
		playerMovement.enabled = true;
	}
	#endregion

	//	Events
	void Update() {
		// didMaxCharge stays set while the max-charge attack plays, so its hits add no charge; it
		// clears once animations can blend again.
		if (didMaxCharge && playerAnimation.canBlendAnimations) {
			didMaxCharge = false;
		}
	}

	#region Charge Manager
	void CalculateCharge(float newCharge) {
		charge += newCharge;

		// Example with thresholds {100, 200}: from index -1, hits of 60 and 50 make charge 110,
		// which passes 100, so the index becomes 0 and charge drops to 0. Another 200 reaches
		// index 1. With no next threshold left, charge is pinned to the last threshold value.
		int nextIndex = chargeIndex + 1;
		if (chargeThresholds.IsValidIndex(nextIndex)) {
			if (charge >= chargeThresholds[nextIndex]) {
				chargeIndex++;
				if (chargeIndex >= chargeThresholds.Length) {
					chargeIndex = chargeThresholds.LastIndex();
				}
				charge = 0;
			}
		} else {
			charge = chargeThresholds.Last();
		}
	}

	void ResetCharge() {
		charge = 0;
		chargeIndex = -1;
		UpdateUI();
	}

	/// <summary>
	/// Returns the fraction of the way to the next threshold, or 1 on the top level; UpdateUI
	/// clamps it to 0..1.
	/// </summary>
	float GetChargeProgress() {
		int nextIndex = chargeIndex + 1;
		if (chargeThresholds.IsValidIndex(nextIndex)) {
			return charge / chargeThresholds[nextIndex];
		}
		return 1;
	}

	void UpdateUI() {
		float progress = GetChargeProgress();

		if (uiText != null) {
			uiText.SetText("LV " + (chargeIndex + 1));
		}

		if (uiGauge != null) {
			uiGauge.progress = Mathf.Clamp01(progress);
			// The gauge is white when there is no level.
			uiGauge.SetColor(chargeIndex >= 0 ? chargeColors[chargeIndex] : Color.white);
		}
	}
	#endregion

	#region Attack Event Handler
	public override void OnAnimationEvent(string eventName) {
		base.OnAnimationEvent(eventName);
		if (eventName == "OnTransformEvent") {
			SwitchModes();
		}
		if (eventName == "OnProjectileFireEvent") {
			// Fires the current level's projectile before ResetCharge, so the index is still valid
			// here.
			chargeProjectiles[chargeIndex].Fire();
			ResetCharge();
		}
	}
	#endregion

	#region Event Handler
	void OnAttackConnect(float healthDamage, float dstabilityDamage, float knockback) {
		if (!didMaxCharge) {
			// UpdateUI runs on every connect, even while charging is blocked.
			CalculateCharge(healthDamage);
		} UpdateUI();
	}
	#endregion
}
