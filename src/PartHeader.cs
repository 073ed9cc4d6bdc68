/*
 * Sets a section header's text label from the string passed to Initialize.
 */
#pragma warning disable 0649 // disables warning for not assigning a value to a variable or field. (Useful for inspector objects).
using UnityEngine;
using UnityEngine.UI;

public class PartHeader : MonoBehaviour
{
    public Text headerLabel;

    public void Initialize(string label)
    {
        headerLabel.text = label;
    }
}
