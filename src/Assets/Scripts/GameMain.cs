using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene singleton. The static accessors all read through Instance, so they throw a
/// NullReferenceException while Instance is null.
/// </summary>
public class GameMain : MonoBehaviour
{
	public static GameMain Instance;

	// serialized
	[SerializeField] private Game.GamePlayers _players;
	[SerializeField] private GameTimer _timer;
	[SerializeField] private GameInterface _interface;
	[SerializeField] private Game.GameMapBounds _mapBounds;
	[SerializeField] private GameSpectator _spectator;
	[SerializeField] private GameAnnouncer _announcer;
	public AudioSource bgmSource;


	// private
	private Game.GameLogic _logic;
	private GameState _state = GameState.Overview;


	// public
	public System.Action onCountdownFinished;

	public static Game.GamePlayers Players{ get{ return Instance._players; } }

	public static GameTimer Timer{ get{ return Instance._timer; } }

	public static GameInterface Interface{ get{ return Instance._interface; } }

	public static Game.GameMapBounds MapBounds{ get{ return Instance._mapBounds; } }

	public static GameSpectator Spectator{ get{ return Instance._spectator; } }

	public static GameAnnouncer Announcer{ get{ return Instance._announcer; } }

	public static Game.GameLogic Logic{ get{ return Instance._logic; } }

	public static GameState State{ get{ return Instance._state; } }

	public enum GameState
	{
		Overview,
		PreGame,
		InGame,
		Paused,
		PostGame
	}


	void Awake()
	{
		if( Instance == null )
		{
			Instance = this;
		}
		else
		{
			// A duplicate destroys its whole GameObject at once, including other components on it.
			DestroyImmediate( this.gameObject );
		}
	}

	void Start()
	{
		_state = GameState.Overview;

		// Without a session track, the clip assigned in the inspector plays.
		if( GameSession.Instance.bgm != null )
			bgmSource.clip = GameSession.Instance.bgm;

		bgmSource.Play();

		_announcer.Initialize();
		_players.Initialize();
		_interface.Initialize();
		_timer.Initialize();

		// Logic is created after announcer, players, interface and timer are initialized.
		InitializeGameLogic();

		// disable any controls during overview
		_players.SetControlsEnabled( false );
		_players.SetCamerasEnabled( false );
		_players.SetComputerEnabled( false );

		// start overview
		_interface.StartOverview();

		// unlock mouse cursor
		CursorControl.Activate( false );

		// apply gravity setting from the map data
		Physics.gravity = GameSession.Instance.mapData.gravity;
	}

	/// <summary>
	/// An unlisted mode leaves _logic null. Logic then returns null and no Initialize runs.
	/// </summary>
	void InitializeGameLogic()
	{
		// add the game logic at runtime
		GameMode gameMode = GameSession.Instance.gameMode;
		if( gameMode == GameMode.Elimination )
		{
			_logic = gameObject.AddComponent<GameLogicElimination>();
		}
		else if( gameMode == GameMode.Tutorial )
		{
			_logic = gameObject.AddComponent<GameLogicTutorial>();
		}
		else if( gameMode == GameMode.Horde )
		{
			_logic = gameObject.AddComponent<GameLogicHorde>();
		}
		else if( gameMode == GameMode.Duel )
		{
			_logic = gameObject.AddComponent<GameLogicBestOf>();
		}
		else if( gameMode == GameMode.Survival )
		{
			_logic = gameObject.AddComponent<GameLogicSurvival>();
		}

		// initialize the game logic if it was successfully added
		if( _logic != null )
		{
			_logic.Initialize();
		}
	}


	// start the refreshing state
	public void RefreshAllPlayers()
	{
		_players.RefreshAllPlayers();
	}


