/*
 * Polls Rewired each frame for the last active controller type and reduces it to two values:
 * Keyboard for keyboard or mouse, Joystick for gamepads. Subscribers to onSwitchControlType are
 * called only when that value changes.
 */
using UnityEngine;
using Rewired;

// Handles code to detect and receive inputs from different devices, so that we can later alert game code whether the last active controller is a gamepad, or a keyboard. 
public class ControlListener : MonoBehaviour
{
    public ControllerType controlType;
    public System.Action<ControllerType> onSwitchControlType;
    public bool listenToMouseMovement = true;

    /// <summary>
    /// A gamepad press after typing switches controlType to Joystick and raises the event once;
    /// more gamepad input raises nothing until a keyboard or mouse is used. Any other controller
    /// type matches neither branch and leaves controlType unchanged.
    /// </summary>
    void Update()
    {
        if (isKeyboard())
        {
            if(controlType != ControllerType.Keyboard)
            {
                controlType = ControllerType.Keyboard;
                if(onSwitchControlType != null)
                {
                    onSwitchControlType(controlType);
                }
            }
        }
        else if (isGamepad())
        {
            if(controlType != ControllerType.Joystick)
            {
                controlType = ControllerType.Joystick;
                if(onSwitchControlType != null)
                {
                    onSwitchControlType(controlType);
                }
            }
        }
    }
    
    /// <summary>
    /// Mouse activity counts as keyboard, so it switches controlType back to Keyboard.
    /// </summary>
    public bool isKeyboard()
    {
        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard )
        {
            return true;
        }
        else if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
        {
            return true;
        }
        else return false;
    }
    
    
    public bool isGamepad()
    {
        if (ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick )
        {
            return true;
        }
        else return false;
    }
}
