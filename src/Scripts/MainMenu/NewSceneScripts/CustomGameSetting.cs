/*
 * A menu item that cycles through a fixed list of display labels and exposes the chosen position
 * as a string, int or float taken from parallel arrays. selectedIndex is its only state: NextItem
 * and PrevItem wrap it over displayValues, ApplyFromSetting loads it from a stored setting, and
 * the Get and ApplyTo methods read it back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CustomGameSetting : CustomGameMenuItem
{
	[Serializable]
	public enum ValueType
	{
		String,
		Integer,
		Float
	}

	[Header("Values")]
	public ValueType 		valueType;
	public string			valueKey;
	public string[]			displayValues;
	public string[]			stringValues;
	public int[]			intValues;
	public float[]			floatValues;

	[Header("User Interface")]
	public LocalizedText	textDisplay;
	public Image[]			colorableImages;
	[Header("Colors")]
	public Color			colorDefault;
	public Color			colorSelected;

	/// <summary>
	/// One index serves displayValues and every value array, so entry i in each array must describe
	/// the same choice.
	/// </summary>
	private int selectedIndex = 0;

	private void Start()
	{
		Select();
	}

	public void Highlight()
	{
		foreach (Image image in colorableImages)
		{
			Color color = colorSelected;
			color.a = image.color.a;
			image.color = color;
		}
	}

	public void Unhighlight()
	{
		foreach (Image image in colorableImages)
		{
			if(image == null)
			{
				continue;
			}
			Color color = colorDefault;
			color.a = image.color.a;
			image.color = color;
		}
	}

	public override void NextItem()
	{
		selectedIndex++;

		if(selectedIndex >= displayValues.Length)
		{
			selectedIndex = 0;
		}

		textDisplay.text = displayValues[selectedIndex];
	}

	public override void PrevItem()
	{
		selectedIndex--;

		if(selectedIndex < 0)
		{
			selectedIndex = displayValues.Length-1;
		}

		textDisplay.text = displayValues[selectedIndex];
	}

	public override void Select()
	{
		// Only redraws the label; an out-of-range index leaves the text unchanged.
		if(selectedIndex >= 0 && selectedIndex < displayValues.Length)
		{
			textDisplay.text = displayValues[selectedIndex];
		}
	}

	public string GetStringValue()
	{
		// IsIndexValid checks only the length of the requested array; valueType itself is not
		// consulted. An index beyond stringValues returns null.
		if(IsIndexValid(ValueType.String))
		{
			return stringValues[selectedIndex];
		}

		return null;
	}

	public int GetIntValue()
	{
		if(IsIndexValid(ValueType.Integer))
		{
			return intValues[selectedIndex];
		}

		// -1 is returned when the index is outside intValues, so a real -1 entry cannot be told
		// apart from it.
		return -1;
	}

	public float GetFloatValue()
	{
		if(IsIndexValid(ValueType.Float))
		{
			return floatValues[selectedIndex];
		}

		return -1;
	}

	private bool IsIndexValid(ValueType type)
	{
		if(type == ValueType.String)
		{
			return selectedIndex >= 0 && selectedIndex < stringValues.Length;
		}
		else if(type == ValueType.Integer)
		{
			return selectedIndex >= 0 && selectedIndex < intValues.Length;
		}
		else if(type == ValueType.Float)
		{
			return selectedIndex >= 0 && selectedIndex < floatValues.Length;
		}
		return false;
	}

	/// <summary>
	/// settingIndex must lie inside displayValues, or the array access throws.
	/// </summary>
	public void ApplyFromSetting(int settingIndex)
	{
		selectedIndex = settingIndex;
		textDisplay.text = displayValues[selectedIndex];
	}

	/// <summary>
	/// Behaves the same as the overload above; the ref value is read but never written back.
	/// </summary>
	public void ApplyFromSetting(ref int settingIndex)
	{
		selectedIndex = settingIndex;
		textDisplay.text = displayValues[selectedIndex];
	}

	public void ApplyToSetting(ref string settingValue)
	{
		settingValue = GetStringValue();
	}

	/// <summary>
	/// An invalid index writes -1 into the setting.
	/// </summary>
	public void ApplyToSettingF(ref float settingValue)
	{
		settingValue = GetFloatValue();
	}

	public void ApplyToSettingI(ref int settingValue)
	{
		settingValue = GetIntValue();
	}
}
