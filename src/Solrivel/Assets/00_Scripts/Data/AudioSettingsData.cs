/*
 * Holds master, bgm, sfx and voice volumes, stores them in PlayerPrefs with 1 as the default, and
 * calls onChangeVolume after any value is set or loaded. The bgm, sfx and voice getters scale by
 * master, and the Raw getters give the stored value alone.
 */
using System;
using UnityEngine;

public class AudioSettingsData
{
    private const string KeyMaster = "Settings.volumeMaster";
    private const string KeyBgm = "Settings.volumeBGM";
    private const string KeySfx = "Settings.volumeSFX";
    private const string KeyVoice = "Settings.volumeVoice";

    /// <summary>
    /// Fires after every setter and once after Load, but never on Save.
    /// </summary>
    public Action onChangeVolume;

    private float master = 1f;
    private float bgm = 1f;
    private float sfx = 1f;
    private float voice = 1f;

    public float masterVolume
    {
        get { return master; }
        set { master = value; Changed(); }
    }

    public float bgmVolume
    {
        // Example: bgm 0.8 with master 0.5 gives 0.4 here, while bgmVolumeRaw still gives 0.8;
        // values are not clamped.
        get { return bgm * master; }
        set { bgm = value; Changed(); }
    }

    public float sfxVolume
    {
        get { return sfx * master; }
        set { sfx = value; Changed(); }
    }

    public float voiceVolume
    {
        get { return voice * master; }
        set { voice = value; Changed(); }
    }

    public float bgmVolumeRaw { get { return bgm; } }
    public float sfxVolumeRaw { get { return sfx; } }
    public float voiceVolumeRaw { get { return voice; } }

    /// <summary>
    /// False when either bgm or master is zero, since it tests their product.
    /// </summary>
    public bool bgmEnabled { get { return bgmVolume > 0f; } }

    public void Load()
    {
        master = PlayerPrefs.GetFloat(KeyMaster, 1f);
        bgm = PlayerPrefs.GetFloat(KeyBgm, 1f);
        sfx = PlayerPrefs.GetFloat(KeySfx, 1f);
        voice = PlayerPrefs.GetFloat(KeyVoice, 1f);
        Changed();
    }

    public void Save()
    {
        PlayerPrefs.SetFloat(KeyMaster, master);
        PlayerPrefs.SetFloat(KeyBgm, bgm);
        PlayerPrefs.SetFloat(KeySfx, sfx);
        PlayerPrefs.SetFloat(KeyVoice, voice);
        PlayerPrefs.Save();
    }

    private void Changed()
    {
        if (onChangeVolume != null)
        {
            onChangeVolume();
        }
    }
}
