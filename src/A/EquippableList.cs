/*
 * Holds the loaded equipment assets in one list and answers queries by id or slot. Every query
 * scans the list in order, so the order of the items follows data, which Data sorts by id when it
 * builds the list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Equippable List")]
public class EquippableList : ScriptableObject
{
	public List<Equippable> data = new List<Equippable>();

	/// <summary>
	/// Returns the first item that both has type T and matches id, or null; with duplicate ids, the
	/// earlier entry wins.
	/// </summary>
	public T Get<T>(int id) where T : Equippable
	{
		foreach (Equippable equippable in data)
		{
			T item = equippable as T;
			if (item != null && item.id == id)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// False for an unknown id, an id that belongs to a weapon, or a body made for another slot.
	/// </summary>
	public bool IsValidBody(int id, BodyEquipType equipType)
	{
		EquippableBody body = Get<EquippableBody>(id);
		return body != null && body.equipType == equipType;
	}

	public bool IsValidWeapon(int id, WeaponEquipType equipType)
	{
		EquippableWeapon weapon = Get<EquippableWeapon>(id);
		return weapon != null && weapon.equipType == equipType;
	}

	public List<EquippableBody> GetHeads()
	{
		return GetBodies(BodyEquipType.Head);
	}

	public List<EquippableBody> GetTorsos()
	{
		return GetBodies(BodyEquipType.Torso);
	}

	public List<EquippableBody> GetArms()
	{
		return GetBodies(BodyEquipType.Arms);
	}

	public List<EquippableBody> GetLegs()
	{
		return GetBodies(BodyEquipType.Legs);
	}

	/// <summary>
	/// With includeEmpty set, a null entry is appended last, so callers must allow null items.
	/// </summary>
	public List<EquippableWeapon> GetArmWeapons(bool includeEmpty = false)
	{
		return GetWeapons(WeaponEquipType.Hands, includeEmpty);
	}

	public List<EquippableWeapon> GetShoulderWeapons(bool includeEmpty = false)
	{
		return GetWeapons(WeaponEquipType.Shoulder, includeEmpty);
	}

	public List<EquippableWeapon> GetBackWeapons(bool includeEmpty = false)
	{
		return GetWeapons(WeaponEquipType.Back, includeEmpty);
	}

	/// <summary>
	/// Internals never get the extra null entry.
	/// </summary>
	public List<EquippableWeapon> GetInternals()
	{
		return GetWeapons(WeaponEquipType.Internal, false);
	}

	private List<EquippableBody> GetBodies(BodyEquipType equipType)
	{
		List<EquippableBody> list = new List<EquippableBody>();
		foreach (Equippable equippable in data)
		{
			EquippableBody body = equippable as EquippableBody;
			if (body != null && body.equipType == equipType)
			{
				list.Add(body);
			}
		}
		return list;
	}

	private List<EquippableWeapon> GetWeapons(WeaponEquipType equipType, bool includeEmpty)
	{
		List<EquippableWeapon> list = new List<EquippableWeapon>();
		foreach (Equippable equippable in data)
		{
			EquippableWeapon weapon = equippable as EquippableWeapon;
			if (weapon != null && weapon.equipType == equipType)
			{
				list.Add(weapon);
			}
		}
		// The null is added once, after all real weapons, even when no weapon matched, so the
		// result can be just [null].
		if (includeEmpty)
		{
			list.Add(null);
		}
		return list;
	}
}
