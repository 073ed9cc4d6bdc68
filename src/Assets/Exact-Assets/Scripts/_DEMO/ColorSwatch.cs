/*
 * One clickable color swatch in the garage color menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSwatch : MonoBehaviour
{
    [Header("Garage")]
    public GarageMechColorMenu colorMenu;

    [Header("")]
    public PresetPicker presetPicker;
    public Image image;
    [SerializeField] GameObject selectedIndicator;

    public void Initialize(Color colorToSet)
    {
        image = GetComponent<Image>();
        image.color = colorToSet;
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Deselect()
    {
        selectedIndicator.SetActive(false);
    }

    public void Select()
    {
        selectedIndicator.SetActive(true);
    }

    /// <summary>
    /// The picker first clears the indicator on every swatch in all rows, then the color is applied
    /// and the menu reloaded; Select runs last so only this swatch stays marked.
    /// </summary>
    public void OnClick()
    {
        presetPicker.OnSwatchClicked();
        colorMenu.colorEvaluator.ApplyColor(image.color);
        colorMenu.LoadColor();
        Select();
    }
}
