using UnityEngine;
using Rewired;

/// <summary>
/// Settings read from PlayerPrefs with per-key defaults. Flags are stored as int, and only 1 reads
/// as true.
/// </summary>
public static class Settings
{
    /// <summary>
    /// Defaults apply while a key has never been written. Subtitles default to on.
    /// </summary>
    public static bool Subtitles { get { return PlayerPrefs.GetInt("Settings.indexSubtitles", 1) == 1; } }
    public static bool SkipIntros { get { return PlayerPrefs.GetInt("Settings.indexSkipIntros", 0) == 1; } }
    public static bool AutoLockOnStart { get { return PlayerPrefs.GetInt("Settings.indexAutoLockOnStart", 1) == 1; } }
    public static bool AlternateCameraOffset { get { return PlayerPrefs.GetInt("Settings.indexAlternateCameraOffset", 0) == 1; } }
    public static bool CameraSmoothingLook { get { return PlayerPrefs.GetInt("Settings.indexCameraSmoothingLook", 1) == 1; } }
    public static bool CameraSmoothingFollow { get { return PlayerPrefs.GetInt("Settings.indexCameraSmoothingFollow", 1) == 1; } }
    
    /// <summary>
    /// This is stored separately because we can use PlayerPrefs directly, without depending on the Profile class.
    /// (That  means, we don't have to wait for profile data to load!)
    /// </summary>
    public static bool CheckForUpdatesOnStart { get { return PlayerPrefs.GetInt("Settings.indexCheckForUpdates", 1) == 1; } 
        set 
        { 
            // Saving right away writes the value to disk without waiting for any other save.
            PlayerPrefs.SetInt("Settings.indexCheckForUpdates", value ? 1 : 0);
            PlayerPrefs.Save ();
        } 
    }
    /// <summary>
    /// This is stored separately because we can use PlayerPrefs directly, without depending on the Profile class.
    /// (That  means, we don't have to wait for profile data to load!)
    /// </summary>
    public static bool HorizontalCamera { get { return PlayerPrefs.GetInt("Settings.indexHorizontalCamera", 1) == 1; } 
        set 
        { 
            PlayerPrefs.SetInt("Settings.indexHorizontalCamera", value ? 1 : 0);
            PlayerPrefs.Save ();
        } 
    }

    /// <summary>
    /// Both modifiers default to 1 when the key is missing.
    /// </summary>
    public static float CameraDistanceModifier { get { return PlayerPrefs.GetFloat("Settings.cameraDistanceMod", 1f); } }
    public static float CameraSnappinessModifier { get { return PlayerPrefs.GetFloat("Settings.cameraSnappinessMod", 1f); } }

    public static bool AutoHideSpectatorUI { get { return PlayerPrefs.GetInt("Settings.hideSpectatorUI", 0) == 1; } }

    public static int OutlineTypeIndex { get { return PlayerPrefs.GetInt("Settings.indexOutline", 0); } }

    public static bool AllowCancels { get { Debug.Log("Allow cancels: " + (PlayerPrefs.GetInt("Settings.allowCancels", 0) == 1)); return PlayerPrefs.GetInt("Settings.allowCancels", 1) == 1; } }
    
    public static bool SDMode { get { Debug.Log("Is In SD Mode: " + (PlayerPrefs.GetInt("Settings.SDMode", 0) == 1));  return PlayerPrefs.GetInt("Settings.SDMode", 0) == 1; } }

    /// <summary>
    /// The volumes come from Profile rather than PlayerPrefs, so they depend on Profile.Instance
    /// audio data having been loaded.
    /// </summary>
    public static float MasterVolume { get { return Profile.Instance.audio.masterVolume; } }
    public static float MusicVolume { get { return Profile.Instance.audio.bgmVolume; } }
    public static float EffectVolume { get { return Profile.Instance.audio.sfxVolume; } }
    public static float VoiceVolume { get { return Profile.Instance.audio.voiceVolume; } }
    public static float MouseSensitivity { get { return PlayerPrefs.GetFloat("Settings.mouseSensitivity", 10); } }

    public static int GamepadControlMode { get { return PlayerPrefs.GetInt("Settings.indexControlMode", 0); } }
    public static string GamepadControlName { get { return GetGamepadControlName(GamepadControlMode); } } 
    /// <summary>
    /// Indices 0 to 2 must match GetGamepadControlIndex. Any other index falls back to "GamepadA".
    /// </summary>
    public static string GetGamepadControlName(int index)
    {
        if (index == 0) return "GamepadA";
        if (index == 1) return "GamepadB";
        if (index == 2) return "GamepadC";

        return "GamepadA";
    }

    /// <summary>
    /// If you change the return values of the next function,
    /// you should change the function above this one
    /// </summary>
    public static int GetGamepadControlIndex(string layout)
    {
        if (layout == "GamepadA") return 0;
        if (layout == "GamepadB") return 1;
        if (layout == "GamepadC") return 2;

        // An unknown layout maps to 0, the same fallback the name lookup uses.
        return 0;
    }
}
