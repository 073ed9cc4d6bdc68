// Default weapon logic class (manages control and raycasting of a melee weapon)
public class WeaponLogicDefault : WeaponLogic
{
    /// <summary>
    /// Overrides without calling base, so no attack input is bound.
    /// </summary>
    public override void BindControls()
    {
    }
}
