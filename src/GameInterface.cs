using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameInterface : MonoBehaviour
{
	[Header("Display Panels")]
	public GameObject rootCanvas;
	public GameObject countdownPanel;
	public GameObject timerPanel;
	public GameObject timeUpPanel;
	public GameObject matchPanel;
	public GameObject roundFinishedPanel; 
	public GameObject overtimePanel;
	public GameObject hordeWaveCounter;
	public GameObject survivalWaveCounter;

	[Header("Duel Panels")]
	public GameObject playerWinnerPanel;
	public GameObject playerDownedPanel;

	[Header("Prefabs")]
	public GameObject pausePrefab;

	[Header("Best Of Objects")]
	public GameObject bestOfHolder;
	public GameObject roundOrbPrefab;
	public GameObject roundOrbInversePrefab;
	public RectTransform player1OrbHolder;
	public RectTransform player2OrbHolder;
	public Text player1_name;
	public Text player2_name;
	public CanvasGroupFX bestOfFader;

	[Header("Overview Camera")]
	public OverviewCamera overviewCamera;

	bool lastCursorState = false;
	bool isPauseMenuActive;

	public System.Action onInGamePause;
	public System.Action onRestart;

	public void Initialize()
	{
		if(GameSession.Instance.mpType == MultiplayerType.MultiplayerSplitScreen)
		{
			InitializeSplitScreen();
		}
		HideAllPanel();
	}

	private void InitializeSplitScreen()
	{
		GameObject camera = new GameObject("Background Camera");
		camera.transform.position = Vector3.zero;
		Camera c = camera.AddComponent<Camera>();

		c.depth = float.MinValue;
		c.clearFlags = CameraClearFlags.SolidColor;
		c.backgroundColor = Color.black;
		c.cullingMask = 0;
	}

	public void StartOverview()
	{
		overviewCamera.Animate();
		overviewCamera.onOverviewFinished += OnOverviewFinished;
	}

	public void StartTimeUp()
	{
		HideAllPanel ();
		timeUpPanel.SetActive (true);

		GameMain.Announcer.CalloutTimeUp ();
	}

	public void FinishGame()
	{
		HideAllPanel ();
		GameMain.Players.SetLosePanelEnabled(false);
		matchPanel.GetComponentInChildren<Text> ().text = GameMain.Logic.GetEndGameMessage ();
		matchPanel.SetActive(true);

		GameMain.Announcer.CalloutMatch ();
	}

	// Only for Best Of Mode
	public void Finish_BestOf_Round()
	{
		HideAllPanel ();
		playerWinnerPanel.GetComponentInChildren<Text> ().text = GameMain.Logic.GetPlayerVictorMessage();
		playerWinnerPanel.SetActive(true);

	}

	// Only for Best Of Mode
	public void ShowRoundNumberPanel()
	{
		HideAllPanel ();
		roundFinishedPanel.GetComponentInChildren<Text> ().text = GameMain.Logic.GetEndRoundMessage ();
		roundFinishedPanel.SetActive(true);

	}

	public void OnOvertime()
	{
		HideAllPanel ();
		overtimePanel.SetActive (true);
	}

	public void OnRestartRound()
	{
		// If this is a round restart, activate round number holder
		bestOfHolder.SetActive (true);
		player1OrbHolder.gameObject.SetActive (true);
		player2OrbHolder.gameObject.SetActive (true);
		player1_name.gameObject.SetActive (true);
		player2_name.gameObject.SetActive (true);

		// Activate timer panel
		timerPanel.SetActive (true);

		countdownPanel.SetActive (true);
	}

	public void OnStartGame()
	{
		countdownPanel.SetActive (false);
	}

	public void ActiavteCountdown()
	{
		countdownPanel.SetActive (false);
		countdownPanel.SetActive (true);
		Debug.Log ("Actiavte Countdown");
	}

	void GameModeSpecificUIUpdate_OnOverviewFinished()
	{
		// If this is Horde Mode, turn on the custom UI counter
		if(GameSession.Instance.gameMode == GameMode.Horde)
		{
			hordeWaveCounter.SetActive(true);
			timerPanel.SetActive(false);
		}

		// If this is Survival Mode, turn on the custom UI counter
		if(GameSession.Instance.gameMode == GameMode.Survival)
		{
			survivalWaveCounter.SetActive(true);
			timerPanel.SetActive(false);
		}

		// If this is Best Of Mode,
		if(GameSession.Instance.gameMode == GameMode.Duel)
		{
			bestOfHolder.SetActive (true);
			player1OrbHolder.gameObject.SetActive(true);
			player2OrbHolder.gameObject.SetActive(true);
			player1_name.gameObject.SetActive(true);
			player2_name.gameObject.SetActive(true);

			// Activate timer panel
			timerPanel.SetActive (true);
		}

		if(GameSession.Instance.gameMode == GameMode.Elimination)
		{
			timerPanel.SetActive (true);
		}
	}
	private void OnOverviewFinished()
	{
		CursorControl.Activate(false);
		overviewCamera.onOverviewFinished -= OnOverviewFinished;

		GameModeSpecificUIUpdate_OnOverviewFinished ();

		countdownPanel.SetActive(true);
		GameMain.Instance.StartCountdown ();
	}

	public void HideAllPanel()
	{
		countdownPanel.SetActive(false);
		matchPanel.SetActive(false);
		timeUpPanel.SetActive(false);
		timerPanel.SetActive(false);
		roundFinishedPanel.SetActive (false);
		hordeWaveCounter.SetActive(false);
		survivalWaveCounter.SetActive(false);
		overtimePanel.SetActive(false);
		roundFinishedPanel.SetActive(false);
		playerDownedPanel.SetActive(false);
		playerWinnerPanel.SetActive(false);
	}

	public void OpenMenu(int playerNumber)
	{
		if(isPauseMenuActive == true)
			return;
		
				if(GameMain.State == GameMain.GameState.InGame)
				{
					HideAllPanel();
					isPauseMenuActive = true;

					GameMain.Instance.PauseGame ();

					timerPanel.SetActive (false);
					bestOfHolder.SetActive (false);
					hordeWaveCounter.SetActive (false);
					survivalWaveCounter.SetActive (false);


					GameObject pauseMenuObject = Instantiate(pausePrefab);
					pauseMenuObject.SetActive (true);
					pauseMenuObject.transform.SetParent(null);

					UIPausePopup pausePopup = pauseMenuObject.GetComponent<UIPausePopup>();
					pausePopup.onHide += CloseMenu;
					pausePopup.onHide += OnInGamePaused;
					pausePopup.SetPlayerNumber(playerNumber);
					pausePopup.Show ();

					GameMain.Players.ForceStopWeapons();

					GameMain.Spectator.SetEnabled(false);
				}
		
	}

	public void CloseMenu()
	{
		if(GameSession.Instance.gameMode == GameMode.Horde)
		{
			hordeWaveCounter.SetActive (true);
		}

		// If this is Survival Mode, turn on the custom UI counter
		if(GameSession.Instance.gameMode == GameMode.Survival)
		{
			survivalWaveCounter.SetActive (true);
		}

		// If this is Best Of Mode,
		if(GameSession.Instance.gameMode == GameMode.Duel)
		{
			bestOfHolder.SetActive (true);
			// Activate timer panel
			timerPanel.SetActive (true);
		}

		if(GameSession.Instance.gameMode == GameMode.Elimination)
		{
			timerPanel.SetActive (true);
		}

		GameMain.Spectator.SetEnabled(true);
		GameMain.Instance.UnpauseGame ();
		StopCoroutine(DelayedAllowPause());
		StartCoroutine(DelayedAllowPause());

	}

	public void OnPauseRestart()
	{
		if(onRestart != null)
		{
			onRestart();
		}
	}

	void OnInGamePaused(UIPausePopup popup)
	{
		if(onInGamePause != null)
		{
			onInGamePause();
		}
	}

	public void CloseMenu(UIPausePopup popup)
	{
		CloseMenu ();
		Destroy (popup.gameObject);
	}


	
	void Update () 
	{



		if(GameMain.State == GameMain.GameState.PreGame)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				overviewCamera.SkipOverview ();
			}
			if(Input.GetButtonDown("Start1"))
			{
				overviewCamera.SkipOverview ();
			}
			if(Input.GetButtonDown("Start2"))
			{
				overviewCamera.SkipOverview ();
			}
			if(Input.GetButtonDown("Start3"))
			{
				overviewCamera.SkipOverview ();
			}
			if(Input.GetButtonDown("Start4"))
			{
				overviewCamera.SkipOverview ();
			}
		}
	}

	void OnApplicationFocus(bool hasFocus)
	{
		if(GameMain.State == GameMain.GameState.InGame)
		{
			if(hasFocus == true)
			{
			}
			else
			{
				lastCursorState = CursorControl.IsActivated;
				CursorControl.Activate(false);
				OpenMenu(0);
			}
		}
		else if(GameMain.State == GameMain.GameState.PostGame || GameMain.State == GameMain.GameState.PreGame)
		{
			if(hasFocus == true)
			{
				Time.timeScale = 1;

			}
			else
			{
				Time.timeScale = 0;
			}
		}
	}

	IEnumerator DelayedAllowPause()
	{
		yield return new WaitForSeconds(0.1f);
		isPauseMenuActive = false;
	}
}
