/*
 * Applies garage equipment choices to one mech profile and answers whether a given part is fitted.
 * SetTarget stores an index, and every other call looks up Profile.Instance.mechProfiles by that
 * index afresh, so changing the target redirects all later equips and queries. Body slots are
 * overwritten, weapon slots toggle off when the same item is picked again, and internal weapons
 * toggle in a capped list. Each equip method that finds a profile then saves it. The IsEquippedAt
 * query also decides whether a weapon equip clears its slot or assigns to it.
 */
using UnityEngine;

public class GarageMechEquipEvaluator : MonoBehaviour {

    /// <summary>
    /// Index into Profile.Instance.mechProfiles; only SetTarget writes it, through the private
    /// setter.
    /// </summary>
    private int _targetMechIndex;
    public int targetMechIndex
    {
        get { return _targetMechIndex; }
        private set { _targetMechIndex = value; }
    }

    /// <summary>
    /// Re-read on every access rather than cached, so it always follows the current index and
    /// whatever Profile.Instance holds now. The null checks below only catch a null entry at that
    /// index.
    /// </summary>
    public MechProfile targetProfile {
        get { return Profile.Instance.mechProfiles[targetMechIndex]; }
    }

    public void SetTarget(int mechIndex)
    {
        targetMechIndex = mechIndex;
    }

    /// <summary>
    /// Body slots take the item as it is. Anything that isn't an EquippableBody leaves the head
    /// unchanged, yet the profile is still saved. The torso, arms and legs methods below follow the
    /// same pattern.
    /// </summary>
    public void EquipHead(Equippable equippable)
    {
        if (targetProfile == null) return;
        EquippableBody body = equippable as EquippableBody;
        if (body != null)
        {
            targetProfile.body.head = body;
        }

        Profile.Instance.Save();
    }

    public void EquipTorso(Equippable equippable)
    {
        if (targetProfile == null) return;
        EquippableBody body = equippable as EquippableBody;
        if (body != null)
        {
            targetProfile.body.torso = body;
        }

        Profile.Instance.Save();
    }

    public void EquipArms(Equippable equippable)
    {
        if (targetProfile == null) return;
        EquippableBody body = equippable as EquippableBody;
        if (body != null)
        {
            targetProfile.body.arms = body;
        }

        Profile.Instance.Save();
    }