	// enable the player cameras and start the countdown
	public void StartCountdown()
	{
		// Horde and Survival each toggle their own UI before the countdown.
		if( GameSession.Instance.gameMode == GameMode.Horde )
		{
			_players.ToggleHordeUI();
		}
		if( GameSession.Instance.gameMode == GameMode.Survival )
		{
			_players.ToggleSurvivalUI();
		}

		_state = GameState.PreGame;

		// Enable player cameras
		_players.SetCamerasEnabled( true );
		_players.SetCameraPlayerID();

		// start the countdown
		if( GameSession.Instance.gameMode == GameMode.Duel )
		{
			// Duel shows the round number panel for two seconds before the timer countdown starts.
			// Other modes start it at once.
			StartCountdown_Duel();
		}
		else
		{
			StartCountdown_Timer();
		}

		// autolock at launch if setting is enabled
		if( Settings.AutoLockOnStart == true )
		{
			_players.LockOn();
		}

		// activate Spectator Mode if game was launched in spectator mode
		if( GameSession.Instance.gameType == GameType.Spectator || GameSession.Instance.gameType == GameType.Attract )
		{
			_spectator.Initialize();

			// attach players to spectator camera
			foreach( LocalPlayer player in _players.GetAllPlayers() )
			{
				_spectator.spectatorCamera.AddTarget( player.gameObject.transform );
			}

			_spectator.spectatorCamera.Run();
		}


	}

	private void StartCountdown_Duel()
	{
		_interface.ShowRoundNumberPanel();
		_interface.timerPanel.SetActive( true );

		LeanTween.delayedCall( 2, _interface.HideAllPanel );
		LeanTween.delayedCall( 2, _interface.ActiavteCountdown );
		LeanTween.delayedCall( 2, StartCountdown_Timer );
	}

	private void StartCountdown_Timer()
	{
		// The timer is re-initialized here, even though Start already did so.
		_timer.Initialize();
		_timer.StartCountdown();
		_interface.timerPanel.SetActive( true );
	}


	/// <summary>
	/// Final step of the best-of round sequence. It uses RestartCountdown and returns the state to
	/// InGame.
	/// </summary>
	public void RestartRound()
	{
		// state is not pregame anymore, should be a new round dude
		_state = GameState.InGame;

		_players.InitializeComputerPlayers();
		_players.InitializeHordePlayers();

		_players.SetControlsEnabled( true );
		_players.SetComputerEnabled( true );

		_interface.OnRestartRound();
		_interface.OnStartGame();

		Players.LockOn();

		_timer.Initialize();
		_timer.RestartCountdown();

		// tell the spectator camera to reinitialize
		if( SpectatorCamera.Instance != null )
		{
			SpectatorCamera.Instance.Reinitialize();
		}

		// lock mouse cursor
		CursorControl.Activate( false );
	}


	public void RefreshMechs()
	{
		// repaint mech setup
		_players.RefreshAllPlayers();
		_players.LockOn();

		// block controls at refresh
		_players.SetControlsEnabled( false );
		_players.SetComputerEnabled( false );

		// unpanel the End Game Lose panel
		Players.SetLosePanelEnabled( false );
	}


	// start the round!
	public void StartGame()
	{
		_state = GameState.InGame;

		// begin the game
		_players.InitializeComputerPlayers();
		_players.InitializeHordePlayers();

		_players.SetControlsEnabled( true );
		_players.SetComputerEnabled( true );

		_interface.OnStartGame();

		// lock mouse cursor
		CursorControl.Activate( false );

		// Listeners, such as the best-of tracker's RegisterPlayers, run after controls are
		// enabled.
		if( onCountdownFinished != null )
			onCountdownFinished();

		// tutorial
		if( GlobalTutorialHandler.Instance != null )
		{
			GlobalTutorialHandler.Instance.StartGlobalTutorial();
		}
	}


	// reset the game so everything can be done over again
	public void RematchGame()
	{
		// Pausing sets the time scale to 0 before the map reloads.
		PauseGame();

		// reset old results
		GameSession.Instance.ResetWinner();

		// reload the map
		Preloader.Instance.LoadScene( GameSession.Instance.mapScene );
	}


	// pausing
	public void PauseGame()
	{
		_state = GameState.Paused;
		Time.timeScale = 0;
		_players.SetControlsEnabled( false );

		// unlock mouse cursor
		CursorControl.Activate();
	}

