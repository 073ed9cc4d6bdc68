/*
 * Lets a player choose a gamepad control layout and shows the matching preview. Start restores the
 * choice in one of two ways. During a running game session it reads the player's layout from
 * GameSession and only swaps previews. Otherwise it takes the saved PlayerPrefs index and runs the
 * full change handler. That handler activates one preview, may save the index as the default, and
 * pushes the layout name into the session when the player number is positive. Enabling the object
 * selects the focus button after the frame ends.
 */
using System.Collections;
using UnityEngine;
using Rewired;

public class ControlSettingsGamepad : MonoBehaviour
{
	/// <summary>
	/// Always Rewired player 1, whatever optionsPopup.playerNumber holds.
	/// </summary>
	public Rewired.Player rewiredPlayer { get { return ReInput.players.GetPlayer(1); } }
	public Rewired.ControllerMap controllerMap
	{
		get
		{
			Rewired.ControllerMap controllerMap = null;

			// Looks up the joystick map for the controller this player used most recently, under
			// the Default category and the session's layout for player 1.
			int controllerId = rewiredPlayer.controllers.GetLastActiveController().id;
			string controlLayout = GameSession.Instance.GetControlLayout(1);
			var controlMode = Settings.GetGamepadControlIndex(controlLayout);
			controllerMap = rewiredPlayer.controllers.maps.GetMap(Rewired.ControllerType.Joystick, controllerId, "Default", controlLayout);

			return controllerMap;
		}
	}

	public OptionsPopup optionsPopup;
	public OptionsTrigger optionControlMode;
	public ControlSettings controlSettings;
	public GameObject[] controlPreviews;
	public GameObject focusOnSelect;

	private int indexControlMode;

	void Start()
	{
		this.indexControlMode = PlayerPrefs.GetInt("Settings.indexControlMode", 0);
		optionControlMode.onChangeValue += OnChangeValue;
		if (GameSession.Started)
		{
			var gamepadSetting = GameSession.Instance.GetControlLayout(this.optionsPopup.playerNumber);
			var index = Settings.GetGamepadControlIndex(gamepadSetting);
			optionControlMode.SetIndex(index);
			HideAll();
			controlPreviews[index].SetActive(true);
		}
		else
		{
			optionControlMode.SetIndex(this.indexControlMode);
			OnChangeValue(this.indexControlMode, this.indexControlMode);
		}
	}

	void OnChangeValue(int index, int value)
	{
		HideAll();
		// Uses index rather than value, so index must be within controlPreviews or this throws.
		controlPreviews[index].SetActive(true);
		this.indexControlMode = index;

		// Save all players as default
		if(controlSettings.saveGamepadSettingsAsDefault)
		{
			PlayerPrefs.SetInt("Settings.indexControlMode", this.indexControlMode);
		}

		if (GameSession.Instance != null && GameSession.Instance.gameType != GameType.Arcade)
		{
			PlayerPrefs.SetInt("Settings.indexControlMode", this.indexControlMode);
		}

		if(this.optionsPopup.playerNumber > 0)
		{
			//change the player gamepad
			GameSession.Instance.SetControlLayout(this.optionsPopup.playerNumber, Settings.GetGamepadControlName(value));
		}

		if(GlobalTutorialHandler.Instance != null)
		{
			GlobalTutorialHandler.Instance.UpdateControlDisplay();
		}
	}

	void HideAll()
	{
		foreach (var controlPreview in controlPreviews)
		{
			controlPreview.SetActive(false);
		}
	}

	void OnEnable()
	{
		StartCoroutine(OnSelectButton());
	}

	IEnumerator OnSelectButton()
	{
		yield return new WaitForEndOfFrame();
		// Select default UI button
		Utility.SelectButton(this.focusOnSelect);
	}
}
