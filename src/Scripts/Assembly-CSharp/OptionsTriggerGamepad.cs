/*
 * Gets the name of the gamepad element bound to one Rewired action and axis range from the
 * controller map held by ControlSettingsGamepad. It caches that name in keybindVal. Pressing End
 * logs the binding for action ids 0 to 99 to debug mappings.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class OptionsTriggerGamepad : MonoBehaviour
{
    public ControlSettingsGamepad controlSettings;

    public int actionId;
    public string keybindVal;
    public AxisRange axisRange;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.End))
        {
            DebugAllKeys();
        }
    }

    void DebugAllKeys()
    {
        for(int i=0; i<100; i++)
        {
            if (controlSettings.controllerMap != null)
            {
                ActionElementMap element = GetElementMap(controlSettings.controllerMap, i, axisRange);
                if (element != null)
                    Debug.Log(i + " " + element.elementIdentifierName);
                else
                    Debug.Log(i + " = NULL");
            }
        }
    }

    /// <summary>
    /// Returns "--" and stores it in keybindVal when there is no controller map or no matching
    /// binding.
    /// </summary>
    public string GetKeybindValue()
    {
        if (controlSettings.controllerMap != null)
        { 
            ActionElementMap element = GetElementMap(controlSettings.controllerMap, actionId, axisRange);
            if (element != null)
            {
                keybindVal = element.elementIdentifierName;
                return element.elementIdentifierName;
            }
        }
        keybindVal = "--";
        return "--";
    }

    /// <summary>
    /// Keeps the last matching element map, so when several bindings fit the axis range, the final
    /// one in the list wins.
    /// </summary>
    ActionElementMap GetElementMap(ControllerMap controllerMap, int actionId, AxisRange axisRange)
    {
        ActionElementMap element = null;
        IList<ActionElementMap> elements = controllerMap.GetElementMapsWithAction(actionId);
        foreach (ActionElementMap e in elements)
        {
            int act = e.actionId;
            string elem = e.elementIdentifierName;
            string ranges = e.axisRange.ToString();
            if (e.ShowInField(axisRange))
            {
                element = e;
            }
        }
        return element;
    }
}
