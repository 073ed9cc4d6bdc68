/*
 * Static helpers for the player's custom color presets: reading fetches each slot through
 * ColorPreset.LoadFromSaveData, and writing goes through the profile.
 */
using System.Collections.Generic;
using UnityEngine;


public class SavableColorPaletteData
{
    public const string PLAYER_PRESET_LOCATION = "playerCustomPreset_";

    public static List<ColorPreset> GetCustomPresets()
    {
        List<ColorPreset> presets = new List<ColorPreset>();
        // Always loads the fixed six slots, indices 0 to 5.
        for (int x = 0; x < 6; x++)
        {
            presets.Add(GetCustomPreset(x));
        }
        return presets;
    }

    public static ColorPreset GetCustomPreset(int index)
    {
        ColorPreset loadPreset = ColorPreset.LoadFromSaveData(index);
        return loadPreset;
    }

    public static void SetCustomPreset(int index, ColorPreset preset)
    {
        // Saving is delegated entirely to Profile.Instance.OverwriteColorPreset at the given
        // index.
        Profile.Instance.OverwriteColorPreset(index, preset);
    }
}
