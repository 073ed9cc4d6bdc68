/// <summary>
/// Maker of an Equippable, stored on each equipment asset.
/// </summary>
public enum Manufacturer
{
	Garrison,
	Archangel,
	Independent
}
