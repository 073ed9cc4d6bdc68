/*
 * Shows one stat as a label and value pair; the value's text and colour can be changed later
 * without touching the label.
 */
#pragma warning disable 0649 // disables warning for not assigning a value to a variable or field. (Useful for inspector objects).
using UnityEngine;
using UnityEngine.UI;

public class PartStatDisplay : MonoBehaviour
{
    public Text statLabel;
	public Text statValue;
    public Text compareValue;

    public void Initialize(string label, string value)
    {
        statLabel.text = label;
        statValue.text = value;
    }

	public void SetValueColor(Color color)
	{
        statValue.color = color;
    }

	public void SetValue(string val)
	{
        statValue.text = val;
    }
}