	public void UnpauseGame()
	{
		UnpauseGame( true );
	}

	public void UnpauseGame( bool enableControls )
	{
		// Time scale returns to 1, but controls stay off until the 0.25 s delayed call.
		_state = GameState.InGame;
		Time.timeScale = 1;

		// enable controls, but only after timescale has gone back to normal
		if( enableControls == true )
		{
			LeanTween.delayedCall( 0.25f, () => 
			{ 
				_players.SetControlsEnabled( true ); 
			} );
		}

		// lock mouse cursor
		CursorControl.Activate( false );
	}

	/// <summary>
	/// Timed round sequence, in seconds from this call: at 2.5 the round result, at 3 the fade in,
	/// at 4 the mech reset and round number, at 5 the fade out, at 6 the panels hide and the
	/// countdown starts, at 8.5 RestartRound. From now until RestartRound the state is PostGame, so
	/// any FinishGame call in between returns at once.
	/// </summary>
	public void Finish_BestOf_Round()
	{
		// stop timer
		_timer.Stop();

		// stop computers from being able to do anything
		_players.SetComputerEnabled( false );
		_players.SetControlsEnabled( false );

		// do slow motion
		StartCoroutine( PlaySlowMo() );

		// change gamestate
		_state = GameState.PostGame;

		// These delays run during the 1.5-second slow motion started above.
		LeanTween.delayedCall( 2.5f, _interface.Finish_BestOf_Round );

		LeanTween.delayedCall( 3, _interface.bestOfFader.FadeCGIn_Once );

		LeanTween.delayedCall( 4, RefreshMechs );
		LeanTween.delayedCall( 4, _interface.ShowRoundNumberPanel );

		LeanTween.delayedCall( 5, _interface.bestOfFader.FadeCGOut_Once );

		LeanTween.delayedCall( 6, _interface.HideAllPanel );
		LeanTween.delayedCall( 6, _interface.ActiavteCountdown );

		LeanTween.delayedCall( 8.5f, RestartRound );
	}


	// ending
	public void FinishGame()
	{
		// this is the end boys!
		if( _state == GameState.PostGame ) return;

		// game state is postgame now
		_state = GameState.PostGame;

		// stop timer
		_timer.Stop();

		// stop computers from being able to do anything
		_players.SetComputerEnabled( false );
		_players.SetControlsEnabled( false );

		// log analytics
		GameSessionAnalytics.LogSessionAnalytics();
		// True here; QuitGame passes false.
		GameSessionAnalytics.LogMatchAnalytics( true );
		GameSessionAnalytics.LogTeamAnalytics();

		// do slow motion
		StartCoroutine( PlaySlowMo() );

		// special case: if the session repeats on destruction,
		// reload the scene
		if( GameSession.Instance.repeatOnDeath )
		{
			// Repeat-on-death sessions reload the map with new presets instead of showing results.
			LeanTween.delayedCall( 2.5f, ReloadCurrentScene );
		}
		else
		{
			LeanTween.delayedCall( 2.5f, _interface.FinishGame );
			// Results load 2 seconds after the finish panel.
			LeanTween.delayedCall( 2.5f + 2f, LoadPostGameScene );
		}
	}

	/// <summary>
	/// Like FinishGame, this returns at once in PostGame. It has no slow motion, no finish panel
	/// and no repeat-on-death branch, and loads results after 0.8 s.
	/// </summary>
	public void FinishGameTimeUp()
	{
		// this is the end boys!
		if( _state == GameState.PostGame ) return;

		// game state is postgame now
		_state = GameState.PostGame;

		// stop timer
		_timer.Stop();

		// stop computers from being able to do anything
		_players.SetComputerEnabled( false );
		_players.SetControlsEnabled( false );

		// log analytics
		GameSessionAnalytics.LogSessionAnalytics();
		GameSessionAnalytics.LogMatchAnalytics( true );
		GameSessionAnalytics.LogTeamAnalytics();

		// load up the next scene, skipping the menu
		LeanTween.delayedCall( 0.8f, LoadPostGameScene );
	}

