/*
 * Equipment asset for a single body slot, chosen by equipType, with base stats.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Data/Equippable Body")]
public class EquippableBody : Equippable
{
	public BodyEquipType equipType;

	[Header("Stats")]
	public float baseHealth;
	public float baseSpeed;
	public float baseStrength;
}
