/*
 * Shows and rebinds the keyboard or mouse key for one Rewired action and axis range. The display
 * and lookup check the mouse map first and then the keyboard map, so a mouse binding hides a
 * keyboard one. PollForInput passes ControlSettingsKeyboard a listening context for each of the
 * two maps, each aimed at the existing binding. OnEnable refreshes the label whenever the control
 * appears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class OptionsTriggerKeyboard : MonoBehaviour
{
    [Header("User Interface")]
    public Text textLabel;
    public Text textValue;
    public Button button;

    [Header("Input Mapping")]
    public ControlSettingsKeyboard controlSettings;
    public int actionId;
    public AxisRange axisRange = AxisRange.Positive;
        
    public void PollForInput()
    {
        // actionElementMapToReplace is the current binding, or null when there is none, so the
        // polled input takes that binding's place.
        InputMapper.Context contextKeyboard = new InputMapper.Context()
        {
            actionId = actionId,
            actionRange = axisRange,
            controllerMap = controlSettings.keyboardMap,
            actionElementMapToReplace = GetElementMap(controlSettings.keyboardMap, actionId, axisRange)
        };
        InputMapper.Context contextMouse = new InputMapper.Context()
        {
            actionId = actionId,
            actionRange = axisRange,
            controllerMap = controlSettings.mouseMap,
            actionElementMapToReplace = GetElementMap(controlSettings.mouseMap, actionId, axisRange)
        };

        controlSettings.PollForInput(this, contextKeyboard, contextMouse);
    }

    public void SetValue (string displayedValue)
    {
        // Element names are shown uppercased.
        textValue.text = displayedValue.ToUpper();
    }

    public void SetEnabled(bool enabled)
    {
        button.interactable = enabled;
    }

    /// <summary>
    /// Checks the mouse map before the keyboard map and shows "--" when neither has a binding.
    /// </summary>
    public void UpdateUI()
    {
        {
            ActionElementMap element = GetElementMap(controlSettings.mouseMap, actionId, axisRange);
            if (element != null)
            {
                SetValue(element.elementIdentifierName);
                return;
            }
        }

        {
            ActionElementMap element = GetElementMap(controlSettings.keyboardMap, actionId, axisRange);
            if (element != null)
            {
                SetValue(element.elementIdentifierName);
                return;
            }
        }

        SetValue("--");
    }

    /// <summary>
    /// Same lookup order as UpdateUI, but it returns the name without touching the UI.
    /// </summary>
    public string GetKeybindValue()
    {
        string value = string.Empty;
        {
            ActionElementMap element = GetElementMap(controlSettings.mouseMap, actionId, axisRange);
            if (element != null)
            {
                value = element.elementIdentifierName;
                return value;
            }
        }

        {
            ActionElementMap element = GetElementMap(controlSettings.keyboardMap, actionId, axisRange);
            if (element != null)
            {
                value = element.elementIdentifierName;
                return value;
            }
        }

        value = "--";
        return value;
    }

    /// <summary>
    /// Returns the first element map that fits the axis range, or null.
    /// </summary>
    ActionElementMap GetElementMap(ControllerMap controllerMap, int actionId, AxisRange axisRange)
    {
        IList<ActionElementMap> elements = controllerMap.GetElementMapsWithAction(actionId);
        foreach (ActionElementMap e in elements)
        {
            if (e.ShowInField(axisRange))
            {
                return e;
            }
        }
        return null;
    }

    void OnEnable ()
    {
        UpdateUI();
    }
}
