/*
 * Holds a name and nine ColorProfile values, kept as one JSON string per slot in PlayerPrefs under
 * "ColorPreset" plus the slot number. Loading fills any missing key with a new ColorProfile.
 * Saving writes every key but leaves flushing PlayerPrefs to the caller.
 */
using System;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class ColorPreset
{
    private const string SaveKey = "ColorPreset";

    public string name;
    public ColorProfile overallProfile;
    public ColorProfile headProfile;
    public ColorProfile torsoProfile;
    public ColorProfile armsProfile;
    public ColorProfile legsProfile;
    public ColorProfile laProfile;
    public ColorProfile raProfile;
    public ColorProfile shoulderProfile;
    public ColorProfile backProfile;

    public static ColorPreset LoadFromSaveData(int index)
    {
        ColorPreset preset = new ColorPreset();
        // Slots count from one in the default name: slot 0 becomes "CUSTOM 1" unless a saved name
        // replaces it.
        preset.name = "CUSTOM " + (index + 1);
        string json = PlayerPrefs.GetString(SaveKey + index, string.Empty);
        // A missing or empty string gives an empty object, so every profile below falls back to a
        // new ColorProfile.
        JSONClass j = string.IsNullOrEmpty(json) ? new JSONClass() : JSON.Parse(json).AsObject;

        if (j.ContainsKey("name")) { preset.name = j["name"].Value; }
        preset.overallProfile = LoadProfile(j, "overall");
        preset.headProfile = LoadProfile(j, "head");
        preset.torsoProfile = LoadProfile(j, "torso");
        preset.armsProfile = LoadProfile(j, "arms");
        preset.legsProfile = LoadProfile(j, "legs");
        preset.laProfile = LoadProfile(j, "la");
        preset.raProfile = LoadProfile(j, "ra");
        preset.shoulderProfile = LoadProfile(j, "shoulder");
        preset.backProfile = LoadProfile(j, "back");
        return preset;
    }

    public void SaveToSaveData(int index)
    {
        JSONClass j = new JSONClass();
        // A null name is stored as an empty string and loads back empty, not as "CUSTOM n".
        j.Add("name", new JSONData(name ?? string.Empty));
        // Every profile must be set before saving; a null one throws here, partway through
        // building the object.
        j.Add("overall", overallProfile.ToJsonObject());
        j.Add("head", headProfile.ToJsonObject());
        j.Add("torso", torsoProfile.ToJsonObject());
        j.Add("arms", armsProfile.ToJsonObject());
        j.Add("legs", legsProfile.ToJsonObject());
        j.Add("la", laProfile.ToJsonObject());
        j.Add("ra", raProfile.ToJsonObject());
        j.Add("shoulder", shoulderProfile.ToJsonObject());
        j.Add("back", backProfile.ToJsonObject());
        // Only sets the string; Profile.OverwriteColorPreset calls PlayerPrefs.Save after this.
        PlayerPrefs.SetString(SaveKey + index, j.ToString());
    }

    private static ColorProfile LoadProfile(JSONClass j, string key)
    {
        return j.ContainsKey(key) ? ColorProfile.FromJsonObject(j[key].AsObject) : new ColorProfile();
    }
}
