/*
 * Builds the garage scene in code: a SceneGarage holding every menu, wired to one EventSystem, one
 * PlayerInputUI, the shared preview mech, its controller and camera. BuildGarage creates the
 * evaluators, preview and camera first, then each menu under one canvas, passing the same input,
 * control display and preview controller to all of them. Templates such as the equip item, stat
 * row and pose buttons are built once under a Templates object, deactivated and stored as prefab
 * fields. Helpers make RectTransform objects, buttons that call listeners in the order given, and
 * fields set by name through Rig.Set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GarageScenes
{
    /// <summary>
    /// Slot order shared by the equip tabs, the part list buttons and equipMenu.headerTitles: the
    /// tab at index i calls LoadList(i) and is titled headerTitles[i], so index 4, WeaponLeft,
    /// shows LEFT HAND. Reordering one list without the others mislabels the tabs.
    /// </summary>
    static readonly string[] PartNames = { "Head", "Torso", "Arms", "Legs", "WeaponLeft", "WeaponRight", "WeaponShoulder", "WeaponBack", "WeaponInternal" };
    /// <summary>
    /// Colour targets, aligned by index with titleColorType in ColorMenu and passed to
    /// SetColorType: index 0 is the whole mech, and unlike PartNames there is no internal weapon
    /// slot.
    /// </summary>
    static readonly string[] ColorTypes = { "Overall", "Head", "Torso", "Arms", "Legs", "WeaponLeft", "WeaponRight", "WeaponShoulder", "WeaponBack" };
    /// <summary>
    /// Five colour channels; their order drives the channel tabs, titleChannelType and the Blocks
    /// fields, so index 4 is Glow in each of them.
    /// </summary>
    static readonly string[] Channels = { "Primary", "Secondary", "Tertiary", "Accent", "Glow" };
    /// <summary>
    /// Number of mech select buttons and the size of garage.mechButtonText.
    /// </summary>
    const int MechSlots = 4;

    public static void Register()
    {
        EngineHost.RegisterScene("SceneGarage", BuildGarage);
    }

    // Unity runs Start in no set order; the stats display (card texts) and SceneGarage (Instance) come first here.
    static void BuildGarage()
    {
        GarageStatsDisplay stats = Build.Add<GarageStatsDisplay>("GarageStatsDisplay");
        SceneGarage garage = Build.Add<SceneGarage>("SceneGarage");
        EventSystem es = Build.EventSystem();
        // The input component lives on the SceneGarage object and drives the one EventSystem; this
        // same instance is handed to the preview controller, menus, panels and popups below.
        PlayerInputUI input = garage.gameObject.AddComponent<PlayerInputUI>();
        input.initializeOnStart = true;
        input.eventSystem = es;
        garage.playerInput = input;
        garage.controlListener = garage.gameObject.AddComponent<ControlListener>();

        // The equip evaluator, preview and colour evaluator share one object; the preview reaches
        // the equipment through equipEvaluator, set just below.
        GameObject core = Build.Object("Garage");
        GarageMechEquipEvaluator equip = core.AddComponent<GarageMechEquipEvaluator>();
        GarageMechPreview preview = core.AddComponent<GarageMechPreview>();
        GarageMechColorEvaluator colorEval = core.AddComponent<GarageMechColorEvaluator>();
        garage.garageMechPreview = preview;
        garage.garageMechEquipEvaluator = equip;
        preview.equipEvaluator = equip;

        // Add<Camera> gives a plain Transform; GarageCamera goes on the same object and keeps that
        // Camera in cam.camera.
        GarageCamera cam = Build.Add<Camera>("GarageCamera").gameObject.AddComponent<GarageCamera>();
        cam.camera = cam.GetComponent<Camera>();
        cam.sidePerspectiveOffset = new Vector2(0.3f, 0f);
        cam.posePerspectiveOffset = new Vector2(-0.3f, 0f);
        cam.debugPerspectiveOffset = new Vector2(0f, 0.3f);
        garage.garageCamera = cam;

        // The local DummyMech helper is used instead of Build.DummyMech because it adds the
        // MechPreviewRotator that the controller reads below.
        DummyMechPreview dummy = DummyMech();
        PlayerBodyParts dummyBody = dummy.GetComponent<PlayerBodyParts>();
        preview.mechPreview = dummy;

        Canvas canvas = Build.Canvas("CanvasGarage");
        Transform ui = canvas.transform;
        // Templates sit under the canvas with a RectTransform, and each one is deactivated once
        // built, so they stay hidden while keeping their UI layout parts.
        Transform templates = Build.Object("Templates", ui, typeof(RectTransform)).transform;

        MechPreviewController previewController = Build.Add<MechPreviewController>("MechPreviewController");
        previewController.mechPreview = dummy;
        previewController.rotator = dummy.GetComponent<MechPreviewRotator>();
        previewController.rotator.playerInput = input;
        previewController.playerInput = input;
        // Build.Canvas added this CanvasGroup, so the lookup finds it.
        previewController.userInterface = canvas.GetComponent<CanvasGroup>();
        garage.mechPreviewController = previewController;

        GarageHeader header = UI<GarageHeader>("GarageHeader", ui);
        header.headerText = Build.Text("GarageHeaderText", header.transform, "GARAGE");
        header.seperatorString = " / ";
        header.headerStringComponents = new List<string>();
        garage.garageHeader = header;

        GarageControlDisplay controls = UI<GarageControlDisplay>("GarageControls", ui);
        // Each of the eight states sets the field "controls" + state to a one-image array:
        // MechSelect, for example, fills controlsMechSelect with the image ControlsMechSelect.
        foreach (string state in new[] { "MechSelect", "Customize", "CustomizeWeapon", "CustomizeBodyPart", "ColorBasic", "ColorAdvance", "Gesture", "WinPose" })
        {
            Rig.Set(controls, "controls" + state, new[] { Build.Image("Controls" + state, controls.transform).gameObject });
        }
        garage.garageControlDisplay = controls;

        GarageMechNameDisplay nameDisplay = UI<GarageMechNameDisplay>("MechNameDisplay", ui);
        // nameInputs is filled later, once the rename menu has created its InputField.
        nameDisplay.nameDisplay = new[] { Build.Text("MechNameText", nameDisplay.transform) };
        garage.garageMechNameDisplay = nameDisplay;
        preview.nameDisplay = nameDisplay;

        // Stat cards: the overall card (with its page buttons) and the hovered part's card.
        GameObject statsPanel = Build.Object("StatsPanel", ui, typeof(RectTransform));
        garage.statsDisplay = statsPanel;
        GarageStatCardOverall overall = UI<GarageStatCardOverall>("StatCardOverall", statsPanel.transform);
        Card(overall, "OVERALL");
        overall.equipEvaluator = equip;
        // The Selectable lets the overall card take focus; GarageColumnControl picks it up as
        // overallStatColumn, so it has to be added before that lookup.
        overall.gameObject.AddComponent<Selectable>();
        GarageStatCardSelector selector = overall.gameObject.AddComponent<GarageStatCardSelector>();
        selector.playerInputUI = input;
        selector.selectedToggle = Build.Image("StatCardOverallToggle", overall.transform).gameObject;
        // Only the overall card's page buttons are stored, on its selector; the part card's
        // buttons call its methods but are kept nowhere.
        selector.next = Btn("ButtonStatCardNext", overall.transform, overall.NextCardSet);
        selector.previous = Btn("ButtonStatCardPrev", overall.transform, overall.PreviousCardSet);
        GarageColumnHighlight overallHighlight = Highlight(overall.gameObject);
        GarageStatCardPart part = UI<GarageStatCardPart>("StatCardPart", statsPanel.transform);
        Card(part, "PART");
        Btn("ButtonPartCardNext", part.transform, part.NextCardSet);
        Btn("ButtonPartCardPrev", part.transform, part.PreviousCardSet);
        garage.statCardOverall = overall;
        garage.statCardPart = part;
        preview.statsDisplay = overall;
        stats.overallStatCard = overall;
        stats.partStatsCard = part;
        stats.prefabStatDisplay = StatTemplate(templates);
        // The expanded stat row reuses the same template object.
        stats.prefabStatDisplay_Expanded = stats.prefabStatDisplay;
        stats.prefabHeader = HeaderTemplate("TemplateHeader", templates).gameObject;
        stats.prefabSeperator = Build.Image("TemplateSeparator", templates).gameObject;
        // The separator is deactivated here; header templates deactivate themselves in
        // HeaderTemplate.
        stats.prefabSeperator.SetActive(false);
        stats.prefabMultiline = HeaderTemplate("TemplateMultiline", templates).gameObject;

        // Mech select: one button per save slot, previewing its mech when hovered or selected.
        GameObject menuSelect = Build.Object("MenuMechSelect", ui, typeof(RectTransform));
        garage.menuMechSelect = menuSelect;
        garage.mechButtonText = new Text[MechSlots];
        Button firstMech = null;
        for (int i = 0; i < MechSlots; i++)
        {
            // Every slot button opens the customize menu on click, and GarageMechSelectButton gets
            // its slot index, 0 to 3, as mechToHighlight. firstMech ?? b keeps only the first
            // button, ButtonMech1, which later becomes the column control's menuColumn.
            Button b = Btn("ButtonMech" + (i + 1), menuSelect.transform, garage.ShowMenuMechCustomize);
            GarageMechSelectButton select = b.gameObject.AddComponent<GarageMechSelectButton>();
            select.sceneGarage = garage;
            select.mechToHighlight = i;
            garage.mechButtonText[i] = b.GetComponentInChildren<Text>();
            firstMech = firstMech ?? b;
        }
        SceneLoader loader = menuSelect.AddComponent<SceneLoader>();
        // The lambda captures the loader, so the back button loads SceneTitle.
        garage.buttonMechSelectBack = Btn("ButtonMechSelectBack", menuSelect.transform, () => loader.LoadScene("SceneTitle"));
        GarageColumnHighlight selectHighlight = Highlight(menuSelect);
        selectHighlight.focusableObjects.Add(firstMech.gameObject);

        // Customize: the menus of one mech, mech switching and the test panel.
        GameObject menuCustomize = Build.Object("MenuMechCustomize", ui, typeof(RectTransform));
        Transform mc = menuCustomize.transform;
        garage.menuMechCustomize = menuCustomize;
        Button bodyParts = Btn("ButtonBodyParts", mc, garage.ShowMenuBodyParts);
        Btn("ButtonArmaments", mc, garage.ShowMenuArmaments);
        Btn("ButtonAllParts", mc, garage.ShowMenuAllParts);
        Btn("ButtonColors", mc, garage.ShowMenuColor);
        Btn("ButtonGestures", mc, garage.ShowMenuGesture);
        Btn("ButtonWinPoses", mc, garage.ShowMenuWinPose);
        Btn("ButtonRename", mc, garage.ShowMenuRename);
        // Listeners run in the order given, so the preview is refreshed after its parts or colours
        // are randomized.
        Btn("ButtonRandomizeParts", mc, preview.RandomizeMech_Equip, preview.Refresh);
        Btn("ButtonRandomizeColors", mc, preview.RandomizeMech_Color_Overall, preview.Refresh);
        garage.buttonPreviewPrev = Btn("ButtonPreviewPrev", mc, preview.Prev);
        garage.buttonPreviewNext = Btn("ButtonPreviewNext", mc, preview.Next);
        garage.buttonCustomizeBack = Btn("ButtonCustomizeBack", mc, garage.ShowMenuMechSelect);
        GarageMechTestPanel test = UI<GarageMechTestPanel>("TestPanel", mc);
        test.sceneGarage = garage;
        test.playerInput = input;
        test.textDisplay = Build.Text("TestPanelLevel", test.transform);
        test.buttonTexts = new[] { "CASUAL", "EASY", "NORMAL", "HARD", "INSANE" };
        // startingIndex 2 selects NORMAL from the five labels.
        test.startingIndex = 2;
        test.buttonPrev = Btn("ButtonTestPrev", test.transform, test.Prev);
        test.buttonNext = Btn("ButtonTestNext", test.transform, test.Next);
        test.buttonSelect = Btn("ButtonTestStart", test.transform, test.Select);
        // This highlight is found again by GetComponent when the column control is built, so it
        // has to exist before that.
        Highlight(menuCustomize).focusableObjects.Add(bodyParts.gameObject);

        // Equipment: the part tabs, the list of parts and the template of its item button.
        GarageMechEquipMenu equipMenu = UI<GarageMechEquipMenu>("EquipMenu", ui);
        Transform em = equipMenu.transform;
        equipMenu.controlDisplay = controls;
        equipMenu.equipEvaluator = equip;
        equipMenu.statsDisplay = stats;
        equipMenu.statsOverall = overall;
        equipMenu.previewController = previewController;
        equipMenu.playerInput = input;
        equipMenu.headerText = Build.Text("EquipHeader", em);
        equipMenu.headerTitles = new[] { "HEAD", "TORSO", "ARMS", "LEGS", "LEFT HAND", "RIGHT HAND", "SHOULDER", "BACK", "INTERNALS" };
        equipMenu.tabs = new NavigationTab[PartNames.Length];
        for (int i = 0; i < PartNames.Length; i++)
        {
            // The copy gives each closure its own index; capturing i instead would leave every tab
            // calling LoadList(9), the value i holds after the loop.
            int index = i;
            equipMenu.tabs[i] = Btn("EquipTab_" + PartNames[i], em, () => equipMenu.LoadList(index)).gameObject.AddComponent<NavigationTab>();
        }
        equipMenu.scrollView = UI<ScrollRect>("EquipScroll", em);
        equipMenu.listRoot = Build.Object("EquipList", equipMenu.scrollView.transform, typeof(RectTransform)).transform;
        // The cast holds because listRoot was created with a RectTransform.
        equipMenu.scrollView.content = (RectTransform)equipMenu.listRoot;
        ScrollRectSelectableContent equipContent = equipMenu.listRoot.gameObject.AddComponent<ScrollRectSelectableContent>();
        equipMenu.buttonBack = Btn("ButtonEquipBack", em, garage.ShowMenuMechCustomize);
        garage.buttonEquipmentBack = equipMenu.buttonBack;
        garage.garageMechEquipMenu = equipMenu;
        overall.equipMenu = equipMenu;

        // Passing null makes the params array itself null, which Btn treats as no listeners, so
        // the template has no click listeners.
        Button itemTemplate = Btn("EquipItem", templates, null);
        GarageItemButton item = itemTemplate.gameObject.AddComponent<GarageItemButton>();
        item.mechPreview = preview;
        item.equipEvaluator = equip;
        item.equipMenu = equipMenu;
        // bg and itemName are the Image and label Text that Build.Button created; the icons added
        // afterwards are Images, so the Text lookup still finds the label.
        item.bg = itemTemplate.GetComponent<Image>();
        item.itemName = itemTemplate.GetComponentInChildren<Text>();
        item.itemIcon = Build.Image("EquipItemIcon", itemTemplate.transform);
        item.itemIconBrand = Build.Image("EquipItemBrand", itemTemplate.transform);
        item.equipIcon = Build.Image("EquipItemEquipped", itemTemplate.transform).gameObject;
        item.scrollRectContent = equipContent;
        // The template stays inactive and reaches the menu as itemPrefab.
        itemTemplate.gameObject.SetActive(false);
        equipMenu.itemPrefab = itemTemplate.gameObject;

        // The list of every slot, each opening its part list.
        GameObject fullList = Build.Object("MenuFullPartList", ui, typeof(RectTransform));
        garage.menuFullPartList = fullList;
        GarageMechPartList partList = fullList.AddComponent<GarageMechPartList>();
        partList.playerInput = input;
        for (int i = 0; i < PartNames.Length; i++)
        {
            int index = i;
            // Each button first hides all menus, then opens the part list at its own index, copied
            // for the closure as in the tabs above.
            Btn("ButtonPartList_" + PartNames[i], fullList.transform, garage.HideAllMenus, () => equipMenu.ShowPartListIndex(index));
        }
        partList.buttonBack = Btn("ButtonPartListBack", fullList.transform, garage.ShowMenuMechCustomize);
        garage.buttonEquipmentListBack = partList.buttonBack;

        GarageColumnControl columns = UI<GarageColumnControl>("GarageColumns", ui);
        // The customize menu's highlight is fetched from the object it was added to; the column
        // control's menuColumn is the first mech button.
        columns.rightColumnHighlights = new[] { selectHighlight, menuCustomize.GetComponent<GarageColumnHighlight>() };
        columns.middleColumnHighlights = new[] { overallHighlight };
        columns.menuColumn = firstMech;
        columns.overallStatColumn = overall.GetComponent<Selectable>();
        columns.garageCamera = cam;
        columns.mechPreviewController = previewController;
        columns.playerInput = input;
        garage.garageColumnControl = columns;

        GarageMechColorMenu colorMenu = ColorMenu(ui, templates, garage, equip, colorEval, controls, previewController, input);
        garage.garageMechColorMenu = colorMenu;
        // The colour evaluator keeps a back reference to the menu it serves.
        colorEval.colorMenu = colorMenu;

        GarageMechRenameMenu rename = RenameMenu(ui, garage, preview, input);
        garage.garageMechRenameMenu = rename;
        garage.inputRename = rename.nameInput;
        // The name display and the garage share the rename menu's InputField.
        nameDisplay.nameInputs = new[] { rename.nameInput };

        GarageGestureMenu gestures = UI<GarageGestureMenu>("GestureMenu", ui);
        Highlight(gestures.gameObject);
        gestures.gestureButtons = new List<GameObject>();
        gestures.previewController = previewController;
        gestures.dummyMechAnimator = dummy.animator;
        gestures.dummyMechBodyParts = dummyBody;
        gestures.playerInput = input;
        gestures.parentTransform = (RectTransform)gestures.transform;
        gestures.buttonPrefab = PoseTemplate<GestureEquipButton>("TemplateGesture", templates);
        // Back stops all animations before returning to the customize menu.
        gestures.buttonBack = Btn("ButtonGestureBack", gestures.transform, gestures.StopAllAnimations, garage.ShowMenuMechCustomize);
        gestures.siblingsToMakeLast = new[] { (RectTransform)gestures.buttonBack.transform };
        garage.garageGestureMenu = gestures;
        preview.gestureMenu = gestures;

        GarageWinPoseMenu winPoses = UI<GarageWinPoseMenu>("WinPoseMenu", ui);
        Highlight(winPoses.gameObject);
        winPoses.gestureButtons = new List<GameObject>();
        winPoses.previewController = previewController;
        winPoses.dummyMechAnimator = dummy.animator;
        winPoses.dummyMechBodyParts = dummyBody;
        winPoses.playerInput = input;
        winPoses.parentTransform = (RectTransform)winPoses.transform;
        winPoses.buttonPrefab = PoseTemplate<WinPoseEquipButton>("TemplateWinPose", templates);
        // Win poses add a reset rotation button, listed with the back button in
        // siblingsToMakeLast.
        Button resetRotation = Btn("ButtonWinPoseResetRotation", winPoses.transform, winPoses.ResetTargetProfileRotation);
        winPoses.buttonBack = Btn("ButtonWinPoseBack", winPoses.transform, winPoses.StopAllAnimations, garage.ShowMenuMechCustomize);
        winPoses.siblingsToMakeLast = new[] { (RectTransform)resetRotation.transform, (RectTransform)winPoses.buttonBack.transform };
        garage.garageWinPoseMenu = winPoses;
        preview.winPoseMenu = winPoses;

        // Menus that subscribe to others when enabled start hidden; SceneGarage shows them.
        foreach (Component menu in new Component[] { equipMenu, partList, gestures, winPoses })
        {
            // The colour and rename menus are already hidden by their helpers, so only these four
            // are deactivated here.
            menu.gameObject.SetActive(false);
        }
    }

    // The shared preview mech, turned to face the camera, posing, on a turntable.
    static DummyMechPreview DummyMech()
    {
        DummyMechPreview dummy = Build.DummyMech("MechPreview");
        // Setting the Euler angles replaces the rotation, leaving the mech half a turn about Y.
        dummy.transform.eulerAngles = new Vector3(0f, 180f, 0f);
        dummy.applyPoses = true;
        // The rotator turns the mech's own transform; MechPreviewController reads this component
        // in BuildGarage.
        dummy.gameObject.AddComponent<MechPreviewRotator>().target = dummy.transform;
        return dummy;
    }

    static GarageMechColorMenu ColorMenu(Transform ui, Transform templates, SceneGarage garage, GarageMechEquipEvaluator equip,
        GarageMechColorEvaluator colorEval, GarageControlDisplay controls, MechPreviewController previewController, PlayerInputUI input)
    {
        GarageMechColorMenu menu = UI<GarageMechColorMenu>("ColorMenu", ui);
        Transform cm = menu.transform;
        menu.equipEvaluator = equip;
        menu.colorEvaluator = colorEval;
        menu.controlDisplay = controls;
        menu.previewController = previewController;
        menu.playerInput = input;
        // Resources.Load returns null when nothing is found at Data/ColorPresets, which leaves
        // colorPresetList null.
        menu.colorPresetList = Resources.Load<ColorPresetList>("Data/ColorPresets");
        // Titles align by index with ColorTypes and Channels.
        menu.titleColorType = new[] { "OVERALL", "HEAD", "TORSO", "ARMS", "LEGS", "LEFT HAND", "RIGHT HAND", "SHOULDER", "BACK" };
        menu.titleChannelType = new[] { "PRIMARY", "SECONDARY", "TERTIARY", "ACCENT", "GLOW" };
        menu.headerPart = Build.Text("ColorHeaderPart", cm);
        menu.headerChannel = Build.Text("ColorHeaderChannel", cm);

        // Presets: the list of preset buttons and the save-palette popup.
        GameObject basic = Build.Object("ColorMenuBasic", cm, typeof(RectTransform));
        Highlight(basic);
        menu.colorMenuBasic = basic;
        menu.listRoot = Build.Object("ColorPresetList", basic.transform, typeof(RectTransform)).transform;
        ScrollRectSelectableContent content = menu.listRoot.gameObject.AddComponent<ScrollRectSelectableContent>();
        menu.buttonBack_Basic = Btn("ButtonColorBack", basic.transform, garage.ShowMenuMechCustomize);
        // Listeners run in order: the colours are randomized, the preview is refreshed, then
        // LoadColor reloads the menu, so it reads the new colours.
        Btn("ButtonColorRandomize", basic.transform, garage.garageMechPreview.RandomizeMech_Color, garage.garageMechPreview.Refresh, menu.LoadColor);
        menu.headerPrefab = HeaderTemplate("TemplateColorHeader", templates).gameObject;
        menu.seperatorPrefab = Build.Image("TemplateColorSeparator", templates).gameObject;
        menu.seperatorPrefab.SetActive(false);
        Button presetTemplate = Btn("ColorPreset", templates, null);
        BasicColorButton preset = presetTemplate.gameObject.AddComponent<BasicColorButton>();
        // Btn was given null, so the preset's Click is its only click listener.
        presetTemplate.onClick.AddListener(preset.Click);
        preset.colorEvaluator = colorEval;
        preset.scrollRectContent = content;
        preset.bg = presetTemplate.GetComponent<Image>();
        preset.colorName = presetTemplate.GetComponentInChildren<Text>();
        // The pattern gives the fields colorBlock1 to colorBlock5 and the images
        // ColorPresetBlockPrimary to ColorPresetBlockGlow.
        Blocks(preset, "ColorPresetBlock", "colorBlock{0}");
        presetTemplate.gameObject.SetActive(false);
        menu.listItemPrefab = presetTemplate.gameObject;

        SavableColorPalette palettes = UI<SavableColorPalette>("SavePalettePopup", ui);
        palettes.playerInput = input;
        palettes.backButton = Btn("ButtonSavePaletteBack", palettes.transform, palettes.CloseSavePalette);
        // One slot per Profile.ColorPresetSlots; slot i is named SavePalette(i + 1).
        palettes.savePalettes = new SavePalette[Profile.ColorPresetSlots];
        for (int i = 0; i < palettes.savePalettes.Length; i++)
        {
            Button b = Btn("SavePalette" + (i + 1), palettes.transform, null);
            SavePalette slot = b.gameObject.AddComponent<SavePalette>();
            b.onClick.AddListener(slot.Click);
            slot.mechPreview = garage.garageMechPreview;
            slot.colorEval = colorEval;
            slot.backButton = palettes.backButton;
            slot.playerInput = input;
            slot.colorName = b.GetComponentInChildren<Text>();
            Blocks(slot, "SavePalette" + (i + 1) + "Block", "colorBlock{0}");
            palettes.savePalettes[i] = slot;
        }
        // The popup starts hidden; ButtonSavePalette opens it and its back button closes it.
        palettes.gameObject.SetActive(false);
        menu.savePalettePopup = palettes.gameObject;
        Btn("ButtonSavePalette", basic.transform, palettes.OpenSavePalette);

        // Per part and channel: tabs, sliders, swatches and the five channel previews.
        GameObject advanced = Build.Object("ColorMenuAdvanced", cm, typeof(RectTransform));
        Transform am = advanced.transform;
        menu.colorMenuAdvanceParts = advanced;
        // The basic and advanced panels are the two navigation modes.
        menu.colorNavigationModes = new[] { basic, advanced };
        Highlight(advanced);
        menu.partTabs = new NavigationTab[ColorTypes.Length];
        for (int i = 0; i < ColorTypes.Length; i++)
        {
            int index = i;
            // Index copies as in the equip tabs; each tab sets its own colour type.
            menu.partTabs[i] = Btn("ColorPartTab_" + ColorTypes[i], am, () => menu.SetColorType(index)).gameObject.AddComponent<NavigationTab>();
        }
        menu.channelTabs = new NavigationTab[Channels.Length];
        for (int i = 0; i < Channels.Length; i++)
        {
            int index = i;
            menu.channelTabs[i] = Btn("ColorChannelTab_" + Channels[i], am, () => menu.SetChannelType(index)).gameObject.AddComponent<NavigationTab>();
        }
        // Slider returns the UI Slider and fills the matching ColorSlider field through its out
        // parameter.
        menu.sliderR = Slider("ColorSliderRed", am, menu, ColorSlider.ChannelRGB.Red, out menu.colorSliderR);
        menu.sliderG = Slider("ColorSliderGreen", am, menu, ColorSlider.ChannelRGB.Green, out menu.colorSliderG);
        menu.sliderB = Slider("ColorSliderBlue", am, menu, ColorSlider.ChannelRGB.Blue, out menu.colorSliderB);
        // Fields colorPrimaryPreview to colorGlowPreview, one image per channel.
        Blocks(menu, "ColorPreview", "color{1}Preview");

        PresetPicker picker = UI<PresetPicker>("ColorSwatches", am);
        menu.presetPicker = picker;
        // Ends are taken in pairs per row: row 1 gets black and white as colorA and colorB, row 2
        // gets red and blue.
        Color[] ends = { Color.black, Color.white, Color.red, Color.blue };
        ColorSwatchRow[] rows = new ColorSwatchRow[2];
        for (int r = 0; r < rows.Length; r++)
        {
            rows[r] = UI<ColorSwatchRow>("ColorSwatchRow" + (r + 1), picker.transform);
            ColorSwatch[] swatches = new ColorSwatch[4];
            for (int s = 0; s < swatches.Length; s++)
            {
                // Swatches are numbered across rows as r * 4 + s + 1, so the first swatch of row 2
                // is ColorSwatch5.
                swatches[s] = Btn("ColorSwatch" + (r * swatches.Length + s + 1), rows[r].transform, null).gameObject.AddComponent<ColorSwatch>();
                swatches[s].colorMenu = menu;
                swatches[s].presetPicker = picker;
                Rig.Set(swatches[s], "selectedIndicator", Build.Image("ColorSwatchSelected" + (r * swatches.Length + s + 1), swatches[s].transform).gameObject);
            }
            Rig.Set(rows[r], "colorA", ends[r * 2]);
            Rig.Set(rows[r], "colorB", ends[r * 2 + 1]);
            Rig.Set(rows[r], "subSwatches", swatches);
        }
        Rig.Set(picker, "presetRows", rows);

        GarageColorColumnControl colorColumns = advanced.AddComponent<GarageColorColumnControl>();
        colorColumns.playerInput = input;
        // Button and Slider both derive from Selectable, which lets the first channel tab and the
        // red slider fill these fields.
        colorColumns.channelColumn = menu.channelTabs[0].GetComponent<Selectable>();
        colorColumns.colorColumn = menu.sliderR;
        colorColumns.channelOutline = Build.Image("ColorChannelOutline", am).gameObject;
        colorColumns.colorOutline = Build.Image("ColorColorOutline", am).gameObject;
        GarageAdvancedColor advancedColor = advanced.AddComponent<GarageAdvancedColor>();
        advancedColor.playerInput = input;
        advancedColor.garageMechColorMenu = menu;
        advancedColor.savePalettePopup = palettes.gameObject;
        menu.buttonBack_AdvancedList = Btn("ButtonColorAdvancedBack", am, garage.ShowMenuColor);
        advancedColor.backButton = menu.buttonBack_AdvancedList;
        // Opens the part selection of the advanced menu, then switches the garage to it.
        Btn("ButtonColorAdvanced", basic.transform, menu.ShowMenuAdvance_PartSelect, garage.ShowMenuAdvancedColor);
        advanced.SetActive(false);
        // The advanced panel and the menu are both returned inactive.
        menu.gameObject.SetActive(false);
        return menu;
    }

    static GarageMechRenameMenu RenameMenu(Transform ui, SceneGarage garage, GarageMechPreview preview, PlayerInputUI input)
    {
        GarageMechRenameMenu rename = UI<GarageMechRenameMenu>("RenameMenu", ui);
        rename.mechPreview = preview;
        rename.playerInput = input;
        rename.audioSource = rename.gameObject.AddComponent<AudioSource>();
        rename.sfxDeleteChar = Build.Clip("SfxDeleteChar");
        rename.nameInput = UI<InputField>("InputRename", rename.transform);
        rename.nameInput.textComponent = Build.Text("InputRenameText", rename.nameInput.transform);
        // Names are limited to 12 characters.
        rename.nameInput.characterLimit = 12;
        rename.panelButtons = Build.Object("RenameButtons", rename.transform, typeof(RectTransform));
        rename.buttonAccept = Btn("ButtonRenameAccept", rename.panelButtons.transform, garage.ApplyName, garage.ShowMenuMechCustomize);
        rename.buttonCancel = Btn("ButtonRenameCancel", rename.panelButtons.transform, garage.ShowMenuMechCustomize);

        // The virtual keyboard for pads: each key types its own object name.
        rename.panelKeyboard = Build.Object("RenameKeyboard", rename.transform, typeof(RectTransform));
        foreach (char c in "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789")
        {
            Button key = Btn(c.ToString(), rename.panelKeyboard.transform, null);
            key.gameObject.AddComponent<VirtualKeyboardButton>().renameMenu = rename;
            // Each key's label defaults to its name, which is the character itself; firstSelected
            // keeps the first key, A.
            rename.firstSelected = rename.firstSelected ?? key.gameObject;
        }
        Btn("KeyDelete", rename.panelKeyboard.transform, rename.RemoveCharacter);
        // Accept on the keyboard does what buttonAccept does: apply the name, then return to the
        // customize menu.
        Btn("KeyAccept", rename.panelKeyboard.transform, garage.ApplyName, garage.ShowMenuMechCustomize);
        rename.gameObject.SetActive(false);
        return rename;
    }

    static T UI<T>(string name, Transform parent) where T : Component
    {
        // The RectTransform is given at creation, so any component type T sits on a UI object.
        return Build.Object(name, parent, typeof(RectTransform)).AddComponent<T>();
    }

    static Button Btn(string name, Transform parent, params UnityAction[] calls)
    {
        Button button = Build.Button(name, parent);
        // Btn(name, parent, null) binds null to the params array itself, so the ?? puts an empty
        // array in its place and no listener is added.
        foreach (UnityAction call in calls ?? new UnityAction[0])
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    static GarageColumnHighlight Highlight(GameObject go)
    {
        GarageColumnHighlight highlight = go.AddComponent<GarageColumnHighlight>();
        // Starts empty; callers add the objects to focus.
        highlight.focusableObjects = new List<GameObject>();
        return highlight;
    }

    // The five colour blocks (one per channel) whose fields are named by the pattern: {0} the number, {1} the channel.
    static void Blocks(Component owner, string name, string fieldPattern)
    {
        for (int i = 0; i < Channels.Length; i++)
        {
            // Format fills {0} with i + 1 and {1} with the channel: at i = 4, colorBlock{0} gives
            // colorBlock5 and color{1}Preview gives colorGlowPreview.
            Rig.Set(owner, string.Format(fieldPattern, i + 1, Channels[i]), Build.Image(name + Channels[i], owner.transform));
        }
    }

    static void Card(GarageStatCard card, string title)
    {
        card.cardSets = new List<GarageStatCard.CardSet>();
        card.baseHeaderText = title;
        card.header = HeaderTemplate("StatCard" + title + "Header", card.transform);
        // HeaderTemplate returns its header inactive, so the card's own header is switched back
        // on.
        card.header.gameObject.SetActive(true);
        card.parentTransform = Build.Object("StatCard" + title + "Rows", card.transform, typeof(RectTransform)).transform;
    }

    static PartHeader HeaderTemplate(string name, Transform parent)
    {
        PartHeader header = UI<PartHeader>(name, parent);
        header.headerLabel = Build.Text(name + "Label", header.transform);
        // Returned inactive; Card reactivates the one it keeps.
        header.gameObject.SetActive(false);
        return header;
    }

    static GameObject StatTemplate(Transform templates)
    {
        PartStatDisplay stat = UI<PartStatDisplay>("TemplateStat", templates);
        stat.statLabel = Build.Text("StatLabel", stat.transform);
        stat.statValue = Build.Text("StatValue", stat.transform);
        stat.compareValue = Build.Text("StatCompare", stat.transform);
        stat.gameObject.SetActive(false);
        return stat.gameObject;
    }

    static GameObject PoseTemplate<T>(string name, Transform templates) where T : MonoBehaviour
    {
        Button button = Btn(name, templates, null);
        T pose = button.gameObject.AddComponent<T>();
        Text label = button.GetComponentInChildren<Text>();
        GameObject equipped = Build.Image(name + "Equipped", button.transform).gameObject;
        // Only the gesture and win pose button types are wired: each gets its click handler, its
        // label, its background Image and its equipped icon.
        if (pose is GestureEquipButton g)
        {
            button.onClick.AddListener(g.OnClick);
            g.displayName = label;
            g.bg = button.GetComponent<Image>();
            g.equippedIcon = equipped;
        }
        else if (pose is WinPoseEquipButton w)
        {
            button.onClick.AddListener(w.OnClick);
            w.displayName = label;
            w.bg = button.GetComponent<Image>();
            w.equippedIcon = equipped;
        }
        // The template is returned inactive.
        button.gameObject.SetActive(false);
        return button.gameObject;
    }

    static Slider Slider(string name, Transform parent, GarageMechColorMenu menu, ColorSlider.ChannelRGB channel, out ColorSlider colorSlider)
    {
        Slider slider = UI<Slider>(name, parent);
        colorSlider = slider.gameObject.AddComponent<ColorSlider>();
        colorSlider.colorMenu = menu;
        colorSlider.channelRgb = channel;
        colorSlider.textValue = Build.Text(name + "Value", slider.transform);
        // Slider changes go to the ColorSlider on the same object.
        slider.onValueChanged.AddListener(colorSlider.OnValueChanged);
        return slider;
    }
}
