/*
 * Moves one lobby slot through the join, settings and ready states by switching between its join,
 * settings, advanced and ready panels. Initialize binds a player data record and its Rewired
 * player, wires input, and then starts both settings panels; the basic panel calls back into
 * Refresh, which copies its indices into playerData. Cancel steps back one state per press: it
 * closes the advanced panel, then clears ready, then leaves the slot. Leaving hands the record
 * back to root and nulls playerData, so isOccupied becomes false.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomGamePlayerSlot : MonoBehaviour 
{
	[Header("Panels")]
	public GameObject 						panelJoin;
	public CustomGamePlayerSettingPanel 	panelSettings;
	public CustomGamePlayerSettingAdvancedPanel panelSettingsAdv;
	public GameObject 						panelReady;
	[Header("Other Options")]
	public GameObject[]						readyButtonHuman;
	public GameObject[]						readyButtonComputer;
	[Header("Other")]
	public Image[]								colorableImages;
	public SceneCustomGamePlayerConfig	root;
	public RectTransform					pointer;
	public MultiplayerPlayerSlot			mechPreview;

	[HideInInspector]
	public CustomGamePlayerData				playerData;
	[HideInInspector]
	public PlayerInputUI					playerInput;

	public bool isOccupied { get { return playerData != null; } }

	/// <summary>
	/// A computer slot is set to control 1 before the panels initialize, so the first Refresh marks
	/// it as non-human. InitializeInput runs before the panels and also sets the starting team
	/// through InitializeTeam.
	/// </summary>
	public void Initialize(CustomGamePlayerData playerData, Rewired.Player rewiredPlayer, bool human)
	{
		this.playerData = playerData;
		this.playerData.isJoined = true;
		this.playerData.SetRewiredPlayer(rewiredPlayer);
		
		if(!human)
		{
			panelSettings.controlIndex = 1;
		}

		InitializeInput();

		panelJoin.SetActive(false);
		panelReady.SetActive(false);
		panelSettings.Initialize();
		panelSettingsAdv.Initialize();

		RefreshMechPreview();
	}
	
	private void InitializeInput()
	{
		// Without a Rewired player, no PlayerInputUI is added and no handlers are bound.
		if(playerData.rewiredPlayer == null)
		{
			return;
		}

		// Each call adds a new PlayerInputUI component to this object.
		playerInput = gameObject.AddComponent<PlayerInputUI>();
		playerInput.Initialize(playerData.rewiredPlayer);
		playerInput.onMoreInfo += AdvancedSettings;
		playerInput.onCancel += Cancel;
		playerInput.onStart += Ready;

		panelSettings.InitializeInput(playerInput);
		panelSettings.InitializeTeam();
		panelSettingsAdv.InitializeInput(playerInput);
	}

	/// <summary>
	/// Reached only from input, and only acts when the last controller was neither keyboard nor
	/// mouse; ToggleAdvancedSettings shows exactly one of the two settings panels.
	/// </summary>
	private void AdvancedSettings()
	{
		if(Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Keyboard)
		{
			return;
		}

		if(Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Mouse)
		{
			return;
		}
		ToggleAdvancedSettings();
	}

	public void ToggleAdvancedSettings()
	{
		if(panelSettingsAdv.gameObject.activeSelf)
		{
			panelSettingsAdv.gameObject.SetActive(false);
			panelSettings.gameObject.SetActive(true);
		}
		else
		{
			panelSettingsAdv.gameObject.SetActive(true);
			panelSettings.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only a human switches panels and is marked ready; a computer slot only asks root to check
	/// whether the game can start.
	/// </summary>
	public void Ready()
	{
		if(playerData.isHuman)
		{
			panelJoin.SetActive(false);
			panelReady.SetActive(true);
			panelSettings.gameObject.SetActive(false);

			playerData.isReady = true;
		}

		root.CheckStartGame();
	}

	public void Cancel()
	{
		if(panelSettingsAdv.gameObject.activeSelf)
		{
			ToggleAdvancedSettings();
			return;
		}
		
		if(playerData == null)
		{
			return;
		}
		// For a computer, one cancel both clears ready and removes it from the slot.
		if(!playerData.isHuman) //If it's the computer
		{
			CancelReady();
			CancelJoin();
		}
		else
		{
			if(playerData.isReady)
			{
				CancelReady();
			}
			else
			{
				CancelJoin();
			}
		}
	}

	private void CancelReady()
	{
		panelJoin.SetActive(false);
		panelReady.SetActive(false);
		panelSettings.gameObject.SetActive(true);

		playerData.isReady = false;
	}

	/// <summary>
	/// RemovePlayer and Reset run before playerData is nulled, because both need the record. The
	/// input component is disabled, not removed, and the team tint returns to colour 0.
	/// </summary>
	private void CancelJoin()
	{
		root.RemovePlayer(playerData);

		playerData.Reset();
		playerData = null;

		panelSettings.Reset();

		ColorizeTeam(0);

		panelJoin.SetActive(true);
		panelReady.SetActive(false);
		panelSettings.gameObject.SetActive(false);
		mechPreview.gameObject.SetActive(false);

		playerInput.SetEnabled(false);

		SetPointerTarget(null);
	}

	/// <summary>
	/// Overwrites the player data from the panel's indices. mechIndex indexes root.mechProfiles
	/// directly, so the random choices 0 to 2 also pick profile entries.
	/// </summary>
	public void Refresh()
	{
		playerData.isHuman = panelSettings.controlIndex == 0;
		playerData.teamId = panelSettings.teamIndex;
		playerData.computerLevel = panelSettings.difficultyIndex;
		playerData.mechProfile = root.mechProfiles[panelSettings.mechIndex];

		foreach(GameObject readyButton in readyButtonHuman)
		{
			readyButton.SetActive(playerData.isHuman);
		}

		foreach(GameObject readyButton in readyButtonComputer)
		{
			readyButton.SetActive(!playerData.isHuman);
		}
	}

	public void RefreshMechPreview()
	{
		mechPreview.gameObject.SetActive(true);
		mechPreview.CreatePreview(playerData.mechProfile);
	}

	public void SetControl()
	{}

	public void SetPointerTarget(RectTransform target)
	{
		// Under mouse or keyboard control the pointer is always hidden, whatever target is passed.
		if(Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Mouse)
		{
			target = null;
		}
		if(Rewired.ReInput.controllers.GetLastActiveControllerType() == Rewired.ControllerType.Keyboard)
		{
			target = null;
		}
		if(target == null)
		{
			pointer.gameObject.SetActive(false);
			Debug.Log("SetPointerTarget with no target");
		}
		else
		{
			pointer.gameObject.SetActive(true);
			pointer.anchoredPosition = target.anchoredPosition;
			Debug.Log("SetPointerTarget to " + target.gameObject.name + " , " + target.anchoredPosition);
		}

		
	}

	/// <summary>
	/// Each image keeps its own alpha. The advanced panel receives the full team colour, once for
	/// every image.
	/// </summary>
	public void ColorizeTeam (int teamIndex)
	{
		foreach (Image image in colorableImages)
		{
			Color color = root.teamColors [teamIndex];
			color.a = image.color.a;
			image.color = color;

			panelSettingsAdv.ApplyTeamColor( root.teamColors [teamIndex] );
		}
	}
}
