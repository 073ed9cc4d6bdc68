/*
 * Runs one player's settings panel in the custom-game lobby, keeping control, team and mech
 * indices and turning them into labels through the name lists on root. Its Refresh first calls
 * playerSlot.Refresh, which copies those indices into the slot's player data, and then redraws the
 * labels. Up and down input move menuIndex over menuItems, skipping entries that are missing or
 * inactive, and skipping the control item for players without master input. Left, right and submit
 * reach the selected item only when the last active controller is neither keyboard nor mouse. The
 * game mode limits team choice: Horde forces team 1, and Duel pins slots 1 and 2 to teams 1 and 2.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System;

public class CustomGamePlayerSettingPanel : MonoBehaviour
{
	[Header("Control Option")]
	public LocalizedText		controlText;
	public GameObject			prevControlButton;
	public GameObject			nextControlButton;
	public int					playerSlotNumber;
	[Header("Other Options")]
	public LocalizedText		teamText;
	public LocalizedText		mechText;
	[Header("Random Mechs")]
	public string[]				stringRandomMech;
	[Header("Other")]
	public SceneCustomGamePlayerConfig			root;
	public CustomGamePlayerSlot					playerSlot;
	public CustomGameMenuItem[]					menuItems;
	public CustomGameData 						customGameData;

	private CustomGameMenuItem	activeMenuItem;

	[HideInInspector]
	public int controlIndex = 0;
	[HideInInspector]
	public int teamIndex = 0;
	[HideInInspector]
	public int mechIndex = 0;
	[HideInInspector]
	public int menuIndex = 1;

	/// <summary>
	/// Control 0 means human (see the slot's Refresh), so computer difficulties start at
	/// controlIndex 1; for example controlIndex 3 gives difficulty 2, and a human gets -1.
	/// </summary>
	public int difficultyIndex { get { return controlIndex - 1; } }
	/// <summary>
	/// Indices 0 to 2 are the random-mech choices labelled from stringRandomMech; named mech
	/// profiles start at index 3.
	/// </summary>
	public bool isRandomMech { get { return (mechIndex >= 0 && mechIndex <= 2); } }

	/// <summary>
	/// Refresh runs first so that playerData.isHuman is derived from controlIndex before it is
	/// tested here; the final Refresh redraws after NextSetting has moved the cursor.
	/// </summary>
	public void Initialize()
	{
		gameObject.SetActive(true);

		Refresh();

		if(!IsMasterControl() && playerSlot.playerData.isHuman)
		{
			prevControlButton.SetActive(false);
			nextControlButton.SetActive(false);

			NextSetting();
		}
		else
		{
			prevControlButton.SetActive(true);
			nextControlButton.SetActive(true);
		}

		Refresh();
	}
	
	public void InitializeInput(PlayerInputUI playerInput)
	{
		playerInput.onSubmit += SelectMenuItem;
		playerInput.onMoveUp += PrevSetting;
		playerInput.onMoveDown += NextSetting;
		playerInput.onMoveLeft += PrevMenuItem;
		playerInput.onMoveRight += NextMenuItem;
	}

	public void InitializeTeam()
	{
		// Elimination resets the team to 0, while any mode not named here keeps the current
		// teamIndex.
		if(customGameData.selectedGameMode == GameMode.Horde)
		{
			teamIndex = 1;
		}

		if(customGameData.selectedGameMode == GameMode.Duel)
		{
			if(playerSlotNumber == 1)
			{
				teamIndex = 1;
			}
			if(playerSlotNumber == 2)
			{
				teamIndex = 2;
			}
		}

		if(customGameData.selectedGameMode == GameMode.Elimination)
		{
			teamIndex = 0;
		}
		

		Refresh();
	}

	public void Refresh()
	{
		playerSlot.Refresh();

		SetSelected();

		// teamIndex is used directly on root.teamNames and root.teamColors, so it must stay within
		// both arrays.
		teamText.text = root.teamNames[teamIndex];

		playerSlot.ColorizeTeam(teamIndex);

		string mechName = root.mechProfiles[mechIndex].name;

		// An empty profile name is replaced with a fixed label, but it is only shown when the
		// index is 3 or higher.
		if (string.IsNullOrEmpty(mechName))
		{
			mechName = "MY MECH";
		}

		// Indices below 3 show the random labels, so stringRandomMech needs at least three
		// entries.
		if(mechIndex < 3)
		{
			mechText.text = stringRandomMech[mechIndex];
		}
		else
		{
			mechText.textComponent.text = mechName.ToUpper();
		}

		controlText.text = root.controlNames[controlIndex];
		
		// A human's control label gets the player id appended, for example the control name
		// followed by " 2"; a computer gets an empty suffix instead.
		if(playerSlot.playerData.isHuman)
		{
			controlText.AddUnlocalizedString(" " + playerSlot.playerData.playerId);
		}
		else
		{
			controlText.AddUnlocalizedString(string.Empty);
		}
	}

	/// <summary>
	/// Restores the defaults without calling Refresh, so the labels and the slot data stay stale
	/// until the next Refresh. Elimination needs no case here because team 0 is already set.
	/// </summary>
	public void Reset()
	{
		menuIndex = 1;
		activeMenuItem = null;

		controlIndex = 0;
		teamIndex = 0;
		mechIndex = 0;

		if(customGameData.selectedGameMode == GameMode.Horde)
		{
			teamIndex = 1;
		}

		if(customGameData.selectedGameMode == GameMode.Duel)
		{
			if(playerSlotNumber == 1)
			{
				teamIndex = 1;
			}
			if(playerSlotNumber == 2)
			{
				teamIndex = 2;
			}
		}
	}

	public void NextControl()
	{
		controlIndex++;

		// Wraps around; with three control names, index 2 steps to 0.
		if(controlIndex >= root.controlNames.Length)
		{
			controlIndex = 0;
		}

		playerSlot.SetControl();

		Refresh();
	}

	public void PrevControl()
	{
		controlIndex--;

		if(controlIndex < 0)
		{
			controlIndex = root.controlNames.Length-1;
		}

		playerSlot.SetControl();

		Refresh();
	}

	public void NextTeam()
	{
		teamIndex++;

		if(teamIndex >= root.teamNames.Length)
		{
			teamIndex = 0;
		}

		// The mode rules run after the wrap, so in Horde every press lands on team 1.
		if(customGameData.selectedGameMode == GameMode.Horde)
		{
			teamIndex = 1;
		}

		if(customGameData.selectedGameMode == GameMode.Duel)
		{
			if(playerSlotNumber == 1)
			{
				teamIndex = 1;
			}
			if(playerSlotNumber == 2)
			{
				teamIndex = 2;
			}
		}



		Refresh();
	}

	public void PrevTeam()
	{
		teamIndex--;

		if(teamIndex < 0)
		{
			teamIndex = root.teamNames.Length-1;
		}

		if(customGameData.selectedGameMode == GameMode.Horde)
		{
			teamIndex = 1;
		}

		if(customGameData.selectedGameMode == GameMode.Duel)
		{
			if(playerSlotNumber == 1)
			{
				teamIndex = 1;
			}
			if(playerSlotNumber == 2)
			{
				teamIndex = 2;
			}
		}



		Refresh();
	}

	public void NextMech()
	{
		mechIndex++;
		
		if(mechIndex >= root.mechProfiles.Count)
		{
			mechIndex = 0;
		}

		// Refresh comes first because the preview reads playerData.mechProfile, which the slot's
		// Refresh sets from mechIndex.
		Refresh();

		playerSlot.RefreshMechPreview();
	}

	public void PrevMech()
	{
		mechIndex--;
		
		if(mechIndex < 0)
		{
			mechIndex = root.mechProfiles.Count-1;
		}

		Refresh();
		playerSlot.RefreshMechPreview();
	}

	/// <summary>
	/// Ignored while the panel is hidden or its human player is ready. Otherwise it calls itself
	/// again until the cursor reaches an existing, active item that this player may use.
	/// </summary>
	private void NextSetting()
	{
		if(!gameObject.activeSelf)
		{
			return;
		}

		if(playerSlot.playerData.isReady && playerSlot.playerData.isHuman)
		{
			return;
		}

		menuIndex++;
		
		if(menuIndex >= menuItems.Length)
		{
			menuIndex = 0;
		}

		SetSelected();

		if(activeMenuItem == null)
		{
			NextSetting();
		}
		else if(!activeMenuItem.gameObject.activeSelf)
		{
			NextSetting();
		}
		else if (menuIndex == 0 && !IsMasterControl()) //Only the master can play with the control setting
		{
			NextSetting();
		}
	}

	private void PrevSetting()
	{

		if(!gameObject.activeSelf)
		{
			return;
		}
		if(playerSlot.playerData.isReady && playerSlot.playerData.isHuman)
		{
			return;
		}

		menuIndex--;
		
		if(menuIndex < 0)
		{
			menuIndex = menuItems.Length-1;
		}

		SetSelected();

		
		
		if(activeMenuItem == null)
		{
			PrevSetting();
		}
		else if(!activeMenuItem.gameObject.activeSelf)
		{
			PrevSetting();
		}
		else if (menuIndex == 0 && !IsMasterControl()) //Only the master can play with the control setting
		{
			PrevSetting();
		}
	}

	/// <summary>
	/// The pointer moves only for a non-null item, but activeMenuItem is still set to null so that
	/// NextSetting and PrevSetting can detect the gap and skip it.
	/// </summary>
	public void SetSelected()
	{
		if(menuItems[menuIndex] != null)
		{
			playerSlot.SetPointerTarget(menuItems[menuIndex].rectTransform);
		}

		activeMenuItem = menuItems[menuIndex];
	}

	/// <summary>
	/// Left, right and submit act only when the last active controller is neither keyboard nor
	/// mouse.
	/// </summary>
	private void NextMenuItem()
	{
		if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
		{
			return;
		}

		if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
		{
			return;
		}

		if(!gameObject.activeSelf)
		{
			return;
		}
		activeMenuItem.NextItem();
	}

	private void PrevMenuItem()
	{
		if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
		{
			return;
		}

		if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
		{
			return;
		}
		
		if(!gameObject.activeSelf)
		{
			return;
		}
		activeMenuItem.PrevItem();
	}

	private void SelectMenuItem()
	{
		if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard)
		{
			return;
		}

		if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Mouse)
		{
			return;
		}
		
		if(!gameObject.activeSelf)
		{
			return;
		}
		activeMenuItem.Select();
	}

	/// <summary>
	/// Control 1 is the first computer setting, which sets difficulty 0 once Refresh copies it into
	/// the player data.
	/// </summary>
	public void ForceComputer()
	{
		controlIndex = 1;
		Refresh();
	}

	public bool IsMasterControl()
	{
		// True when the slot's Rewired player id matches the master input's id, or equals 9999999.
		return (playerSlot.playerData.rewiredPlayer.id == root.masterInput.rewiredPlayer.id) || playerSlot.playerData.rewiredPlayer.id == 9999999;
	}
}
