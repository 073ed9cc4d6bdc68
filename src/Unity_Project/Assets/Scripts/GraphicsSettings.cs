/*
 * Drives the graphics options menu. Widget changes edit a runtime GraphicsSettingsIndex, and
 * UpdateUI then either keeps the individual values when the preset is Custom or overwrites them
 * from the chosen preset asset before redrawing the widgets. Nothing is applied or saved until
 * ApplySettings runs. A preset or anti-aliasing change only saves and shows the restart panel,
 * while anything else is pushed into QualitySettings and the resolution controller and then saved.
 * On a first run, marked by a stored resolution index of -1, the default preset and the widest
 * supported resolution that fits the screen are used.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GraphicsSettings : MonoBehaviour {
    /// <summary>
    /// Preset index meaning hand-picked values. Every other preset index must address an entry in
    /// presets.
    /// </summary>
    public const int CustomPresetIndex = 5;
    /// <summary>
    /// Only x (the width) is read here, and UseNativeResolution relies on the entries being in
    /// ascending width order.
    /// </summary>
    public Vector2[] supportedResolutions;
    public GraphicsSettingsIndex[] presets;
    public GraphicsSettingsIndex defaultSetting;
    public GameObject panelSaveChanges;
    public GameObject panelNeedsRestart;
    public GameObject buttonApply;
    public GameObject selectableApply;

    [Header("Options")]
    public OptionsTrigger optionPreset;
    public OptionsTrigger optionResolution;
    public OptionsTrigger optionFullscreen;
    public OptionsTrigger optionTexture;
    public OptionsTrigger optionAnisotropicFiltering;
    public OptionsTrigger optionShadows;
    public OptionsTrigger optionShadowResolution;
    public OptionsTrigger optionShadowDistance;
    public OptionsTrigger optionAntiAliasing;
    public OptionsTrigger optionVsync;
    public OptionsTrigger optionSoftParticles;

    private GraphicsSettingsIndex tempSettings;
    /// <summary>
    /// Set when the preset or anti-aliasing changes, which makes ApplySettings save and show the
    /// restart panel instead of applying. ApplyWithoutRestart clears it.
    /// </summary>
    private bool hasExpensiveChange;

    private void Start() {
        // Each widget is optional, and null ones are skipped here and in UpdateUI.
        if (optionPreset != null) {
            optionPreset.onChangeValue += OnChangePreset;
        }

        if (optionResolution != null) {
            optionResolution.onChangeValue += OnChangeResolution;
        }

        if (optionFullscreen != null) {
            optionFullscreen.onChangeValue += OnChangeFullscreen;
        }

        if (optionTexture != null) {
            optionTexture.onChangeValue += OnChangeTexture;
        }

        if (optionAnisotropicFiltering != null) {
            optionAnisotropicFiltering.onChangeValue += OnChangeAnisotropicFiltering;
        }

        if (optionShadows != null) {
            optionShadows.onChangeValue += OnChangeShadows;
        }

        if (optionShadowResolution != null) {
            optionShadowResolution.onChangeValue += OnChangeShadowResolution;
        }

        if (optionShadowDistance != null) {
            optionShadowDistance.onChangeValue += OnChangeShadowDistance;
        }

        if (optionAntiAliasing != null) {
            optionAntiAliasing.onChangeValue += OnChangeAntiAliasing;
        }

        if (optionVsync != null) {
            optionVsync.onChangeValue += OnChangeVsync;
        }

        if (optionSoftParticles != null) {
            optionSoftParticles.onChangeValue += OnChangeSoftParticles;
        }

        tempSettings = ScriptableObject.CreateInstance<GraphicsSettingsIndex>();
        tempSettings.LoadFromPrefs();
        // -1 is LoadFromPrefs' default for a missing resolution key, so it marks a run with no
        // saved graphics settings.
        if (tempSettings.indexResolution == -1) {
            UseDefaultSettings();
            UseNativeResolution();
        }
        UpdateUI();
    }

    /// <summary>
    /// Choosing a preset needs no switch to Custom, because UpdateUI will copy that preset's values
    /// over the individual settings.
    /// </summary>
    void OnChangePreset(int index, int value) {
        tempSettings.indexPreset = index;
        hasExpensiveChange = true;
        UpdateUI();
    }

    /// <summary>
    /// Resolution and display mode are not part of presets, so changing them leaves the preset
    /// untouched and does not flag a restart.
    /// </summary>
    void OnChangeResolution(int index, int value) {
        tempSettings.indexResolution = index;
        UpdateUI();
    }

    void OnChangeFullscreen(int index, int value) {
        tempSettings.indexFullscreen = index;
        UpdateUI();
    }

    void OnChangeTexture(int index, int value) {
        tempSettings.indexTexture = index;
        // Switching to Custom before UpdateUI stops it from copying the preset back over the value
        // just chosen. For example, with preset 2 active, picking texture index 0 sets indexPreset
        // to 5, and the 0 survives the redraw.
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    void OnChangeAnisotropicFiltering(int index, int value) {
        tempSettings.indexAnisotropicFiltering = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    void OnChangeShadows(int index, int value) {
        tempSettings.indexShadows = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    void OnChangeShadowResolution(int index, int value) {
        tempSettings.indexShadowResolution = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    void OnChangeShadowDistance(int index, int value) {
        tempSettings.indexShadowDistance = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    void OnChangeAntiAliasing(int index, int value) {
        tempSettings.indexAntiAliasing = index;
        tempSettings.indexPreset = CustomPresetIndex;
        hasExpensiveChange = true;
        UpdateUI();
    }

    void OnChangeVsync(int index, int value) {
        tempSettings.indexVsync = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    void OnChangeSoftParticles(int index, int value) {
        tempSettings.indexSoftParticles = index;
        tempSettings.indexPreset = CustomPresetIndex;
        UpdateUI();
    }

    void UpdateUI() {
        // Custom keeps the individual indices. Any other preset copies presets[indexPreset] into
        // tempSettings, which also overwrites indexPreset with the value stored in that asset.
        if (tempSettings.indexPreset == CustomPresetIndex) {
            optionPreset.SetIndex(tempSettings.indexPreset);
        }
        else {
            // Precondition: indexPreset must be a valid index into presets here.
            var presetSetting = presets[tempSettings.indexPreset];
            tempSettings.CopyValues(presetSetting);
        }

        if (optionResolution != null) {
            optionResolution.SetIndex(tempSettings.indexResolution);
        }

        if (optionFullscreen != null) {
            optionFullscreen.SetIndex(tempSettings.indexFullscreen);
        }

        if (optionPreset != null) {
            optionPreset.SetIndex(tempSettings.indexPreset);
        }

        if (optionTexture != null) {
            optionTexture.SetIndex(tempSettings.indexTexture);
        }

        if (optionAnisotropicFiltering != null) {
            optionAnisotropicFiltering.SetIndex(tempSettings.indexAnisotropicFiltering);
        }

        if (optionShadows != null) {
            optionShadows.SetIndex(tempSettings.indexShadows);
        }

        if (optionShadowResolution != null) {
            optionShadowResolution.SetIndex(tempSettings.indexShadowResolution);
        }

        if (optionShadowDistance != null) {
            optionShadowDistance.SetIndex(tempSettings.indexShadowDistance);
        }

        if (optionAntiAliasing != null) {
            optionAntiAliasing.SetIndex(tempSettings.indexAntiAliasing);
        }

        if (optionVsync != null) {
            optionVsync.SetIndex(tempSettings.indexVsync);
        }

        if (optionSoftParticles != null) {
            optionSoftParticles.SetIndex(tempSettings.indexSoftParticles);
        }
    }

    /// <summary>
    /// Disables every Rewired controller so no input arrives while the save panel is shown, and
    /// ApplySettings turns them back on. The delay ignores time scale, so it still fires when time
    /// scale is zero.
    /// </summary>
    public void ApplySettingsDelayed(float delayTime) {
        foreach (var rwController in Rewired.ReInput.controllers.Controllers) {
            rwController.enabled = false;
        }

        panelSaveChanges.SetActive(true);
        LeanTween.delayedCall(delayTime, ApplySettings).setIgnoreTimeScale(true);
    }

    public void ApplySettings() {
        // This path saves without touching QualitySettings, so those values take effect only after
        // a restart or through ApplyWithoutRestart.
        if (hasExpensiveChange) {
            SaveSettings();
            panelSaveChanges.SetActive(false);
            panelNeedsRestart.SetActive(true);
        } else {
            // Values are read from the widgets rather than from tempSettings. The resolution
            // change runs as a coroutine and may finish after this method returns.
            StartCoroutine(ApplyResolution());
            QualitySettings.masterTextureLimit = optionTexture.Value;
            QualitySettings.anisotropicFiltering = (AnisotropicFiltering)optionAnisotropicFiltering.Value;
            QualitySettings.shadows = (ShadowQuality)optionShadows.Value;
            QualitySettings.shadowResolution = (ShadowResolution)optionShadowResolution.Value;
            QualitySettings.shadowDistance = (float)optionShadowDistance.Value;
            QualitySettings.antiAliasing = optionAntiAliasing.Value;
            QualitySettings.vSyncCount = optionVsync.Value;
            // Soft particles are on only when the widget value is 1.
            QualitySettings.softParticles = optionSoftParticles.Value == 1;
            SaveSettings();
            panelSaveChanges.SetActive(false);


            foreach (var rwController in Rewired.ReInput.controllers.Controllers) {
                rwController.enabled = true;
            }

            // Focus returns to the apply selectable only if it is active in the hierarchy.
            if (selectableApply.activeInHierarchy) {
                StartCoroutine(OnSelectButton(selectableApply));
            }
        }

        // Controllers are re-enabled on both paths, so the restart panel also receives input.
        foreach (var rwController in Rewired.ReInput.controllers.Controllers) {
            rwController.enabled = true;
        }
    }

    /// <summary>
    /// Pushes the current widget values into QualitySettings without saving, without touching the
    /// panels and without changing controller state.
    /// </summary>
    public void ApplySettingsOnly() {
        StartCoroutine(ApplyResolution());
        QualitySettings.masterTextureLimit = optionTexture.Value;
        QualitySettings.anisotropicFiltering = (AnisotropicFiltering)optionAnisotropicFiltering.Value;
        QualitySettings.shadows = (ShadowQuality)optionShadows.Value;
        QualitySettings.shadowResolution = (ShadowResolution)optionShadowResolution.Value;
        QualitySettings.shadowDistance = (float)optionShadowDistance.Value;
        QualitySettings.antiAliasing = optionAntiAliasing.Value;
        QualitySettings.vSyncCount = optionVsync.Value;
        QualitySettings.softParticles = optionSoftParticles.Value == 1;
    }

    /// <summary>
    /// Resolution and display mode are changed one after the other, each waited out through
    /// IsChangingDisplay, so the second request starts only after the first has finished.
    /// </summary>
    IEnumerator ApplyResolution() {
        ResolutionController.Instance.TryChangeResolution(tempSettings.indexResolution);

        while (ResolutionController.Instance.IsChangingDisplay) {
            yield return new WaitForEndOfFrame();
        }

        // The display mode comes from the fullscreen widget's actualValues at the stored index,
        // not from the index itself. For example, index 1 uses actualValues[1] cast to
        // DisplayModes.
        ResolutionController.Instance.TryChangeDisplayMode(
            (ResolutionController.DisplayModes) optionFullscreen.actualValues[tempSettings.indexFullscreen]);

        while (ResolutionController.Instance.IsChangingDisplay) {
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    public void RestartApplication() {
        Utility.RestartApplication();
    }

    public void ApplyWithoutRestart() {
        // Clears the flag after 0.1 s so ApplySettings takes the immediate path and applies the
        // choices without a restart.
        LeanTween.delayedCall(.1f, () => {
            hasExpensiveChange = false;
            ApplySettings();
        });
    }

    /// <summary>
    /// Reloads from PlayerPrefs and sets the widgets directly, bypassing UpdateUI so no preset
    /// values are copied over what was saved.
    /// </summary>
    public void LoadSettings() {
        if (tempSettings == null) tempSettings = ScriptableObject.CreateInstance<GraphicsSettingsIndex>();
        tempSettings.LoadFromPrefs();
        if (tempSettings.indexResolution == -1) {
            UseDefaultSettings();
            UseNativeResolution();
        }

        optionPreset.SetIndex(tempSettings.indexPreset);
        optionResolution.SetIndex(tempSettings.indexResolution);
        optionFullscreen.SetIndex(tempSettings.indexFullscreen);
        optionTexture.SetIndex(tempSettings.indexTexture);
        optionAnisotropicFiltering.SetIndex(tempSettings.indexAnisotropicFiltering);
        optionShadows.SetIndex(tempSettings.indexShadows);
        optionShadowResolution.SetIndex(tempSettings.indexShadowResolution);
        optionShadowDistance.SetIndex(tempSettings.indexShadowDistance);
        optionAntiAliasing.SetIndex(tempSettings.indexAntiAliasing);
        optionVsync.SetIndex(tempSettings.indexVsync);
        optionSoftParticles.SetIndex(tempSettings.indexSoftParticles);
    }

    /// <summary>
    /// Does the same reload and first-run fallback as LoadSettings without touching any widget.
    /// </summary>
    public void LoadSettingsOnly() {
        if (tempSettings == null) tempSettings = ScriptableObject.CreateInstance<GraphicsSettingsIndex>();
        tempSettings.LoadFromPrefs();
        if (tempSettings.indexResolution == -1) {
            UseDefaultSettings();
            UseNativeResolution();
        }
    }

    public void SaveSettings() {
        tempSettings.SaveToPrefs();
    }

    /// <summary>
    /// Picks the last entry whose width fits Screen.width and stops at the first wider one. For
    /// example, widths 1280, 1920 and 2560 on a 1920-wide screen give index 1. If even the first
    /// entry is wider, the index stays -1.
    /// </summary>
    void UseNativeResolution() {
        var resolutionToUse = -1;
        for (var i = 0; i < supportedResolutions.Length; i++) {
            var resolution = supportedResolutions[i];
            var screenWidth = Screen.width;
            if (resolution.x <= screenWidth) {
                resolutionToUse = i;
            }
            else {
                break;
            }
        }

        tempSettings.indexResolution = resolutionToUse;
        // Display mode index 1 is used on first run.
        tempSettings.indexFullscreen = 1;
    }

    /// <summary>
    /// CopyValues leaves indexResolution and indexFullscreen alone, so those come from
    /// UseNativeResolution.
    /// </summary>
    void UseDefaultSettings() {
        tempSettings.CopyValues(defaultSetting);
    }
    
    /// <summary>
    /// The apply button is shown only while this panel is enabled.
    /// </summary>
    void OnEnable() {
        buttonApply.SetActive(true);

        if (optionResolution != null) {
            StartCoroutine(OnSelectButton(optionResolution.gameObject));
        }
    }

    void OnDisable() {
        buttonApply.SetActive(false);
    }

    IEnumerator OnSelectButton(GameObject obj) {
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(obj);
    }
}
