/*
 * Drives keyboard and mouse rebinding for Rewired's system player. Start builds two InputMappers
 * that share the same handlers, refreshes every option, and disables the options while a game
 * session is running. PollForInput starts listening and shows a prompt. The first mapped input
 * clears conflicts, stops both mappers, saves through the user data store and refreshes the UI.
 * When a mapper stops, by timeout or otherwise, the prompt is hidden.
 */
using System.Collections;
using UnityEngine;
using Rewired;

public class ControlSettingsKeyboard : MonoBehaviour
{
	public PopupPollForInput popupPollForInput;
	public GameObject buttonResetToDefault;
	public OptionsTriggerKeyboard[] options;
	public GameObject focusOnSelect;
	[HideInInspector]public InputMapper keyboardMapper;
	[HideInInspector]public InputMapper mouseMapper;
	public float inputPollTimeout = 5f;

	public Rewired.Player rewiredPlayer { get { return ReInput.players.GetSystemPlayer(); } }
	public Rewired.Controller keyboard { get { return rewiredPlayer.controllers.GetController(ControllerType.Keyboard, 0); } }
	public Rewired.ControllerMap keyboardMap { get { return rewiredPlayer.controllers.maps.GetMap(ControllerType.Keyboard, 0, "Default", "Default"); } }
	public Rewired.Controller mouse { get { return rewiredPlayer.controllers.GetController(ControllerType.Mouse, 0); } }
	public Rewired.ControllerMap mouseMap { get { return rewiredPlayer.controllers.maps.GetMap(ControllerType.Mouse, 0, "Default", "Default"); } }

	void Start()
	{
		InitKeyboardMapper();
		InitMouseMapper();
		UpdateAllUI();

		// Disable control remapping while in a game
		foreach(var option in options)
		{
			option.SetEnabled(!GameSession.Started);
		}
	}

	private void InitKeyboardMapper()
	{
		keyboardMapper = new Rewired.InputMapper();
		keyboardMapper.options.timeout = inputPollTimeout;
		// Mouse movement axes are ignored so that moving the mouse while waiting is not captured
		// as a binding.
		keyboardMapper.options.ignoreMouseXAxis = true;
		keyboardMapper.options.ignoreMouseYAxis = true;
		// Setup the events
		keyboardMapper.InputMappedEvent += OnInputMapped;
		keyboardMapper.StoppedEvent += OnInputStopped;
	}

	private void InitMouseMapper()
	{
		mouseMapper = new Rewired.InputMapper();
		mouseMapper.options.timeout = inputPollTimeout;
		mouseMapper.options.ignoreMouseXAxis = true;
		mouseMapper.options.ignoreMouseYAxis = true;
		// Setup the events
		mouseMapper.InputMappedEvent += OnInputMapped;
		mouseMapper.StoppedEvent += OnInputStopped;
	}

	public void PollForInput(OptionsTriggerKeyboard trigger, InputMapper.Context keyboardContext, InputMapper.Context mouseContext)
	{
		// Axis actions listen only on the keyboard. Other actions listen on keyboard and mouse at
		// once, and whichever maps first wins.
		if(ReInput.mapping.GetAction(keyboardContext.actionId).type == InputActionType.Axis)
		{
			keyboardMapper.Start(keyboardContext);
		}
		else
		{
			keyboardMapper.Start(keyboardContext);
			mouseMapper.Start(mouseContext);
		}
		popupPollForInput.Show(trigger.textLabel.text);
	}

	public void ResetToDefault()
	{
		// Reloads the keyboard and mouse maps from Rewired's stored defaults, replacing edits,
		// then saves so the reset persists.
		rewiredPlayer.controllers.maps.LoadMap(ControllerType.Keyboard, 0, "Default", "Default");
		rewiredPlayer.controllers.maps.LoadMap(ControllerType.Mouse, 0, "Default", "Default");
		ReInput.userDataStore.Save();
		UpdateAllUI();
	}

	// Called when input has been mapped
	private void OnInputMapped(InputMapper.InputMappedEventData eventData)
	{
		// A new keyboard binding removes the action from the mouse map, and a new mouse binding
		// removes it from the keyboard map, so each action ends up on one device.
		if(eventData.actionElementMap.controllerMap.controllerType == ControllerType.Keyboard)
		{
			mouseMap.DeleteElementMapsWithAction(eventData.actionElementMap.actionId);

			ClearElementMap(keyboardMap, eventData.actionElementMap);
		}
		else if(eventData.actionElementMap.controllerMap.controllerType == ControllerType.Mouse)
		{
			keyboardMap.DeleteElementMapsWithAction(eventData.actionElementMap.actionId);

			ClearElementMap(mouseMap, eventData.actionElementMap);
		}

		// Both mappers are stopped because both may have been started for a single poll.
		keyboardMapper.Stop();
		mouseMapper.Stop();

		ReInput.userDataStore.Save();
		UpdateAllUI();
	}

	/// <summary>
	/// Removes other uses of the same key or button: an entry on that element is deleted if its
	/// action differs, or if its action matches but its axis contribution differs. For example,
	/// binding Jump to Space deletes an existing Space entry for Fire but keeps Space on Jump.
	/// </summary>
	void ClearElementMap(Rewired.ControllerMap controllerMap, Rewired.ActionElementMap actionElementMap)
	{
		Rewired.ActionElementMap[] elementMaps = controllerMap.GetElementMaps();
		for(int i = 0; i < elementMaps.Length; i++)
		{
			if(elementMaps[i].elementIdentifierId == actionElementMap.elementIdentifierId)
			{
				if(elementMaps[i].actionId != actionElementMap.actionId){
					controllerMap.DeleteElementMap(elementMaps[i].id);
				}
				else
				{
					if(elementMaps[i].axisContribution != actionElementMap.axisContribution)
					{
						controllerMap.DeleteElementMap(elementMaps[i].id);
					}
				}
			}
		}
	}

	// Called when the input mapping stops
	private void OnInputStopped(InputMapper.StoppedEventData eventData)
	{
		popupPollForInput.Hide();
	}

	private void UpdateAllUI()
	{
		foreach(var option in options)
		{
			option.UpdateUI();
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
