/*
 * Stores one set of graphics option indices. As an asset created from the editor menu it serves as
 * a preset or as the default. At runtime, an instance created in code acts as the editable working
 * copy that is saved to and loaded from PlayerPrefs. CopyValues moves only the preset and quality
 * values, so applying a preset keeps the current resolution and display mode.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Archangel/Settings/Graphics Settings Preset")]
public class GraphicsSettingsIndex : ScriptableObject {
    public int indexPreset;
    public int indexResolution;
    public int indexFullscreen;
    public int indexTexture;
    public int indexAnisotropicFiltering;
    public int indexShadows;
    public int indexShadowResolution;
    public int indexShadowDistance;
    public int indexAntiAliasing;
    public int indexVsync;
    public int indexSoftParticles;
    
    /// <summary>
    /// These static readers let other code get the saved resolution and display mode without an
    /// instance. A result of -1 means no resolution was ever saved.
    /// </summary>
    public static int ResolutionIndex => PlayerPrefs.GetInt("Settings.indexResolution", -1);

    public static int FullscreenIndex => PlayerPrefs.GetInt("Settings.indexFullscreen", 0);
    
    /// <summary>
    /// Copies indexPreset and the quality indices, but not indexResolution or indexFullscreen.
    /// </summary>
    public void CopyValues(GraphicsSettingsIndex other) {
        indexPreset = other.indexPreset;
        indexTexture = other.indexTexture;
        indexAnisotropicFiltering = other.indexAnisotropicFiltering;
        indexShadows = other.indexShadows;
        indexShadowResolution = other.indexShadowResolution;
        indexShadowDistance = other.indexShadowDistance;
        indexAntiAliasing = other.indexAntiAliasing;
        indexVsync = other.indexVsync;
        indexSoftParticles = other.indexSoftParticles;
    }
    
    public void SaveToPrefs() {
        PlayerPrefs.SetInt("Settings.indexPreset", indexPreset);
        PlayerPrefs.SetInt("Settings.indexResolution", indexResolution);
        PlayerPrefs.SetInt("Settings.indexFullscreen", indexFullscreen);
        PlayerPrefs.SetInt("Settings.indexTexture", indexTexture);
        PlayerPrefs.SetInt("Settings.indexAnisotropicFiltering", indexAnisotropicFiltering);
        PlayerPrefs.SetInt("Settings.indexShadows", indexShadows);
        PlayerPrefs.SetInt("Settings.indexShadowResolution", indexShadowResolution);
        PlayerPrefs.SetInt("Settings.indexShadowDistance", indexShadowDistance);
        PlayerPrefs.SetInt("Settings.indexAntiAliasing", indexAntiAliasing);
        PlayerPrefs.SetInt("Settings.indexVsync", indexVsync);
        PlayerPrefs.SetInt("Settings.indexSoftParticles", indexSoftParticles);
        PlayerPrefs.Save();
    }
    
    public void LoadFromPrefs() {
        // Keys read without a default come back as 0 when missing, so a first run loads preset 0
        // and zero quality indices. Only resolution (-1) and fullscreen (0) pass explicit
        // defaults.
        indexPreset = PlayerPrefs.GetInt("Settings.indexPreset");
        indexResolution = PlayerPrefs.GetInt("Settings.indexResolution", -1);
        indexFullscreen = PlayerPrefs.GetInt("Settings.indexFullscreen", 0);
        indexTexture = PlayerPrefs.GetInt("Settings.indexTexture");
        indexAnisotropicFiltering = PlayerPrefs.GetInt("Settings.indexAnisotropicFiltering");
        indexShadows = PlayerPrefs.GetInt("Settings.indexShadows");
        indexShadowResolution = PlayerPrefs.GetInt("Settings.indexShadowResolution");
        indexShadowDistance = PlayerPrefs.GetInt("Settings.indexShadowDistance");
        indexAntiAliasing = PlayerPrefs.GetInt("Settings.indexAntiAliasing");
        indexVsync = PlayerPrefs.GetInt("Settings.indexVsync");
        indexSoftParticles = PlayerPrefs.GetInt("Settings.indexSoftParticles");
    }
}
