/*
 * Holds a mech's weapon loadout: four single slots, each with its own color profile, plus a list
 * of internal weapons without colors. Within this class, internals are filled through AddInternal,
 * which drops nulls and duplicates and records the last slot index touched. The loadout
 * round-trips through SimpleJSON. When writing, empty slots are left out. When reading, an id that
 * is invalid for its slot is replaced by the default bot preset's id for that slot. The
 * randomizers draw weapons from the shared Data instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class MechProfileWeapon
{
    public EquippableWeapon left;
    public ColorProfile leftColor;
    public EquippableWeapon right;
    public ColorProfile rightColor;
    public EquippableWeapon back;
    public ColorProfile backColor;
    public EquippableWeapon shoulder;
    public ColorProfile shoulderColor;
    public List<EquippableWeapon> internals; // Max. of three
    /// <summary>
    /// Index of the last internal slot after the most recent add or remove, kept between 0 and 3.
    /// </summary>
    public int lastModifiedInternalSlot;

    public MechProfileWeapon(MechProfileWeapon copyFrom)
    {
        // Color profiles are rebuilt from the source's, while the weapon slots are assigned the
        // same references.
        leftColor = new ColorProfile(copyFrom.leftColor);
        rightColor = new ColorProfile(copyFrom.rightColor);
        backColor = new ColorProfile(copyFrom.backColor);
        shoulderColor = new ColorProfile(copyFrom.shoulderColor);
        left = copyFrom.left;
        right = copyFrom.right;
        back = copyFrom.back;
        shoulder = copyFrom.shoulder;
        internals = new List<EquippableWeapon>();
        // Rebuilt through AddInternal, so null and repeated entries of the source are dropped and
        // lastModifiedInternalSlot is recomputed rather than copied; with no internals it stays 0.
        foreach (EquippableWeapon eq in copyFrom.internals)
        {
            AddInternal(eq);
        }
    }

    public MechProfileWeapon()
    {
        leftColor = new ColorProfile();
        rightColor = new ColorProfile();
        backColor = new ColorProfile();
        shoulderColor = new ColorProfile();
        internals = new List<EquippableWeapon>();
    }

    public void RandomizeBody()
    {
        // Indices are drawn independently, so left and right may get the same weapon; each list
        // must be non-empty for the indexing below.
        int indexWeaponLeft = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetArmWeapons(false).Count);
        int indexWeaponRight = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetArmWeapons(false).Count);
        int indexShoulder = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetShoulderWeapons(false).Count);
        int indexBack = UnityEngine.Random.Range(0, Data.Instance.Equippables.GetBackWeapons(false).Count);

        left = Data.Instance.Equippables.GetArmWeapons(false)[indexWeaponLeft];
        right = Data.Instance.Equippables.GetArmWeapons(false)[indexWeaponRight];
        shoulder = Data.Instance.Equippables.GetShoulderWeapons(false)[indexShoulder];
        back = Data.Instance.Equippables.GetBackWeapons(false)[indexBack];
    }

    public void RandomizeColor()
    {
        leftColor.Randomize();
        rightColor.Randomize();
        shoulderColor.Randomize();
        backColor.Randomize();
    }

    public void RandomizeColorOverall()
    {
        leftColor.Randomize();
        // Every slot takes the left slot's randomized colors, giving the whole loadout one
        // palette.
        rightColor.SetColorArray(leftColor.asArray);
        shoulderColor.SetColorArray(leftColor.asArray);
        backColor.SetColorArray(leftColor.asArray);
    }

    public void RandomizeColor(int seed)
    {
        // Reseeds Unity's global generator, so the same seed yields the same palette, and later
        // Random calls anywhere continue from this seed.
        UnityEngine.Random.InitState(seed);
        RandomizeColorOverall();
    }

    public int internalsCount
    {
        get
        {
            return internals.Count;
        }
    }

    public bool canEquipInternal
    {
        get
        {
            // The limit comes from the shared Data instance rather than from the internals list.
            return internals.Count < Data.Instance.maxEquippableInternal;
        }
    }

    public bool IsEquipped(Equippable equippable)
    {
        // A non-weapon equippable becomes null through the as cast before the slot checks run.
        return this.IsEquipped(equippable as EquippableWeapon);
    }

    public bool IsEquipped(EquippableWeapon weapon)
    {
        if (left != null && left.Equals(weapon))
        {
            return true;
        }
        if (right != null && right.Equals(weapon))
        {
            return true;
        }
        if (shoulder != null && shoulder.Equals(weapon))
        {
            return true;
        }
        if (back != null && back.Equals(weapon))
        {
            return true;
        }
        if (IsEquippedInternal(weapon))
        {
            return true;
        }
        return false;
    }

    public bool IsEquipped_Left(EquippableWeapon weapon)
    {
        if (left != null && left.Equals(weapon))
        {
            return true;
        }
        return false;
    }

    public bool IsEquipped_Right(EquippableWeapon weapon)
    {
        if (right != null && right.Equals(weapon))
        {
            return true;
        }
        return false;
    }

    public void AddInternal(EquippableWeapon weapon)
    {
        if (weapon != null)
        {
            if (!IsEquippedInternal(weapon))
            {
                internals.Add(weapon);
            }
        }
        // Recomputed even when nothing was added: an empty list gives -1, which is clamped to 0,
        // and after a third internal the value is 2.
        lastModifiedInternalSlot = internals.Count - 1;
        lastModifiedInternalSlot = Mathf.Clamp(lastModifiedInternalSlot, 0, 3);
    }

    public void RemoveInternal(EquippableWeapon weapon)
    {
        if (weapon != null)
        {
            // List.Remove drops only the first equal entry; removing one of three internals leaves
            // the slot index at 1.
            internals.Remove(weapon);
        }
        lastModifiedInternalSlot = internals.Count - 1;
        lastModifiedInternalSlot = Mathf.Clamp(lastModifiedInternalSlot, 0, 3);
    }

    private bool IsEquippedInternal(EquippableWeapon weapon)
    {
        bool isEquipped = false;
        foreach (EquippableWeapon eq in internals)
        {
            // Null entries are skipped, so they never match.
            if (eq != null && eq.Equals(weapon))
            {
                isEquipped = true;
                break;
            }
        }
        return isEquipped;
    }

    public JSONClass ToJsonObject()
    {
        JSONClass jsonObj = new JSONClass();

        // Left arm
        if (left != null)
        {
            // Empty slots write neither id nor color, so reading them back leaves the weapon null
            // and the color at its default.
            jsonObj.Add("left", new JSONData(left.id));
            jsonObj.Add("left_color", leftColor.ToJsonObject());
        }
        // Right arm
        if (right != null)
        {
            jsonObj.Add("right", new JSONData(right.id));
            jsonObj.Add("right_color", rightColor.ToJsonObject());
        }
        // Shoulder
        if (shoulder != null)
        {
            jsonObj.Add("shoulder", new JSONData(shoulder.id));
            jsonObj.Add("shoulder_color", shoulderColor.ToJsonObject());
        }
        // Back
        if (back != null)
        {
            jsonObj.Add("back", new JSONData(back.id));
            jsonObj.Add("back_color", backColor.ToJsonObject());
        }
        // Internal
        for (int i = 0; i < internals.Count; i++)
        {
            if (internals[i] != null)
            {
                // Keys follow list position, so a null entry leaves a gap such as internal0 and
                // internal2; the reader checks each key separately.
                jsonObj.Add("internal" + i, new JSONData(internals[i].id));
            }
        }
        return jsonObj;
    }

    public static MechProfileWeapon FromJsonObject(JSONClass jsonObject)
    {
        // Slots missing from the JSON stay null; defaults apply only when a key exists with an id
        // that is not valid for that slot type.
        MechProfileWeapon mechProfileWeapon = new MechProfileWeapon();

        // Left arm
        mechProfileWeapon.LoadWeapon(jsonObject, "left", ref mechProfileWeapon.left, WeaponEquipType.Hands, Data.Instance.MechPresets.defaultBot.leftWeaponId);
        mechProfileWeapon.LoadColor(jsonObject, "left_color", ref mechProfileWeapon.leftColor);

        // Right arm
        mechProfileWeapon.LoadWeapon(jsonObject, "right", ref mechProfileWeapon.right, WeaponEquipType.Hands, Data.Instance.MechPresets.defaultBot.rightWeaponId);
        mechProfileWeapon.LoadColor(jsonObject, "right_color", ref mechProfileWeapon.rightColor);

        // Shoulder
        mechProfileWeapon.LoadWeapon(jsonObject, "shoulder", ref mechProfileWeapon.shoulder, WeaponEquipType.Shoulder, Data.Instance.MechPresets.defaultBot.shoulderWeaponId);
        mechProfileWeapon.LoadColor(jsonObject, "shoulder_color", ref mechProfileWeapon.shoulderColor);

        // Back
        mechProfileWeapon.LoadWeapon(jsonObject, "back", ref mechProfileWeapon.back, WeaponEquipType.Back, Data.Instance.MechPresets.defaultBot.backWeaponId);
        mechProfileWeapon.LoadColor(jsonObject, "back_color", ref mechProfileWeapon.backColor);

        // Internal
        for (int i = 0; i < Data.Instance.maxEquippableInternal; i++)
        {
            // Keys at or beyond maxEquippableInternal are ignored even if present.
            string key = "internal" + i;
            if (jsonObject.ContainsKey(key))
            {
                // Goes through AddInternal, so duplicate ids collapse into one entry.
                mechProfileWeapon.AddInternal(Data.Instance.Equippables.Get<EquippableWeapon>(jsonObject[key].AsInt));
            }
        }
        return mechProfileWeapon;
    }

    private void LoadWeapon(JSONClass jsonObject, string key, ref EquippableWeapon bodyPart, WeaponEquipType equipType, int defaultId)
    {
        // A null JSON object or a missing key leaves the slot as it was.
        if (jsonObject != null && jsonObject.ContainsKey(key))
        {
            int id = jsonObject[key].AsInt;
            if (!Data.Instance.Equippables.IsValidWeapon(id, equipType)) // Late assigned default id preset
            {
                id = defaultId;
            }
            bodyPart = Data.Instance.Equippables.Get<EquippableWeapon>(id);
        }
    }

    private void LoadColor(JSONClass jsonObject, string key, ref ColorProfile colorProfile)
    {
        // A missing key keeps the ColorProfile created by the constructor.
        if (jsonObject.ContainsKey(key))
        {
            colorProfile = ColorProfile.FromJsonObject(jsonObject[key].AsObject);
        }
    }

    public void Randomize()
    {
        // Unlike RandomizeBody, this picks from the lists returned with true and gives each slot
        // its own random colors; internals are left as they are.
        left = Data.Instance.Equippables.GetArmWeapons(true).RandomElement();
        leftColor.Randomize();
        right = Data.Instance.Equippables.GetArmWeapons(true).RandomElement();
        rightColor.Randomize();
        shoulder = Data.Instance.Equippables.GetShoulderWeapons(true).RandomElement();
        shoulderColor.Randomize();
        back = Data.Instance.Equippables.GetBackWeapons(true).RandomElement();
        backColor.Randomize();
    }
}
