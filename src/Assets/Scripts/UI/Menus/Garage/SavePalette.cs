/*
 * Represents one palette-slot button that overwrites a stored custom colour preset with the mech's
 * current colours. Initialize shows the slot's existing preset as a name and five colour swatches.
 * Click writes the new preset into slot buttonIndex, refreshes the colour menu, then runs the
 * onSaved callbacks. While the object is enabled, the player's cancel input presses the back
 * button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SavePalette : MonoBehaviour
{
    public GarageMechPreview mechPreview;
    public GarageMechColorEvaluator colorEval;
    [Header("UI")]
    public Button backButton;
    public PlayerInputUI playerInput;

    [Header("Color Block buttons")]
    public Image colorBlock1;
    public Image colorBlock2;
    public Image colorBlock3;
    public Image colorBlock4;
    public Image colorBlock5;
    public Text colorName;

    public ColorPreset colorPreset;
    /// <summary>
    /// Slot number among the saved custom presets that Click overwrites.
    /// </summary>
    int buttonIndex;
    public System.Action onSaved;

    public void Initialize(ColorPreset colorPreset, int buttonIndex, System.Action onSaved)
    {
        this.colorPreset = colorPreset;
        this.buttonIndex = buttonIndex;
        // Adds rather than replaces, so initializing the same object twice makes onSaved fire both
        // callbacks.
        this.onSaved += onSaved;
        Initialize();
    }

    public void Initialize()
    {
        transform.localScale = Vector3.one;
        colorName.text = colorPreset.name.ToUpper();
        colorBlock1.color = colorPreset.overallProfile.primary;
        colorBlock2.color = colorPreset.overallProfile.secondary;
        colorBlock3.color = colorPreset.overallProfile.tertiary;
        colorBlock4.color = colorPreset.overallProfile.accent;
        colorBlock5.color = colorPreset.overallProfile.glow;
    }

    public void Click()
    {
        Analytics.Instance.Log_Garage_EquipBasicColor(colorPreset.name);
        // Saving happens before the menu is reinitialized and reloaded, so the refreshed list
        // already holds the new preset; onSaved runs last.
        SaveToPalette(buttonIndex);
        GarageMechColorMenu.Instance.ReinitializeCustomColors();
        GarageMechColorMenu.Instance.ReloadList();
        if (onSaved != null) onSaved();
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable ties cancel handling to this object
    /// being active, and re-enabling doesn't stack handlers.
    /// </summary>
    void OnEnable()
    {
        Subscribe();
    }
    void OnDisable()
    {
        Unsubscribe();
    }

    public void SaveToPalette(int index)
    {
        // This local preset shadows the field. Only the name is read from the field, through
        // this., so the slot keeps its name while every colour profile comes from the current
        // mech.
        ColorPreset colorPreset = new ColorPreset();
        colorPreset.overallProfile = colorEval.GetOverallProfile();
        colorPreset.headProfile = mechPreview.targetProfile.body.headColor;
        colorPreset.torsoProfile = mechPreview.targetProfile.body.torsoColor;
        colorPreset.armsProfile = mechPreview.targetProfile.body.armsColor;
        colorPreset.legsProfile = mechPreview.targetProfile.body.legsColor;
        colorPreset.raProfile = mechPreview.targetProfile.weapons.rightColor;
        colorPreset.laProfile = mechPreview.targetProfile.weapons.leftColor;
        colorPreset.shoulderProfile = mechPreview.targetProfile.weapons.shoulderColor;
        colorPreset.backProfile = mechPreview.targetProfile.weapons.backColor;
        colorPreset.name = this.colorPreset.name;

        Debug.Log("Overwrite Color Palette " + index + ", Primary is now " + colorPreset.overallProfile.primary);
        SavableColorPaletteData.SetCustomPreset(index, colorPreset);
    }

    void Subscribe()
    {
        // The method group builds a new delegate on each call, but delegates with the same target
        // and method compare equal, so the removal in Unsubscribe matches this addition.
        playerInput.onCancel += backButton.onClick.Invoke;
    }
    void Unsubscribe()
    {
        playerInput.onCancel -= backButton.onClick.Invoke;
    }
}
