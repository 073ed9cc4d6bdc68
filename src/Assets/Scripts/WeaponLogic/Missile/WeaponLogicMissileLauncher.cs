/*
 * Missile launcher logic that needs a lock-on before firing. With hold-and-release controls,
 * holding triggers and starts the cooldown, and releasing calls FireStop. With other control types
 * the neutral input triggers, and the OneShot type fires and stops at once.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponProjectileBurstMissile))]
public class WeaponLogicMissileLauncher : WeaponLogicGun {
	public override void BindControls() {
		if (Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease) {
			Get<WeaponControl>().onHoldAttack += Trigger;
			Get<WeaponControl>().onReleaseAttack += TriggerRelease;
		} else {
			Get<WeaponControl>().onNeutralAttack += Trigger;
		}
	}

	public override void ForceStop() {
		WeaponControl control = Get<WeaponControl>();
		// Only hold-and-release controls need a release; for other types isIdle is left unchanged.
		if (control.controlType == WeaponControl.Type.HoldAndRelease) {
			TriggerRelease();
		}
	}

	#region Normal Fire Trigger
	protected override void Trigger() {
		if (CanTrigger()) {
			TriggerUi();
			// OneShot fires directly with no animation, pairing Fire with FireStop.
			if (Get<WeaponControl>().controlType == WeaponControl.Type.OneShot) {
				Get<WeaponProjectile>().Fire();
				Get<WeaponProjectile>().FireStop();
			}
			isIdle = false;
			cooldownRoutine = StartCoroutine(Cooldown());
		} else {
			TriggerUiError();
		}
	}
	#endregion

	#region Normal Fire Release
	protected override void TriggerRelease() {
		Get<WeaponProjectile>().FireStop();
		isIdle = true;
	}
	#endregion

	public override bool CanTrigger() {
		if (!base.CanTrigger()) return false;
		// The base checks run first, so an empty magazine still plays its empty-fire feedback even
		// without a lock.
		if (!isLockedOn) return false;
		return true;
	}
}
