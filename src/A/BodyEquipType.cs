/// <summary>
/// Body slot of an EquippableBody; EquippableList filters heads, torsos, arms and legs by it.
/// </summary>
public enum BodyEquipType
{
	Head,
	Torso,
	Arms,
	Legs
}
