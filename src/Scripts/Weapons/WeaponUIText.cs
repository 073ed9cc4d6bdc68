/*
 * Text element that replaces its label's text with the given string.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponUIText : WeaponUIElement
{
    public Text text;

    public void SetText (string text)
    {
        this.text.text = text;
    }
}
