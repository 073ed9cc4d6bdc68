/*
 * Connects four volume sliders to the audio section of Profile. Start registers the slider
 * callbacks, loads the stored audio values and fills the sliders. Each slider change writes one
 * volume and saves the profile right away. On enable, the sliders are refilled and the master
 * volume slider gets focus.
 */
using UnityEngine;
using System.Collections;


public class SoundSettings : MonoBehaviour 
{
    [Header("Options")]
    public SliderInputFieldCombo optionMasterVolume;
    public SliderInputFieldCombo optionMusicVolume;
    public SliderInputFieldCombo optionEffectVolume;
    public SliderInputFieldCombo optionVoiceVolume;

    void Start ()
    {
        optionMasterVolume.onChangeValue += OnChangeMasterVolume;
        optionMusicVolume.onChangeValue += OnChangeMusicVolume;
        optionEffectVolume.onChangeValue += OnChangeEffectVolume;
        optionVoiceVolume.onChangeValue += OnChangeVoiceVolume;
        Profile.Instance.audio.Load();
        UpdateUI();
    }

    public void LoadSettings()
    {
        Profile.Instance.audio.Load();
    }

    void UpdateUI()
    {
        optionMasterVolume.SetValue(Profile.Instance.audio.masterVolume);
        // Master uses masterVolume, but music, effects and voice sliders show the Raw fields,
        // while the change handlers write the non-Raw properties.
        optionMusicVolume.SetValue(Profile.Instance.audio.bgmVolumeRaw);
        optionEffectVolume.SetValue(Profile.Instance.audio.sfxVolumeRaw);
        optionVoiceVolume.SetValue(Profile.Instance.audio.voiceVolumeRaw);
    }

    void OnChangeMasterVolume (float value)
    {
        Profile.Instance.audio.masterVolume = value;
        Profile.Instance.audio.Save();
    }
    
    void OnChangeMusicVolume (float value)
    {
        Debug.Log("Change MUSIC Volume: " + value);
        Profile.Instance.audio.bgmVolume = value;
        Profile.Instance.audio.Save();
    }
    
    // SFX
    void OnChangeEffectVolume (float value)
    {
        Debug.Log("Change SFX Volume: " + value);
        Profile.Instance.audio.sfxVolume = value;
        Profile.Instance.audio.Save();
    }
    
    void OnChangeVoiceVolume (float value)
    {
        Profile.Instance.audio.voiceVolume = value;
        Profile.Instance.audio.Save();
    }

    /// <summary>
    /// Refreshes on every enable, so values changed elsewhere show up when the sounds panel is
    /// opened again.
    /// </summary>
    void OnEnable()
    {
        UpdateUI();
        StartCoroutine(OnSelectButton());
    }

    IEnumerator OnSelectButton ()
    {
        // Selecting at the end of the frame runs after the rest of this frame's UI changes, such
        // as OptionsPopup clearing selection before it activates a panel.
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(optionMasterVolume.gameObject);
    }
}
