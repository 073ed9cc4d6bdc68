/*
 * Runs the pause menu for one player. SetPlayerNumber binds input to that player's controller, and
 * Show pauses the music and disables other players' controllers. ResumeGame and RematchGame undo
 * that through Hide, which raises onHide. While a controller is disconnected, Show displays a
 * reconnect prompt instead, and the disconnect and reconnect events keep
 * requiresControllerReconnect up to date. The options popup is spawned once and reused. Start and
 * cancel are unbound while it is open, so they don't resume the game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired.Integration.UnityUI;
using System;
using Rewired;

public class UIPausePopup : MonoBehaviour 
{
	public GameObject panelMenu;
	public GameObject panelQuitConfirm;
	public LocalizedText quitConfirmText;
	
	[Header("Control Indicator")]
	public GameObject controlIndicator;
	public Text textControlIndicator;
	
	[Header("Quit Message")]
	public string messageQuitToTitle;
	public string messageQuitToArcade;
	public string messageQuitToGarage;
	public string messageQuitToLobby;
	
	[Header("Disconnected Controller Failsafe")]
	public int controllerIDToWatch;
	public bool requiresControllerReconnect;
	public GameObject reconnectPopup;
	
	[Header("Prefabs")]
	public GameObject prefabOptions;
	
	[Header("Input")]
	public PlayerInputUI playerInput;
	public EventSystem eventSystem;
	public RewiredStandaloneInputModule inputModule;
	
	public Action<UIPausePopup> onShow;
	public Action<UIPausePopup> onHide;
	
	private GameObject optionPopupObj;
	
	protected int playerNumber;
	/// <summary>
	/// Defaults to rewired player 1 when the session gives this player no rewired player.
	/// </summary>
	protected int controlNumber = 1;
	
	private bool isPopupOpen = false;
	
	public void Start()
	{
		playerInput.Initialize();
	}
	
	private void OnDestroy()
	{
		ReInput.ControllerConnectedEvent -= OnControllerReconnected;
		ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
	}
	
	public void SetPlayerNumber(int playerNumber)
	{
		this.playerNumber = playerNumber;
		
		if(GameSession.Started)
		{
			if(GameSession.Instance.GetRewiredPlayer(playerNumber) != null)
			{
				controlNumber = GameSession.Instance.GetRewiredPlayer(playerNumber).id;
			}
		}
		
		// Player 0 or a missing rewired player gets no indicator and no resume bindings.
		if(playerNumber > 0 && ReInput.players.GetPlayer(playerNumber) != null)
		{
			textControlIndicator.text = playerNumber.ToString();
			playerInput.ChangePlayer(controlNumber);
			controlIndicator.SetActive(true);
			
			Subscribe();
		}
		else
		{
			playerInput.RemoveListeners();
			controlIndicator.SetActive(false);
		}
	}
	
	public void Show()
	{
		//Start Game Pause
		ShowPauseMenu();
		
		// While a reconnect is pending, only the reconnect popup is shown; music, controllers and
		// onShow are left alone.
		if(requiresControllerReconnect)
		{
			requiresControllerReconnect = true;
			reconnectPopup.SetActive(true);
		}
		else
		{
			GameMain.Instance.bgmSource.Pause();
			
			foreach(Player player in ReInput.players.GetPlayers(true))
			{
				// Only the pausing player's controllers stay enabled. GetPlayers(true) includes
				// the system player.
				if(player.id != controlNumber)
				{
					foreach(Controller con in player.controllers.Controllers)
					{
						con.enabled = false;
					}
				}
			}
			
			// Removing before adding keeps each handler registered once, however often Show runs.
			ReInput.ControllerConnectedEvent -= OnControllerReconnected;
			ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
			ReInput.ControllerConnectedEvent += OnControllerReconnected;
			ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
			
			if(onShow != null)
			{
				onShow(this);
			}
		}
	}
	
	#region PauseMenu Functions
	
	public void ShowPauseMenu()
	{
		panelQuitConfirm.SetActive(false);
		panelMenu.SetActive(true);
		
		isPopupOpen = true;
	}
	
	public void ShowQuitConfirm()
	{
		panelQuitConfirm.SetActive(true);
		panelMenu.SetActive(false);
		quitConfirmText.text = BuildQuitConfirmText();
	}
	
	public void ShowOptions()
	{
		// Start and cancel are unbound while options are open and rebound in HideOptions.
		Unsubscribe();
		panelQuitConfirm.SetActive(false);
		panelMenu.SetActive(false);
		
		SpawnOptionsPopup();
	}

	public void ResumeGame()
	{
		// Start and cancel both call this, so the flag makes a second press do nothing until
		// ShowPauseMenu opens the menu again.
		if(!isPopupOpen)
		{
			return;
		}
		
		isPopupOpen = false;
		
		GameMain.Instance.UnpauseGame();
		GameMain.Instance.bgmSource.UnPause();
		
		Hide();
	}
	
	public void RematchGame()
	{
		GameMain.Interface.OnPauseRestart();
		GameMain.Instance.RematchGame();
		GameMain.Instance.bgmSource.UnPause();
		
		Hide();
	}
	
	public void QuitGame()
	{
		GameMain.Instance.QuitGame();
		
		GameMain.Instance.bgmSource.UnPause();
	}
	
	private void Hide()
	{
		// Re-enables every controller of every player, including the system player.
		foreach(Player player in ReInput.players.GetPlayers(true))
		{
			foreach(Controller con in player.controllers.Controllers)
			{
				con.enabled = true;
			}
		}
		
		if(onHide != null)
		{
			onHide(this);
		}
	}
	
	private void SpawnOptionsPopup()
	{
		// The options popup is instantiated once; later calls show the existing one again.
		if(optionPopupObj == null)
		{
			GameObject spawnOptions = (GameObject)Instantiate(prefabOptions);
			spawnOptions.SetActive(true);
			spawnOptions.transform.SetParent( null ); // spawn at root level
			
			OptionsPopup options = spawnOptions.GetComponent<OptionsPopup>();
			options.onHide += HideOptions;
			options.Show(playerNumber);
			
			ControlSettings settings = options.panelControls.GetComponent<ControlSettings>();
			// Changes made from the pause screen are not saved as default gamepad settings.
			settings.saveGamepadSettingsAsDefault = false;
			
			optionPopupObj = spawnOptions;
		}
		else
		{
			optionPopupObj.GetComponent<OptionsPopup>().Show(playerNumber);
		}
		
	}
	
	private void HideOptions(OptionsPopup popup)
	{
		Subscribe();
		ShowPauseMenu();
		optionPopupObj.SetActive(false);
	}
	
	private void Subscribe()
	{
		// Unsubscribing first keeps ResumeGame bound once per event, however often this is called.
		Unsubscribe();
		
		playerInput.onStart += ResumeGame;
		playerInput.onCancel += ResumeGame;
	}
	
	private void Unsubscribe()
	{
		playerInput.onStart -= ResumeGame;
		playerInput.onCancel -= ResumeGame;
	}
	
	#endregion
	
	private string BuildQuitConfirmText()
	{
		// Picks the quit message by game type, falling back to the title message.
		if(GameSession.Instance.gameType == GameType.Arcade)
		{
			return messageQuitToArcade;
		}
		else if(GameSession.Instance.gameType == GameType.TestRun)
		{
			return messageQuitToGarage;
		}
		else if(GameSession.Instance.gameType == GameType.OnlineMatch)
		{
			return messageQuitToLobby;
		}
		else
		{
			return messageQuitToTitle;
		}
	}
	
	void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
	{
		// Only the first disconnected controller is watched until it comes back.
		if(requiresControllerReconnect)
		{
			return;
		}
		
		requiresControllerReconnect = true;
		controllerIDToWatch = args.controllerId;
		reconnectPopup.SetActive(true);
	}
	
	void OnControllerReconnected(ControllerStatusChangedEventArgs args)
	{
		// Only the watched controller clears the flag; other reconnects are ignored.
		if(controllerIDToWatch == args.controllerId)
		{
			requiresControllerReconnect = false;
			reconnectPopup.SetActive(false);
		}
	}
}
