using UnityEngine;
using Rewired;

// This script is used to update which UI is displayed based on the last type of controller that was used to control the menu. Example: When player presses "A" on their gamepad, the entire UI updates to show glyphs/images relevant to the Gamepad.

// ***NOTICE*** TO MAKE AN OBJECT TO AUTO-SWITCH BETWEEN KEYBOARD/GAMEPAD ART/IMAGERY/GLYPHS, SIMPLY ADD THIS SCRIPT AND YOUR TWO OBJECTS (KEYBOARD VERSION & GAMEPAD VERSION) AND IT WILL WORK AUTOMATICALLY.

public class ControlDisplay : MonoBehaviour
{
    public ControlListener controlListener;

    public GameObject[] displayGamepad;
    public GameObject[] displayKeyboard;
    public ControllerType controlType;
    public bool willUpdate = true;

    void Start()
    {
        // OnEnable runs before Start on the first enable, so the display is set twice on startup.
        controlType = controlListener.controlType;
        controlListener.onSwitchControlType += OnSwitchControlType;

        InitControlType();
        ForceUpdateControlType();
    }

    void OnEnable(){
        InitControlType();
        ForceUpdateControlType();
    }

    /// <summary>
    /// Hides both sets without changing controlType; Enable restores them from the stored type.
    /// </summary>
    public void Disable()
    {
        if (displayGamepad != null)
        {
            SetActive(displayGamepad, false);
        }

        if (displayKeyboard != null)
        {
            SetActive(displayKeyboard, false);
        }
    }

    public void Enable()
    {
        OnSwitchControlType(controlType);
    }

    /// <summary>
    /// controlListener reports mouse as Keyboard, so the branch that hides both is only reached if
    /// controlType gets another value, such as the inspector default.
    /// </summary>
    void ForceUpdateControlType()
    {
        CursorControl.Activate();

        if (controlType == ControllerType.Joystick)
        {
            if (displayGamepad != null)
            {
                SetActive(displayGamepad, true);               
            }
            if(displayKeyboard != null)
            {
                SetActive(displayKeyboard, false);
            }
        }
        else if (controlType == ControllerType.Keyboard)
        {
            if (displayGamepad != null)
            {
                SetActive(displayGamepad, false);
            }
            if (displayKeyboard != null)
            {
                SetActive(displayKeyboard, true);
            }
        }
        else //case for mouse (or some other kind of odd controller)
        {
            if (displayGamepad != null)
            {
                SetActive(displayGamepad, false);
            }
            if (displayKeyboard != null)
            {
                SetActive(displayKeyboard, false);
            }
        }
    }

    void OnSwitchControlType(ControllerType controlType)
    {
        // When willUpdate is false, listener switches are ignored and the display keeps its
        // initial type.
        if (willUpdate)
        {
            this.controlType = controlType;
            ForceUpdateControlType();
        }
    }

    void SetActive(GameObject[] objects, bool val)
    {
        foreach(GameObject obj in objects)
        {
            if(obj != null)
            {
                obj.SetActive(val);
            }
        }
    }


    /// <summary>
    /// With several control schemes or no human players, the display follows the listener live.
    /// Otherwise it takes the listener's type if willUpdate is already true, or player 1's type if
    /// not.
    /// </summary>
    void InitControlType()
    { 
        //check to see if in a game or game settings
        if (GameSession.Instance != null)
        {
            //you are using game settings
            if (GameSession.Instance.IsGameSessionWithMultipleControlSchemes())
            {
                willUpdate = true;
            }
            else if (GameSession.Instance.humanPlayers == 0)
            {
                willUpdate = true;
            }
            else if (willUpdate)
            {
                controlType = controlListener.controlType;
            }
            else
            {
                //so that the last control type is only set at the start of the game, however it gets OnSwitchControlType set to whatever the active one is from control listener (there is an ignore here if only one player is online and playing, in that case, there is no cross game changes)
                controlType = GameSession.Instance.GetRewiredPlayerControlType(1);
            }
        }
        else
        {
            //case where you're in the title menu and no game session is active
            controlType = controlListener.controlType;
            Debug.Log("ControListener Update to  " + controlType);
        }           
    }
}
