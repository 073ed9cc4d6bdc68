/*
 * Shows one RGB channel's slider value as a whole number from 0 to 100 (0.456 shows 46) and,
 * unless ignoreChangeEvent is set, has the color menu reapply its color; selecting the slider is
 * only logged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ColorSlider : MonoBehaviour, ISelectHandler
{
    public enum ChannelRGB
    {
        Red, Green, Blue
    }

    public Text textValue;
    public ChannelRGB channelRgb;

    [Header("")]
    public GarageMechColorMenu colorMenu;
    public bool ignoreChangeEvent;

    public void OnValueChanged(float value)
    {
        textValue.text = Mathf.RoundToInt(value * 100).ToString();
        if (ignoreChangeEvent)
        {
            return;
        }
        colorMenu.ApplyColor();
    }

    public void OnSelect(BaseEventData eventData)
    {
        Debug.Log(gameObject.name + " was selected");
    }
}
