/*
 * Controls the custom game scene, switching between the game config and player config panels. On
 * StartGame it copies every joined player and the chosen game options into the GameSession created
 * in Awake, then loads the next scene. The same options are also mirrored into a new
 * CustomGameSession. Input starts on rewired player 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

public class SceneCustomGame : MonoBehaviour
{
	public EventSystem eventSystem;
	
	public SceneCustomGameConfig panelGameConfig;
	public SceneCustomGamePlayerConfig panelPlayerConfig;
	
	public GameObject controlsGameConfig;
	public GameObject controlsPlayerconfig;
	public PlayerInputUI playerInput;
	public ControlDisplay[] controlDisplays;
	

	void Awake()
	{
		// Created in Awake so the session exists before any Start in the scene reads it.
		GameSession.New();
	}

	void Start()
	{
		MenuBGM.Unpause();
		OpenGameConfig();
		playerInput.Initialize(ReInput.players.GetPlayer(1));
	}
	
	private void UpdateControlDisplays()
	{
		for(int count = 0; count < controlDisplays.Length; count++)
		{
			controlDisplays[count].Enable();
		}
	}
	
	public void OpenGameConfig()
	{
		controlsGameConfig.SetActive(true);
		controlsPlayerconfig.SetActive(false);
		
		panelGameConfig.gameObject.SetActive(true);
		panelPlayerConfig.gameObject.SetActive(false);
		
		// Both panel switches re-enable every control display after the swap.
		UpdateControlDisplays();
	}
	
	public void OpenPlayerConfig()
	{
		controlsGameConfig.SetActive(false);
		controlsPlayerconfig.SetActive(true);
		
		panelGameConfig.gameObject.SetActive(false);
		panelPlayerConfig.gameObject.SetActive(true);
		
		UpdateControlDisplays();
	}
	
	/// <summary>
	/// The four panelPlayerConfig passes finalize each player's team, mech, advanced settings and
	/// controls. They must finish before the player data is copied into GameSession.
	/// </summary>
	public void StartGame()
	{
		//Set Teams
		panelPlayerConfig.SetAutoTeams();
		
		//Set Mechs
		panelPlayerConfig.SetRandomMechs();
		
		//Set advanced settings
		panelPlayerConfig.SetAdvancedSettings();

		//Set Controls
		panelPlayerConfig.SetControls();
		
		//Send Profile to GameSession
		foreach(CustomGamePlayerData data in panelPlayerConfig.playerData)
		{
			if(data.isJoined)
			{
				// Computer players get no rewired player. Humans get ComputerLevel.None, and a
				// keyboard layout maps to the system player.
				if(!data.isHuman)
				{
					GameSession.Instance.SetRewiredPlayer(data.playerId, null);
					GameSession.Instance.SetComputerLevel(data.playerId, data.computerLevel);
				}
				else
				{
					GameSession.Instance.SetControlLayout(data.playerId, data.controlLayout);
					GameSession.Instance.SetComputerLevel(data.playerId, ComputerLevel.None);
					
					if(data.controlLayout == "Keyboard")
					{
						GameSession.Instance.SetRewiredPlayer(data.playerId, ReInput.players.GetSystemPlayer());
					}
					else
					{
						GameSession.Instance.SetRewiredPlayer(data.playerId, data.rewiredPlayer);
					}
				}
				GameSession.Instance.SetMechProfile(data.playerId, data.mechProfile);
				GameSession.Instance.SetTeamNumber(data.playerId, data.teamId);
			}
		}
		
		//Send Other Settings To GameSession
		if(panelGameConfig.currentMap.sceneName == "RANDOM")
		{
			// The RANDOM placeholder is swapped for a real map first, so GameSession and
			// CustomGameSession both receive the same concrete map.
			panelGameConfig.currentMap = Data.Instance.Maps.GetRandom();
		}
		
		GameSession.Instance.splitScreenType = panelGameConfig.currentSplitScreenType;
		GameSession.Instance.currentWinRequirements = panelGameConfig.currentWinRequirements;
		GameSession.Instance.mapData = panelGameConfig.currentMap;
		GameSession.Instance.humanPlayers = panelPlayerConfig.GetHumanPlayersCount();
		GameSession.Instance.computerPlayers = panelPlayerConfig.GetComputerPlayersCount();
		GameSession.Instance.mpType = MultiplayerType.MultiplayerSplitScreen;
		GameSession.Instance.gameMode = panelGameConfig.currentGameMode;
		// A chosen bgm is used as is; otherwise a clip is picked at random from bgms.
		GameSession.Instance.bgm = panelGameConfig.currentBgm != null ? panelGameConfig.currentBgm : panelGameConfig.bgms[Random.Range(1, panelGameConfig.bgms.Length - 1)].GetAudioClip();
		
		// With no human players, the match becomes a spectator game.
		if(GameSession.Instance.humanPlayers == 0)
		{
			GameSession.Instance.gameType = GameType.Spectator;
		}
		else
		{
			GameSession.Instance.gameType = GameType.CustomGame;
		}
		
		GameSession.Instance.timeLimit = panelGameConfig.currentTimeLimit;
		GameSession.Instance.SetSessionStarted();
		
		TrackCustomGameSession();
		
		// Duel goes through the pre-game scene; every other mode loads the map scene directly.
		if(GameSession.Instance.gameMode == GameMode.Duel)
		{
			Preloader.Instance.LoadScene("ScenePreGame");
		}
		else
		{
			Preloader.Instance.LoadScene(GameSession.Instance.mapScene);
		}
		MenuBGM.Pause();
		
		// Player input objects are destroyed last, after the scene load has been requested.
		panelPlayerConfig.DestroyInputs();
	}
	
	private void TrackCustomGameSession()
	{
		// Records the chosen options in a new CustomGameSession, separate from GameSession.
		CustomGameSession.New();
		CustomGameSession.Instance.timeLimit = panelGameConfig.currentTimeLimit;
		CustomGameSession.Instance.mapData = panelGameConfig.currentMap;
		CustomGameSession.Instance.mpType = MultiplayerType.MultiplayerSplitScreen;
		CustomGameSession.Instance.currentSplitScreenType = panelGameConfig.currentSplitScreenType;
		CustomGameSession.Instance.gameMode = panelGameConfig.currentGameMode;
		CustomGameSession.Instance.bgm = panelGameConfig.currentBgm != null ? panelGameConfig.currentBgm : panelGameConfig.bgms[Random.Range(1, panelGameConfig.bgms.Length - 1)].GetAudioClip();
		CustomGameSession.Instance.currentWinRequirements = panelGameConfig.currentWinRequirements;
	}
	
	#region Actions
	public void Cancel()
	{
		// Cancelling leaves for the title scene without marking the session started.
		Preloader.Instance.LoadScene("SceneTitle");
	}
	#endregion
}
