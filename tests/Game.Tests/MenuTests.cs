/*
 * Drives the menu scenes end to end through TestGame. Each test starts a scene and plays a script
 * of waits, clicks, typed text, slider moves and input presses. It then checks loaded scenes,
 * visible objects, PlayerPrefs keys, engine quality settings and log lines. Three helpers read UI
 * state: a label's text, an object only while it is active in the hierarchy, and the colours of
 * the Images under a root. Many tests call TestGame.Restart and read values again, which proves
 * they were written to PlayerPrefs and loaded back rather than held in memory.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string Label(string name)
    {
        return TestGame.Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Looks the name up through ScriptPlayer.Find and returns null both when nothing is found and
    /// when the object exists but activeInHierarchy is false. So Assert.Null(Shown(x)) means "not
    /// visible", not "destroyed".
    /// </summary>
    static GameObject Shown(string name)
    {
        GameObject go = ScriptPlayer.Find(name);
        return go != null && go.activeInHierarchy ? go : null;
    }

    /// <summary>
    /// GetComponentsInChildren also returns an Image on the root itself, and by default it skips
    /// inactive children, so hidden boxes are not counted. Colours come back in hierarchy order,
    /// which later assertions index into.
    /// </summary>
    static Color[] BoxColors(string root)
    {
        return TestGame.Find(root).GetComponentsInChildren<Image>().Select(i => i.color).ToArray();
    }

    [Fact]
    public void TheTitleMenuLeadsToEveryMode()
    {
        // Each pair is a title button and the scene it should load. The title scene is started
        // again for each pair because clicking leaves it. Until gets the target scene name and a
        // 10-second limit.
        foreach (string[] pair in new[] { new[] { "ButtonArcade", "SceneArcade" }, new[] { "ButtonCustomGame", "SceneCustomGame" }, new[] { "ButtonGarage", "SceneGarage" } })
        {
            TestGame.Start("SceneTitle");
            TestGame.Play("wait 1s; click " + pair[0]);
            TestGame.Until(pair[1], 10f);
        }

        // The options popup is closed with its back button before the tutorial button is clicked.
        // The tutorial then sets both game type and mode to Tutorial, gives player 1 no computer
        // level and gives player 2 the preset tutorial enemy's mech.
        TestGame.Start("SceneTitle");
        TestGame.Play("wait 1s; click ButtonOptions");
        Assert.True(TestGame.Find("OptionsPopup").activeSelf);
        TestGame.Play("click ButtonOptionsBack; click ButtonTutorial; wait 2s");
        Assert.Equal(GameType.Tutorial, GameSession.Instance.gameType);
        Assert.Equal(GameMode.Tutorial, GameSession.Instance.gameMode);
        Assert.Equal(ComputerLevel.None, GameSession.Instance.GetComputerLevel(1));
        Assert.Equal(Data.Instance.MechPresets.GetTutorialEnemyBot().ToMechProfile().name, GameSession.Instance.GetMechProfile(2).name);
        Assert.True(Profile.Instance.isTutorialMode);
        // The map scene name is read back from the session, so the analytics line is matched
        // against whichever map the tutorial set.
        Assert.Contains("[Analytics] screen " + GameSession.Instance.mapScene, TestGame.Log);
    }

    [Fact]
    public void TypingThePasswordOnTheTitleTurnsOnSDModeAndAWrongKeyStartsOver()
    {
        // SDMode is a static flag that outlives a single test, so it is cleared here and again at
        // the end.
        CheatSettings.SDMode = false;
        TestGame.Start("SceneTitle");
        // The typed keys break off with a mismatching key, and the remaining "vers" alone does not
        // complete the password. The flag stays off, which shows the entry restarted instead of
        // resuming.
        TestGame.Play("wait 1s; text 47rix; text vers");
        Assert.False(CheatSettings.SDMode);

        // The full password typed in one go turns the flag on and reloads the title scene, which
        // shows as a second "[Scene] SceneTitle" log line.
        TestGame.Play("text 47rivers; wait 3s");
        Assert.True(CheatSettings.SDMode);
        Assert.Equal(2, TestGame.Log.Count(l => l == "[Scene] SceneTitle"));
        CheatSettings.SDMode = false;
    }

    [Fact]
    public void TheDemoTitleSwitchesTabsAndResetPrefsWipesTheSave()
    {
        TestGame.Start("SceneDemoTitle");
        // Selecting the Extras tab shows its panel, hides the main panel and makes the Extras
        // button non-interactable.
        TestGame.Play("wait 2; click ButtonDemoExtras");
        Assert.True(TestGame.Find("DemoTabExtras").activeSelf);
        Assert.Null(Shown("DemoTabMain"));
        Assert.False(TestGame.Find("ButtonDemoExtras").GetComponent<Button>().interactable);

        // A saved mech 0 is expected from the start. Reset prefs removes it and reloads the demo
        // title, giving two scene log lines.
        Assert.True(PlayerPrefs.HasKey("SaveData.mech0"));
        TestGame.Play("click ButtonResetPrefs");
        Assert.False(PlayerPrefs.HasKey("SaveData.mech0"));
        Assert.Equal(2, TestGame.Log.Count(l => l == "[Scene] SceneDemoTitle"));
    }

    [Fact]
    public void WipingTheSaveDeletesEveryPrefAndQuits()
    {
        TestGame.Start("SceneTitle");
        Assert.True(PlayerPrefs.HasKey("SaveData.mech0"));
        // Clearing the save from the main title deletes the prefs and requests a quit, which
        // EngineHost.QuitRequested records.
        TestGame.Play("wait 1s; click ButtonClearSave");
        Assert.False(PlayerPrefs.HasKey("SaveData.mech0"));
        Assert.True(EngineHost.QuitRequested);

        // The key is present again after Restart, so the demo title's own clear-save path, which
        // passes through SceneClearSave, is checked against an existing save.
        TestGame.Restart("SceneDemoTitle");
        Assert.True(PlayerPrefs.HasKey("SaveData.mech0"));
        TestGame.Play("click ButtonDemoExtras; click ButtonDemoClearSave");
        TestGame.Until("SceneClearSave", 1f);
        TestGame.Play("wait 2");
        Assert.False(PlayerPrefs.HasKey("SaveData.mech0"));
    }

    [Fact]
    public void GraphicsOptionsApplyAndSaveAndExpensiveOnesAskForARestart()
    {
        TestGame.Start("SceneTitle");
        // Stepping resolution and shadows once each gives a 1280-wide screen and no shadows.
        // Changing single options moves the preset index to GraphicsSettings.CustomPresetIndex,
        // which the preset label shows as "Custom".
        TestGame.Play("wait 1s; click ButtonOptions; click ButtonOptionsGraphics; wait 5; click OptionResolutionNext; click OptionShadowsNext; click ButtonApply; wait 5");
        Assert.Equal(1280, Screen.width);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(GraphicsSettings.CustomPresetIndex, PlayerPrefs.GetInt("Settings.indexPreset"));
        Assert.Equal("Custom", Label("OptionPresetValue"));

        // Antialiasing needs a restart: Apply opens PanelNeedsRestart but already saves index 3.
        // Applying without a restart then sets 8 samples, so option index 3 maps to 8x
        // antialiasing.
        TestGame.Play("click OptionAntiAliasingNext; wait 10; click ButtonApply; wait 5");
        Assert.True(TestGame.Find("PanelNeedsRestart").activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("Settings.indexAntiAliasing"));
        TestGame.Play("click ButtonApplyWithoutRestart; wait 30");
        Assert.Equal(8, QualitySettings.antiAliasing);
    }

    [Fact]
    public void SoundSlidersSaveTheVolumesAndTheMusicFollows()
    {
        TestGame.Start("SceneTitle");
        // Music 0.5 with master 0.8 gives an effective BGM volume of 0.5 × 0.8 = 0.4. The pref
        // keeps the raw 0.5, and the menu music's AudioSource plays at the effective 0.4.
        TestGame.Play("wait 1s; click ButtonOptions; click ButtonOptionsSounds; wait 5; type OptionMusicVolumeInput 0.5; type OptionMasterVolumeInput 0.8");
        Assert.Equal(0.4f, Profile.Instance.audio.bgmVolume, 3);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Settings.volumeBGM"), 3);
        Assert.Equal(0.4f, Object.FindObjectOfType<MenuBGM>().GetComponent<AudioSource>().volume, 3);

        // After a restart, bgmVolumeRaw is 0.5 again and the music source is back at 0.4, so the
        // effective value is rebuilt from the stored raw value and the master volume.
        TestGame.Restart("SceneTitle");
        Assert.Equal(0.5f, Profile.Instance.audio.bgmVolumeRaw, 3);
        Assert.Equal(0.4f, Object.FindObjectOfType<MenuBGM>().GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void GameplayOptionsAreSavedAndReadBack()
    {
        TestGame.Start("SceneTitle");
        // Next/Prev step each choice: skip intros on, allow cancels off, SDMode on and language to
        // index 1, saved as "Japanese". The camera distance input takes 1.25.
        TestGame.Play("wait 1s; click ButtonOptions; click ButtonOptionsGameplay; wait 5; click OptionSkipIntroNext; wait 10; click OptionAllowCancelsPrev; wait 10");
        TestGame.Play("click OptionSDModeNext; click OptionLanguageNext; type OptionCameraDistanceInput 1.25");
        Assert.True(Settings.SkipIntros);
        Assert.False(Settings.AllowCancels);
        Assert.Equal(1, PlayerPrefs.GetInt("Settings.SDMode"));
        Assert.Equal(1.25f, Settings.CameraDistanceModifier, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("Settings.indexLanguage"));
        Assert.Equal("Japanese", PlayerPrefs.GetString("Settings.language"));

        TestGame.Restart("SceneTitle");
        TestGame.Play("wait 1s; click ButtonOptions; click ButtonOptionsGameplay; wait 5");
        // Each value label is read after the restart, so these prove the saved choices are loaded
        // back into the options UI.
        Assert.Equal("On", Label("OptionSkipIntroValue"));
        Assert.Equal("Off", Label("OptionAllowCancelsValue"));
        Assert.Equal("On", Label("OptionSDModeValue"));
        Assert.Equal("Japanese", Label("OptionLanguageValue"));
        // With Japanese selected, the key-binding poll prompt is shown in Japanese.
        TestGame.Play("click ButtonOptionsControls; wait 5; click BindBoostButton; wait 5");
        Assert.Equal("Boost に割り当てるキーを押してください", Label("PollMessage"));

        // "map Keyboard B" answers the open poll. Stepping the language back then restores the
        // English prompt and stores "English".
        TestGame.Play("map Keyboard B; wait 10; click ButtonOptionsGameplay; wait 5; click OptionLanguagePrev; click ButtonOptionsControls; wait 5; click BindBoostButton; wait 5");
        Assert.Equal("Press a key for Boost", Label("PollMessage"));
        Assert.Equal("English", PlayerPrefs.GetString("Settings.language"));
    }

    [Fact]
    public void ControlOptionsSetTheLayoutAndRemapKeys()
    {
        TestGame.Start("SceneTitle");
        // Stepping the control mode once saves index 1, and the sensitivity input writes straight
        // into Settings.MouseSensitivity.
        TestGame.Play("connect; wait 1s; click ButtonOptions; click ButtonOptionsControls; wait 5; click OptionControlModeNext; type OptionMouseSensitivityInput 15");
        Assert.Equal(1, PlayerPrefs.GetInt("Settings.indexControlMode"));
        Assert.Equal(15f, Settings.MouseSensitivity);

        // Binding W to Boost takes W away from Forward, which then shows "--". The changed
        // keyboard map is stored in a Rewired pref string that contains ",W".
        TestGame.Play("wait 10; click OptionControlsPrev; wait 5; click BindBoostButton; map Keyboard W; wait 10");
        Assert.Equal("W", Label("BindBoostValue"));
        Assert.Equal("--", Label("BindForwardValue"));
        Assert.Contains(",W", PlayerPrefs.GetString("Rewired.9999999.Keyboard.Default.Default"));

        // Resetting the controls puts back Boost on SPACE and Forward on W.
        TestGame.Play("click ButtonResetControls");
        Assert.Equal("SPACE", Label("BindBoostValue"));
        Assert.Equal("W", Label("BindForwardValue"));
    }

    [Fact]
    public void TheOptionsPopupPagesThroughTabsAppliesAndClosesOnCancel()
    {
        TestGame.Start("SceneTitle");
        TestGame.Play("wait 1s; click ButtonOptions; click ButtonOptionsSounds; wait 5");
        Assert.Null(Shown("TitleMenu"));
        Assert.NotNull(Shown("PanelSounds"));

        // UINextItem moves from the Sounds panel to the Graphics panel.
        TestGame.Play("press 1 UINextItem; wait 5");
        Assert.NotNull(Shown("PanelGraphics"));
        Assert.Null(Shown("PanelSounds"));
        Assert.False(TestGame.Find("ButtonOptionsSounds").GetComponent<Button>().interactable);

        // UIStart applies the vsync change, setting vSyncCount to 0. PanelSaveChanges is shown
        // right after and has been hidden again by the end of the following second.
        TestGame.Play("click OptionVsyncPrev; press 1 UIStart; wait 5");
        Assert.True(TestGame.Find("PanelSaveChanges").activeSelf);
        TestGame.Play("wait 1s");
        Assert.Null(Shown("PanelSaveChanges"));
        Assert.Equal(0, QualitySettings.vSyncCount);

        // UICancel closes the whole popup and brings the title menu back.
        TestGame.Play("press 1 UICancel; wait 5");
        Assert.Null(Shown("OptionsPopup"));
        Assert.NotNull(Shown("TitleMenu"));
    }

    [Fact]
    public void MechProfilesSurviveARestartAndLegacySavesAreConverted()
    {
        TestGame.Start("SceneTitle");
        // Slot 1 is renamed through the normal save. Slot 3's profile is written to slot 2 in the
        // legacy format, and slot 2's current key is deleted so that only the legacy data is left
        // for it.
        Profile.Instance.mechProfiles[1].name = "RENAMED";
        Profile.Instance.Save();
        MechProfile legacy = Profile.Instance.mechProfiles[3];
        legacy.name = "LEGACY";
        MechProfileLegacy.Save(2, legacy);
        PlayerPrefs.DeleteKey("SaveData.mech2");

        // On load, slot 2 is rebuilt from the legacy save with name, torso id and head colour
        // intact. The converted profile is then stored again as JSON under the current key.
        TestGame.Restart("SceneTitle");
        Assert.Equal("RENAMED", Profile.Instance.mechProfiles[1].name);
        MechProfile converted = Profile.Instance.mechProfiles[2];
        Assert.Equal("LEGACY", converted.name);
        Assert.Equal(legacy.body.torso.id, converted.body.torso.id);
        Assert.Equal(legacy.body.headColor.ToString(), converted.body.headColor.ToString());
        Assert.Equal(converted.ToJsonString(), SaveDataManager.Load(2));
        Assert.Equal(220, MechProfileSerializer.Serialize(converted).Length);

        // Round trips through the colour-array and Base64 helpers must return exactly what went
        // in.
        Color[] colors = { Color.red, new Color(0.25f, 0.5f, 0.75f, 1f) };
        Assert.Equal(colors, PlayerPrefsX2.ConvertFromColorArray(PlayerPrefsX2.ConvertColorArray(colors)));
        Assert.Equal("ARCHANGEL", Base64.Decode(Base64.Encode("ARCHANGEL")));
    }

    [Fact]
    public void LegacyPrototypeMenusSaveTheirChoices()
    {
        TestGame.Start("ScenePrototypeMenu");
        // Choices on the prototype menu are made once and read after a restart: keyboard control,
        // PVE mode, a left-hand weapon and a red slider value on the core's secondary colour.
        TestGame.Play("wait 2; click ButtonKeyboard; click ButtonPVE; click ButtonLeftHand2; click ButtonPartCore; click ButtonColorSecondary; slide SliderR 20");

        TestGame.Restart("ScenePrototypeMenu");
        TestGame.Play("wait 2");
        Assert.Equal(UIControllerToggle.ControlMode.Keyboard, Object.FindObjectOfType<UIControllerToggle>().controlMode);
        Assert.Equal(UIGameMode.GameMode.PVE, Object.FindObjectOfType<UIGameMode>().gameMode);
        Assert.Equal(new[] { true, true, false }, Object.FindObjectOfType<UILoadout>().leftHandButtons.Select(b => b.interactable));
        // Reopening the core's secondary colour shows the saved colour (1, 0.5, 0.5, 1) in the
        // preview.
        TestGame.Play("click ButtonPartCore; click ButtonColorSecondary");
        Assert.Equal(new Color(1f, 0.5f, 0.5f, 1f), TestGame.Find("ColorPreview").GetComponent<Image>().color);
    }

    [Fact]
    public void TheLobbyScreensBuildARoomAndTheDemoLobbySavesItsServer()
    {
        TestGame.Start("SceneLobby");
        TestGame.Play("wait 2");
        // The lobby opens with the connecting popup. Each dropdown pick fills its text label and
        // closes the dropdown, and creating the room closes the create-lobby popup.
        Assert.NotNull(Shown("PopupConnecting"));
        TestGame.Play("click ButtonCreateLobby; click ButtonGameModeDropDown; click ButtonModeDuel; click ButtonMapDropDown; click ButtonMapDojo");
        TestGame.Play("click ButtonPlayersDropDown; click ButtonPlayers4");
        Assert.Equal(new[] { "Duel", "DOJO", "4" }, new[] { "TextGameMode", "TextMapName", "TextMaxPlayers" }.Select(Label));
        Assert.Null(Shown("DropDown"));
        TestGame.Play("click ButtonCreateRoom");
        Assert.Null(Shown("PopupCreateLobby"));

        TestGame.Start("SceneDemoLobby");
        // The demo lobby saves the typed address and port, and the restarted scene puts them back
        // into the inputs.
        TestGame.Play("wait 2; type InputIp server.example; type InputPort 5056; click ButtonSaveIp");
        TestGame.Restart("SceneDemoLobby");
        TestGame.Play("wait 2");
        Assert.Equal("server.example", TestGame.Find("InputIp").GetComponent<InputField>().text);
        Assert.Equal("5056", TestGame.Find("InputPort").GetComponent<InputField>().text);
    }

    [Fact]
    public void TheColourToolsDrawHarmoniesAndShades()
    {
        TestGame.Start("SceneColorTest");
        TestGame.Play("wait 2; click ButtonTRIADIC");
        // A triadic harmony gives three hues a third of the wheel apart. Mathf.Repeat wraps the
        // difference into [0, 1), so hues 0.9 and 0.233 give 0.233 − 0.9 = −0.667, which wraps to
        // 0.333.
        float[] hues = BoxColors("ColorBoxesHarmony").Select(c => ColorHSV.FromRGB(c).h).ToArray();
        Assert.Equal(3, hues.Length);
        Assert.Equal(1f / 3f, Mathf.Repeat(hues[1] - hues[0], 1f), 2);

        TestGame.Play("click ButtonShades");
        Color[] shades = BoxColors("ColorBoxesScales");
        Assert.Equal(10, shades.Length);
        // The ten shade boxes get darker from first to last, so the tenth box's value is below the
        // first's.
        Assert.True(ColorHSV.FromRGB(shades[9]).v < ColorHSV.FromRGB(shades[0]).v);

        TestGame.Play("click ButtonTestSpaces");
        Color[] spaces = BoxColors("ColorBoxesSpaces");
        // Every colour-space box must share the first box's red channel to two decimals.
        Assert.All(spaces, c => Assert.Equal(spaces[0].r, c.r, 2));
    }
}
