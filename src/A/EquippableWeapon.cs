/*
 * Weapon asset for a mount slot, with placement overrides for each side and shoulder mount
 * objects. The Get…Range methods read stat components from the prefab and its children and collect
 * them into an EquippableRange for display.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Equippable Weapon")]
public class EquippableWeapon : Equippable
{
	public WeaponEquipType equipType;
	public float weight;
	public string specialType;

	[Header("Transform Overrides")]
	public bool forceOverridePosition;
	public bool forceOverrideRotation;
	public bool forceOverrideScale;
	public Vector3 positionLeft;
	public Vector3 positionRight;
	public Vector3 rotationLeft;
	public Vector3 rotationRight;
	public Vector3 scaleLeft = Vector3.one;
	public Vector3 scaleRight = Vector3.one;

	[Header("Shoulder Mounts")]
	public GameObject shoulderObjectLeft;
	public GameObject shoulderObjectRight;

	/// <summary>
	/// Two assets are equal when their ids match, even if they are different objects.
	/// </summary>
	public bool Equals(EquippableWeapon other)
	{
		return other != null && other.id == id;
	}

	public EquippableRange GetDamageRange()
	{
		EquippableRange range = new EquippableRange();
		// With no prefab, the range stays empty and prints "--".
		if (equippablePrefab == null)
		{
			return range;
		}

		// Each of the five directional attacks counts separately; zero or negative damage values
		// are skipped by Include.
		foreach (WeaponDamage damage in equippablePrefab.GetComponentsInChildren<WeaponDamage>())
		{
			range.Include(damage.neutralAttack.healthDamage);
			range.Include(damage.forwardAttack.healthDamage);
			range.Include(damage.backAttack.healthDamage);
			range.Include(damage.leftAttack.healthDamage);
			range.Include(damage.rightAttack.healthDamage);
		}
		foreach (WeaponProjectile projectile in equippablePrefab.GetComponentsInChildren<WeaponProjectile>())
		{
			// A projectile's value is its damage for a whole shot: 10 per projectile times 3 per
			// shot gives 30, and a count of 0 is raised to 1, which gives 10.
			range.Include(projectile.healthDamagePerProjectile * Mathf.Max(1, projectile.projectilePerShot));
		}
		return range;
	}

	public EquippableRange GetAmmunitionRange()
	{
		EquippableRange range = new EquippableRange();
		if (equippablePrefab != null)
		{
			foreach (WeaponAmmunition ammunition in equippablePrefab.GetComponentsInChildren<WeaponAmmunition>())
			{
				range.Include(ammunition.ammoMax);
			}
		}
		return range;
	}

	public EquippableRange GetDurabilityRange()
	{
		EquippableRange range = new EquippableRange();
		if (equippablePrefab != null)
		{
			foreach (WeaponDurability durability in equippablePrefab.GetComponentsInChildren<WeaponDurability>())
			{
				range.Include(durability.maxValue);
			}
		}
		return range;
	}
}
