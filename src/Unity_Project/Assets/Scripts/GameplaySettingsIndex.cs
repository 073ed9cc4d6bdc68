/*
 * Holds the gameplay option values and moves them to and from PlayerPrefs under keys prefixed with
 * "Settings.". SaveToPrefs writes every field and then flushes. LoadFromPrefs reads every field
 * back and supplies a per-key default when a key has never been saved. GameplaySettings creates a
 * runtime instance, loads it once and saves it after each change.
 */
using UnityEngine;

public class GameplaySettingsIndex : ScriptableObject {
    public int indexSubtitles;
    public int indexSkipIntros;
    public int indexAutoLockOnStart;
    public int indexAlternateCameraOffset;
    public int indexCameraSmoothingLook;
    public int indexCameraSmoothingFollow;
    public int indexCheckForUpdates;
    public int indexHorizontalCamera;
    public int indexHideSpectatorUI;
    public int indexLanguage;
    public int indexOutline;
    public int indexAllowCancels;
    
    public int indexSDMode;

    /// <summary>
    /// Float modifiers edited by sliders. Both load with a default of 1 when nothing is stored.
    /// </summary>
    public float cameraDistanceMod;
    public float cameraSnappinessMod;
    
    public void SaveToPrefs() {
        PlayerPrefs.SetInt("Settings.indexSubtitles", indexSubtitles);
        PlayerPrefs.SetInt("Settings.indexSkipIntros", indexSkipIntros);
        PlayerPrefs.SetInt("Settings.indexAutoLockOnStart", indexAutoLockOnStart);
        PlayerPrefs.SetInt("Settings.indexAlternateCameraOffset", indexAlternateCameraOffset);
        PlayerPrefs.SetInt("Settings.indexCameraSmoothingLook", indexCameraSmoothingLook);
        PlayerPrefs.SetInt("Settings.indexCameraSmoothingFollow", indexCameraSmoothingFollow);
        PlayerPrefs.SetInt("Settings.indexCheckForUpdates", indexCheckForUpdates);
        PlayerPrefs.SetInt("Settings.indexHorizontalCamera", indexHorizontalCamera);
        // The keys for indexHideSpectatorUI and indexAllowCancels differ from the field names.
        // LoadFromPrefs reads the same strings, so renaming a key means changing both methods, or
        // stored values fall back to their defaults.
        PlayerPrefs.SetInt("Settings.hideSpectatorUI", indexHideSpectatorUI);
        PlayerPrefs.SetFloat("Settings.cameraSnappinessMod", cameraSnappinessMod);
        PlayerPrefs.SetFloat("Settings.cameraDistanceMod", cameraDistanceMod);
        PlayerPrefs.SetInt("Settings.indexLanguage", indexLanguage);
        PlayerPrefs.SetInt("Settings.indexOutline", indexOutline);
        PlayerPrefs.SetInt("Settings.allowCancels", indexAllowCancels);
        
        PlayerPrefs.SetInt("Settings.SDMode", indexSDMode);
        // Flushes the values written above to storage now instead of waiting for Unity to save on
        // exit.
        PlayerPrefs.Save();
    }
    
    public void LoadFromPrefs() {
        // The second argument is the first-run value. With nothing stored, indexOutline comes back
        // as 2, indexAutoLockOnStart as 1, and several others as 0.
        indexSubtitles = PlayerPrefs.GetInt("Settings.indexSubtitles", 0);
        indexSkipIntros = PlayerPrefs.GetInt("Settings.indexSkipIntros", 0);
        indexAutoLockOnStart = PlayerPrefs.GetInt("Settings.indexAutoLockOnStart", 1);
        indexAlternateCameraOffset = PlayerPrefs.GetInt("Settings.indexAlternateCameraOffset", 0);
        indexCameraSmoothingLook = PlayerPrefs.GetInt("Settings.indexCameraSmoothingLook", 1);
        indexCameraSmoothingFollow = PlayerPrefs.GetInt("Settings.indexCameraSmoothingFollow", 1);
        indexCheckForUpdates = PlayerPrefs.GetInt("Settings.indexCheckForUpdates", 1);
        indexHorizontalCamera = PlayerPrefs.GetInt("Settings.indexHorizontalCamera", 0);
        indexHideSpectatorUI = PlayerPrefs.GetInt("Settings.hideSpectatorUI", 0);
        cameraSnappinessMod = PlayerPrefs.GetFloat("Settings.cameraSnappinessMod", 1);
        cameraDistanceMod = PlayerPrefs.GetFloat("Settings.cameraDistanceMod", 1);
        indexLanguage = PlayerPrefs.GetInt("Settings.indexLanguage", 0);
        indexOutline = PlayerPrefs.GetInt("Settings.indexOutline", 2);
        indexAllowCancels = PlayerPrefs.GetInt("Settings.allowCancels", 1);
        
        indexSDMode = PlayerPrefs.GetInt("Settings.SDMode", 0);
    }
}
