/*
 * Reads and writes mech profiles in the older PlayerPrefs format, where each field is its own key
 * built from a MechProfile constant plus the slot index. Load rebuilds a MechProfile from these
 * keys, but only when the slot's initialized flag exists. Save writes the flag, the name, four
 * body parts, four weapon slots and the internal weapon list, then flushes PlayerPrefs. Colors are
 * stored in ColorProfile's packed string form. RemoveFromRegistry deletes the keys Save writes for
 * every mech slot.
 */
using SimpleJSON;
using UnityEngine;

public static class MechProfileLegacy
{
    #region Loading
    public static MechProfile Load(int index)
    {
        // For slot 3 this reads "mechInitialized3"; without that flag the slot counts as empty and
        // Load returns null.
        string key = MechProfile.mechInitialized + index.ToString();

        if(PlayerPrefs.HasKey(key))
        {
            // The default constructor supplies body and weapons objects, so the ref arguments
            // below have fields to write into.
            MechProfile profile = new MechProfile();

            #region Base Information
            profile.name = PlayerPrefs.GetString(MechProfile.mechName + index.ToString());
            // The index comes from the argument, because the legacy format stores no index of its
            // own.
            profile.index = index;
            #endregion

            #region Body

            // Load Head
            LoadBody(index, MechProfile.mechBodyHead, ref profile.body.head, MechProfile.mechBodyHeadColor, ref profile.body.headColor);
            // Load Torso
            LoadBody(index, MechProfile.mechBodyTorso, ref profile.body.torso, MechProfile.mechBodyTorsoColor, ref profile.body.torsoColor);
            // Load Arms
            LoadBody(index, MechProfile.mechBodyArms, ref profile.body.arms, MechProfile.mechBodyArmsColor, ref profile.body.armsColor);
            // Load Legs
            LoadBody(index, MechProfile.mechBodyLegs, ref profile.body.legs, MechProfile.mechBodyLegsColor, ref profile.body.legsColor);

            #endregion

            #region Weapons
            // Load Left Weapon
            LoadWeapon(index, MechProfile.mechWeaponLeft, ref profile.weapons.left, MechProfile.mechWeaponLeftColor, ref profile.weapons.leftColor);

            // Load Right Weapon
            LoadWeapon(index, MechProfile.mechWeaponRight, ref profile.weapons.right, MechProfile.mechWeaponRightColor, ref profile.weapons.rightColor);

            // Load Back Weapon
            LoadWeapon(index, MechProfile.mechWeaponBack, ref profile.weapons.back, MechProfile.mechWeaponBackColor, ref profile.weapons.backColor);

            // Load Shoulder Weapon
            LoadWeapon(index, MechProfile.mechWeaponShoulder, ref profile.weapons.shoulder, MechProfile.mechWeaponShoulderColor, ref profile.weapons.shoulderColor);

            // Load Internal Weapons
            for (int i = 0; i < Data.Instance.maxEquippableInternal; i++)
            {
                // Internal weapons are stored one per key as base name + slot + "-" + position,
                // such as "mechWeaponInternal3-0", and every position up to maxEquippableInternal
                // is probed, however many were saved.
                key = MechProfile.mechWeaponInternal + index.ToString() + "-" + i.ToString();
                int w = PlayerPrefs.GetInt(key);

                EquippableWeapon weapon = Data.Instance.Equippables.Get<EquippableWeapon>(w);
                // Positions whose id does not resolve to a weapon are skipped, so gaps add no null
                // entries to the list.
                if (weapon != null)
                {
                    profile.weapons.internals.Add(weapon);
                }
            }
            #endregion

            return profile;
        }

        return null;
    }

    #endregion

    #region Saving
    public static void Save(int index, MechProfile mechProfile)
    {
        string key = MechProfile.mechInitialized + index.ToString();

        // Initialized
        PlayerPrefs.SetInt(key, 1);

        // Name
        key = MechProfile.mechName + index.ToString();
        PlayerPrefs.SetString(key, mechProfile.name);
        
        // Save Body
        SaveBody(index, MechProfile.mechBodyHead, mechProfile.body.head, MechProfile.mechBodyHeadColor, mechProfile.body.headColor);
        // Each part writes an id key and a color key, and those names match the ones LoadBody
        // reads.
        SaveBody(index, MechProfile.mechBodyTorso, mechProfile.body.torso, MechProfile.mechBodyTorsoColor, mechProfile.body.torsoColor);
        SaveBody(index, MechProfile.mechBodyArms, mechProfile.body.arms, MechProfile.mechBodyArmsColor, mechProfile.body.armsColor);
        SaveBody(index, MechProfile.mechBodyLegs, mechProfile.body.legs, MechProfile.mechBodyLegsColor, mechProfile.body.legsColor);


        // Save Weapons

        SaveWeapon(index, MechProfile.mechWeaponLeft, mechProfile.weapons.left, MechProfile.mechWeaponLeftColor, mechProfile.weapons.leftColor);
        SaveWeapon(index, MechProfile.mechWeaponRight, mechProfile.weapons.right, MechProfile.mechWeaponRightColor, mechProfile.weapons.rightColor);
        SaveWeapon(index, MechProfile.mechWeaponBack, mechProfile.weapons.back, MechProfile.mechWeaponBackColor, mechProfile.weapons.backColor);
        SaveWeapon(index, MechProfile.mechWeaponShoulder, mechProfile.weapons.shoulder, MechProfile.mechWeaponShoulderColor, mechProfile.weapons.shoulderColor);

        // Save Weapon Internals
        #region Save Internals
        // Delete Existing
        for (int i = 0; i < Data.Instance.maxEquippableInternal; i++)
        {
            // Every internal position is cleared first so that a shorter list leaves no stale
            // entries: saving one internal after three leaves only position 0 set.
            key = MechProfile.mechWeaponInternal + index.ToString() + "-" + i.ToString();
            PlayerPrefs.DeleteKey(key);
        }

        // Save
        for (int i = 0; i < mechProfile.weapons.internals.Count; i++)
        {
            key = MechProfile.mechWeaponInternal + index.ToString() + "-" + i.ToString();
            // Positions are written densely from 0, which is how Load probes them.
            PlayerPrefs.SetInt(key, mechProfile.weapons.internals[i].id);
        }
        #endregion

        // Save the PlayerPrefs
        PlayerPrefs.Save();
    }

