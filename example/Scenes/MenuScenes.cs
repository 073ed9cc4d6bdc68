/*
 * Registers the menu prefabs and then the builder for each menu scene, which EngineHost runs by
 * scene name. Every builder creates its event system, canvas, components and buttons in code and
 * wires fields directly or through reflection by field name. The options popup is built once as a
 * prefab that Title instantiates. The static trigger list gathers each option control made while
 * the popup is built, and the popup's OptionsManager receives that list at the end. Register
 * builds the OptionsPopup and room prefabs before any scene asks EngineHost for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MenuScenes
{
    /// <summary>
    /// Every Trigger call appends to this list. OptionsPopupPrefab clears it first and hands the
    /// manager a snapshot, so only the triggers made since that clear reach optionTriggers.
    /// </summary>
    static readonly List<OptionsTrigger> triggers = new List<OptionsTrigger>();

    public static void Register()
    {
        // The popup has to exist as a prefab before Title runs, because Title instantiates it
        // through EngineHost.GetPrefab.
        OptionsPopupPrefab();
        Build.Prefab("ColorBox", typeof(RectTransform), typeof(Image));
        // The room list item, empty item and player slot prefabs are looked up later by Lobby.
        RoomPrefabs();

        // Each builder runs when its scene name is loaded and fills the empty scene from code.
        EngineHost.RegisterScene("SceneTitle", Title);
        EngineHost.RegisterScene("SceneDemoTitle", DemoTitle);
        EngineHost.RegisterScene("SceneClearSave", ClearSave);
        EngineHost.RegisterScene("SceneLobby", Lobby);
        EngineHost.RegisterScene("SceneDemoLobby", DemoLobbyScene);
        EngineHost.RegisterScene("ScenePrototypeMenu", PrototypeMenu);
        EngineHost.RegisterScene("SceneColorTest", ColorTest);
    }

    public static void Set(object target, string field, object value)
    {
        // Matches public and non-public instance fields by exact name. A misspelt name makes
        // GetField return null, and SetValue throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        Button button = Build.Button(name, parent);
        // The listener is added on top of whatever the button already has, so callers can add more
        // and they run in the order added.
        button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject Panel(string name, Transform parent, bool active = false)
    {
        GameObject panel = Build.Object(name, parent, typeof(RectTransform));
        // Panels start hidden unless the caller passes true, so popups and tab pages stay closed
        // until something shows them.
        panel.SetActive(active);
        return panel;
    }

    /// <summary>
    /// Builds an option stepper with a value label and Next and Previous buttons. The trigger is
    /// also recorded in the static list for the options manager.
    /// </summary>
    static T Trigger<T>(Transform parent, string name, PlayerInputUI input, params string[] values) where T : OptionsTrigger
    {
        T t = Build.Add<T>(name, parent);
        t.displayValues = values;
        // By default the stored value is the index. "Off", "On" gives actualValues [0, 1]. Callers
        // replace the array where the setting needs other numbers.
        t.actualValues = Enumerable.Range(0, values.Length).ToArray();
        t.text = Build.Text(name + "Value", t.transform).gameObject.AddComponent<LocalizedText>();
        // The buttons call the trigger's own Next and Prev methods, so stepping logic stays in
        // OptionsTrigger.
        t.next = Btn(name + "Next", t.transform, t.Next);
        t.previous = Btn(name + "Prev", t.transform, t.Prev);
        t.playerInputUI = input;
        triggers.Add(t);
        return t;
    }

    static OptionsTrigger Trigger(Transform parent, string name, PlayerInputUI input, params string[] values)
    {
        return Trigger<OptionsTrigger>(parent, name, input, values);
    }

    static SliderInputFieldCombo Combo(Transform parent, string name, PlayerInputUI input, float min, float max)
    {
        SliderInputFieldCombo combo = Build.Add<SliderInputFieldCombo>(name, parent);
        combo.slider = Build.Add<Slider>(name + "Slider", combo.transform);
        combo.slider.minValue = min;
        combo.slider.maxValue = max;
        combo.inputField = Build.Add<InputField>(name + "Input", combo.transform);
        combo.useRawValue = true;
        // One step is a tenth of the range. 0.5 to 1.5 gives 0.1, 0 to 1 gives 0.1, and 1 to 20
        // gives 1.9.
        combo.incrementValue = (max - min) / 10f;
        combo.playerInput = input;
        return combo;
    }

    /// <summary>
    /// The panel is built active, and the apply button and the restart and save-changes panels hang
    /// off the caller's parent rather than the panel. OptionsPopupPrefab deactivates the panel
    /// after building it.
    /// </summary>
    public static GraphicsSettings GraphicsPanel(Transform parent, PlayerInputUI input)
    {
        GraphicsSettings g = Panel("PanelGraphics", parent, true).AddComponent<GraphicsSettings>();
        Transform t = g.transform;
        g.supportedResolutions = new[] { new Vector2(1280, 720), new Vector2(1600, 900), new Vector2(1920, 1080) };
        // Loads every GraphicsSettingsIndex asset under Data/GraphicsPresets, ordered by
        // indexPreset.
        g.presets = Resources.LoadAll<GraphicsSettingsIndex>("Data/GraphicsPresets").OrderBy(p => p.indexPreset).ToArray();
        // Takes the third preset in that order, so at least three preset assets must exist or
        // indexing throws.
        g.defaultSetting = g.presets[2];
        g.buttonApply = Btn("ButtonApply", parent, g.ApplySettings).gameObject;
        // The apply button starts hidden, and selectableApply points at the same object.
        g.buttonApply.SetActive(false);
        g.selectableApply = g.buttonApply;
        g.panelSaveChanges = Panel("PanelSaveChanges", parent);
        g.panelNeedsRestart = Panel("PanelNeedsRestart", parent);
        Btn("ButtonRestart", g.panelNeedsRestart.transform, g.RestartApplication);
        Btn("ButtonApplyWithoutRestart", g.panelNeedsRestart.transform, g.ApplyWithoutRestart);

        g.optionPreset = Trigger(t, "OptionPreset", input, "Very Low", "Low", "Medium", "High", "Ultra", "Custom");
        // Gets no display values, so both its value arrays start empty.
        g.optionResolution = Trigger<OptionsTriggerResolution>(t, "OptionResolution", input);
        g.optionFullscreen = Trigger(t, "OptionFullscreen", input, "Windowed", "Fullscreen", "Borderless");
        g.optionTexture = Trigger(t, "OptionTexture", input, "Full", "Half", "Quarter");
        g.optionAnisotropicFiltering = Trigger(t, "OptionAnisotropicFiltering", input, "Off", "On", "Forced");
        g.optionShadows = Trigger(t, "OptionShadows", input, "Off", "Hard", "Soft");
        g.optionShadowResolution = Trigger(t, "OptionShadowResolution", input, "Low", "Medium", "High", "Very High");
        g.optionShadowDistance = Trigger(t, "OptionShadowDistance", input, "Near", "Medium", "Far", "Very Far");
        // The stored value becomes a distance instead of an index: "Far" stores 100 rather than 2.
        g.optionShadowDistance.actualValues = new[] { 25, 50, 100, 150 };
        g.optionAntiAliasing = Trigger(t, "OptionAntiAliasing", input, "Off", "2x", "4x", "8x");
        // "4x" stores 4 and "Off" stores 0.
        g.optionAntiAliasing.actualValues = new[] { 0, 2, 4, 8 };
        g.optionVsync = Trigger(t, "OptionVsync", input, "Off", "On");
        g.optionSoftParticles = Trigger(t, "OptionSoftParticles", input, "Off", "On");
        return g;
    }

    static void GameplayPanel(OptionsPopup popup, PlayerInputUI input)
    {
        GameplaySettings g = Panel("PanelGameplay", popup.transform).AddComponent<GameplaySettings>();
        popup.panelGameplay = g.gameObject;
        Transform t = g.transform;
        g.optionSkipIntro = Trigger(t, "OptionSkipIntro", input, "Off", "On");
        g.optionAutoLockOnStart = Trigger(t, "OptionAutoLockOnStart", input, "Off", "On");
        g.optionCameraOffset = Trigger(t, "OptionCameraOffset", input, "Off", "On");
        g.optionCameraSmoothingFollow = Trigger(t, "OptionCameraSmoothingFollow", input, "Off", "On");
        g.optionCheckForUpdate = Trigger(t, "OptionCheckForUpdate", input, "Off", "On");
        g.optionHideSpectatorUI = Trigger(t, "OptionHideSpectatorUI", input, "Off", "On");
        g.optionLanguage = Trigger<OptionsTriggerLanguage>(t, "OptionLanguage", input, "English", "Japanese");
        // The stored values are the SystemLanguage enum numbers, not list positions.
        g.optionLanguage.actualValues = new[] { (int)SystemLanguage.English, (int)SystemLanguage.Japanese };
        g.optionOutline = Trigger(t, "OptionOutline", input, "Off", "Thin", "Thick");
        g.optionAllowCancels = Trigger(t, "OptionAllowCancels", input, "Off", "On");
        g.optionSDMode = Trigger(t, "OptionSDMode", input, "Off", "On");
        // Both camera combos run 0.5 to 1.5 in steps of 0.1.
        g.optionCameraDistance = Combo(t, "OptionCameraDistance", input, 0.5f, 1.5f);
        g.optionCameraSnappiness = Combo(t, "OptionCameraSnappiness", input, 0.5f, 1.5f);
    }

    static void SoundPanel(OptionsPopup popup, PlayerInputUI input)
    {
        SoundSettings s = Panel("PanelSounds", popup.transform).AddComponent<SoundSettings>();
        popup.panelSounds = s.gameObject;
        // All four volume combos run 0 to 1.
        s.optionMasterVolume = Combo(s.transform, "OptionMasterVolume", input, 0f, 1f);
        s.optionMusicVolume = Combo(s.transform, "OptionMusicVolume", input, 0f, 1f);
        s.optionEffectVolume = Combo(s.transform, "OptionEffectVolume", input, 0f, 1f);
        s.optionVoiceVolume = Combo(s.transform, "OptionVoiceVolume", input, 0f, 1f);
    }

    static void ControlsPanel(OptionsPopup popup, PlayerInputUI input)
    {
        ControlSettings c = Panel("PanelControls", popup.transform).AddComponent<ControlSettings>();
        popup.panelControls = c.gameObject;
        c.optionControls = Trigger(c.transform, "OptionControls", input, "Keyboard", "Gamepad");
        // Runs 1 to 20 in steps of 1.9.
        c.optionMouseSensitivity = Combo(c.transform, "OptionMouseSensitivity", input, 1f, 20f);

        ControlSettingsGamepad pad = Panel("PanelGamepad", c.transform).AddComponent<ControlSettingsGamepad>();
        c.panelGamepad = pad.gameObject;
        pad.optionsPopup = popup;
        pad.controlSettings = c;
        pad.optionControlMode = Trigger(pad.transform, "OptionControlMode", input, "Type A", "Type B", "Type C");
        // One preview image per control type, in the same order as the "Type A", "Type B", "Type
        // C" values.
        pad.controlPreviews = new[] { "A", "B", "C" }.Select(l => Build.Image("ControlPreview" + l, pad.transform).gameObject).ToArray();
        pad.focusOnSelect = pad.optionControlMode.gameObject;
        // The gamepad type and the control mode are the same trigger object.
        c.optionGamepadType = pad.optionControlMode;
        foreach (string action in new[] { "Boost", "LockOn", "UseWeaponLeft", "UseWeaponRight" })
        {
            OptionsTriggerGamepad bind = Build.Add<OptionsTriggerGamepad>("GamepadBind" + action, pad.transform);
            bind.controlSettings = pad;
            // The action ID comes from Rewired's input mapping by action name, so these names have
            // to match actions defined there.
            bind.actionId = Rewired.ReInput.mapping.GetAction(action).id;
            bind.axisRange = Rewired.AxisRange.Positive;
        }

        ControlSettingsKeyboard keys = Panel("PanelKeyboard", c.transform).AddComponent<ControlSettingsKeyboard>();
        c.panelKeyboard = keys.gameObject;
        keys.buttonResetToDefault = Btn("ButtonResetControls", keys.transform, keys.ResetToDefault).gameObject;
        c.optionSetDefaultKeyboard = keys.buttonResetToDefault;
        // Each row holds the label, the Rewired action name and the axis side. "Left" binds the
        // negative half of MoveX and "Right" the positive half.
        string[][] binds =
        {
            new[] { "Forward", "MoveZ", "+" }, new[] { "Back", "MoveZ", "-" }, new[] { "Left", "MoveX", "-" }, new[] { "Right", "MoveX", "+" },
            new[] { "Boost", "Boost", "+" }, new[] { "LockOn", "LockOn", "+" }, new[] { "Gesture", "Gesture", "+" },
            new[] { "WeaponLeft", "UseWeaponLeft", "+" }, new[] { "WeaponRight", "UseWeaponRight", "+" },
            new[] { "WeaponShoulder", "UseWeaponShoulder", "+" }, new[] { "WeaponBack", "UseWeaponBack", "+" }
        };
        // Each row becomes a keyboard bind with a label, a value text and a button that starts
        // polling for a key. The results keep the table's order.
        keys.options = binds.Select(b =>
        {
            OptionsTriggerKeyboard k = Build.Add<OptionsTriggerKeyboard>("Bind" + b[0], keys.transform);
            k.textLabel = Build.Text("Bind" + b[0] + "Label", k.transform, b[0]);
            k.textValue = Build.Text("Bind" + b[0] + "Value", k.transform);
            k.button = Btn("Bind" + b[0] + "Button", k.transform, k.PollForInput);
            k.controlSettings = keys;
            k.actionId = Rewired.ReInput.mapping.GetAction(b[1]).id;
            // Any sign other than "-" counts as positive.
            k.axisRange = b[2] == "-" ? Rewired.AxisRange.Negative : Rewired.AxisRange.Positive;
            return k;
        }).ToArray();
        // Selection lands on the first bind's button, Forward, when the keyboard panel is focused.
        keys.focusOnSelect = keys.options[0].button.gameObject;

        PopupPollForInput poll = Panel("PopupPollForInput", popup.transform).AddComponent<PopupPollForInput>();
        // The message text is the localization key "options_PollForInput", which is also stored as
        // defaultMessage.
        poll.textMessage = Build.Text("PollMessage", poll.transform, "options_PollForInput").gameObject.AddComponent<LocalizedText>();
        poll.timer = Build.Image("PollTimer", poll.transform).rectTransform;
        poll.keyboardSettings = keys;
        poll.defaultMessage = "options_PollForInput";
        keys.popupPollForInput = poll;
    }

    /// <summary>
    /// Clears the trigger list, builds the popup with its tab buttons and four panels, then hands
    /// the manager its private fields through reflection. The finished prefab is left inactive.
    /// </summary>
    static void OptionsPopupPrefab()
    {
        triggers.Clear();
        GameObject root = Build.Prefab("OptionsPopup");
        root.AddComponent<RectTransform>();
        PlayerInputUI input = root.AddComponent<PlayerInputUI>();
        OptionsPopup popup = root.AddComponent<OptionsPopup>();
        popup.playerInput = input;
        OptionsManager manager = root.AddComponent<OptionsManager>();
        manager.playerInputUI = input;

        popup.buttonGameplay = Btn("ButtonOptionsGameplay", root.transform, popup.ShowGameplayPanel).gameObject;
        popup.buttonGraphics = Btn("ButtonOptionsGraphics", root.transform, popup.ShowGraphicsPanel).gameObject;
        popup.buttonSounds = Btn("ButtonOptionsSounds", root.transform, popup.ShowSoundsPanel).gameObject;
        popup.buttonControls = Btn("ButtonOptionsControls", root.transform, popup.ShowControlsPanel).gameObject;
        popup.buttonBack = Btn("ButtonOptionsBack", root.transform, popup.Hide);
        // Back runs popup.Hide and then manager.CloseOptions, in the order they were added.
        popup.buttonBack.onClick.AddListener(manager.CloseOptions);

        GameplayPanel(popup, input);
        popup.panelGraphics = GraphicsPanel(root.transform, input).gameObject;
        // GraphicsPanel builds its panel active, unlike the other three, so it is hidden here to
        // match them.
        popup.panelGraphics.SetActive(false);
        SoundPanel(popup, input);
        ControlsPanel(popup, input);

        GameObject[] tabs = { popup.buttonGameplay, popup.buttonGraphics, popup.buttonSounds, popup.buttonControls };
        // The panels and tabs line up by index: gameplay, graphics, sounds, controls. A tab at
        // position n goes with the panel at position n.
        Set(manager, "panels", new[] { popup.panelGameplay, popup.panelGraphics, popup.panelSounds, popup.panelControls });
        Set(manager, "navTabs", tabs.Select(b =>
        {
            // Each tab button gets a NavigationTab with its own pointer image child.
            NavigationTab tab = b.AddComponent<NavigationTab>();
            tab.pointerIndicator = Build.Image(b.name + "Pointer", b.transform).gameObject;
            return tab;
        }).ToArray());
        Set(manager, "backButton", popup.buttonBack);
        // Empty in the prefab. Title replaces it on its instance with the title menu.
        Set(manager, "tempDisable", new GameObject[0]);
        Set(manager, "gmply", popup.panelGameplay.GetComponent<GameplaySettings>());
        Set(manager, "focusChildren", new FocusOnEnable[0]);
        // A snapshot of the triggers gathered since the clear at the top of this method.
        Set(manager, "optionTriggers", triggers.ToArray());
        // The prefab is saved inactive, so each instance starts hidden until the options are
        // opened.
        root.SetActive(false);
    }

    static void Title()
    {
        Build.EventSystem();
        Canvas canvas = Build.Canvas("CanvasTitle");
        SceneTitle title = Build.Add<SceneTitle>("SceneTitle");
        title.gameObject.AddComponent<ReturnToSplash>();
        GameObject menu = Build.Object("TitleMenu", canvas.transform, typeof(RectTransform));

        // Unity names an instantiated copy with a "(Clone)" suffix, so the name is set back to
        // "OptionsPopup".
        title.optionsPopup = UnityEngine.Object.Instantiate(EngineHost.GetPrefab("OptionsPopup"), canvas.transform).GetComponent<OptionsPopup>();
        title.optionsPopup.name = "OptionsPopup";
        OptionsManager manager = title.optionsPopup.GetComponent<OptionsManager>();
        // Sets this scene's menu as the instance's tempDisable list, replacing the empty array
        // from the prefab.
        Set(manager, "tempDisable", new[] { menu });

        // Arcade is recorded as firstButton.
        title.firstButton = Btn("ButtonArcade", menu.transform, title.Arcade).gameObject;
        Btn("ButtonCustomGame", menu.transform, title.CustomGame);
        Btn("ButtonGarage", menu.transform, title.Garage);
        Button options = Btn("ButtonOptions", menu.transform, title.Options);
        // Options runs title.Options and then the popup manager's OpenOptions.
        options.onClick.AddListener(manager.OpenOptions);
        Btn("ButtonTutorial", menu.transform, title.Tutorial);
        // The clear-save button calls a ClearEverythingAndDie component added to the title object.
        Btn("ButtonClearSave", menu.transform, title.gameObject.AddComponent<ClearEverythingAndDie>().OnButtonPress);
        Btn("ButtonQuit", menu.transform, title.Quit);

        // The tutorial map is created in memory rather than loaded from Resources, naming the
        // MapTutorial scene.
        title.tutorialMap = ScriptableObject.CreateInstance<MapData>();
        title.tutorialMap.name = "Map_Tutorial";
        title.tutorialMap.displayName = "TUTORIAL";
        title.tutorialMap.sceneName = "MapTutorial";
        title.autoSpectate = title.gameObject.AddComponent<AutoSpectate>();
        // Automatic spectating draws its mech profiles from the preset list and uses the Map_Dojo
        // asset, with both computer players at Normal level.
        title.autoSpectate.possibleMechProfiles = Resources.Load<MechProfilePresetList>("Data/MechPresetList").data;
        title.autoSpectate.spectateMap = Resources.Load<MapData>("Data/Maps/Map_Dojo");
        title.autoSpectate.computerLevel_p1 = ComputerLevel.Normal;
        title.autoSpectate.computerLevel_p2 = ComputerLevel.Normal;

        title.gameObject.AddComponent<AudioSource>().clip = Build.Clip("PasswordWrong");
        // The password listener, its SceneLoader and the audio source all share the title object.
        title.gameObject.AddComponent<TitlePasswordListener>().sceneLoader = title.gameObject.AddComponent<SceneLoader>();
    }

    static void DemoTitle()
    {
        Build.EventSystem();
        Canvas canvas = Build.Canvas("CanvasDemoTitle");
        DemoMenu demo = Build.Add<DemoMenu>("DemoMenu", canvas.transform);
        GameObject main = Panel("DemoTabMain", canvas.transform, true);
        GameObject extras = Panel("DemoTabExtras", canvas.transform);
        // menuObjects and menuButtons line up by index: main, then extras.
        demo.menuObjects = new[] { main, extras };
        demo.menuButtons = new[] { Btn("ButtonDemoMain", canvas.transform, () => demo.Open(main)), Btn("ButtonDemoExtras", canvas.transform, () => demo.Open(extras)) };
        // The main tab is open from the start, so its button begins non-interactable.
        demo.menuButtons[0].interactable = false;
        // Each button opens another registered scene by name through DemoMenu.ShowScene.
        Btn("ButtonDemoStart", main.transform, () => demo.ShowScene("SceneTitle"));
        Btn("ButtonDemoLobby", main.transform, () => demo.ShowScene("SceneDemoLobby"));
        Btn("ButtonDemoRoomList", extras.transform, () => demo.ShowScene("SceneLobby"));
        Btn("ButtonDemoPrototype", extras.transform, () => demo.ShowScene("ScenePrototypeMenu"));
        Btn("ButtonDemoColors", extras.transform, () => demo.ShowScene("SceneColorTest"));
        Btn("ButtonDemoClearSave", extras.transform, () => demo.ShowScene("SceneClearSave"));
        Btn("ButtonResetPrefs", extras.transform, demo.ResetPrefs);
    }

    static void ClearSave()
    {
        Build.EventSystem();
        Canvas canvas = Build.Canvas("CanvasClearSave");
        Build.Add<DeletePlayerPrefs>("DeletePlayerPrefs");
        SceneLoader loader = canvas.gameObject.AddComponent<SceneLoader>();
        // Returns to the title through a SceneLoader on the canvas.
        Btn("ButtonBackToTitle", canvas.transform, () => loader.LoadScene("SceneTitle"));
    }

    static void RoomPrefabs()
    {
        RoomListItem item = Build.Prefab("RoomListItem", typeof(RectTransform), typeof(RoomListItem)).GetComponent<RoomListItem>();
        item.textGameName = Build.Text("RoomGameName", item.transform);
        item.textGameMode = Build.Text("RoomGameMode", item.transform);
        item.textMapName = Build.Text("RoomMapName", item.transform);
        item.textPlayerCount = Build.Text("RoomPlayerCount", item.transform);
        // The empty-list prefab is a bare RectTransform holding the "No rooms found" text.
        Build.Text("RoomListEmpty", Build.Prefab("RoomListEmptyItem", typeof(RectTransform)).transform, "No rooms found");
        Build.Prefab("MultiplayerPlayerSlot", typeof(RectTransform), typeof(MultiplayerPlayerSlot));
    }

    static void Lobby()
    {
        Build.EventSystem();
        Transform canvas = Build.Canvas("CanvasLobby").transform;
        MultiplayerLobby lobby = Build.Add<MultiplayerLobby>("MultiplayerLobby", canvas);
        // Slots are created from the prefab RoomPrefabs registered.
        lobby.playerSlotPrefab = EngineHost.GetPrefab("MultiplayerPlayerSlot");
        lobby.teamOneRoot = Panel("TeamOne", lobby.transform, true).transform;
        lobby.teamTwoRoot = Panel("TeamTwo", lobby.transform, true).transform;

        MultiplayerRoomList rooms = Build.Add<MultiplayerRoomList>("MultiplayerRoomList", canvas);
        // The same connection values are given to DemoLobby below.
        rooms.ipAddress = "localhost";
        rooms.appId = "archangel";
        rooms.port = 5055;
        rooms.gameVersion = "1.0";
        rooms.roomList = Panel("RoomListContent", rooms.transform, true).transform;
        rooms.roomListItemPrefab = EngineHost.GetPrefab("RoomListItem");
        rooms.roomListEmptyItemPrefab = EngineHost.GetPrefab("RoomListEmptyItem");
        // The four popups start hidden under the canvas, not under the room list.
        rooms.popupFindLobby = Panel("PopupFindLobby", canvas);
        rooms.popupConnecting = Panel("PopupConnecting", canvas);
        rooms.popupFailedToConnect = Panel("PopupFailedToConnect", canvas);
        rooms.popupFailedQuickMatch = Panel("PopupFailedQuickMatch", canvas);
        Btn("ButtonCreateLobby", rooms.transform, rooms.OpenPopupCreateLobby);
        Btn("ButtonFindLobby", rooms.transform, rooms.OpenPopupFindLobby);
        Btn("ButtonQuickMatch", rooms.transform, rooms.QuickMatch);
        Btn("ButtonCloseFindLobby", rooms.popupFindLobby.transform, rooms.ClosePopupFindLobby);
        Btn("ButtonRetryConnect", rooms.popupFailedToConnect.transform, rooms.RetryConnect);

        CreateLobbyPopup create = Panel("PopupCreateLobby", canvas).AddComponent<CreateLobbyPopup>();
        rooms.popupCreateLobby = create.gameObject;
        create.multiplayerRoomList = rooms;
        Transform c = create.transform;
        create.textGameName = Build.Add<InputField>("InputGameName", c);
        create.textGameMode = Build.Text("TextGameMode", c);
        create.textMapName = Build.Text("TextMapName", c);
        create.textMaxPlayers = Build.Text("TextMaxPlayers", c);
        create.dropDownRoot = Panel("DropDown", c);
        create.dropDownGameMode = Panel("DropDownGameMode", create.dropDownRoot.transform);
        create.dropDownMap = Panel("DropDownMap", create.dropDownRoot.transform);
        create.dropDownPlayers = Panel("DropDownPlayers", create.dropDownRoot.transform);
        Btn("ButtonGameModeDropDown", c, create.OpenGameModeDropDown);
        Btn("ButtonMapDropDown", c, create.OpenMapDropDown);
        Btn("ButtonPlayersDropDown", c, create.OpenPlayersDropDown);
        // Each foreach iteration gets its own mode variable, so each lambda passes its own mode
        // name.
        foreach (string mode in new[] { "Elimination", "Duel" })
        {
            Btn("ButtonMode" + mode, create.dropDownGameMode.transform, () => create.SelectGameMode(mode));
        }
        // Skips the first MapList entry. The button name drops the first three characters of the
        // scene name, so a scene named MapDojo gives ButtonMapDojo.
        foreach (MapData map in Resources.Load<MapDataList>("Data/MapList").data.Skip(1))
        {
            Btn("ButtonMap" + map.sceneName.Substring(3), create.dropDownMap.transform, () => create.SelectMap(map.displayName));
        }
        // Only 2 and 4 players are offered, and each lambda captures its own count.
        foreach (int count in new[] { 2, 4 })
        {
            Btn("ButtonPlayers" + count, create.dropDownPlayers.transform, () => create.SelectPlayerCount(count));
        }
        Btn("ButtonCreateRoom", c, create.DoCreateRoom);
        Btn("ButtonCloseCreateLobby", c, rooms.ClosePopupCreateLobby);
    }

    static void DemoLobbyScene()
    {
        Build.EventSystem();
        Transform canvas = Build.Canvas("CanvasDemoLobby").transform;
        DemoLobby lobby = Build.Add<DemoLobby>("DemoLobby", canvas);
        // The same connection values as the room list in Lobby.
        lobby.ipAddress = "localhost";
        lobby.appId = "archangel";
        lobby.port = 5055;
        lobby.gameVersion = "1.0";
        lobby.textMessage = Build.Text("LobbyMessage", canvas);
        // The IP panel starts visible, and its save button calls SaveIp.
        lobby.panelIp = Panel("PanelIp", canvas, true);
        lobby.inputIp = Build.Add<InputField>("InputIp", lobby.panelIp.transform);
        lobby.inputPort = Build.Add<InputField>("InputPort", lobby.panelIp.transform);
        Btn("ButtonSaveIp", lobby.panelIp.transform, lobby.SaveIp);
    }

    static void PrototypeMenu()
    {
        Build.EventSystem();
        Transform canvas = Build.Canvas("CanvasPrototype").transform;

        UIColorizer colorizer = Build.Add<UIColorizer>("Colorizer", canvas);
        // UIColorizer's fields are set by name through reflection. playerNum is stored as the
        // string "1".
        Set(colorizer, "playerNum", "1");
        Set(colorizer, "colorPreview", Build.Image("ColorPreview", colorizer.transform));
        foreach (string channel in new[] { "Primary", "Secondary", "Tertiary", "Accent", "Glow" })
        {
            // Each channel name builds both the field and the method name. "Primary" fills
            // previewPrimary and clicks call SetToPrimary.
            Set(colorizer, "preview" + channel, Btn("ButtonColor" + channel, colorizer.transform, Method(colorizer, "SetTo" + channel)));
        }
        foreach (string part in new[] { "Head", "Core", "Legs", "Arms", "LeftArm", "RightArm", "Back", "Shoulder", "Internal" })
        {
            // Part buttons call SetTo plus the part name, so UIColorizer needs a parameterless
            // method for each part listed.
            Btn("ButtonPart" + part, colorizer.transform, Method(colorizer, "SetTo" + part));
        }
        foreach (string c in new[] { "r", "g", "b" })
        {
            Slider slider = Build.Add<Slider>("Slider" + c.ToUpper(), colorizer.transform);
            slider.maxValue = 20f;
            // The slider runs 0 to 20. Its change event calls Set_R, Set_G or Set_B, which must
            // take one float for the delegate to bind.
            slider.onValueChanged.AddListener((UnityAction<float>)Delegate.CreateDelegate(typeof(UnityAction<float>), colorizer, "Set_" + c.ToUpper()));
            // The slider is stored in r_slider, g_slider or b_slider.
            Set(colorizer, c + "_slider", slider);
        }

        UIControllerToggle toggle = Build.Add<UIControllerToggle>("ControllerToggle", canvas);
        Set(toggle, "playerNum", "1");
        // Both buttons are stored in the toggle's fields through reflection, and each calls the
        // matching mode method.
        Set(toggle, "controller", Btn("ButtonController", toggle.transform, toggle.SetToControllerMode));
        Set(toggle, "keyboard", Btn("ButtonKeyboard", toggle.transform, toggle.SetToKeyboardMode));

        UIGameMode mode = Build.Add<UIGameMode>("GameMode", canvas);
        // The buttons go into fields named PVE, PVP and EVE. Their methods use the names
        // UIGameMode declares, including PVEMOde and EVEMOde.
        Set(mode, "PVE", Btn("ButtonPVE", mode.transform, mode.PVEMOde));
        Set(mode, "PVP", Btn("ButtonPVP", mode.transform, mode.PVPMode));
        Set(mode, "EVE", Btn("ButtonEVE", mode.transform, mode.EVEMOde));

        UILoadout loadout = Build.Add<UILoadout>("Loadout", canvas);
        loadout.playerNum = "1";
        // Makes three buttons per slot. ButtonLeftHand0 calls SetPlayerLeftHand(0) and
        // ButtonLeftHand2 calls it with 2. Each lambda captures its own i, because i is the Select
        // parameter.
        Func<string, Action<int>, Button[]> row = (slot, set) => Enumerable.Range(0, 3).Select(i => Btn("Button" + slot + i, loadout.transform, () => set(i))).ToArray();
        loadout.leftHandButtons = row("LeftHand", loadout.SetPlayerLeftHand);
        loadout.rightHandButtons = row("RightHand", loadout.SetPlayerRightHand);
        loadout.backButtons = row("Back", loadout.SetPlayerBack);
        // The shoulder and internal buttons are not stored on the loadout. They only act through
        // their click listeners.
        row("Shoulder", loadout.SetPlayerShoulder);
        row("Internal", loadout.SetPlayerInternal);
    }

    static UnityAction Method(object target, string name)
    {
        // Binds a parameterless method found by name on the target. If no such method exists,
        // CreateDelegate throws.
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, name);
    }

    static void ColorTest()
    {
        Build.EventSystem();
        Transform canvas = Build.Canvas("CanvasColorTest").transform;
        // One box prefab is shared by all three colour tests.
        GameObject box = EngineHost.GetPrefab("ColorBox");

        ColorExtensionTest harmonies = Build.Add<ColorExtensionTest>("ColorHarmonies", canvas);
        harmonies.boxPrefab = box;
        harmonies.boxRoot = Panel("ColorBoxesHarmony", harmonies.transform, true).GetComponent<RectTransform>();
        harmonies.spriteBaseColor = Build.Image("BaseColor", harmonies.transform);
        Btn("ButtonRandomizeHarmony", harmonies.transform, harmonies.RandomizeBaseColor);
        // One button per public static ColorHarmony field on ColorHarmony, each calling the method
        // of the same name on the test. Every such field therefore needs a matching parameterless
        // method.
        foreach (FieldInfo f in typeof(ColorHarmony).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(ColorHarmony)))
        {
            Btn("Button" + f.Name, harmonies.transform, Method(harmonies, f.Name));
        }

        ColorExtensionTest2 spaces = Build.Add<ColorExtensionTest2>("ColorSpaces", canvas);
        spaces.boxPrefab = box;
        spaces.boxRoot = Panel("ColorBoxesSpaces", spaces.transform, true).GetComponent<RectTransform>();
        // The spaces test has a single button that runs Test.
        Btn("ButtonTestSpaces", spaces.transform, spaces.Test);

        ColorExtensionTest3 scales = Build.Add<ColorExtensionTest3>("ColorScales", canvas);
        scales.boxPrefab = box;
        scales.boxRoot = Panel("ColorBoxesScales", scales.transform, true).GetComponent<RectTransform>();
        Btn("ButtonRandomizeScales", scales.transform, scales.RandomizeBaseColor);
        // Shades, tones and tints each get a button, next to the randomize button.
        Btn("ButtonShades", scales.transform, scales.TestShades);
        Btn("ButtonTones", scales.transform, scales.TestTones);
        Btn("ButtonTints", scales.transform, scales.TestTints);
    }
}
