/// <summary>
/// Hand slot values; None is zero, so an unset field means none.
/// </summary>
public enum WeaponHandSlot
{
    None,
    LeftHand,
    RightHand
}
