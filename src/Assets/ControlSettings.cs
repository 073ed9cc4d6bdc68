/*
 * Shows either the gamepad or the keyboard controls panel and saves mouse sensitivity to
 * PlayerPrefs on every change. Start picks the gamepad panel when Rewired reports at least one
 * joystick, and the keyboard panel otherwise.
 */
using UnityEngine;
using Rewired;

public class ControlSettings : MonoBehaviour
{
	private const int GamepadIndex = 1;
	private const int KeyboardIndex = 0;

	public OptionsTrigger optionControls;
	public GameObject panelGamepad;
	public GameObject panelKeyboard;

	public OptionsTrigger optionGamepadType;

	public GameObject optionSetDefaultKeyboard;

	public SliderInputFieldCombo optionMouseSensitivity;

	public bool saveGamepadSettingsAsDefault = true;

	void Start()
	{
		optionControls.onChangeValue += OnChangeValue;
		if(ReInput.controllers.joystickCount == 0)
		{
			optionControls.SetIndex(0);
			OnChangeValue(0, 0);
		}
		else
		{
			optionControls.SetIndex(1);
			OnChangeValue(1, 1);
		}

		optionMouseSensitivity.onChangeValue += OnChangeMouseSensitivity;
		optionMouseSensitivity.SetValue(Settings.MouseSensitivity);
	}

	/// <summary>
	/// Only value is read: 1 shows the gamepad panel, 0 shows the keyboard panel, and any other
	/// value hides both.
	/// </summary>
	void OnChangeValue(int index, int value)
	{
		panelGamepad.SetActive(value == GamepadIndex);
		panelKeyboard.SetActive(value == KeyboardIndex);
	}

	void OnChangeMouseSensitivity(float val)
	{
		PlayerPrefs.SetFloat("Settings.mouseSensitivity", val);
	}
}
