/*
 * Stores one string per slot in PlayerPrefs; an unset slot loads empty, and every Save flushes at
 * once.
 */
using UnityEngine;

public static class SaveDataManager
{
    private const string SaveKey = "SaveData.mech";

    public static string Load(int slot)
    {
        return PlayerPrefs.GetString(SaveKey + slot, string.Empty);
    }

    public static void Save(int slot, string json)
    {
        PlayerPrefs.SetString(SaveKey + slot, json);
        PlayerPrefs.Save();
    }
}
