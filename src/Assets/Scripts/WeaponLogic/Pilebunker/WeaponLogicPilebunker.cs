/*
 * Transformable weapon that, once in mode lockedIndex, stays there until its locked-mode collider
 * lands a hit; the hit plays its effect and sound and switches modes. Manual transforms are
 * refused while in the locked mode, and Refresh returns to mode 0.
 */
using UnityEngine;

public class WeaponLogicPilebunker : WeaponLogicTransformable {
	#region Pilebunker
	[Header("Pilebunker")]
	public int lockedIndex = 1;
	#endregion

	public WeaponCollider lockedModeCollider;
	public ParticleSystem hitFX;
	public AudioClip audioHitSFX;

	#region Initialization
	public override void Refresh() {
		base.Refresh();
		activeIndex = 0;
	}

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		lockedModeCollider.onAttackConnectWithDamage += OnAttackConnectWithDamage;
	}
	#endregion

	#region Combat
	protected override void TriggerTransform() {
		if (CanTransform() && activeIndex != lockedIndex) {
			ForceTriggerTransform();
		}
	}
	#endregion

	#region Events
	void OnAttackConnectWithDamage(WeaponDamage.Damage damage) {
		// Hits in other modes are ignored.
		if (activeIndex != lockedIndex) return;
		hitFX.Play();
		audioSource.PlayOneShot(audioHitSFX);
		SwitchModes();
	}
	#endregion
}
