/// <summary>
/// Equipment category on each Equippable; GetDisplayString shows its name in capitals.
/// </summary>
public enum EquipClass
{
	Light,
	Standard,
	Heavy,
	Melee,
	Gun,
	Missile,
	Beam,
	Shield,
	Transforming,
	Booster,
	Internal
}
