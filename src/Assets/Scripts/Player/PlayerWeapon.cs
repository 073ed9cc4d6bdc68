using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Rewired;

/// <summary>
/// Class containing all references to weapon prefabs and utility functions for managing data related to the player's equipped weapons.
/// </summary>
public class PlayerWeapon : MonoBehaviour
{
	#region Variables

	#region Public

	/// <summary>
	/// Left hand weapon
	/// </summary>
	[HideInInspector]
	public WeaponBase weaponLeft;

	/// <summary>
	/// Right hand weapon
	/// </summary>
	[HideInInspector]
	public WeaponBase weaponRight;

	/// <summary>
	/// Shoulder hovering weapon
	/// </summary>
	[HideInInspector]
	public WeaponBase weaponShoulder;

	/// <summary>
	/// Back hovering weapon
	/// </summary>
	[HideInInspector]
	public WeaponBase weaponBack;

	/// <summary>
	/// A list of all the weapons free floating around the player.
	/// </summary>
	[HideInInspector]
	public List<WeaponBase> weaponInternal;

	/// <summary>
	/// The profile of the current mech - specifies how weapons behave in relation to their attachment types.
	/// </summary>
	[HideInInspector]
	public MechProfile mechProfile;

	/// <summary>
	/// Which weapon is currently being used
	/// </summary>
	public ActiveWeapon activeWeapon;

	/// <summary>
	/// A reference to whichever weapon is currently being used
	/// </summary>
	public WeaponBase activeWeaponBase;

	/// <summary>
	/// The transform to lock onto.
	/// The value is only set internally; use SetLockTarget() to change this.
	/// </summary>
	public Transform lockTarget;

	public enum ActiveWeapon
	{
		Left,
		Right,
		Back,
		Shoulder,
		Internal,
		None
	}
	#endregion

	#region Private

	/// <summary>
	/// Local reference to the player input device
	/// </summary>
	private PlayerInput playerInput;

	/// <summary>
	/// Local reference to the player input buffer
	/// </summary>
	private PlayerInputBuffer playerInputBuffer;

	/// <summary>
	/// Local reference to the player health
	/// </summary>
	private PlayerHealth playerHealth;

	/// <summary>
	/// Local reference to the player animation
	/// </summary>
	private PlayerAnimation playerAnim;
	#endregion

	#region Serialized

	/// <summary>
	/// Whether or not input for control is allowed
	/// </summary>
	[SerializeField]
	private bool allowInput;

	/// <summary>
	/// All the weapons that the player owns
	/// </summary>
	[SerializeField]
	public List<WeaponBase> weaponPool;

	/// <summary>
	/// Melee-type weapons the player owns
	/// </summary>
	[SerializeField]
	public List<WeaponBase> meleeWeaponPool;

	/// <summary>
	/// Ranged-type weapons the player owns
	/// </summary>
	[SerializeField]
	public List<WeaponBase> rangedWeaponPool;

	/// <summary>
	/// Blocking-type weapons the player owns
	/// </summary>
	[SerializeField]
	public List<WeaponBase> blockWeaponPool;

	/// <summary>
	/// Parrying-type weapons the player owns
	/// </summary>
	[SerializeField]
	public List<WeaponBase> parryWeaponPool;

	/// <summary>
	/// Trick-type weapons the player owns
	/// </summary>
	[SerializeField]
	public List<WeaponBase> trickWeaponPool;

	/// <summary>
	/// Dodge-type weapons the player owns
	/// </summary>
	[SerializeField]
	public List<WeaponBase> dodgeWeaponPool;

	/// <summary>
	/// Bash-type weapons the player owns
	/// </summary>
	[SerializeField]
	public List<WeaponBase> bashWeaponPool;
	#endregion

	public float meleeDamageScale = 1;

	public float rangedDamageScale = 1;

	/// <summary>
	/// Whether any shield is blocking.
	/// </summary>

	public bool isAnyShieldBlocking = false;

	//	Cheats
	private bool cheatInfiniteAmmo;
	private bool ignoreHoldInput;
	#endregion

	/// <summary>
	/// Refreshes all the weapons
	/// </summary>
	public void Refresh()
	{
		if (weaponLeft != null)
		{
			weaponLeft.Refresh();
		}
		if (weaponRight != null)
		{
			weaponRight.Refresh();
		}
		if (weaponShoulder != null)
		{
			weaponShoulder.Refresh();
		}
		if (weaponBack != null)
		{
			weaponBack.Refresh();
		}
	}

	#region Init

	/// <summary>
	/// Cache references and bind player control to weapon functions
	/// </summary>
	public void Initialize()
	{
		playerInput = Utility.GetComponent<PlayerInput>(gameObject);
		playerInputBuffer = Utility.GetComponent<PlayerInputBuffer>(gameObject);
		playerHealth = Utility.GetComponent<PlayerHealth>(gameObject);
		playerAnim = Utility.GetComponent<PlayerAnimation>(gameObject);
		SortWeaponPools();
		BindControls();

		allowInput = true;
	}