    public static void RemoveFromRegistry()
    {
        // This deletes the same keys Save writes, for slots 0 to maxMechSlots-1 and for every
        // internal position of each slot.
        for (int i = 0; i < Data.Instance.maxMechSlots; i++)
        {
            PlayerPrefs.DeleteKey(MechProfile.mechInitialized + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechName + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechBodyHead + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechBodyHeadColor + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechBodyTorso + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechBodyTorsoColor + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechBodyArms + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechBodyArmsColor + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechBodyLegs + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechBodyLegsColor + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechWeaponLeft + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechWeaponLeftColor + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechWeaponRight + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechWeaponRightColor + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechWeaponBack + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechWeaponBackColor + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechWeaponShoulder + i.ToString());
            PlayerPrefs.DeleteKey(MechProfile.mechWeaponShoulderColor + i.ToString());


            for (int t = 0; t < Data.Instance.maxEquippableInternal; t++)
            {
                PlayerPrefs.DeleteKey(MechProfile.mechWeaponInternal + i.ToString() + "-" + t.ToString());
            }


        }
    }

    #endregion

    #region Loading
    // Load
    private static void LoadBody(int index, string bodyKey, ref EquippableBody body, string colorKey, ref ColorProfile color)
    {
        #region Body
        // Body
        int id = PlayerPrefs.GetInt(bodyKey + index.ToString());
        // An id key that is missing reads as PlayerPrefs' default int of 0, and that value is
        // looked up like any other id.
        body = Data.Instance.Equippables.Get<EquippableBody>(id);

        // Body Color
        string s = colorKey + index.ToString();
        // FromString turns a missing or empty stored string into an all-gray profile.
        color = ColorProfile.FromString(PlayerPrefs.GetString(s));
        #endregion
    }

    // Load into EquippableWeapon
    private static void LoadWeapon(int index, string weaponKey, ref EquippableWeapon weapon, string colorKey, ref ColorProfile color)
    {
        #region Weapons | LEGACY
        int id = PlayerPrefs.GetInt(weaponKey + index.ToString());
        // This follows the same pattern as LoadBody but resolves the id as a weapon.
        weapon = Data.Instance.Equippables.Get<EquippableWeapon>(id);
        string s = colorKey + index.ToString();
        color = ColorProfile.FromString(PlayerPrefs.GetString(s));
        #endregion
    }
    #endregion

    #region Saving
    // Save from EquippableBody
    private static void SaveBody(int index, string bodyKey, EquippableBody body, string colorKey, ColorProfile color)
    {
        #region Body
        string key = bodyKey + index.ToString();
        // A null part removes its id key, but the color string is written either way, so color
        // must not be null.
        if (body != null)
            PlayerPrefs.SetInt(key, body.id);
        else
            PlayerPrefs.DeleteKey(key);

        key = colorKey + index.ToString();
        PlayerPrefs.SetString(key, color.ToString());
        #endregion
    }

    // Save from EquippableWeapon
    private static void SaveWeapon(int index, string weaponKey, EquippableWeapon weapon, string colorKey, ColorProfile color)
    {
        #region Weapons | LEGACY
        string key;
        // A null weapon clears both its id key and its color key; when a weapon is set, a null
        // color leaves any earlier color key as it was.
        if (weapon != null)
        {
            key = weaponKey + index.ToString();
            PlayerPrefs.SetInt(key, weapon.id);
            if (color != null)
            {
                key = colorKey + index.ToString();
                PlayerPrefs.SetString(key, color.ToString());
            }
        }
        else
        {
            key = weaponKey + index.ToString();
            PlayerPrefs.DeleteKey(key);

            key = colorKey + index.ToString();
            PlayerPrefs.DeleteKey(key);
        }
        #endregion
    }
    #endregion

}
