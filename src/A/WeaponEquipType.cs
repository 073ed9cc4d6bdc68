/// <summary>
/// Weapon mount slot; EquippableList filters weapons by this value.
/// </summary>
public enum WeaponEquipType
{
	Hands,
	Shoulder,
	Back,
	Internal
}