	/// <summary>
	/// Sorts weapons by type
	/// NOTE: NEED TO DO THIS EVERYTIME THE MECH LOADOUT CHANGES (NEW WEAPONS)
	/// </summary>
	public void SortWeaponPools()
	{
		weaponPool = new List<WeaponBase>();
		weaponPool.Add(weaponLeft);
		weaponPool.Add(weaponRight);
		weaponPool.Add(weaponShoulder);
		weaponPool.Add(weaponBack);

		rangedWeaponPool = new List<WeaponBase>();
		rangedWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Ranged);
		rangedWeaponPool.AddRange(SortWeaponPool(WeaponBase.WeaponType.Missile));
		rangedWeaponPool.AddRange(SortWeaponPool(WeaponBase.WeaponType.TrickToRanged));

		meleeWeaponPool = new List<WeaponBase>();
		meleeWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Melee);
		meleeWeaponPool.AddRange(SortWeaponPool(WeaponBase.WeaponType.TrickToMelee));

		blockWeaponPool = new List<WeaponBase>();
		blockWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Blocking);

		parryWeaponPool = new List<WeaponBase>();
		parryWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Parrying);

		trickWeaponPool = new List<WeaponBase>();
		trickWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Trick);

		dodgeWeaponPool = new List<WeaponBase>();
		dodgeWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Dodge);

		bashWeaponPool = new List<WeaponBase>();
		bashWeaponPool = SortWeaponPool(WeaponBase.WeaponType.Bash);

	}

	public List<WeaponBase> UsableBlockWeapons()
	{
		List<WeaponBase> result = new List<WeaponBase>();

		foreach (WeaponBase w in blockWeaponPool)
		{
			if (w.GetComponent<WeaponDurability>() != null)
			{
				if (w.GetComponent<WeaponDurability>().IsSafeToUse)
				{
					result.Add(w);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Sorts the weapons by filtering them with the specified weapon type.
	/// </summary>
	/// <param name="targetType">What type to filter the pool to.</param>
	/// <returns>A filtered pool of weapons, final</returns>
	private List<WeaponBase> SortWeaponPool(WeaponBase.WeaponType targetType)
	{
		List<WeaponBase> result = new List<WeaponBase>();

		for (int i = 0; i < weaponPool.Count; i++)
		{
			WeaponBase w = weaponPool[i];
			if (w != null)
			{
				if (!result.Contains(w))
				{
					WeaponLogicTransformable t = w.GetComponent<WeaponLogicTransformable>();
					if (t != null)
					{
						if (t.activeMode.mainWeaponType == targetType || t.activeMode.secondaryWeaponType == targetType)
						{
							result.Add(w);
						}
					}
					else
					{
						if (w.mainWeaponType == targetType || w.secondaryWeaponType == targetType)
						{
							result.Add(w);
						}
					}
				}
			}
		}

		return result;
	}
	#endregion

	/// <summary>
	/// Sets the active weapon in the UI
	/// </summary>
	/// <param name="weapon"></param>
	public void SetActiveWeapon(WeaponBase weapon)
	{
		activeWeaponBase = weapon;
		if (weapon == weaponRight)
		{
			activeWeapon = ActiveWeapon.Right;
		}
		if (weapon == weaponLeft)
		{
			activeWeapon = ActiveWeapon.Left;
		}
		if (weapon == weaponBack)
		{
			activeWeapon = ActiveWeapon.Back;
		}
		if (weapon == weaponShoulder)
		{
			activeWeapon = ActiveWeapon.Shoulder;
		}
	}

	/// <summary>
	/// Gets the active weapon.
	/// </summary>
	/// <returns>The active weapon.</returns>
	public WeaponBase GetActiveWeapon()
	{
		return GetActiveWeapon(GetActiveWeaponRoot());
	}

	/// <summary>
	/// Gets the root object of the active weapon.
	/// </summary>
	/// <returns>The active weapon root.</returns>
	public WeaponBase GetActiveWeaponRoot()
	{
		switch (activeWeapon)
		{
			case ActiveWeapon.Left: return weaponLeft;
			case ActiveWeapon.Right: return weaponRight;
			case ActiveWeapon.Back: return weaponBack;
			case ActiveWeapon.Shoulder: return weaponShoulder;
			default: return null;
		}
	}

	/// <summary>
	/// Gets a specific weapon's active mode
	/// </summary>
	/// <returns>The active weapon.</returns>
	/// <param name="rootWeapon">Root weapon.</param>
	private WeaponBase GetActiveWeapon(WeaponBase rootWeapon)
	{
		if (rootWeapon == null)
		{
			return null;
		}

		if (rootWeapon.Get<WeaponLogicTransformable>() != null)
		{
			return rootWeapon.Get<WeaponLogicTransformable>().activeMode;
		}
		return rootWeapon;
	}

	/// <summary>
	/// Applies the ammo fill cheat.
	/// </summary>
	/// <param name="absoluteBonus">Absolute bonus.</param>
	/// <param name="relativeBonus">Relative bonus.</param>
	public void ApplyAmmoCheat(float absoluteBonus, float relativeBonus)
	{
		ApplyAmmoBonus(weaponLeft, float.NegativeInfinity, float.NegativeInfinity);
		ApplyAmmoBonus(weaponRight, float.NegativeInfinity, float.NegativeInfinity);
		ApplyAmmoBonus(weaponBack, float.NegativeInfinity, float.NegativeInfinity);
		ApplyAmmoBonus(weaponShoulder, float.NegativeInfinity, float.NegativeInfinity);
	}

	/// <summary>
	/// Applies the ammo bonus.
	/// </summary>
	/// <param name="multiplier">Multiplier.</param>
	public void ApplyAmmoBonus(float multiplier)
	{
		ApplyAmmoBonus(weaponLeft, multiplier);
		ApplyAmmoBonus(weaponRight, multiplier);
		ApplyAmmoBonus(weaponBack, multiplier);
		ApplyAmmoBonus(weaponShoulder, multiplier);
	}

	/// <summary>
	/// Applies the ammo bonus.
	/// </summary>
	/// <param name="absoluteBonus">Absolute bonus.</param>
	/// <param name="relativeBonus">Relative bonus.</param>
	public void ApplyAmmoBonus(float absoluteBonus, float relativeBonus)
	{
		ApplyAmmoBonus(weaponLeft, absoluteBonus, relativeBonus);
		ApplyAmmoBonus(weaponRight, absoluteBonus, relativeBonus);
		ApplyAmmoBonus(weaponBack, absoluteBonus, relativeBonus);
		ApplyAmmoBonus(weaponShoulder, absoluteBonus, relativeBonus);
	}

	/// <summary>
	/// Applies the projectile damage bonus.
	/// </summary>
	/// <param name="absoluteBonus">Absolute bonus.</param>
	/// <param name="relativeBonus">Relative bonus.</param>
	public void ApplyProjectileDamageBonus(float absoluteBonus, float relativeBonus)
	{
		ApplyProjectileDamageBonus(weaponLeft, absoluteBonus, relativeBonus);
		ApplyProjectileDamageBonus(weaponRight, absoluteBonus, relativeBonus);
		ApplyProjectileDamageBonus(weaponBack, absoluteBonus, relativeBonus);
		ApplyProjectileDamageBonus(weaponShoulder, absoluteBonus, relativeBonus);
	}

	/// <summary>
	/// Applies the ammo bonus.
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	/// <param name="multiplier">Multiplier.</param>
	private void ApplyAmmoBonus(WeaponBase weapon, float multiplier)
	{
		if (weapon == null)
		{
			return;
		}

		WeaponAmmunition weaponAmmo = weapon.Get<WeaponAmmunition>();

		if (weaponAmmo != null)
		{
			weaponAmmo.ApplyBonus(multiplier);
		}
	}

	/// <summary>
	/// Applies the ammo bonus.
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	/// <param name="absoluteBonus">Absolute bonus.</param>
	/// <param name="relativeBonus">Relative bonus.</param>
	private void ApplyAmmoBonus(WeaponBase weapon, float absoluteBonus, float relativeBonus)
	{
		if (weapon == null)
		{
			return;
		}

		var ammo = new List<WeaponAmmunition>();

		if (weapon.GetComponent<WeaponAmmunition>() != null)
		{
			ammo.Add(weapon.GetComponent<WeaponAmmunition>());
		}

		var switchblade = weapon.GetComponent<WeaponLogicSwitchblade>();
		if (switchblade != null)
		{
			ammo.Add(switchblade.gunAmmunition);
		}

		for (int i = 0; i < ammo.Count; i++)
		{
			if (ammo[i] != null)
			{
				if (absoluteBonus != float.NegativeInfinity && relativeBonus != float.NegativeInfinity)
				{
					ammo[i].ApplyBonus(absoluteBonus, relativeBonus);
				}
				else
				{
					ammo[i].ammoDrain = 0;
				}
			}
		}
	}

	/// <summary>
	/// Applies the projectile damage bonus.
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	/// <param name="absoluteBonus">Absolute bonus.</param>
	/// <param name="relativeBonus">Relative bonus.</param>
	private void ApplyProjectileDamageBonus(WeaponBase weapon, float absoluteBonus, float relativeBonus)
	{
		if (weapon == null)
		{
			return;
		}

		var projectiles = new List<WeaponProjectile>();

		if (weapon.GetComponent<WeaponLogicTransformable>() != null)
		{
			for (int i = 0; i < weapon.GetComponent<WeaponLogicTransformable>().modes.Length; i++) 
			{
				WeaponBase wepBase = weapon.GetComponent<WeaponLogicTransformable>().modes[i];

				if (wepBase.GetComponent<WeaponProjectile>() != null)
				{
					projectiles.Add(wepBase.GetComponent<WeaponProjectile>());
				}

				WeaponProjectile[] _weapBase = wepBase.GetComponentsInChildren<WeaponProjectile>();

				foreach (var _weap in _weapBase)
				{
					if (!projectiles.Contains(_weap))
					{
						projectiles.Add(_weap);
					}
				}
			}
		}
		else
		{
			if (weapon.GetComponent<WeaponProjectile>() != null)
			{
				projectiles.Add(weapon.GetComponent<WeaponProjectile>());
			}

			WeaponProjectile[] weaponBase = weapon.GetComponentsInChildren<WeaponProjectile>();
			foreach (var weap in weaponBase)
			{
				if (!projectiles.Contains(weap))
				{
					projectiles.Add(weap);
				}
			}
		}

		for (int i = 0; i < projectiles.Count; i++)
		{
			if (projectiles[i] != null)
			{
				projectiles[i].ApplyBonus(absoluteBonus, relativeBonus);
			}
		}
	}

	#region Input

	/// <summary>
	/// Bind control to weapons
	/// </summary>
	private void BindControls()
	{
		playerInput.onPressWeaponLeft += OnPressWeaponLeft;
		playerInput.onHoldWeaponLeft += OnHoldWeaponLeft;
		playerInput.onReleaseWeaponLeft += OnReleaseWeaponLeft;
		playerInput.onPressWeaponLeftSpecial += OnPressWeaponLeftTrick;

		playerInput.onPressWeaponRight += OnPressWeaponRight;
		playerInput.onHoldWeaponRight += OnHoldWeaponRight;
		playerInput.onReleaseWeaponRight += OnReleaseWeaponRight;
		playerInput.onPressWeaponRightSpecial += OnPressWeaponRightTrick;

		playerInput.onPressWeaponShoulder += OnPressWeaponShoulder;
		playerInput.onReleaseWeaponShoulder += OnReleaseWeaponShoulder;
		playerInput.onPressWeaponBack += OnPressWeaponBack;
		playerInput.onReleaseWeaponBack += OnReleaseWeaponBack;
	}

	/// <summary>
	/// Updates the movement direction of the hand weapons.
	/// </summary>
	/// <param name="direction">Direction.</param>
	public void UpdateWeapons(Vector3 direction)
	{
		if (weaponLeft != null)
		{
			weaponLeft.Get<WeaponControl>().movementDirection = direction;
		}
		if (weaponRight != null)
		{
			weaponRight.Get<WeaponControl>().movementDirection = direction;
		}
	}

	public void SetLockTarget(Transform target)
	{
		if (target == null)
		{
			DeactivateLockOn();
		}
		else
		{
			ActivateLockOn(target);
		}
	}

	public void ActivateLockOn(Transform target)
	{
		if (weaponLeft != null)
		{
			if (weaponLeft.Get<WeaponLogic>() != null)
			{
				weaponLeft.Get<WeaponLogic>().SetTarget(target);
			}
		}
		if (weaponRight != null)
		{
			if (weaponRight.Get<WeaponLogic>() != null)
			{
				weaponRight.Get<WeaponLogic>().SetTarget(target);
			}
		}
		if (weaponShoulder != null)
		{
			if (weaponShoulder.Get<WeaponLogic>() != null)
			{
				weaponShoulder.Get<WeaponLogic>().SetTarget(target);
			}
		}
		if (weaponBack != null)
		{
			if (weaponBack.Get<WeaponLogic>() != null)
			{
				weaponBack.Get<WeaponLogic>().SetTarget(target);
			}
		}
		lockTarget = target;
	}

	public void DeactivateLockOn()
	{
		if (weaponLeft != null)
		{
			if (weaponLeft.Get<WeaponLogic>() != null)
			{
				weaponLeft.Get<WeaponLogic>().SetTarget(null);
			}
		}
		if (weaponRight != null)
		{
			if (weaponRight.Get<WeaponLogic>() != null)
			{
				weaponRight.Get<WeaponLogic>().SetTarget(null);
			}
		}
		if (weaponShoulder != null)
		{
			if (weaponShoulder.Get<WeaponLogic>() != null)
			{
				weaponShoulder.Get<WeaponLogic>().SetTarget(null);
			}
		}
		if (weaponBack != null)
		{
			if (weaponBack.Get<WeaponLogic>() != null)
			{
				weaponBack.Get<WeaponLogic>().SetTarget(null);
			}
		}
		lockTarget = null;
	}

	#region Weapon Input

	/// <summary>
	/// Forces the left weapon to be the main weapon
	/// </summary>
	public void ForceWeaponLeft()
	{
		ForceWeapon(weaponLeft, ActiveWeapon.Left);
	}

	private void OnPressWeaponLeft()
	{
		weaponLeft.GetComponent<WeaponLogic>().isTriggerActive = true;
		OnPressWeapon(weaponLeft, ActiveWeapon.Left);
	}

	private void OnHoldWeaponLeft()
	{
		OnHoldWeapon(weaponLeft, ActiveWeapon.Left);
	}

	private void OnPressWeaponLeftTrick()
	{
		OnPressWeaponTrick(weaponLeft, ActiveWeapon.Left);
	}

	/// <summary>
	/// Forces the right weapon to be the main weapon
	/// </summary>
	public void ForceWeaponRight()
	{
		ForceWeapon(weaponRight, ActiveWeapon.Right);
	}

	private void OnPressWeaponRight()
	{
		weaponRight.GetComponent<WeaponLogic>().isTriggerActive = true;
		OnPressWeapon(weaponRight, ActiveWeapon.Right);
	}

	private void OnHoldWeaponRight()
	{
		OnHoldWeapon(weaponRight, ActiveWeapon.Right);
	}

	private void OnPressWeaponRightTrick()
	{
		OnPressWeaponTrick(weaponRight, ActiveWeapon.Right);
	}

	/// <summary>
	/// Forces the shoulder weapon to be the main weapon
	/// </summary>
	public void ForceWeaponShoulder()
	{
		ForceWeapon(weaponShoulder, ActiveWeapon.Shoulder);
	}

	private void OnPressWeaponShoulder()
	{
		if (weaponShoulder != null)
			weaponShoulder.GetComponent<WeaponLogic>().isTriggerActive = true;
		OnPressWeapon(weaponShoulder, ActiveWeapon.Shoulder);
	}

	/// <summary>
	/// Forces the back weapon to be the main weapon
	/// </summary>
	public void ForceWeaponBack()
	{
		ForceWeapon(weaponBack, ActiveWeapon.Back);
	}

	private void OnPressWeaponBack()
	{
		if (weaponBack != null)
			weaponBack.GetComponent<WeaponLogic>().isTriggerActive = true;
		OnPressWeapon(weaponBack, ActiveWeapon.Back);
	}

	private void OnReleaseWeaponLeft()
	{
		weaponLeft.GetComponent<WeaponLogic>().isTriggerActive = false;
		OnReleaseWeapon(weaponLeft, ActiveWeapon.Left);
	}

	private void OnReleaseWeaponRight()
	{
		weaponRight.GetComponent<WeaponLogic>().isTriggerActive = false;
		OnReleaseWeapon(weaponRight, ActiveWeapon.Right);
	}

	private void OnReleaseWeaponShoulder()
	{
		if (weaponShoulder != null)
			weaponShoulder.GetComponent<WeaponLogic>().isTriggerActive = false;
		OnReleaseWeapon(weaponShoulder, ActiveWeapon.Shoulder);
	}

	private void OnReleaseWeaponBack()
	{
		if (weaponBack != null)
			weaponBack.GetComponent<WeaponLogic>().isTriggerActive = false;
		OnReleaseWeapon(weaponBack, ActiveWeapon.Back);
	}

	public void ForceStopWeapons()
	{
		if (weaponLeft != null)
		{
			ForceStopWeapon(weaponLeft);
		}
		if (weaponRight != null)
		{
			ForceStopWeapon(weaponRight);
		}
		if (weaponBack != null)
		{
			ForceStopWeapon(weaponBack);
		}
		if (weaponShoulder != null)
		{
			ForceStopWeapon(weaponShoulder);
		}
	}

	private void ForceStopWeapon(WeaponBase weapon)
	{
		if (weapon == null)
		{
			return;
		}

		WeaponLogic weaponLogic = weapon.GetComponent<WeaponLogic>();

		if (weaponLogic != null)
		{
			weaponLogic.ForceStop();
		}
	}
	#endregion
	#endregion

	#region Weapon Control

	/// <summary>
	/// Forces the specified weapon to be the main weapon
	/// </summary>
	/// <param name="weapon">The weapon to force as the active weapon.</param>
	/// <param name="active">The associated ActiveWeapon Type enum.</param>
	private void ForceWeapon(WeaponBase weapon, ActiveWeapon active)
	{
		if (!allowInput)
		{
			return;
		}
		if (playerHealth.Depleted)
		{
			return;
		}
		if (!playerAnim.canBlendAnimations)
		{
			return;
		}

		activeWeapon = active;
	}

	private void ForceWeaponTrick(WeaponBase weapon, ActiveWeapon active)
	{
		if (!allowInput)
		{
			return;
		}
		if (playerHealth.Depleted)
		{
			return;
		}
		if (!playerAnim.canBlendAnimations)
		{
			return;
		}

		activeWeapon = active;
	}

	/// <summary>
	/// Function to check if the player is allowed to use the weapon, used for several other weapon setting functions
	/// </summary>
	/// <param name="weapon">The target weapon</param>
	/// <param name="active">The ActiveWeapon type</param>
	/// <returns>Whether the weapon can be used</returns>
	private bool CanUseWeapon(WeaponBase weapon, ActiveWeapon active)
	{
		if (!allowInput)
		{
			return false;
		}
		if (playerHealth.Depleted)
		{
			return false;
		}
		if (weapon == null)
		{
			return false;
		}
		if (weapon.Get<WeaponControl>() == null)
		{
			return false;
		}
		if (GetActiveWeapon().Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease && !GetActiveWeapon().Get<WeaponLogic>().isIdle)
		{
			return false;
		}
		if (active == ActiveWeapon.Left && weaponRight.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease && !weaponRight.Get<WeaponLogic>().isIdle)
		{
			return false;
		}
		if (active == ActiveWeapon.Right && weaponLeft.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease && !weaponLeft.Get<WeaponLogic>().isIdle)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Logic for when a weapon is pressed, including whether it should be buffered.
	/// </summary>
	/// <param name="weapon">The target weapon.</param>
	/// <param name="active">The ActiveWeapon type.</param>
	public void OnPressWeapon(WeaponBase weapon, ActiveWeapon active)
	{
		if (!CanUseWeapon(weapon, active))
		{
			return;
		}

		bool buffer = playerInputBuffer.BufferPress(weapon, active);
		if (!buffer && playerAnim.canBlendAnimations)
		{
			SetActiveWeapon(weapon);
			weapon.Get<WeaponControl>().Trigger();
		}
	}

	/// <summary>
	/// Logic for when a weapon is held, including whether it should be buffered.
	/// </summary>
	/// <param name="weapon">The target weapon.</param>
	/// <param name="active">The ActiveWeapon type.</param>
	public void OnHoldWeapon(WeaponBase weapon, ActiveWeapon active)
	{
		if (ignoreHoldInput)
		{
			return;
		}

		if (!CanUseWeapon(weapon, active))
		{
			return;
		}

		if (weapon.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease && weapon.Get<WeaponLogic>().isIdle)
		{
			if (active == ActiveWeapon.Left)
			{
				weaponLeft.GetComponent<WeaponLogic>().isTriggerActive = true;
			}
			else if (active == ActiveWeapon.Right)
			{
				weaponRight.GetComponent<WeaponLogic>().isTriggerActive = true;
			}
			playerInputBuffer.BufferPress(weapon, active);
		}
	}

	/// <summary>
	/// Function to check if the player is allowed to use the weapon, used for several other weapon setting functions
	/// </summary>
	/// <param name="weapon">The target weapon</param>
	/// <param name="active">The ActiveWeapon type</param>
	/// <returns>Whether the weapon can be used</returns>
	private bool CanUseTrick(WeaponBase weapon, ActiveWeapon active)
	{
		if (!allowInput)
		{
			return false;
		}
		if (playerHealth.Depleted)
		{
			return false;
		}
		if (weapon == null)
		{
			return false;
		}
		if (weapon.Get<WeaponControl>() == null)
		{
			return false;
		}
		if (GetActiveWeapon().Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease && !GetActiveWeapon().Get<WeaponLogic>().isIdle)
		{
			return false;
		}
		if (active == ActiveWeapon.Left && weaponRight.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease && !weaponRight.Get<WeaponLogic>().isIdle)
		{
			return false;
		}
		if (active == ActiveWeapon.Right && weaponLeft.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease && !weaponLeft.Get<WeaponLogic>().isIdle)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Logic for when a weapon is pressed, including whether it should be buffered.
	/// </summary>
	/// <param name="weapon">The target weapon.</param>
	/// <param name="active">The ActiveWeapon type.</param>
	public void OnPressWeaponTrick(WeaponBase weapon, ActiveWeapon active)
	{
		if (!CanUseTrick(weapon, active))
		{
			return;
		}

		bool buffer = playerInputBuffer.BufferTrick(weapon, active);
		if (!buffer && playerAnim.canBlendAnimations)
		{
			SetActiveWeapon(weapon);
			weapon.Get<WeaponControl>().TriggerSpecial();
		}
	}

	/// <summary>
	/// Logic for when a weapon is released, including whether it should be buffered.
	/// </summary>
	/// <param name="weapon">The target weapon.</param>
	/// <param name="active">The ActiveWeapon type.</param>
	public void OnReleaseWeapon(WeaponBase weapon, ActiveWeapon active)
	{
		if (weapon == null)
		{
			return;
		}

		if (weapon.Get<WeaponControl>() == null)
		{
			return;
		}

		if (activeWeapon == active && weapon.Get<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease)
		{
			activeWeapon = active;
			playerInputBuffer.BufferRelease(weapon, active);
			weapon.Get<WeaponControl>().TriggerRelease();
		}
	}

	public bool IsBlockingWithAnotherShield(WeaponBlocking weaponTryingToBlock)
	{
		if (weaponLeft.GetComponent<WeaponBlocking>() != null && weaponLeft.GetComponent<WeaponBlocking>() != weaponTryingToBlock)
		{
			if (weaponLeft.GetComponent<WeaponLogic>().isTriggerActive)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else if (weaponRight.GetComponent<WeaponBlocking>() != null && weaponRight.GetComponent<WeaponBlocking>() != weaponTryingToBlock)
		{
			if (weaponRight.GetComponent<WeaponLogic>().isTriggerActive)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		return false;
	}
	#endregion

	#region AI Control

	/// <summary>
	/// Control for when the player's AI triggers a weapon.
	/// </summary>
	public void AI_UseRandomWeapon()
	{
		if (!allowInput)
		{
			return;
		}
		if (playerHealth.Depleted)
		{
			return;
		}
		if (!playerAnim.canBlendAnimations)
		{
			return;
		}

		int num = UnityEngine.Random.Range(0, weaponPool.Count);
		SetActiveWeapon(weaponPool[num]);
		OnPressWeapon(weaponPool[num], activeWeapon);
	}

	public void AI_UseTrickWeapon()
	{
		if(!AI_HasTrickWeapon())
		{
			return;
		}

		int num = UnityEngine.Random.Range(0, trickWeaponPool.Count);
		SetActiveWeapon(trickWeaponPool[num]);
		OnPressWeaponTrick(trickWeaponPool[num], activeWeapon);
	}

	public void AI_UseMeleeWeapon()
	{
		if (!AI_HasMeleeWeapon())
		{
			return;
		}

		int num = UnityEngine.Random.Range(0, meleeWeaponPool.Count);
		SetActiveWeapon(meleeWeaponPool[num]);
		OnPressWeapon(meleeWeaponPool[num], activeWeapon);
	}

	public void AI_UseRangedWeapon()
	{
		if (AI_RangedWeaponsAvailable().Count < 1)
		{
			return;
		}

		int num = UnityEngine.Random.Range(0, rangedWeaponPool.Count);
		if (rangedWeaponPool[num].GetComponent<WeaponControl>().controlType == WeaponControl.Type.OneShot)
		{
			SetActiveWeapon(rangedWeaponPool[num]);
			OnPressWeapon(rangedWeaponPool[num], activeWeapon);
		}
		else if (rangedWeaponPool[num].GetComponent<WeaponControl>().controlType == WeaponControl.Type.HoldAndRelease)
		{
			StartCoroutine(AI_UseHeldWeapon(rangedWeaponPool[num]));
		}
	}

	public IEnumerator AI_UseHeldWeapon(WeaponBase weapon)
	{
		SetActiveWeapon(weapon);
		OnPressWeapon(weapon, activeWeapon);
		yield return new WaitForSeconds(3);
		OnReleaseWeapon(weapon, activeWeapon);
	}

	public void AI_UseParry()
	{
		if (!AI_HasParryWeapon())
		{
			return;
		}

		int num = UnityEngine.Random.Range(0, parryWeaponPool.Count);
		SetActiveWeapon(parryWeaponPool[num]);
		OnPressWeaponTrick(parryWeaponPool[num], activeWeapon);
	}

	public void AI_UseBlock()
	{
		if (!AI_HasBlockWeapon())
		{
			return;
		}

		int num = UnityEngine.Random.Range(0, blockWeaponPool.Count);
		SetActiveWeapon(blockWeaponPool[num]);
		OnPressWeapon(blockWeaponPool[num], activeWeapon);
	}

	public void AI_UseDodge()
	{
		if (!AI_HasDodgeWeapon())
		{
			return;
		}

		int num = UnityEngine.Random.Range(0, dodgeWeaponPool.Count);
		SetActiveWeapon(dodgeWeaponPool[num]);
		OnPressWeapon(dodgeWeaponPool[num], activeWeapon);
	}

	public void AI_UseBash()
	{
		if (!AI_HasBashWeapon())
		{
			return;
		}

		int num = UnityEngine.Random.Range(0, bashWeaponPool.Count);
		SetActiveWeapon(bashWeaponPool[num]);
		OnPressWeaponTrick(bashWeaponPool[num], activeWeapon);
	}

	public bool AI_HasOnlyMeleeShields()
	{
		if (!AI_HasMeleeWeapon())
		{
			return false;
		}

		bool result = false;

		bool hasSecondaryShield = false;
		bool hasLeftShield = false;

		if (weaponRight.GetComponent<WeaponLogicShieldBash>() != null || weaponRight.GetComponent<WeaponLogicShieldDash>() != null)
		{
			hasSecondaryShield = true;
		}
		if (weaponLeft.GetComponent<WeaponLogicShieldBash>() != null || weaponLeft.GetComponent<WeaponLogicShieldDash>() != null)
		{
			hasLeftShield = true;
		}

		if (hasSecondaryShield && hasLeftShield)
		{
			result = true;
		}
		else
		{
			result = false;
		}


		return result;
	}

	public bool AI_HasMeleeWeapon()
	{
		bool result = false;

		if (meleeWeaponPool.Count > 0)
		{
			result = true;
		}

		return result;
	}

	public bool AI_HasRangedWeapon()
	{
		bool result = false;

		if (rangedWeaponPool.Count > 0)
		{
			result = true;
		}

		return result;
	}

	public bool AI_HasAnyAmmoLeft()
	{
		bool result = false;

		for (int i = 0; i < rangedWeaponPool.Count; i++)
		{
			WeaponAmmunition ammo = rangedWeaponPool[i].GetComponent<WeaponAmmunition>();

			if (ammo == null || !ammo.Empty || ammo.IsReloadable)
			{
				result = true;
			}
		}

		return result;
	}

	/// <summary>
	/// Return a list of ranged weapons that's available
	/// </summary>
	/// <returns>The weapons</returns>
	public List<WeaponBase> AI_RangedWeaponsAvailable()
	{
		List<WeaponBase> result = new List<WeaponBase>();

		for (int i = 0; i < rangedWeaponPool.Count; i++)
		{
			bool isEmpty = false;
			bool isOnCooldown = false;

			WeaponLogicGun gunLogic = rangedWeaponPool[i].GetComponent<WeaponLogicGun>();
			WeaponAmmunition ammo = rangedWeaponPool[i].GetComponent<WeaponAmmunition>();

			if (gunLogic != null)
			{
				isOnCooldown = gunLogic.isOnCooldown;
			}

			if (ammo != null)
			{
				if (!ammo.IsReloadable)
				{
					isEmpty = ammo.Empty;
				}
			}

			if (!isEmpty && !isOnCooldown)
			{
				result.Add(rangedWeaponPool[i]);
			}
		}


		return result;
	}

	public List<WeaponBase> AI_MeleeWeaponsAvailable()
	{
		List<WeaponBase> result = new List<WeaponBase>();

		for (int i = 0; i < meleeWeaponPool.Count; i++)
		{
			bool isEmpty = false;
			bool isOnCooldown = false;

			WeaponLogicTransformable transform = meleeWeaponPool[i].GetComponent<WeaponLogicTransformable>();
			WeaponLogicGun gunLogic;
			WeaponLogicShieldBash shieldBash = meleeWeaponPool[i].GetComponent<WeaponLogicShieldBash>();
			WeaponLogic logic = meleeWeaponPool[i].GetComponent<WeaponLogic>();
			WeaponAmmunition ammo;

			if (transform != null)
			{
				gunLogic = transform.activeMode.GetComponent<WeaponLogicGun>();
				ammo = transform.activeMode.GetComponent<WeaponAmmunition>();
			}
			else
			{
				gunLogic = meleeWeaponPool[i].GetComponent<WeaponLogicGun>();
				ammo = meleeWeaponPool[i].GetComponent<WeaponAmmunition>();
			}




			if (gunLogic != null)
			{
				isOnCooldown = gunLogic.isOnCooldown;
			}
			if (ammo != null)
			{
				if (!ammo.IsReloadable)
				{
					isEmpty = ammo.Empty;
				}
			}


			if (!isEmpty && !isOnCooldown)
			{
				result.Add(meleeWeaponPool[i]);
			}
		}


		return result;
	}

	public List<WeaponBase> AI_DodgeWeaponsAvailable()
	{
		List<WeaponBase> result = new List<WeaponBase>();

		for (int i = 0; i < dodgeWeaponPool.Count; i++)
		{
			bool isEmpty = false;
			bool isOnCooldown = false;

			WeaponLogicGun gunLogic = dodgeWeaponPool[i].GetComponent<WeaponLogicGun>();
			WeaponAmmunition ammo = dodgeWeaponPool[i].GetComponent<WeaponAmmunition>();

			if (gunLogic != null)
			{
				isOnCooldown = gunLogic.isOnCooldown;
			}

			if (ammo != null)
			{
				if (!ammo.IsReloadable)
				{
					isEmpty = ammo.Empty;
				}
			}

			if (!isEmpty && !isOnCooldown)
			{
				result.Add(dodgeWeaponPool[i]);
			}
		}


		return result;
	}

	public List<WeaponBase> AI_BashWeaponsAvailable()
	{
		List<WeaponBase> result = new List<WeaponBase>();

		for (int i = 0; i < bashWeaponPool.Count; i++)
		{
			bool isEmpty = false;
			bool isOnCooldown = false;

			WeaponLogicGun gunLogic = bashWeaponPool[i].GetComponent<WeaponLogicGun>();
			WeaponAmmunition ammo = bashWeaponPool[i].GetComponent<WeaponAmmunition>();

			if (gunLogic != null)
			{
				isOnCooldown = gunLogic.isOnCooldown;
			}

			if (ammo != null)
			{
				if (!ammo.IsReloadable)
				{
					isEmpty = ammo.Empty;
				}
			}

			if (!isEmpty && !isOnCooldown)
			{
				result.Add(bashWeaponPool[i]);
			}
		}


		return result;
	}

	public List<WeaponBase> AI_TrickWeaponsAvailable()
	{
		List<WeaponBase> result = new List<WeaponBase>();

		for (int i = 0; i < trickWeaponPool.Count; i++)
		{
			bool available = true;
			WeaponChargeGauge chargeGauge = trickWeaponPool[i].GetComponent<WeaponChargeGauge>();
			WeaponLogicDominus dominus = trickWeaponPool[i].GetComponent<WeaponLogicDominus>();

			if (chargeGauge != null)
			{
				available = chargeGauge.Full;
			}
			if (dominus != null)
			{
				available = dominus.hasCharge;
			}

			if (available)
			{
				result.Add(trickWeaponPool[i]);
			}
		}

		return result;
	}

	public bool AI_HasParryWeapon()
	{
		bool result = false;

		if (parryWeaponPool.Count > 0)
		{
			result = true;
		}

		return result;
	}

	public bool AI_HasBlockWeapon()
	{
		bool result = false;

		if (blockWeaponPool.Count > 0)
		{
			result = true;
		}

		return result;
	}

	public bool AI_HasTrickWeapon()
	{
		bool result = false;

		if (trickWeaponPool.Count > 0)
		{
			result = true;
		}

		return result;
	}

	public bool AI_HasDodgeWeapon()
	{
		bool result = false;

		if (dodgeWeaponPool.Count > 0)
		{
			result = true;
		}

		return result;
	}

	public bool AI_HasBashWeapon()
	{
		bool result = false;

		if (bashWeaponPool.Count > 0)
		{
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Control for when the player's AI triggers a weapon, and it's a combo swing
	/// </summary>
	public void AI_ReuseLastWeapon()
	{
		if (!allowInput)
		{
			return;
		}
		if (playerHealth.Depleted)
		{
			return;
		}
		if (!playerAnim.canBlendAnimations)
		{
			return;
		}

		OnPressWeapon(GetActiveWeapon(), activeWeapon);
	}

	#endregion
}
