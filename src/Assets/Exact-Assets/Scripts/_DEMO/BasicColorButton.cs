/*
 * Shows one color preset as a swatch button with a name and five color blocks. Clicking it logs
 * the choice and applies the preset to the garage mech, and selecting it reports the button to the
 * scroll list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BasicColorButton : MonoBehaviour, ISelectHandler
{
    [Header("Garage")]
    public GarageMechColorEvaluator colorEvaluator;
    [Header("User Interface")]
    public ScrollRectSelectableContent scrollRectContent;
    public Image bg;
    public Image colorBlock1;
    public Image colorBlock2;
    public Image colorBlock3;
    public Image colorBlock4;
    public Image colorBlock5;
    public Text colorName;
    public ColorPreset colorPreset;

    private int buttonIndex;

    public void Initialize(ColorPreset colorPreset)
    {
        // A null preset logs a stack trace and pauses the editor through Debug.Break, but
        // execution goes on to the parameterless Initialize.
        if(colorPreset == null)
        {
            Utility.DebugWithStackTrace("INITIALIZE WITH NULL PRESET");
            Debug.Break();
        }
        this.colorPreset = colorPreset;
        Initialize();
    }

    public void ReinitAsPlayerCustom()
    {
        bg.color = Color.gray;

    }

    public void Initialize()
    {
        // Resets local scale because parenting a new instance under a scaled root can leave it at
        // a different local scale.
        transform.localScale = Vector3.one;
        colorName.text = colorPreset.name.ToUpper();
        // The five blocks show the preset's overall profile in the order primary, secondary,
        // tertiary, accent, glow.
        colorBlock1.color = colorPreset.overallProfile.primary;
        colorBlock2.color = colorPreset.overallProfile.secondary; 
        colorBlock3.color = colorPreset.overallProfile.tertiary; 
        colorBlock4.color = colorPreset.overallProfile.accent; 
        colorBlock5.color = colorPreset.overallProfile.glow; 
    }

    public void Click()
    {
        // Analytics logs the choice before the color is applied.
        Analytics.Instance.Log_Garage_EquipBasicColor(colorPreset.name);
        colorEvaluator.ApplyColor(colorPreset);
    }

    public void OnSelect(BaseEventData eventData)
    {
        scrollRectContent.SetSelected(gameObject);
    }
}
