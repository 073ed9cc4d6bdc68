/*
 * Drives the garage color menu: a basic list of preset buttons built from saved custom palettes
 * and a ColorPresetList, and an advanced view with RGB sliders, part tabs and channel tabs. Part
 * and channel choices are pushed into GarageMechColorEvaluator, which does all reading and writing
 * of mech colors; after each change the menu pulls the stored color back through LoadColor. Screen
 * methods toggle child panels and the colorNavigationModes, set control hints and camera, and swap
 * which PlayerInputUI events this menu listens to. Button selection is deferred to the end of the
 * frame by OnSelectFirstItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GarageMechColorMenu : MonoBehaviour
{
    /// <summary>
    /// Ordinals run 0 to 8 and index partTabs and titleColorType, and NextColorType,
    /// PreviousColorType, NextTab and PrevTab use those bounds, so adding a value means updating
    /// all of them.
    /// </summary>
    public enum ColorType
    {
        Overall,
        BodyHead,
        BodyTorso,
        BodyArms,
        BodyLegs,
        WeaponLeft,
        WeaponRight,
        WeaponShoulder,
        WeaponBack
    }

    /// <summary>
    /// Ordinals 0 to 4 index channelTabs and titleChannelType.
    /// </summary>
    public enum ChannelType
    {
        Primary,
        Secondary,
        Tertiary,
        Accent,
        Glow
    }

    public enum ColorMode
    {
        RGB,
        HSV
    }

    [Header("Garage")]
    public GarageMechEquipEvaluator   equipEvaluator;
    public GarageMechColorEvaluator   colorEvaluator;
    public GarageControlDisplay       controlDisplay;
    public MechPreviewController      previewController;

    [Header("Color Menu")]
    public ColorType  colorType;
    public ChannelType channelType;
    public PresetPicker presetPicker;

    [Header("User Interface")]
    public Text headerPart;
    public Text headerChannel;

    public GameObject colorMenuBasic;
    public GameObject colorMenuAdvanceParts;

    public Button buttonBack_Basic;
    public Button buttonBack_AdvancedList;

    public Button buttonToBasic;
    public Button buttonToAdvance;

    public Transform   listRoot;
    public GameObject  listItemPrefab;
    public GameObject  seperatorPrefab;
    public GameObject  headerPrefab;

    public GameObject savePalettePopup;

    [Header("UI Navigation")]
    public GameObject[] colorNavigationModes;
    public int          colorNavigationIndex;

    [Header("Tabs")]
    public NavigationTab[] partTabs;
    public NavigationTab[] channelTabs;

    [Header("RGB Sliders")]
    public Slider sliderR;
    public Slider sliderG;
    public Slider sliderB;

    public ColorSlider colorSliderR;
    public ColorSlider colorSliderG;
    public ColorSlider colorSliderB;

    [Header("HSV Sliders")]
    public Slider sliderH;
    public Slider sliderS;
    public Slider sliderV;

    public ColorSlider colorSliderH;
    public ColorSlider colorSliderS;
    public ColorSlider colorSliderV;

    [Header("Advance Color UI")]
    public Image colorPrimaryPreview;
    public Image colorSecondaryPreview;
    public Image colorTertiaryPreview;
    public Image colorAccentPreview;
    public Image colorGlowPreview;

    [Header("Titles")]
    public string[] titleColorType;
    public string[] titleChannelType;

    [Header("Data")]
    public ColorPresetList colorPresetList;

    [Header("Input")] 
    public PlayerInputUI      playerInput;

    /// <summary>
    /// First preset button LoadList creates, selected when the basic list opens.
    /// </summary>
    GameObject                firstItem;
    List<GameObject>          simpleColorButtons;
    List<GameObject>          seperators;
    List<GameObject>          headers;
    /// <summary>
    /// Set once LoadList has built the list; later LoadList calls, including through ReloadList,
    /// return at once.
    /// </summary>
    bool                      initializedSimpleColors;
    int                       listIndex;
    public static GarageMechColorMenu Instance;

    #region Color Picker
    /// <summary>
    /// RGB from the three sliders, alpha 1 from the Color constructor; the HSV sliders play no part
    /// here.
    /// </summary>
    public Color targetColor => new Color(sliderR.value, sliderG.value, sliderB.value);
    /// <summary>
    /// Need titleColorType to hold at least nine entries and titleChannelType five, one per enum
    /// value.
    /// </summary>
    public string titlePart => titleColorType[(int)colorType];
    public string titleChannel => titleChannelType[(int)channelType];
    /// <summary>
    /// True only while the basic-menu input handlers are attached.
    /// </summary>
    public bool isSubscribed;
    #endregion


    /// <summary>
    /// If the object starts enabled, OnEnable has already run LoadList before Start, so the
    /// LoadList call here returns at once.
    /// </summary>
    void Start()
    {
        if(simpleColorButtons == null) simpleColorButtons = new List<GameObject>();
        if(seperators == null)         seperators = new List<GameObject>();
        if(headers == null)            headers = new List<GameObject>();
        
        LoadList();
        UpdateHeader();
        LoadColor();
    }

    void Awake()
    {
        Instance = this;
    }

    void ClearSeperators()
    {
        // The null check matters because OnEnable can reach LoadList before Start creates the
        // lists; the Add calls in the AddSimpleColor methods depend on these Clear methods having
        // created them.
        if(seperators == null) seperators = new List<GameObject>();
        for(int i = 0; i < seperators.Count; i++)
        {
            Destroy(seperators[i]);
        }
        seperators.Clear();
    }

    void ClearHeaders()
    {
        if(headers == null) headers = new List<GameObject>();
        for(int i = 0; i < headers.Count; i++)
        {
            Destroy(headers[i]);
        }
        headers.Clear();
    }

    void ClearSimpleColorButtons()
    {
        if(simpleColorButtons == null) simpleColorButtons = new List<GameObject>();
        for(int i = 0; i < simpleColorButtons.Count; i++)
            Destroy(simpleColorButtons[i]);
        simpleColorButtons.Clear();
    }

    public void ReloadList()
    {
        LoadList();
    }

    /// <summary>
    /// Builds one header, the buttons and a separator for each non-empty set, in fixed order, after
    /// destroying old objects. Then links button navigation, adds the first button to the basic
    /// column's focus list and schedules its selection.
    /// </summary>
    void LoadList()
    {
        if(initializedSimpleColors) return;

        ClearHeaders();
        ClearSeperators();
        ClearSimpleColorButtons();

        firstItem  = null;
        int index  = 0;
        

        // Custom presets go first so ReinitializeCustomColors can address their buttons by index
        // starting at 0.
        if (SavableColorPaletteData.GetCustomPresets().Count > 0)
        {
            AddSimpleColorSet(SavableColorPaletteData.GetCustomPresets(), "PLAYER CUSTOMS");
        }

        if (colorPresetList.basics.Count > 0)
        {
            AddSimpleColorSet(colorPresetList.basics, "BASICS");
        }

        if (colorPresetList.monoTone.Count > 0)
        {
            AddSimpleColorSet(colorPresetList.monoTone, "MONOTONE");
        }

        if (colorPresetList.dualTone.Count > 0)
        {
            AddSimpleColorSet(colorPresetList.dualTone, "TWO TONE");
        }

        if (colorPresetList.triTone.Count > 0)
        {
            AddSimpleColorSet(colorPresetList.triTone, "TRI TONE");
        }

        if (colorPresetList.extremes.Count > 0)
        {
            AddSimpleColorSet(colorPresetList.extremes, "EXTREMES");
        }

        if (colorPresetList.customs.Count > 0)
        {
            AddSimpleColorSet(colorPresetList.customs, "SPECIALS");
        }

        SetColorButtonNavigators();

        //Highlight first button
        if (firstItem != null)
        {
            colorMenuBasic.GetComponent<GarageColumnHighlight>().focusableObjects.Add(firstItem);
        }

        StartCoroutine(OnSelectFirstItem(firstItem));

        initializedSimpleColors = true;
    }

    /// <summary>
    /// Chains buttons vertically in creation order, across set boundaries, since headers and
    /// separators are not in simpleColorButtons. The last button points down to the basic back
    /// button, which points back up to it. Navigation is a struct, so each edited copy is assigned
    /// back to its Selectable.
    /// </summary>
    void SetColorButtonNavigators()
    {
        Selectable returnButton  = buttonBack_Basic.GetComponent<Selectable>();
        Navigation returnNav     = returnButton.navigation;

        for(int i = 0; i < simpleColorButtons.Count; i++)
        {
            Selectable   button   = simpleColorButtons[i].GetComponent<Selectable>();
            Navigation   nav      = button.navigation;

            if(i == 0)
            {
                nav.selectOnDown  = simpleColorButtons[i + 1].GetComponent<Selectable>();
            }
            else if(i == simpleColorButtons.Count - 1)
            {
                nav.selectOnUp    = simpleColorButtons[i - 1].GetComponent<Selectable>();
                nav.selectOnDown  = returnButton;
                returnNav.selectOnUp = button;
            }
            else
            {
                nav.selectOnUp    = simpleColorButtons[i - 1].GetComponent<Selectable>();
                nav.selectOnDown  = simpleColorButtons[i + 1].GetComponent<Selectable>();
            }

            button.navigation = nav;
        }

        returnButton.navigation = returnNav;
    }

    /// <summary>
    /// Order under listRoot follows call order: header, one button per preset, then a separator.
    /// </summary>
    void AddSimpleColorSet(List<ColorPreset> presetList, string listHeader)
    {
        AddSimpleColorHeader(listHeader);

        foreach(ColorPreset preset in presetList)
        {
            AddSimpleColorButton(preset);
        }

        AddSimpleColorSeperator();
    }
    
    void AddSimpleColorHeader(string listHeader)
    {
        GameObject header = Instantiate(headerPrefab);
        header.transform.SetParent(listRoot);
        header.SetActive(true);
        // SetParent keeps the world transform by default, so local scale is reset to one to undo
        // any change from the parent's scale.
        header.transform.localScale = Vector3.one;
        header.GetComponent<PartHeader>().Initialize(listHeader);
        headers.Add(header);
    }

    void AddSimpleColorSeperator()
    {
        GameObject obj         = Instantiate(seperatorPrefab);
        obj.transform.SetParent(listRoot);
        obj.SetActive(true);
        obj.transform.localScale = Vector3.one;
        seperators.Add(obj);
    }

    void AddSimpleColorButton(ColorPreset color)
    {
        GameObject obj         = Instantiate(listItemPrefab);
        obj.transform.SetParent(listRoot);
        obj.SetActive(true);
        BasicColorButton button = obj.GetComponent<BasicColorButton>();
        button.Initialize(color);
        
        if(firstItem == null) firstItem = obj;
        simpleColorButtons.Add(obj);
    }

    /// <summary>
    /// Re-initializes the first N buttons with the current custom presets, N being the current
    /// custom preset count; these are the first buttons LoadList created.
    /// </summary>
    public void ReinitializeCustomColors()
    {
        //Update Custom Colors
        for (int i = 0; i < SavableColorPaletteData.GetCustomPresets().Count; i++)
        {
            simpleColorButtons[i].GetComponent<BasicColorButton>().Initialize(SavableColorPaletteData.GetCustomPreset(i));
        }
    }

    public void InvokeBackButton_Basic()
    {

        // Ignored while the save palette popup is open or focus is outside the menu column.
        if (savePalettePopup.activeInHierarchy) return;
        if (!GarageColumnControl.Instance.IsInMenuColumn()) return;

        buttonBack_Basic.onClick.Invoke();
    }

    public void InvokeBackButton_Advanced()
    {

        // Also ignored unless the preview controller's UI is active.
        if (!SceneGarage.Instance.mechPreviewController.isUIActive) return;
        if (savePalettePopup.activeInHierarchy) return;
        if (!GarageColumnControl.Instance.IsInMenuColumn()) return;

        buttonBack_AdvancedList.onClick.Invoke();
    }

    public void ShowNextColorMode()
    {
        if (savePalettePopup.activeInHierarchy) return;
        if (!GarageColumnControl.Instance.IsInMenuColumn()) return;

        // Wraps around: with three modes, index 2 steps to 3, which exceeds 2, so it becomes 0.
        colorNavigationIndex++;

        if (colorNavigationIndex > colorNavigationModes.Length - 1)
        {
            colorNavigationIndex = 0;
        }

        ShowColorMode();
    }

    public void ShowPreviousColorMode()
    {
        if (savePalettePopup.activeInHierarchy) return;
        if (!GarageColumnControl.Instance.IsInMenuColumn()) return;

        // With three modes, 0 steps to -1 and wraps to 2.
        colorNavigationIndex--;

        if (colorNavigationIndex < 0)
        {
            colorNavigationIndex = colorNavigationModes.Length - 1;
        }

        ShowColorMode();
    }

    /// <summary>
    /// Shows only the panel at colorNavigationIndex, highlights it, and focuses it if it carries
    /// FocusOnSelected.
    /// </summary>
    void ShowColorMode()
    {
        SceneGarage.Instance.lastActiveScreen = SceneGarage.LastActiveScreen.ColorBasic;

        LoadList();
        UpdateHeader();
        LoadColor();

        gameObject.SetActive(true);

        for(int i = 0; i < colorNavigationModes.Length; i++)
        {
            colorNavigationModes[i].SetActive(false);
        }

        colorNavigationModes[colorNavigationIndex].SetActive(true);
        
        colorNavigationModes[colorNavigationIndex].GetComponent<GarageColumnHighlight>().ActivateFocusHighlight();

        if (colorNavigationModes[colorNavigationIndex].GetComponent<FocusOnSelected>() != null)
        {
            colorNavigationModes[colorNavigationIndex].GetComponent<FocusOnSelected>().Focus();
        }
        
        SceneGarage.Instance.garageCamera.SetDefaultPerspective();
    }

    /// <summary>
    /// Opens the basic preset list: hides every navigation panel, shows the basic panel, attaches
    /// the basic input handlers and selects the first preset at end of frame.
    /// </summary>
    public void ShowMenuBasic()
    {
        SceneGarage.Instance.lastActiveScreen = SceneGarage.LastActiveScreen.ColorBasic;

        LoadList();
        UpdateHeader();
        LoadColor();

        for (int i = 0; i < colorNavigationModes.Length; i++)
        {
            colorNavigationModes[i].SetActive(false);
        }

        gameObject.SetActive(true);
        colorMenuBasic.SetActive(true);

        controlDisplay.SetState(GarageControlDisplay.State.ColorBasic);
        SubscribeBasic();

        StartCoroutine(OnSelectFirstItem(firstItem));
        SceneGarage.Instance.garageCamera.SetDefaultPerspective();

        Utility.DebugWithStackTrace("ShowMenuBasic");
    }

    /// <summary>
    /// Detaches both handler sets before showing the slider view, so this menu no longer handles
    /// cancel or left/right here; selection moves to sliderR and the camera turns to the side view.
    /// </summary>
    public void ShowMenuAdvance()
    {
        UnsubscribeBasic();
        UnsubscribeAdvancePartList();

        for (int i = 0; i < colorNavigationModes.Length; i++)
        {
            colorNavigationModes[i].SetActive(false);
        }

        gameObject.SetActive(true);
        colorMenuBasic.SetActive(false);

        controlDisplay.SetState(GarageControlDisplay.State.ColorAdvance);

        StartCoroutine(OnSelectFirstItem(sliderR.gameObject));
        UpdateHeader();
        LoadColor();

        SceneGarage.Instance.garageCamera.SetSidePerspective();
    }

    /// <summary>
    /// Attaches the part-list handlers, whose cancel goes through InvokeBackButton_Advanced, and
    /// switches the camera to the pose view.
    /// </summary>
    public void ShowMenuAdvance_PartSelect()
    {
        SceneGarage.Instance.lastActiveScreen = SceneGarage.LastActiveScreen.ColorBasic;

        for (int i = 0; i < colorNavigationModes.Length; i++)
        {
            colorNavigationModes[i].SetActive(false);
        }

        gameObject.SetActive(true);
        colorMenuAdvanceParts.SetActive(true);

        controlDisplay.SetState(GarageControlDisplay.State.ColorAdvance);

        SubscribeAdvancePartList();

        StartCoroutine(OnSelectFirstItem(sliderR.gameObject));
        UpdateHeader();
        LoadColor();

        SceneGarage.Instance.garageCamera.SetPosePerspective();
    }

    public void SetColorType(int typeIndex)
    {
        SetColorType((ColorType)typeIndex);
    }

    /// <summary>
    /// Acts only when no popup is open and the color column controller accepts input with focus in
    /// the channel column. Steps forward with wrap: WeaponBack (8) plus one is 9, which wraps to
    /// Overall (0).
    /// </summary>
    public void NextColorType()
    {
        if(savePalettePopup.activeInHierarchy) return;

        if(!GarageColorColumnControl.Instance.isAcceptingInput)  return;
        if (!GarageColorColumnControl.Instance.IsInChannelCoumn()) return;
        
        int newIndex = (int)colorType + 1;
        if (newIndex >= 9)
        {
            newIndex = 0;
        }
        SetColorType(newIndex);
    }

    /// <summary>
    /// Overall (0) minus one is -1, which wraps to WeaponBack (8).
    /// </summary>
    public void PreviousColorType()
    {
        if(savePalettePopup.activeInHierarchy) return;

        if(!GarageColorColumnControl.Instance.isAcceptingInput)  return;
        if (!GarageColorColumnControl.Instance.IsInChannelCoumn()) return;

        int newIndex = (int)colorType - 1;
        if (newIndex < 0)
        {
            newIndex = 8;
        }
        SetColorType(newIndex);
    }

    /// <summary>
    /// Each part change resets the channel to Primary. The evaluator's targets are set before
    /// LoadColor, because LoadColor reads through them.
    /// </summary>
    public void SetColorType(ColorType type)
    {
        colorType   = type;
        channelType = ChannelType.Primary;

        colorEvaluator.targetPart    = colorType;
        colorEvaluator.targetChannel = channelType;
        presetPicker.OnSwatchClicked();

        UpdateHeader();
        LoadColor();
    }

    public void SetChannelType(int typeIndex)
    {
        SetChannelType((ChannelType)typeIndex);
    }

    /// <summary>
    /// Keeps the part and changes only the channel, with the same order: evaluator first, then
    /// reload.
    /// </summary>
    public void SetChannelType(ChannelType type)
    {
        channelType = type;

        colorEvaluator.targetChannel = channelType;
        presetPicker.OnSwatchClicked();

        UpdateHeader();
        LoadColor();
    }

    /// <summary>
    /// Clears every tab pointer, then lights the one tab in each row that matches the current part
    /// and channel.
    /// </summary>
    void UpdateHeader()
    {
        headerPart.text    = titlePart;
        headerChannel.text = titleChannel;

        ClearTabs();
        partTabs[(int)colorType].TogglePointer(true);
        channelTabs[(int)channelType].TogglePointer(true);
    }

    public void ApplyColor()
    {
        ApplyColor(targetColor);
    }

    public void ApplyColor(Color color)
    {
        colorEvaluator.ApplyColor(color);
    }

    /// <summary>
    /// Fills the RGB sliders from the evaluator's current part and channel, and the five swatches
    /// from that part's whole profile. Setting Slider.value raises its change event, so each
    /// ColorSlider's ignoreChangeEvent is set for the update and cleared after; OnValueChanged is
    /// called directly while the flag is still set.
    /// </summary>
    public void LoadColor()
    {
        Color color = colorEvaluator.GetTargetColor();

        colorSliderR.ignoreChangeEvent = true;
        colorSliderG.ignoreChangeEvent = true;
        colorSliderB.ignoreChangeEvent = true;

        sliderR.value  = color.r;
        sliderG.value  = color.g;
        sliderB.value  = color.b;

        colorSliderR.OnValueChanged(color.r);
        colorSliderG.OnValueChanged(color.g);
        colorSliderB.OnValueChanged(color.b);

        colorSliderR.ignoreChangeEvent = false;
        colorSliderG.ignoreChangeEvent = false;
        colorSliderB.ignoreChangeEvent = false;

        ColorProfile colorProfile = colorEvaluator.GetTargetColorProfile();

        
        colorPrimaryPreview.color = colorProfile.primary;
        colorSecondaryPreview.color = colorProfile.secondary;
        colorTertiaryPreview.color = colorProfile.tertiary;
        colorAccentPreview.color = colorProfile.accent;
        colorGlowPreview.color = colorProfile.glow;
    }

    void ClearTabs()
    {
        foreach (NavigationTab tab in partTabs)
        {
            if(tab != null)
            {
                tab.TogglePointer(false);
            }
        }

        foreach (NavigationTab tab in channelTabs)
        {
            if(tab != null)
            {
                tab.TogglePointer(false);
            }
        }
    }

    /// <summary>
    /// Moves to the next part tab by invoking its button. It does not wrap, so at WeaponBack (8)
    /// nothing happens.
    /// </summary>
    public void NextTab()
    {
        int index = (int)colorType;

        if (index >= 0 && index < 8)
        {
            index++;
            partTabs[index].button.onClick.Invoke();
        }
    }

    /// <summary>
    /// At Overall (0) nothing happens.
    /// </summary>
    public void PrevTab()
    {
        int index = (int)colorType;

        if (index > 0 && index <= 8)
        {
            index--;
            partTabs[index].button.onClick.Invoke();
        }
    }

    public void SelectFirstPresetColor()
    {
        if(!colorMenuBasic.activeInHierarchy) return;
        StartCoroutine(OnSelectFirstItem(simpleColorButtons[0]));
    }

    /// <summary>
    /// Detaches both handler sets first so no handler is attached twice; removing a handler that is
    /// not attached leaves the delegate unchanged.
    /// </summary>
    void SubscribeBasic()
    {
        UnsubscribeBasic();
        UnsubscribeAdvancePartList();
        isSubscribed = true;
        playerInput.onCancel += InvokeBackButton_Basic;
        playerInput.onMoveRight += ShowNextColorMode;
        playerInput.onMoveLeft += ShowPreviousColorMode;
    }

    void SubscribeAdvancePartList()
    {
        UnsubscribeBasic();
        UnsubscribeAdvancePartList();
        playerInput.onCancel += InvokeBackButton_Advanced;
        playerInput.onMoveRight += ShowNextColorMode;
        playerInput.onMoveLeft += ShowPreviousColorMode;
    }

    void UnsubscribeBasic()
    {
        isSubscribed = false;
        playerInput.onCancel -= InvokeBackButton_Basic;
        playerInput.onMoveRight -= ShowNextColorMode;
        playerInput.onMoveLeft -= ShowPreviousColorMode;
    }

    void UnsubscribeAdvancePartList()
    {
        playerInput.onCancel -= InvokeBackButton_Advanced;
        playerInput.onMoveRight -= ShowNextColorMode;
        playerInput.onMoveLeft -= ShowPreviousColorMode;
    }

    /// <summary>
    /// Builds the list if needed and refreshes header and sliders. Reattaches the basic handlers
    /// when the basic panel is visible, and resets and locks the preview rotation while the menu is
    /// open.
    /// </summary>
    void OnEnable()
    {
        LoadList();
        UpdateHeader();
        LoadColor();

        if(firstItem != null) StartCoroutine(OnSelectFirstItem(firstItem));

        if(colorMenuBasic.activeInHierarchy)
        {
            SubscribeBasic();
            StartCoroutine(OnSelectFirstItem(firstItem));
        }

        previewController.rotator.Reset();
        previewController.rotator.SetRotationEnabled(false);
    }

    /// <summary>
    /// Restores preview rotation and detaches all handlers so input no longer reaches this menu
    /// while it is hidden.
    /// </summary>
    void OnDisable()
    {
        previewController.rotator.SetRotationEnabled(true);
        UnsubscribeBasic();
        UnsubscribeAdvancePartList();
    }

    /// <summary>
    /// Waits to the end of the frame so panels activated this frame are live before the object is
    /// selected.
    /// </summary>
    IEnumerator OnSelectFirstItem(GameObject obj)
    {
        yield return new WaitForEndOfFrame();
        Utility.SelectButton(obj);
        Utility.DebugWithStackTrace("Select First Item : "+obj.name);
    }
}
