/// <summary>
/// Two slot values; an unset field defaults to Back, the zero value.
/// </summary>
public enum WeaponAuxSlot
{
    Back,
    Shoulder
}
