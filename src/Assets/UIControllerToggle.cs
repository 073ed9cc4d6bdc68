/*
 * Stores a per-player choice between controller and keyboard in PlayerPrefs and greys out the
 * button of the active mode. Start applies a saved choice and treats unknown strings as
 * controller; with no saved key it changes nothing.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIControllerToggle : MonoBehaviour
{
	public enum ControlMode {Controller, Keyboard}

	[SerializeField] string playerNum;
	[SerializeField] Button controller;
	[SerializeField] Button keyboard;
	public ControlMode controlMode;

	// Use this for initialization
	void Start ()
	{
		if(PlayerPrefs.HasKey("Player_" + playerNum + "_ControlMode"))
		{
			switch(PlayerPrefs.GetString("Player_" + playerNum + "_ControlMode"))
			{
				case "controller":
				SetToControllerMode();
				break;

				case "keyboard":
				SetToKeyboardMode();
				break;

				default:
				SetToControllerMode();
				break;
			}
		}
	}

	public void SetToControllerMode()
	{
		// The active mode's button is made non-interactable, so only the other mode can be picked.
		controller.interactable = false;
		keyboard.interactable = true;

		controlMode = ControlMode.Controller;
		// Stored as lowercase text that Start's switch matches exactly.
		PlayerPrefs.SetString("Player_" + playerNum + "_ControlMode","controller");
		Debug.Log(PlayerPrefs.GetString("Player_" + playerNum + "_ControlMode"));
	}

	public void SetToKeyboardMode()
	{
		controller.interactable = true;
		keyboard.interactable = false;

		controlMode = ControlMode.Keyboard;
		Debug.Log("SET AS KEYBOARD");
		PlayerPrefs.SetString("Player_" + playerNum + "_ControlMode","keyboard");
		Debug.Log(PlayerPrefs.GetString("Player_" + playerNum + "_ControlMode"));
	}
}
