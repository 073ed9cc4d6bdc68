/*
 * A single persistent component that loads every mech profile, six colour presets and the audio
 * settings from PlayerPrefs. Each mech slot up to Data.Instance.maxMechSlots tries the JSON save
 * first, then the legacy format, which is rewritten as JSON at once, and finally a starter mech or
 * the default bot. Load runs in Awake when Data is ready, otherwise in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Profile : MonoBehaviour
{
    public const int ColorPresetSlots = 6;

    public static Profile Instance;

    public List<MechProfile> mechProfiles;
    public List<ColorPreset> colorPresets;
    public AudioSettingsData audio = new AudioSettingsData();
    public bool isTutorialMode;

    void Awake()
    {
        // The first instance stays; a later copy destroys its own GameObject before loading
        // anything.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        // DontDestroyOnLoad works on root objects, so the whole hierarchy above this component
        // survives scene loads.
        DontDestroyOnLoad(transform.root.gameObject);
        if (Data.Instance != null)
        {
            Load();
        }
    }

    void Start()
    {
        // A null list means Awake skipped Load because Data was not ready yet.
        if (mechProfiles == null)
        {
            Load();
        }
    }

    private void Load()
    {
        mechProfiles = new List<MechProfile>();
        MechProfilePresetList presets = Data.Instance.MechPresets;
        for (int i = 0; i < Data.Instance.maxMechSlots; i++)
        {
            MechProfile profile = MechProfile.LoadFromSaveData(i);
            if (profile == null)
            {
                profile = MechProfileLegacy.Load(i);
                if (profile != null)
                {
                    // Converts the slot so the next Load finds JSON; Save or another
                    // PlayerPrefs.Save flushes it.
                    profile.SaveToJson(i);
                }
            }
            if (profile == null)
            {
                // Example: with two starter mechs and four empty slots, slots 0 and 1 get the
                // starters and slots 2 and 3 the default bot.
                bool hasStarter = presets.starterMechs != null && i < presets.starterMechs.Length;
                profile = MechProfile.Create(i, hasStarter ? presets.starterMechs[i] : presets.defaultBot);
            }
            profile.index = i;
            mechProfiles.Add(profile);
        }

        LoadColorPresets();
        audio.Load();
    }

    public void Save()
    {
        for (int i = 0; i < mechProfiles.Count; i++)
        {
            mechProfiles[i].SaveToJson(i);
        }
        PlayerPrefs.Save();
    }

    public void LoadColorPresets()
    {
        colorPresets = new List<ColorPreset>();
        for (int i = 0; i < ColorPresetSlots; i++)
        {
            colorPresets.Add(ColorPreset.LoadFromSaveData(i));
        }
    }

    /// <summary>
    /// The index must be below ColorPresetSlots; a larger one is still written to PlayerPrefs
    /// before the list assignment throws.
    /// </summary>
    public void OverwriteColorPreset(int index, ColorPreset preset)
    {
        preset.SaveToSaveData(index);
        PlayerPrefs.Save();
        // Reloads from PlayerPrefs rather than keeping the passed object, so the list matches what
        // was stored.
        colorPresets[index] = ColorPreset.LoadFromSaveData(index);
    }
}
