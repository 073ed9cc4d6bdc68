/*
 * Melee weapon logic. Each attack input picks a damage profile from WeaponDamage, scales it by the
 * player's melee damage scale, plays the attack animation and hands the damage to every collider.
 * Animation events turn the colliders and trail on and off. Hit callbacks play sounds and set
 * hasHit, which lets OnHit end the swing early. Neutral attacks step through a combo via
 * attackIndex, which returns to 0 when attackResetTime passes without another attack. The swinging
 * flag blocks a new attack while a swing runs.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
[RequireComponent(typeof(WeaponControl))]
[RequireComponent(typeof(WeaponColor))]
[RequireComponent(typeof(WeaponDamage))]
public class WeaponLogicMelee : WeaponLogic {
	public const string OnEnableCollider = "OnEnableCollider";
	public const string OnDisableCollider = "OnDisableCollider";

	#region Combat
	[Header("Combat")]
	public float attackResetTime;
	/// <summary>
	/// Set when a neutral attack other than the last of the combo starts; OnHit then ends the swing
	/// early and clears it.
	/// </summary>
	public bool usedNeutralSwing;
	#endregion

	#region Physics
	[Header("Physics")]
	public WeaponCollider[] colliders;
	#endregion

	#region Visuals
	[Header("Visuals")]
	public MeleeWeaponTrail weaponTrail;
	#endregion

	#region Audio
	[Header("Audio")]
	public AudioSource audioSource;
	public AudioClip[] sfxSwing;
	public AudioClip[] sfxHitLight;
	public AudioClip[] sfxHitHeavy;
	public AudioClip[] sfxHitBlock;
	#endregion

	/// <summary>
	/// Index into neutralAttack.attackAnims for the next neutral attack.
	/// </summary>
	protected int attackIndex;
	/// <summary>
	/// Seconds since the last attack; IncrementAttackIndex resets it.
	/// </summary>
	protected float resetTimer;
	protected bool swinging = false;
	public bool hasHit = false;

	#region Cached Components
	//	These can be cached at startup
	protected WeaponDamage hy;
	#endregion

	/// <summary>
	/// Damage of the current attack after scaling; the colliders receive it, and OnSuccessfulHit
	/// reads isPowerAttack from it.
	/// </summary>
	protected WeaponDamage.Damage damageData;

	#region Initialization
	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		hy = GetComponent<WeaponDamage>();
		// Each collider is linked back to this logic before all of them are disabled.
		foreach (WeaponCollider wc in colliders) {
			wc.Initialize(baseWeapon);
			wc.weaponMelee = this;
		}

		DisableColliders();
		BindControls();
	}
	#endregion

	#region Controls
	public override void BindControls() {
		// A non-null onNeutralAttack is taken as already bound, so a repeated call adds no
		// duplicate handlers.
		if (Get<WeaponControl>().onNeutralAttack != null) return;
		Get<WeaponControl>().onNeutralAttack += AttackNeutral;
		Get<WeaponControl>().onForwardAttack += AttackForward;
		Get<WeaponControl>().onBackAttack += AttackBack;

		// With mirrored animations, the left and right inputs swap handlers.
		if (shouldMirrorAnimations) {
			Get<WeaponControl>().onLeftAttack += AttackRight;
			Get<WeaponControl>().onRightAttack += AttackLeft;
		} else {
			Get<WeaponControl>().onLeftAttack += AttackLeft;
			Get<WeaponControl>().onRightAttack += AttackRight;
		}
	}
	#endregion

	#region Update
	void Update() {
		// Index 0 is the start of the combo, so no timer is needed there.
		if (attackIndex > 0) {
			resetTimer += Time.deltaTime;
			if (resetTimer >= attackResetTime) {
				attackIndex = 0;
			}
		}
	}
	#endregion

	#region Damage
	void SetDamage(WeaponDamage.Damage damage) {
		damageData = damage;
		// Example: a scale of 1.5 turns 20 health damage into 30; stability damage and knockback
		// scale the same way.
		damageData.healthDamage *= playerWeapon.meleeDamageScale;
		damageData.stabilityDamage *= playerWeapon.meleeDamageScale;
		damageData.knockback *= playerWeapon.meleeDamageScale;
	}
	#endregion

	#region Attack

	#region Attack: Neutral
	void AttackNeutral() {
		if (playerAnimation.canBlendAnimations) {
			if (GlobalTutorialHandler.Instance != null) { GlobalTutorialHandler.Instance.OnMeleeNeutral(); }
			if (attackIndex < hy.neutralAttack.attackAnimCount - 1) {
				usedNeutralSwing = true;
			}
		}
		// Damage is set even when blending is blocked; Attack then rejects the input.
		SetDamage(hy.neutralAttack);
		Attack(hy.neutralAttack.attackAnims[attackIndex]);
	}
	#endregion

	#region Attack: Forward
	void AttackForward() {
		//	Attack in a single direction
		if (playerAnimation.canBlendAnimations) {
			if (GlobalTutorialHandler.Instance != null) { GlobalTutorialHandler.Instance.OnMeleeForward(); }
		}
		SetDamage(hy.forwardAttack);
		Attack(hy.forwardAttack.attackAnim);
	}
	#endregion

	#region Attack: Back
	void AttackBack() {
		if (playerAnimation.canBlendAnimations) { if (GlobalTutorialHandler.Instance != null) { GlobalTutorialHandler.Instance.OnMeleeBack(); } }
		SetDamage(hy.backAttack);
		Attack(hy.backAttack.attackAnim);
	}
	#endregion

	#region Attack: Left
	void AttackLeft() {
		if (playerAnimation.canBlendAnimations) { if (GlobalTutorialHandler.Instance != null) { GlobalTutorialHandler.Instance.OnMeleeLeft(); } }
		SetDamage(hy.leftAttack);
		Attack(hy.leftAttack.attackAnim);
	}
	#endregion

	#region Attack: Right
	void AttackRight() {
		if (playerAnimation.canBlendAnimations) { if (GlobalTutorialHandler.Instance != null) { GlobalTutorialHandler.Instance.OnMeleeRight(); } }
		SetDamage(hy.rightAttack);
		Attack(hy.rightAttack.attackAnim);
	}
	#endregion

	#region Attack: Generic
	void Attack(string animationName) {
		// A blocked blend or a running swing rejects the attack with a UI error before any state
		// changes.
		if (!playerAnimation.canBlendAnimations) {
			TriggerUiError();
			return;
		}

		if (swinging) {
			TriggerUiError();
			return;
		}
		TriggerUi();

		hasHit = false;

		// These handlers run on animation start and finish, marking the swing and dropping blocks
		// and parries.
		playerAnimation.OnStartAnimation += SetSwingingTrue;
		playerAnimation.OnStartAnimation += playerMovement.DisableBlocks;
		playerAnimation.OnStartAnimation += playerMovement.DisableParries;
		playerAnimation.OnFinishAnimation += SetSwingingFalse;

		ToggleMirroring();
		playerAnimation.PlayAnimation(animationName);

		// This runs for every direction, so side, forward and back attacks also advance the
		// neutral combo and restart the reset timer.
		IncrementAttackIndex();
		playerMovement.SetMovementState_Firing();

		// Colliders get the damage only after the checks pass.
		for (int i = 0; i < colliders.Length; i++) {
			colliders[i].SetDamage(damageData);
		}
	}

	void IncrementAttackIndex() {
		resetTimer = 0;
		attackIndex++;
		// Example: with 4 neutral animations the index cycles 0,1,2,3,1,2,3, so the opener plays
		// only after a reset; with 2 or fewer it wraps to 0.
		if (attackIndex >= hy.neutralAttack.attackAnimCount) {
			if (hy.neutralAttack.attackAnimCount > 2) {
				attackIndex = 1;
			} else {
				attackIndex = 0;
			}
		}
	}
	#endregion

	#endregion

	#region Collider
	public virtual void EnableColliders() {
		audioSource.PlayOneShot(sfxSwing.RandomElement());
		for (int i = 0; i < colliders.Length; i++) {
			colliders[i].EnableCollider();
		}
		EnableTrail();
		SetSwingingTrue();
	}

	public virtual void DisableColliders() {
		for (int i = 0; i < colliders.Length; i++) {
			colliders[i].DisableCollider();
		}
		DisableTrail();
		SetSwingingFalse();
	}
	#endregion

	#region Hit Events
	public override void OnBlockedHit(bool powerAttack) {
		audioSource.PlayOneShot(sfxHitBlock.RandomElement());
		// A power attack counts a blocked hit as a hit; otherwise only the trail fades.
		if (powerAttack) {
			hasHit = true;
		} else {
			DisableTrail();
		}
	}

	public override void OnSuccessfulHit() {
		if (damageData.isPowerAttack) {
			audioSource.PlayOneShot(sfxHitHeavy.RandomElement());
		} else {
			audioSource.PlayOneShot(sfxHitLight.RandomElement());
		}

		hasHit = true;
	}

	public override void OnHit() {
		// Overriding the restriction lets a new animation start right after a landed hit or a
		// non-final neutral combo swing.
		if (hasHit) {
			SetSwingingFalse();	//	Quick hack fix for state issue. Don't know why this works.
			playerAnimation.OverrideAnimationRestriction();
		}
		if (usedNeutralSwing) {
			SetSwingingFalse();
			playerAnimation.OverrideAnimationRestriction();
			usedNeutralSwing = false;
		}
	}
	#endregion

	#region Animation Events
	public override void OnAnimationEvent(string eventName) {
		base.OnAnimationEvent(eventName);
		if (eventName == OnEnableCollider) {
			EnableColliders();
		}
		if (eventName == OnDisableCollider) {
			DisableColliders();
		}
	}
	#endregion

	#region Utility
	public void SetSwingingTrue() { swinging = true; }
	public void SetSwingingFalse() { swinging = false; }
	public bool IsSwinging() { return swinging; }
	#endregion

	#region Visuals
	void EnableTrail() {
		weaponTrail.SetToOpaque();
	}

	void DisableTrail() {
		weaponTrail.SetToClear();
	}
	#endregion
}
