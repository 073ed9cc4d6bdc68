/*
 * Lock-on weapon logic that plays a start, loop and end animation on both the player and the
 * weapon model. It fires WeaponProjectile when the weapon animation raises the FireOne event.
 * Trigger needs a lock-on and ammo, then clears canFire and plays the ready animation. When that
 * animation finishes, PlayLoop either loops or stows, depending on whether the input was released
 * in the meantime. canFire is set false on trigger, and set true on a release without firing or
 * when the stow animation finishes.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponProjectileHitscan))]
public class WeaponLogicHitscan : WeaponLogicGun {
	/// <summary>
	/// Weapon animation event name that fires one projectile.
	/// </summary>
	public const string OnAutoMissileFire = "FireOne";

	public string triggerAnimStart;
	public string triggerAnimEnd;

	[Header("Auto Missile")]
	new public Animation animation;

	[Header("Weapon Animation")]
	public string animWeaponStart;
	public string animWeaponLoop;
	public string animWeaponEnd;

	bool isInitialized;
	bool canFire = true;
	bool isFiring;

	WeaponProjectile weaponProjectile;
	public ParticleSystem prefireFX;

	#region Controls
	public override void BindControls() {
		if (Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease) {
			Get<WeaponControl>().onHoldAttack += Trigger;
			Get<WeaponControl>().onReleaseAttack += TriggerRelease;
		} else {
			Get<WeaponControl>().onNeutralAttack += Trigger;
		}
	}
	#endregion

	#region Initialization
	public override void Initialize(WeaponBase baseWeapon) {
		base.Initialize(baseWeapon);
		weaponProjectile = Get<WeaponProjectile>();
		isInitialized = true;
		// OnFire receives every event of the weapon animation.
		weaponAnimation.onAnimationEvent += OnFire;
	}
	#endregion

	#region Animation Event
	/// <summary>
	/// Left empty, so player animation events do nothing here; projectiles come only from OnFire.
	/// </summary>
	public override void OnAnimationEvent(string eventName) {
	}
	#endregion

	#region Combat
	protected override void Trigger() {
		if (!isLockedOn) return;

		// With no ammo only the empty sound plays; canFire and the animations are left untouched.
		if (Get<WeaponAmmunition>().Empty) {
			Get<WeaponProjectile>().audioSource.PlayOneShot(Get<WeaponProjectile>().sfxEmpty);
			return;
		}

		if (!canFire) return;
		if (!playerAnimation.canBlendAnimations) return;
		if (Get<WeaponProjectile>().isFiring) return;

		canFire = false;
		PlayReady();
	}

	/// <summary>
	/// While the projectile fires, release stows the weapon and stops fire. Otherwise it only sets
	/// canFire back to true, which PlayLoop reads to stow instead of looping.
	/// </summary>
	protected override void TriggerRelease() {
		if (Get<WeaponProjectile>().isFiring) {
			base.TriggerRelease();
			PlayStow();
			Get<WeaponProjectile>().FireStop();
		} else {
			canFire = true;
		}
	}

	public override void ForceStop() {
		TriggerRelease();
	}
	#endregion

	#region Animation
	void PlayReady() {
		playerAnimation.DisableAnimation();
		playerAnimation.PlayAnimation(triggerAnimStart);
		// PlayLoop runs when the start animation ends.
		weaponAnimation.onAnimationFinish += PlayLoop;
		weaponAnimation.PlayAnimation(animWeaponStart);
	}

	void PlayLoop() {
		// canFire still false means the input has not been released.
		if (!canFire) {
			prefireFX.Play();
			weaponAnimation.PlayAnimation(animWeaponLoop);
		} else {
			PlayStow();
		}
	}

	void PlayStow() {
		playerAnimation.PlayAnimation(triggerAnimEnd);
		playerAnimation.EnableAnimation();
		weaponAnimation.onAnimationFinish += OnStow;
		weaponAnimation.PlayAnimation(animWeaponEnd);
	}

	public void OnFire(string eventName) {
		// Losing the target stows the weapon on any event.
		if (lockTarget == null) {
			PlayStow();
		}
		else if (eventName == OnAutoMissileFire) {
			weaponProjectile.Fire();
		}
	}

	void OnStow() {
		canFire = true;
	}
	#endregion
}
