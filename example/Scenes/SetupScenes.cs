using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SetupScenes
{
    /// <summary>
    /// Display labels for every multiplier setting. Each label matches MultiplierValues by index,
    /// so "150%" at index 2 pairs with 1.5f. The two arrays must stay the same length and order.
    /// </summary>
    static readonly string[] Multipliers = { "100%", "50%", "150%", "200%" };
    static readonly float[] MultiplierValues = { 1f, 0.5f, 1.5f, 2f };

    // A button's click that hands the button's own object to its target, as an inspector call does; kept by Instantiate.
    public class SelfClick : MonoBehaviour
    {
        /// <summary>
        /// This receives the button's GameObject when Click runs, so it must be assigned before the
        /// button can be clicked. GameConfig points it at SelectOption.
        /// </summary>
        public Action<GameObject> call;

        public void Click()
        {
            call(gameObject);
        }
    }

    /// <summary>
    /// This only pairs each scene name with its builder method. None of the builders runs here.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("SceneCustomGame", BuildCustomGame);
        EngineHost.RegisterScene("SceneArcade", BuildArcade);
        EngineHost.RegisterScene("ScenePreGame", BuildPreGame);
        EngineHost.RegisterScene("ScenePostGame", BuildPostGame);
        EngineHost.RegisterScene("SceneEndGame", BuildEndGame);
    }

    /// <summary>
    /// The order of steps matters. eventSystem must be set before GameConfig, which copies
    /// root.eventSystem. playerInput must be set before PlayerConfig, which copies
    /// root.playerInput. Both panels get the same root and the same CustomGameData object, so
    /// choices made in the game config are visible to the player config.
    /// </summary>
    static void BuildCustomGame()
    {
        SceneCustomGame root = Build.Add<SceneCustomGame>("SceneCustomGame");
        root.playerInput = root.gameObject.AddComponent<PlayerInputUI>();
        root.eventSystem = Build.EventSystem();
        // An empty array is assigned here, not null.
        root.controlDisplays = new ControlDisplay[0];
        root.controlsGameConfig = Build.Object("ControlsGameConfig");
        root.controlsPlayerconfig = Build.Object("ControlsPlayerConfig");
        CustomGameData data = Build.Add<CustomGameData>("CustomGameData");
        data.hordeMapData = Resources.Load<MapData>("Data/Maps/Map_ProvingGround");
        Canvas canvas = Build.Canvas("CanvasCustomGame");
        root.panelGameConfig = GameConfig(canvas.transform, root, data);
        root.panelPlayerConfig = PlayerConfig(canvas.transform, root, data);

        // Each toggle calls its cheat setter on every value change, whether it is turned on or
        // off, because the Toggle helper drops the new bool.
        CheatSettingsLink cheats = UI<CheatSettingsLink>("PanelCheats", canvas.transform);
        cheats.arcade_oneShot_toggle = Toggle("ToggleOneShot", cheats.transform, cheats.Set_ArcadeOneShot);
        cheats.arcade_oneRound_toggle = Toggle("ToggleOneRound", cheats.transform, cheats.Set_ArcadeOneRound);
        cheats.arcade_oneMatch_toggle = Toggle("ToggleOneMatch", cheats.transform, cheats.Set_ArcadeOneMatch);
    }

    /// <summary>
    /// Each option-label array is paired by index with a value array. For example, timeOptions[1]
    /// "3:00" maps to timeLimits[1] 180f, and "NO LIMIT" maps to 0f. When adding an option, extend
    /// both arrays at the same position.
    /// </summary>
    static SceneCustomGameConfig GameConfig(Transform parent, SceneCustomGame root, CustomGameData data)
    {
        SceneCustomGameConfig config = UI<SceneCustomGameConfig>("PanelGameConfig", parent);
        Transform t = config.transform;
        config.root = root;
        config.customGameData = data;
        config.eventSystem = root.eventSystem;
        config.controlsDisplay = Build.Object("ControlsDisplayGameConfig", t);
        config.modeOptions = new[] { "ELIMINATION", "DUEL", "HORDE", "SURVIVAL" };
        config.gameModes = new[] { GameMode.Elimination, GameMode.Duel, GameMode.Horde, GameMode.Survival };
        config.timeOptions = new[] { "1:30", "3:00", "5:00", "NO LIMIT" };
        config.timeLimits = new[] { 90f, 180f, 300f, 0f };
        // bgmOptions is derived from bgms with ConvertAll, so its names keep the same length and
        // order as the music entries they label.
        config.bgms = Resources.Load<MusicDataList>("Data/MusicList").musicData;
        config.bgmOptions = Array.ConvertAll(config.bgms, m => m.displayName);
        config.winRequirementOptions = new[] { "2 WINS", "3 WINS", "5 WINS" };
        config.winRequirements = new[] { 2, 3, 5 };
        config.splitScreenOptions = new[] { "Horizontal", "Vertical" };
        config.splitScreenTypes = new[] { SplitScreenType.Horizontal, SplitScreenType.Vertical };

        config.menuPanel = Build.Object("MenuPanel", t, typeof(RectTransform));
        Transform menu = config.menuPanel.transform;
        config.buttonMode = Button("ButtonMode", menu, config.OpenMenuGameMode);
        config.buttonMap = Button("ButtonMap", menu, config.OpenMenuMap);
        config.buttonTime = Button("ButtonTime", menu, config.OpenMenuTime);
        config.buttonMusic = Button("ButtonMusic", menu, config.OpenMenuMusic);
        config.buttonWinRequirement = Button("ButtonWinRequirement", menu, config.OpenMenuWinRequirements);
        config.buttonSplitScreen = Button("ButtonSplitScreen", menu, config.OpenMenuSplitScreen);
        config.buttonContinue = Button("ButtonContinue", t, config.Continue);
        config.buttonBackMain = Button("ButtonBack", t, root.Cancel);
        // The sub-menu back button first closes the open menu and then resets the menu phase.
        config.buttonBackSub = Button("ButtonBackSub", t, () =>
        {
            config.CloseCurrentMenu();
            config.ResetMenuPhase();
        });

        // The options panel starts hidden. Its optionsRoot holds the option buttons.
        config.optionsPanel = Build.Object("OptionsPanel", t, typeof(RectTransform));
        config.optionsPanel.SetActive(false);
        config.optionsRoot = Build.Object("OptionsRoot", config.optionsPanel.transform, typeof(RectTransform)).transform;
        // A single hidden MenuOption button is built as a template and stored as menuOptionPrefab.
        // A plain UnityAction listener receives no arguments. The SelfClick component supplies the
        // button's own GameObject, and its Click is the listener that forwards that object to
        // SelectOption.
        Button option = Build.Button("MenuOption", config.optionsRoot);
        option.GetComponentInChildren<Text>(true).gameObject.AddComponent<LocalizedText>();
        SelfClick click = option.gameObject.AddComponent<SelfClick>();
        click.call = config.SelectOption;
        option.onClick.AddListener(click.Click);
        // The template is deactivated so that the template itself is never shown or clicked.
        option.gameObject.SetActive(false);
        config.menuOptionPrefab = option.gameObject;

        config.mapPreview = Build.Image("MapPreview", t);
        config.textGameMode = Localized("TextGameMode", t);
        config.textMapName = Build.Text("TextMapName", t);
        config.textTimeLimit = Localized("TextTimeLimit", t);
        return config;
    }

    /// <summary>
    /// The player-config panel starts inactive. It reads root.playerInput, so BuildCustomGame must
    /// set that field first.
    /// </summary>
    static SceneCustomGamePlayerConfig PlayerConfig(Transform parent, SceneCustomGame root, CustomGameData data)
    {
        SceneCustomGamePlayerConfig config = UI<SceneCustomGamePlayerConfig>("PanelPlayerConfig", parent);
        config.gameObject.SetActive(false);
        Transform t = config.transform;
        config.root = root;
        config.customGameData = data;
        config.masterInput = root.playerInput;
        config.teamNames = new[] { "NO TEAM", "TEAM 1", "TEAM 2", "TEAM 3", "TEAM 4" };
        config.teamColors = new[] { Color.white, Color.red, Color.blue, Color.green, Color.yellow };
        config.controlNames = new[] { "PLAYER", "CPU CASUAL", "CPU EASY", "CPU NORMAL", "CPU HARD", "CPU INSANE" };
        // One loaded preset is shared by all three random-preset fields.
        MechProfilePreset random = Resources.Load<MechProfilePreset>("Data/MechPresets/Preset_Default");
        config.presetRandomAll = random;
        config.presetRandomGarage = random;
        config.presetRandomNpc = random;
        config.timeToStart = 3f;

        config.startGamePanel = Build.Object("PanelStartGame", t, typeof(RectTransform));
        config.startGamePanel.SetActive(false);
        config.startTimerLabel = Localized("TextStartTimer", config.startGamePanel.transform, "customgame_StartTimer");
        config.promptStartGame = Build.Object("PromptStartGame", t, typeof(RectTransform));
        config.promptOnePlayer = Build.Object("PromptOnePlayer", t, typeof(RectTransform));
        config.promptOneTeam = Build.Object("PromptOneTeam", t, typeof(RectTransform));
        config.continuePanel = Build.Object("PanelContinue", t, typeof(RectTransform));
        config.continuePanel.SetActive(false);
        config.buttonStartGame = Button("ButtonStartGame", config.continuePanel.transform, config.ForceStartGame);
        Button("ButtonContinueCancel", config.continuePanel.transform, config.ForceCancel);

        config.pointer = Rect("Pointer", t);
        config.playerSlotLayout = Rect("PlayerSlots", t);
        config.playerSlots = new CustomGamePlayerSlot[4];
        // This creates four slots, numbered 1 to 4 rather than from 0.
        for (int i = 0; i < 4; i++)
        {
            config.playerSlots[i] = Slot(i + 1, config, data);
        }
        return config;
    }

    /// <summary>
    /// n is 1-based. The x position is -450 + 300n, so slots 1 to 4 sit at x = -150, 150, 450 and
    /// 750. Join, ready, settings, advanced-settings and preview objects are all built under the
    /// slot. Every panel except the join panel starts inactive.
    /// </summary>
    static CustomGamePlayerSlot Slot(int n, SceneCustomGamePlayerConfig config, CustomGameData data)
    {
        CustomGamePlayerSlot slot = UI<CustomGamePlayerSlot>("PlayerSlot" + n, config.playerSlotLayout);
        ((RectTransform)slot.transform).anchoredPosition = new Vector2(-450f + 300f * n, 0f);
        Transform t = slot.transform;
        slot.root = config;
        slot.colorableImages = new[] { slot.gameObject.AddComponent<Image>() };
        slot.pointer = Rect("SlotPointer" + n, t);

        slot.panelJoin = Build.Object("PanelJoin" + n, t, typeof(RectTransform));
        // The lambda captures this slot's local variable, so each join button passes its own slot
        // to OnAddPlayerClick.
        Button("ButtonJoin" + n, slot.panelJoin.transform, () => config.OnAddPlayerClick(slot));
        slot.panelReady = Build.Object("PanelReady" + n, t, typeof(RectTransform));
        slot.panelReady.SetActive(false);
        Button("ButtonUnready" + n, slot.panelReady.transform, slot.Cancel);

        CustomGamePlayerSettingPanel panel = UI<CustomGamePlayerSettingPanel>("PanelSettings" + n, t);
        panel.gameObject.SetActive(false);
        Transform p = panel.transform;
        panel.root = config;
        panel.playerSlot = slot;
        panel.customGameData = data;
        panel.playerSlotNumber = n;
        panel.stringRandomMech = new[] { "RANDOM", "RANDOM GARAGE MECH", "RANDOM CPU MECH" };
        panel.controlText = Localized("TextControl" + n, p);
        panel.teamText = Localized("TextTeam" + n, p);
        panel.mechText = Localized("TextMech" + n, p);
        // The Control item gets prev and next buttons. Their GameObjects are also exposed on the
        // panel so the panel can reach them directly.
        CustomGameMenuItem control = MenuItem("Control" + n, p, panel.PrevControl, panel.NextControl);
        panel.prevControlButton = control.prevButton.gameObject;
        panel.nextControlButton = control.nextButton.gameObject;
        // Passing null for prev skips the prev and next buttons. The Ready item's only button is
        // its selectButton, added on the next line.
        CustomGameMenuItem ready = MenuItem("Ready" + n, p, null, null);
        ready.selectButton = Button("ButtonReady" + n, ready.transform, slot.Ready);
        // The item order here is Control, Team, Mech, Ready.
        panel.menuItems = new[]
        {
            control,
            MenuItem("Team" + n, p, panel.PrevTeam, panel.NextTeam),
            MenuItem("Mech" + n, p, panel.PrevMech, panel.NextMech),
            ready
        };
        slot.readyButtonHuman = new[] { ready.selectButton.gameObject };
        // The computer-player Remove button and the Unready button both call slot.Cancel.
        slot.readyButtonComputer = new[] { Button("ButtonRemove" + n, p, slot.Cancel).gameObject };
        // The button that opens the advanced panel and the advanced back button both call
        // ToggleAdvancedSettings, so one method switches in both directions.
        Button("ButtonAdvanced" + n, p, slot.ToggleAdvancedSettings);
        slot.panelSettings = panel;

        CustomGamePlayerSettingAdvancedPanel advanced = UI<CustomGamePlayerSettingAdvancedPanel>("PanelAdvanced" + n, t);
        advanced.gameObject.SetActive(false);
        Transform a = advanced.transform;
        advanced.root = config;
        advanced.playerSlot = slot;
        // Setting defaults to Float. This item is switched to String, and its stringValues pair
        // with the display labels by index, so "LAYOUT B" maps to "GamepadB".
        CustomGameSetting mapping = Setting("ControlMap" + n, a, "ControlMapping", new[] { "LAYOUT A", "LAYOUT B", "LAYOUT C" });
        mapping.valueType = CustomGameSetting.ValueType.String;
        mapping.stringValues = new[] { "GamepadA", "GamepadB", "GamepadC" };
        // The four multiplier settings all reuse the shared Multipliers labels and
        // MultiplierValues values.
        advanced.menuItems = new[]
        {
            mapping,
            Setting("Health" + n, a, "HealthMultiplier", Multipliers),
            Setting("Boost" + n, a, "BoostMultiplier", Multipliers),
            Setting("Ammo" + n, a, "AmmoMultiplier", Multipliers),
            Setting("Scale" + n, a, "ScaleMultiplier", Multipliers)
        };
        Button("ButtonAdvancedBack" + n, a, slot.ToggleAdvancedSettings);
        slot.panelSettingsAdv = advanced;

        MultiplayerPlayerSlot preview = UI<MultiplayerPlayerSlot>("MechPreview" + n, t);
        preview.gameObject.SetActive(false);
        preview.targetRectTransform = (RectTransform)preview.transform;
        preview.targetImage = preview.gameObject.AddComponent<RawImage>();
        preview.worldRoot = Build.Object("PreviewWorld" + n).transform;
        // Each slot's preview world is placed at (1000n, -1000, 0), so slot 2 sits at (2000,
        // -1000, 0). This keeps the four preview mechs 1000 units apart from each other.
        preview.worldRoot.position = new Vector3(1000f * n, -1000f, 0f);
        preview.previewObject = Build.DummyMech("PreviewMech" + n, preview.worldRoot).gameObject;
        preview.previewObject.SetActive(false);
        slot.mechPreview = preview;
        return slot;
    }

    /// <summary>
    /// Only prev is checked. When prev is null, both button fields stay unassigned and next is
    /// ignored.
    /// </summary>
    static CustomGameMenuItem MenuItem(string label, Transform parent, UnityAction prev, UnityAction next)
    {
        CustomGameMenuItem item = UI<CustomGameMenuItem>("Menu" + label, parent);
        item.rectTransform = (RectTransform)item.transform;
        if (prev != null)
        {
            item.prevButton = Button("ButtonPrev" + label, item.transform, prev);
            item.nextButton = Button("ButtonNext" + label, item.transform, next);
        }
        return item;
    }

    /// <summary>
    /// This applies Float defaults with empty string and int value arrays. Callers can override
    /// these afterwards, as the control-mapping item does.
    /// </summary>
    static CustomGameSetting Setting(string label, Transform parent, string key, string[] display)
    {
        CustomGameSetting setting = UI<CustomGameSetting>("Setting" + label, parent);
        setting.rectTransform = (RectTransform)setting.transform;
        setting.valueType = CustomGameSetting.ValueType.Float;
        setting.valueKey = key;
        setting.displayValues = display;
        setting.stringValues = new string[0];
        setting.intValues = new int[0];
        // This assigns a reference to the one static array, so every setting shares the same float
        // values rather than a copy.
        setting.floatValues = MultiplierValues;
        setting.textDisplay = Localized("Text" + label, setting.transform);
        setting.colorableImages = new[] { setting.gameObject.AddComponent<Image>() };
        setting.colorDefault = Color.white;
        setting.colorSelected = Color.yellow;
        setting.prevButton = Button("ButtonPrev" + label, setting.transform, setting.PrevItem);
        setting.nextButton = Button("ButtonNext" + label, setting.transform, setting.NextItem);
        return setting;
    }

    static void BuildArcade()
    {
        EventSystem eventSystem = Build.EventSystem();
        SceneArcade arcade = Build.Add<SceneArcade>("SceneArcade");
        arcade.eventSystem = eventSystem;
        arcade.sceneLoader = arcade.gameObject.AddComponent<SceneLoader>();
        arcade.playerInput = arcade.gameObject.AddComponent<PlayerInputUI>();
        arcade.controlListener = Build.Add<ControlListener>("ControlListener");
        // Ladders load from "Data/ArcadeLadders/Ladder_" plus the level name, for example
        // "Data/ArcadeLadders/Ladder_Hard". The Casual-to-Insane order fixes each ladder's array
        // index.
        arcade.arcadeLadders = Array.ConvertAll(new[] { "Casual", "Easy", "Normal", "Hard", "Insane" },
            level => Resources.Load<ArcadeLadder>("Data/ArcadeLadders/Ladder_" + level));
        arcade.mechPreview = Build.DummyMech("ArcadeMechPreview");

        Canvas canvas = Build.Canvas("CanvasArcade");
        arcade.pointer = Rect("Pointer", canvas.transform);
        arcade.mechMenu = Build.Object("MenuMech", canvas.transform, typeof(RectTransform));
        // The number of mech buttons follows Data.Instance.maxMechSlots. The button and text
        // arrays are sized to match it.
        int slots = Data.Instance.maxMechSlots;
        arcade.mechButton = new Button[slots];
        arcade.mechButtonText = new Text[slots];
        for (int i = 0; i < slots; i++)
        {
            // The loop index is copied because a C# for-loop variable is shared by every lambda.
            // Without the copy, every button would call SelectMech with the final value of i.
            int slot = i;
            Button button = Button("ButtonMech" + (i + 1), arcade.mechMenu.transform, () => arcade.SelectMech(slot));
            ArcadeMechSelectButton highlight = button.gameObject.AddComponent<ArcadeMechSelectButton>();
            highlight.sceneArcade = arcade;
            // The highlight component stores the same index that the button selects.
            highlight.mechToHighlight = i;
            arcade.mechButton[i] = button;
            arcade.mechButtonText[i] = button.GetComponentInChildren<Text>();
        }

        arcade.difficultyMenu = Build.Object("MenuDifficulty", canvas.transform, typeof(RectTransform));
        arcade.difficultyMenu.SetActive(false);
        // The loop reads the first five ComputerLevel names, so that enum must have at least five
        // members. Each button is named "Button" plus the enum name and passes its index to
        // StartGame.
        string[] levels = Enum.GetNames(typeof(ComputerLevel));
        arcade.difficultyButton = new Button[5];
        for (int i = 0; i < 5; i++)
        {
            // The index is copied here for the same closure reason as in the mech loop above.
            int level = i;
            arcade.difficultyButton[i] = Button("Button" + levels[i], arcade.difficultyMenu.transform, () => arcade.StartGame(level));
        }
        arcade.backButton = Button("ButtonBack", canvas.transform, () => arcade.sceneLoader.LoadScene("SceneTitle"));
    }

    static void BuildPreGame()
    {
        // The event system is created but not stored on the scene component.
        Build.EventSystem();
        ScenePreGame preGame = Build.Add<ScenePreGame>("ScenePreGame");
        Transform canvas = Build.Canvas("CanvasPreGame").transform;
        preGame.mechNames = new[] { Build.Text("TextMechName1", canvas), Build.Text("TextMechName2", canvas) };
        preGame.mapName = Build.Text("TextMapName", canvas);
    }

    static void BuildPostGame()
    {
        Build.EventSystem();
        ScenePostGame postGame = Build.Add<ScenePostGame>("ScenePostGame");
        Transform canvas = Build.Canvas("CanvasPostGame").transform;
        postGame.textResult = Build.Text("TextResult", canvas);
        postGame.textScore = Build.Text("TextScore", canvas);
        // Each result button is wired straight to one ScenePostGame method.
        Button("ButtonRematch", canvas, postGame.Rematch);
        Button("ButtonContinue", canvas, postGame.Continue);
        Button("ButtonLeave", canvas, postGame.Leave);
    }

    static void BuildEndGame()
    {
        Build.EventSystem();
        SceneEndGame endGame = Build.Add<SceneEndGame>("SceneEndGame");
        // The end-game scene has only one control, a Continue button.
        Button("ButtonContinue", Build.Canvas("CanvasEndGame").transform, endGame.Continue);
    }

    static T UI<T>(string name, Transform parent) where T : Component
    {
        // This creates a named UI object under the parent and returns the added component, so
        // callers reach the object through its transform.
        return Build.Object(name, parent, typeof(RectTransform)).AddComponent<T>();
    }

    static RectTransform Rect(string name, Transform parent)
    {
        // The cast depends on Build.Object giving the object the RectTransform type passed to it.
        return (RectTransform)Build.Object(name, parent, typeof(RectTransform)).transform;
    }

    static Button Button(string name, Transform parent, UnityAction click)
    {
        Button button = Build.Button(name, parent);
        // The button is returned after its listener is added, so callers can store it or ignore
        // it.
        button.onClick.AddListener(click);
        return button;
    }

    static Toggle Toggle(string name, Transform parent, UnityAction changed)
    {
        Toggle toggle = Build.Add<Toggle>(name, parent);
        // The bool argument is discarded, so changed runs on every toggle in either direction.
        toggle.onValueChanged.AddListener(on => changed());
        return toggle;
    }

    /// <summary>
    /// The keyword is passed through to Build.Text, and most callers leave it out. The new
    /// LocalizedText is linked to the Text it sits on.
    /// </summary>
    static LocalizedText Localized(string name, Transform parent, string keyword = "")
    {
        Text text = Build.Text(name, parent, keyword);
        LocalizedText localized = text.gameObject.AddComponent<LocalizedText>();
        localized.textComponent = text;
        return localized;
    }
}
