using UnityEngine;

/// <summary>
/// Base for parts of a weapon display: WeaponUI passes itself in through Initialize, and SetColor
/// does nothing unless a subclass overrides it.
/// </summary>
public class WeaponUIElement : MonoBehaviour
{
    [HideInInspector]
    public WeaponUI baseWeaponUI;

    public virtual void Initialize (WeaponUI weaponUI)
    {
        baseWeaponUI = weaponUI;
    }

    public virtual void SetColor (Color color)
    {

    }
}
