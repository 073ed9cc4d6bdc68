/*
 * Common asset data for equipment: the id used in EquippableList lookups, the display text and
 * icons, and the prefab that EquippableWeapon reads for stats.
 */
using UnityEngine;

public class Equippable : ScriptableObject
{
	public int id;
	public string displayName;
	public string flavorText;
	public EquipClass equipClass;
	public Manufacturer manufacturer;

	[Header("Display")]
	public Sprite displyIconBig;
	public Sprite displyIconSmall;

	[Header("Prefab")]
	public GameObject equippablePrefab;
}
