/*
 * Runs the title menu. Buttons load scenes or open options, and an idle timer starts attract-mode
 * spectating. Start clears tutorial mode, plays the title track and selects the first button.
 * Tutorial builds a fresh session with one human on team 1 and one computer opponent on team 2. It
 * then pauses the menu music and loads the tutorial map.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

public class SceneTitle : MonoBehaviour
{
	[Header("Menus")]
	public GameObject firstButton;
	public OptionsPopup optionsPopup;

	[Header("Tutorial")]
	public MapData tutorialMap;
	public ComputerLevel tutorialEnemyLevel = ComputerLevel.Casual;

	[Header("Attract Mode")]
	public AutoSpectate autoSpectate;
	public float idleTimeToAttract = 30f;

	private float idleTime;
	private GameObject lastSelected;

	void Start()
	{
		if(Profile.Instance != null)
		{
			Profile.Instance.isTutorialMode = false;
		}

		MenuBGM.Play();
		CursorControl.Activate();
		Utility.SelectButton(firstButton);
	}

	void Update()
	{
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;

		// A key press, a change of selected UI object, the open options popup or a scene load each
		// hold the timer at zero.
		if(Input.anyKeyDown || selected != lastSelected || optionsPopup.gameObject.activeSelf || Preloader.Instance.isLoadingScene)
		{
			idleTime = 0;
		}
		else
		{
			idleTime += Time.deltaTime;
		}
		lastSelected = selected;

		if(idleTime >= idleTimeToAttract)
		{
			// Without this reset idleTime would stay past the limit and spectating would be
			// started again every frame.
			idleTime = 0;
			autoSpectate.StartSpectating();
		}
	}

	public void Arcade()
	{
		Preloader.Instance.LoadScene("SceneArcade");
	}

	public void CustomGame()
	{
		Preloader.Instance.LoadScene("SceneCustomGame");
	}

	public void Garage()
	{
		Preloader.Instance.LoadScene("SceneGarage");
	}

	public void Options()
	{
		optionsPopup.Show(0);
	}

	public void Tutorial()
	{
		GameSession.New();
		GameSession session = GameSession.Instance;

		session.gameType = GameType.Tutorial;
		session.gameMode = GameMode.Tutorial;
		session.mpType = MultiplayerType.MultiplayerSplitScreen;
		session.mapData = tutorialMap;
		session.timeLimit = 0f;
		session.humanPlayers = 1;
		session.computerPlayers = 1;

		// If a gamepad was used last, Rewired player 1 and the gamepad layout are chosen;
		// otherwise the system player with the keyboard layout.
		bool gamepad = ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick;
		session.SetRewiredPlayer(1, gamepad ? ReInput.players.GetPlayer(1) : ReInput.players.GetSystemPlayer());
		session.SetControlLayout(1, gamepad ? Settings.GamepadControlName : "Keyboard");
		session.SetMechProfile(1, Data.Instance.MechPresets.GetTutorialBot().ToMechProfile());
		session.SetComputerLevel(1, ComputerLevel.None);
		session.SetTeamNumber(1, 1);

		session.SetMechProfile(2, Data.Instance.MechPresets.GetTutorialEnemyBot().ToMechProfile());
		session.SetComputerLevel(2, tutorialEnemyLevel);
		session.SetTeamNumber(2, 2);

		session.SetSessionStarted();
		Profile.Instance.isTutorialMode = true;

		MenuBGM.Pause();
		Preloader.Instance.LoadScene(session.mapScene);
	}

	public void Quit()
	{
		Application.Quit();
	}
}
