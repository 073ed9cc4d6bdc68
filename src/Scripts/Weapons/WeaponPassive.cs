/*
 * Describes one passive stat bonus a weapon grants: its kind, a flat amount, and a relative amount
 * that the inspector limits to the range -5 to 5.
 */
using UnityEngine;

public class WeaponPassive : MonoBehaviour
{
    public enum Type
    {
        Ammo,
        Health,
        Stability,
        Boost,
        FowardMovement,
        BackwardMovement,
        SidewardMovement,
        UpwardMovement,
        QuickBoostStrength,
        JumpBoostStrength,
        Hover,
        Invulnerability,
        InfiniteAmmo,
        Deflection,
        ProjectileDamageBonus,
    }

    public Type type;

    public float absoluteBonus;
    [Range (-5, 5)]
    public float relativeBonus;

    /// <summary>
    /// Every movement and boost-strength kind shares the label Move Speed; every other kind uses
    /// its enum name.
    /// </summary>
    public string GetTypeString ()
    {
        if (type == Type.QuickBoostStrength || type == Type.FowardMovement || type == Type.BackwardMovement
            || type == Type.SidewardMovement || type == Type.UpwardMovement || type == Type.JumpBoostStrength)
            return "Move Speed";

        return type.ToString ();
    }
}
