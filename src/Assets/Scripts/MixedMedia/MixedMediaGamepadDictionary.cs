/*
 * Maps controller inputs to sprites set on an asset created from the editor menu. Stick inputs are
 * looked up by enum value through GetStickSprite, and face, shoulder and trigger buttons are
 * looked up by input name through GetParsedSprite. Each lookup returns the sprite assigned to the
 * matching field. It returns null when the input is not recognised or the field was left empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Archangel/Data/Mixed Media Gamepad Dictionary")]
public class MixedMediaGamepadDictionary : ScriptableObject
{
    /// <summary>
    /// Each member has a sprite field of the same name below, and GetStickSprite pairs them one to
    /// one. A new member needs both a field and a case, or lookups for it fall to the default and
    /// return null.
    /// </summary>
    public enum StickSprite
    {
        rightStick_Forward,
        rightStick_Back,
        rightStick_Right,
        rightStick_Left,
        rightStick_Click,
        rightStick_Any,
        leftStick_Forward,
        leftStick_Back,
        leftStick_Right,
        leftStick_Left,
        leftStick_Click,
        leftStick_Any
    };

    /// <summary>
    /// Within this class, these button sprites are returned only by GetParsedSprite, which selects
    /// them by a name string rather than by an enum.
    /// </summary>
    public Sprite button_A;
    public Sprite button_X;
    public Sprite button_B;
    public Sprite button_Y;
    public Sprite button_RB;
    public Sprite button_LB;
    public Sprite button_RT;
    public Sprite button_LT;

    public Sprite rightStick_Forward;
    public Sprite rightStick_Back;
    public Sprite rightStick_Right;
    public Sprite rightStick_Left;
    public Sprite leftStick_Forward;
    public Sprite leftStick_Back;
    public Sprite leftStick_Right;
    public Sprite leftStick_Left;
    public Sprite leftStick_Click;
    public Sprite rightStick_Click;
    public Sprite leftStick_Any;
    public Sprite rightStick_Any;

    public Sprite GetStickSprite(StickSprite stickSprite)
    {
        switch(stickSprite)
        {
            case StickSprite.rightStick_Forward:
                return rightStick_Forward;
            case StickSprite.rightStick_Left:
                return rightStick_Left;
            case StickSprite.rightStick_Back:
                return rightStick_Back;
            case StickSprite.rightStick_Right:
                return rightStick_Right;
            case StickSprite.leftStick_Forward:
                return leftStick_Forward;
            case StickSprite.leftStick_Left:
                return leftStick_Left;
            case StickSprite.leftStick_Back:
                return leftStick_Back;
            case StickSprite.leftStick_Right:
                return leftStick_Right;
            case StickSprite.leftStick_Click:
                return leftStick_Click;
            case StickSprite.rightStick_Click:
                return rightStick_Click;
            case StickSprite.leftStick_Any:
                return leftStick_Any;
            case StickSprite.rightStick_Any:
                return rightStick_Any;
            // This case is reached only by an enum value outside the declared members, such as a
            // cast integer.
            default:
                return null;
        }
    }

    /// <summary>
    /// Comparisons are exact and case-sensitive, and each button accepts two spellings: a
    /// descriptive name or a short label. For example, "Circle" and "B" both give button_B.
    /// "circle", or "Left Trigger" without the trailing " +", matches nothing and returns null, and
    /// so does a null input.
    /// </summary>
    public Sprite GetParsedSprite(string inputString)
    {
        if (inputString == "Cross" || inputString == "A")
        {
            return button_A;
        }
        else if (inputString == "Triangle" || inputString == "Y")
        {
            return button_Y;
        }
        else if (inputString == "Square" || inputString == "X")
        {
            return button_X;
        }
        else if (inputString == "Circle" || inputString == "B")
        {
            return button_B;
        }
        else if (inputString == "Left Trigger +" || inputString == "L2")
        {
            return button_LT;
        }
        else if (inputString == "Right Trigger +" || inputString == "R2")
        {
            return button_RT;
        }
        else if (inputString == "Left Shoulder" || inputString == "L1")
        {
            return button_LB;
        }
        else if (inputString == "Right Shoulder" || inputString == "R1")
        {
            return button_RB;
        }

        return null;
    }
}
