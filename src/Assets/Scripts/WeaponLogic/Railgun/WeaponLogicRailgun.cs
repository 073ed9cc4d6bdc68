/*
 * Railgun logic that adds animation event handlers on top of the base ones: a prefire effect and
 * sound, freezing and unfreezing the player through isParried, and a recoil back step.
 */
using UnityEngine;

public class WeaponLogicRailgun : WeaponLogicAutoMissile {
	#region Animation
	[Header("Animation")]
	public ParticleSystem prefireFX;
	public AudioClip prefireSFX;
	#endregion

	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
	}

	void Prefire() {
		prefireFX.Play();
		Get<WeaponProjectile>().audioSource.PlayOneShot(prefireSFX);
	}

	public override void OnAnimationEvent(string eventName) {
		base.OnAnimationEvent(eventName);
		if (eventName == "PlayPrefire") {
			Prefire();
		}
		if (eventName == "FreezePlayer") {
			// isParried stays true until UnfreezePlayer arrives.
			playerMovement.isParried = true;
		}
		if (eventName == "UnfreezePlayer") {
			playerMovement.isParried = false;
		}
		if (eventName == "Recoil") {
			playerMovement.MeleeBackStep();
		}
	}
}