    public void EquipLegs(Equippable equippable)
    {
        if (targetProfile == null) return;
        EquippableBody body = equippable as EquippableBody;
        if (body != null)
        {
            targetProfile.body.legs = body;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Toggles the left-hand slot: picking the item already there clears it, and anything else
    /// replaces it. A non-weapon argument casts to null, so it also leaves the slot empty. The
    /// right, shoulder and back methods below work the same way.
    /// </summary>
    public void EquipLW(Equippable equippable)
    {
        if (targetProfile == null) return;
        EquippableWeapon weapon = equippable as EquippableWeapon;
        if (IsEquippedAt(GarageMechEquipMenu.MenuType.WeaponLeft, equippable))
        {
            targetProfile.weapons.left = null;
        }
        else
        {
            targetProfile.weapons.left = weapon;
        }

        Profile.Instance.Save();
    }

    public void EquipRW(Equippable equippable)
    {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        if (IsEquippedAt(GarageMechEquipMenu.MenuType.WeaponRight, equippable))
        {
            targetProfile.weapons.right = null;
        }
        else
        {
            targetProfile.weapons.right = weapon;
        }

        Profile.Instance.Save();
    }

    public void EquipSW(Equippable equippable)
    {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        if (IsEquippedAt(GarageMechEquipMenu.MenuType.WeaponShoulder, equippable))
        {
            targetProfile.weapons.shoulder = null;
        }
        else
        {
            targetProfile.weapons.shoulder = weapon;
        }

        Profile.Instance.Save();
    }

    public void EquipBW(Equippable equippable)
    {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        if (IsEquippedAt(GarageMechEquipMenu.MenuType.WeaponBack, equippable))
        {
            targetProfile.weapons.back = null;
        }
        else
        {
            targetProfile.weapons.back = weapon;
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Internal weapons form a list rather than a slot. An equipped one is removed; otherwise one
    /// is added only while internalsCount is below Data.Instance.maxEquippableInternal. With a cap
    /// of 3 and three fitted, a new pick changes nothing, but the profile is still saved.
    /// </summary>
    public void EquipIW(Equippable equippable)
    {
        if (targetProfile == null) return;

        EquippableWeapon weapon = equippable as EquippableWeapon;
        if(targetProfile.weapons.IsEquipped(weapon))
        {
            targetProfile.weapons.RemoveInternal(weapon);
        }
        else if(targetProfile.weapons.internalsCount < Data.Instance.maxEquippableInternal)
        {
            targetProfile.weapons.AddInternal(weapon);
        }

        Profile.Instance.Save();
    }

    /// <summary>
    /// Dispatches on the runtime type and searches every slot of the matching kind. It returns
    /// false when there is no profile, or for an Equippable that is neither a weapon nor a body
    /// part.
    /// </summary>
    public bool IsEquipped(Equippable equippable)
    {
        if (targetProfile != null)
        {
            if (equippable is EquippableWeapon)
            {
                return IsEquippedWeapon(equippable);
            }
            else if (equippable is EquippableBody)
            {
                return IsEquippedBody(equippable);
            }
        }

        return false;
    }

    /// <summary>
    /// Checks the one slot named by the menu type, unlike IsEquipped, which searches all of them.
    /// Internal slots defer to weapons.IsEquipped, and any other type yields false.
    /// </summary>
    public bool IsEquippedAt(GarageMechEquipMenu.MenuType type, Equippable equippable)
    {
        if (targetProfile == null) return false;
        if(type == GarageMechEquipMenu.MenuType.BodyHead)
        {
            return targetProfile.body.head == equippable;
        }
        else if(type == GarageMechEquipMenu.MenuType.BodyTorso)
        {
            return targetProfile.body.torso == equippable;
        }
        else if (type == GarageMechEquipMenu.MenuType.BodyArms)
        {
            return targetProfile.body.arms == equippable;
        }
        else if (type == GarageMechEquipMenu.MenuType.BodyLegs)
        {
            return targetProfile.body.legs == equippable;
        }
        else if(type == GarageMechEquipMenu.MenuType.WeaponLeft)
        {
            return targetProfile.weapons.left == equippable;
        }
        else if (type == GarageMechEquipMenu.MenuType.WeaponRight)
        {
            return targetProfile.weapons.right == equippable;
        }
        else if (type == GarageMechEquipMenu.MenuType.WeaponShoulder)
        {
            return targetProfile.weapons.shoulder == equippable;
        }
        else if (type == GarageMechEquipMenu.MenuType.WeaponBack)
        {
            return targetProfile.weapons.back == equippable;
        }
        else if (type == GarageMechEquipMenu.MenuType.WeaponInternal)
        {
            return targetProfile.weapons.IsEquipped(equippable);
        }

        return false;
    }

    /// <summary>
    /// Only reached from IsEquipped after its null check, so targetProfile is non-null here. It
    /// checks the four fixed weapon slots first, then the internals list.
    /// </summary>
    bool IsEquippedWeapon(Equippable equippable)
    {
        EquippableWeapon equippableWeapon = equippable as EquippableWeapon;
        if (equippableWeapon == null) return false;
        if (targetProfile.weapons.left == equippableWeapon)
        {
            return true;
        }
        else if (targetProfile.weapons.right == equippableWeapon)
        {
            return true;
        }
        else if (targetProfile.weapons.shoulder == equippableWeapon)
        {
            return true;
        }
        else if (targetProfile.weapons.back == equippableWeapon)
        {
            return true;
        }
        else if (targetProfile.weapons.internals.Contains(equippable as EquippableWeapon))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same contract as IsEquippedWeapon, applied to the four body slots.
    /// </summary>
    bool IsEquippedBody(Equippable equippable)
    {
        EquippableBody equippableBody = equippable as EquippableBody;
        if (equippableBody == null) return false;
        if (targetProfile.body.head == equippableBody)
        {
            return true;
        }
        else if (targetProfile.body.torso == equippableBody)
        {
            return true;
        }
        else if (targetProfile.body.arms == equippableBody)
        {
            return true;
        }
        else if (targetProfile.body.legs == equippableBody)
        {
            return true;
        }

        return false;
    }
}