	/// <summary>
	/// Does nothing once PostGame is reached. UnpauseGame(false) restores the time scale without
	/// re-enabling controls, and the session is marked over first. Each game type returns to a
	/// fixed scene; any unlisted type goes to the custom game scene.
	/// </summary>
	public void QuitGame()
	{
		// if the game was already over quitting won't do anything
		if( _state == GameState.PostGame ) return;

		GameSession.Instance.SetSessionOver();

		_state = GameState.PostGame;

		// hide interface
		_interface.CloseMenu();
		_interface.enabled = false; 

		// reset time state
		UnpauseGame( false );

		// stop timer
		_timer.Stop();

		// stop computers from being able to do anything
		_players.SetControlsEnabled( false );
		_players.SetComputerEnabled( false );

		// remove listeners
		_spectator.SetEnabled( false );
		_spectator.RemoveListeners();

		// log analytics
		GameSessionAnalytics.LogSessionAnalytics();
		GameSessionAnalytics.LogMatchAnalytics( false );
		GameSessionAnalytics.LogTeamAnalytics();

		// if we're in a main game return to arcade,
		// oh and don't do all the post match crap
		if( GameSession.Instance.gameType == GameType.Arcade )
		{	
			Preloader.Instance.LoadScene( "SceneArcade" );
		}
			// if the game was a test run, return to garage
		else if( GameSession.Instance.gameType == GameType.TestRun )
		{
			Preloader.Instance.LoadScene( "SceneGarage" );
		}
		else if( GameSession.Instance.gameType == GameType.Tutorial )
		{
			Preloader.Instance.LoadScene( "SceneTitle" );
		}
		else if( GameSession.Instance.gameType == GameType.CustomGame )
		{
			Preloader.Instance.LoadScene( "SceneCustomGame" );
		}
		else if( GameSession.Instance.gameType == GameType.Attract )
		{
			Preloader.Instance.LoadScene( "SceneTitle" );
		}
			// otherwise if it's a local versus
		else
		{
			Preloader.Instance.LoadScene( "SceneCustomGame" );
		}
	}

	/// <summary>
	/// Quarter speed for 1.5 real seconds. The realtime wait keeps it from lasting 6 seconds.
	/// fixedDeltaTime is scaled too (0.25 × 0.02 = 0.005), so physics steps as often per real
	/// second as before. At the end, time scale 1 and fixed step 0.02 are set whatever they were.
	/// </summary>
	private IEnumerator PlaySlowMo()
	{
		Time.timeScale = 0.25f;
		Time.fixedDeltaTime = 0.25f * 0.02f;

		yield return new WaitForSecondsRealtime( 1.5f );

		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// The end game scene loads only for an arcade winner on the last match. Other arcade results
	/// go to the map's own post-game scene.
	/// </summary>
	void LoadPostGameScene()
	{
		// end this session
		GameSession.Instance.SetSessionOver();

		// if we're in a main game, return to arcade
		if( GameSession.Instance.gameType == GameType.Arcade )
		{	

			// if the game has ended, go to end game scene
			if( GameArcadeSession.Instance.isWinner == true &&
			   GameArcadeSession.Instance.isLastMatch == true )
			{
				Preloader.Instance.LoadScene( "SceneEndGame" );
			}
				// otherwise go to map post game scene
			else
			{
				Preloader.Instance.LoadScene( GameSession.Instance.mapPostGameScene );
			}
		}
			// otherwise go to the post game scene
		else
		{
			Preloader.Instance.LoadScene( "ScenePostGame" );
		}
	}

	/// <summary>
	/// Each reload gives players 1 and 2 a new random preset.
	/// </summary>
	private void ReloadCurrentScene()
	{
		// reload with random mech presets
		GameSession.Instance.SetMechProfile( 1, Data.Instance.MechPresets.GetRandom().ToMechProfile() );
		GameSession.Instance.SetMechProfile( 2, Data.Instance.MechPresets.GetRandom().ToMechProfile() );

		// reload the current scene
		// this just reloads the same scene
		Preloader.Instance.LoadScene( GameSession.Instance.mapData.sceneName );
	}
}
