/*
 * Binds a gameplay options menu to saved settings. On Start it subscribes a handler to each option
 * control, creates a GameplaySettingsIndex instance, loads it from prefs and pushes its values
 * into the controls. Each handler writes the control's new index or float into that shared
 * instance and saves it immediately, so there is no separate apply step. Enabling the object
 * refreshes the controls and, at the end of that frame, selects the auto-lock option.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GameplaySettings : MonoBehaviour {
    [Header("Options")]
    public OptionsTrigger optionSkipIntro;
    public OptionsTrigger optionAutoLockOnStart;
    public OptionsTrigger optionCameraOffset;
    public OptionsTrigger optionCameraSmoothingFollow;
    public OptionsTrigger optionCheckForUpdate;
    public OptionsTrigger optionHideSpectatorUI;
    public OptionsTrigger optionLanguage;
    public OptionsTrigger optionOutline;
    public OptionsTrigger optionAllowCancels;
    public OptionsTrigger optionSDMode;
    public SliderInputFieldCombo optionCameraDistance;
    public SliderInputFieldCombo optionCameraSnappiness;

    /// <summary>
    /// Shared settings instance, read by UpdateUI and written by every handler. It stays null until
    /// Start runs.
    /// </summary>
    private GameplaySettingsIndex tempSettings;
    
    private void Start() {
        optionSkipIntro.onChangeValue += OnChangeSkipIntro;
        optionAutoLockOnStart.onChangeValue += OnChangeAutoLockOn;
        optionCameraOffset.onChangeValue += OnChangeCameraOffset;
        optionCameraSmoothingFollow.onChangeValue += OnChangeCameraSmoothingFollow;
        optionCheckForUpdate.onChangeValue += OnChangeCheckForUpdate;
        optionHideSpectatorUI.onChangeValue += OnChangeHideSpectatorUI;
        optionCameraSnappiness.onChangeValue += OnChangeCameraSnappiness;
        optionCameraDistance.onChangeValue += OnChangeCameraDistance;
        optionLanguage.onChangeValue += OnChangeLanguage;
        optionOutline.onChangeValue += OnChangeOutline;
        optionSDMode.onChangeValue += OnChangeSDMode;
        optionAllowCancels.onChangeValue += OnChangeAllowCancels;

        // A fresh instance is created here, so its values come only from LoadFromPrefs and not
        // from any asset in the project.
        tempSettings = ScriptableObject.CreateInstance<GameplaySettingsIndex>();
        tempSettings.LoadFromPrefs();
        UpdateUI();
    }

    void UpdateUI() {
        // Unity calls OnEnable before Start on first activation, so UpdateUI runs once with no
        // settings loaded and returns here. Start then calls it again after loading.
        if(tempSettings == null) return;
        optionSkipIntro.SetIndex(tempSettings.indexSkipIntros);
        optionAutoLockOnStart.SetIndex(tempSettings.indexAutoLockOnStart);
        optionCameraOffset.SetIndex(tempSettings.indexAlternateCameraOffset);
        optionCameraSmoothingFollow.SetIndex(tempSettings.indexCameraSmoothingFollow);
        optionCheckForUpdate.SetIndex(tempSettings.indexCheckForUpdates);
        optionHideSpectatorUI.SetIndex(tempSettings.indexHideSpectatorUI);
        optionCameraDistance.SetValue(tempSettings.cameraDistanceMod);
        optionCameraSnappiness.SetValue(tempSettings.cameraSnappinessMod);
        optionLanguage.SetIndex(tempSettings.indexLanguage);
        optionOutline.SetIndex(tempSettings.indexOutline);
        optionAllowCancels.SetIndex(tempSettings.indexAllowCancels);
        optionSDMode.SetIndex(tempSettings.indexSDMode);
    }
    
    /// <summary>
    /// Each int handler stores the chosen index, ignores the value argument and saves the whole
    /// settings object.
    /// </summary>
    void OnChangeSkipIntro(int index, int value) {
        tempSettings.indexSkipIntros = index;
        tempSettings.SaveToPrefs();
    }
    
    void OnChangeAutoLockOn(int index, int value) {
        tempSettings.indexAutoLockOnStart = index;
        tempSettings.SaveToPrefs();
    }
    
    void OnChangeCameraOffset(int index, int value) {
        tempSettings.indexAlternateCameraOffset = index;
        tempSettings.SaveToPrefs();
    }
    
    void OnChangeCameraSmoothingFollow(int index, int value) {
        tempSettings.indexCameraSmoothingFollow = index;
        tempSettings.SaveToPrefs();
    }

    void OnChangeCheckForUpdate(int index, int value) {
        tempSettings.indexCheckForUpdates = index;
        tempSettings.SaveToPrefs();
    }
    
    void OnChangeHideSpectatorUI(int index, int value) {
        tempSettings.indexHideSpectatorUI = index;
        tempSettings.SaveToPrefs();
    }
    
    /// <summary>
    /// Slider combos report a float, which is stored as a modifier rather than an index.
    /// </summary>
    void OnChangeCameraDistance(float val) {
        tempSettings.cameraDistanceMod = val;
        tempSettings.SaveToPrefs();
    }
    
    void OnChangeCameraSnappiness(float val) {
        tempSettings.cameraSnappinessMod = val;
        tempSettings.SaveToPrefs();
    }
    
    void OnChangeLanguage(int index, int value) {
        tempSettings.indexLanguage = index;
        tempSettings.SaveToPrefs();
    }
    
    void OnChangeOutline(int index, int value) {
        tempSettings.indexOutline = index;
        tempSettings.SaveToPrefs();
    }
    
    private void OnEnable() {
        UpdateUI();
        // The coroutine selects the button after this frame's rendering, not during OnEnable
        // itself.
        StartCoroutine(OnSelectButton());
    }
    
    void OnChangeAllowCancels(int index, int value) {
        tempSettings.indexAllowCancels = index;
        tempSettings.SaveToPrefs();
    }
    
    void OnChangeSDMode(int index, int value) {
        tempSettings.indexSDMode = index;
        tempSettings.SaveToPrefs();
    }
    
    IEnumerator OnSelectButton() {
        // Selection waits for the end of the current frame before running.
        yield return new WaitForEndOfFrame();
        // The auto-lock option is selected on enable, not the skip-intro option listed first among
        // the fields.
        Utility.SelectButton(optionAutoLockOnStart.gameObject);
    }
}
